/*
 * Keeps the AlertView object alive across scene loads and finds it through a static property that
 * searches the scene only until a reference is cached.
 */
using UnityEngine;

public class AlertView : MonoBehaviour
{
    static AlertView _instance;
	
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    public static AlertView instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AlertView)) as AlertView;
            }
            return _instance;
        }
    }
}
