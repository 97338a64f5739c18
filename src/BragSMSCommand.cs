/*
 * Opens the SMS composer with the translated text, with {score} replaced by the score and
 * thousands separators (e.g. 12,345), then reports cancellation.
 */
using UnityEngine;

public class BragSMSCommand : BragCommand
{
    public BragSMSCommand(BragSystem bragSystem) : base(bragSystem)
    {
    }

    override public void execute()
    {
		string sms = Translations.Xlat("checkoutsms");
		sms = sms.Replace("{score}", _bragSystem.getScore().ToString("n0"));
		EtceteraAndroid.showSMSComposer(sms);
        base.execute();
		sendBragAnalytics("sms_brag");
        _bragSystem.currentCommandCancelled();
    }
}
