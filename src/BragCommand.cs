/*
 * Base for the brag actions that BragSystem runs. Each command keeps the system that created it
 * and a completion flag, and subclasses call back into the system when they finish or cancel.
 * sendBragAnalytics tags an event with the ui/score/brag categories before logging it.
 * sendFBAnalytics sends a batch of score and play-count events under the FB_Connect folders; its
 * helpers return 0 when their singleton is missing.
 */
using UnityEngine;

public class BragCommand
{
    protected bool _isComplete;
    protected BragSystem _bragSystem;

    public BragCommand(BragSystem bragSystem)
    {
        _bragSystem = bragSystem;
        _isComplete = false;
    }

    public bool completed()
    {
        return _isComplete;
    }
    
    /// <summary>
    /// The default only marks the command complete; subclasses override it and decide when to
    /// report finished or cancelled to BragSystem.
    /// </summary>
    public virtual void execute()
    {
        _isComplete = true;
    }
	
	/// <summary>
	/// Categories are set immediately before logEvent because logEvent clears them once it is done.
	/// </summary>
	protected void sendBragAnalytics(string name)
	{
		if(AnalyticsManager.instance)
		{
			AnalyticsManager.category1 = "ui";
			AnalyticsManager.category2 = "score";
			AnalyticsManager.category3 = "brag";
			AnalyticsManager.instance.logEvent(name);
		}
	}

    private string fbConnect = "FB_Connect";
    private string fbConnectContext = "Connection_Context";
    private int getGamesStarted() { return PlayerData.instance ? PlayerData.instance.playCount : 0; }
    private int getConnectCount() { return PlayerData.instance ? PlayerData.instance.FacebookConnectCount : 0; }
    private int getAverageScore() { return SpectrumGlobalRules.instance ? (int)SpectrumGlobalRules.instance.averageScore : 0; }
    private int getHighScore() { return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.highScore : 0; }
    private int getThisScore() { return SpectrumGlobalRules.instance ? SpectrumGlobalRules.instance.lastScore : 0; }
    
    public void sendFBAnalytics(string cat3)
    {
        if (AnalyticsManager.instance)
        {
            int thisScore = getThisScore();
            int higScore = getHighScore();   
            // 1 when the last score equals the high score (1200 and 1200 give 1), otherwise 0.
            int _new = thisScore == higScore ? 1 : 0;
            // The per-score events are sent only from the brag button; other contexts send just
            // the four totals below.
            if (cat3 == "Brag_Button")
            {
                AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, thisScore, "This_Score");
                AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, _new, "New_High_Score");
            }
            AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getAverageScore(), "Average_Score");
            AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, higScore, "High_Score");
            AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getGamesStarted(), "Games_Played");
            AnalyticsManager.instance.send(fbConnect, fbConnectContext, cat3, getConnectCount(), "Previous_Connects");
        }
    }
	
}
