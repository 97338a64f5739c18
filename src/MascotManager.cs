/*
 * Picks one pose at random on start, hiding every pose's renderer and then showing only that one.
 */
using UnityEngine;

[System.Serializable]
public class MascotManager : MonoBehaviour
{
	public GameObject mascotHolder;
	
	public EZUIButton[] poses;
	// Use this for initialization
	void Start () {
		
		int randomPoseIndex =Random.Range(0, poses.Length);
		
		foreach(EZUIButton poseButton in poses)
		{
			poseButton.renderer.enabled = false;	
		}
		
		poses[randomPoseIndex].renderer.enabled = true;
	}
}
