using UnityEngine;

/**
 * A simple test for the loading updater.
 * It must have the OnProgressUpdate function.
 */
public class LoadingBarUpdater : MonoBehaviour
{
	public SpriteText progressText;
	public EZUIProgressBar progressBar;
	
	void OnProgressUpdate( float progress ) 
	{
		// Progress is a fraction, so 0.456 shows as "46% ".
		progressText.Text = ( progress * 100 ).ToString( "n0" ) + "% ";
		progressBar.Value = progress;
	}
}
