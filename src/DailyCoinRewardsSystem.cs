/*
 * Connects a DailyCoinRewards tracker to its popup. When the local clock says a reward is due,
 * displayWithMessageAndPosition shows the popup in a waiting state and asks the tracker to
 * confirm. The tracker's rewardNotification then either ends the wait or closes the popup.
 */
using UnityEngine;

public class DailyCoinRewardsSystem
{

    DailyCoinRewards _dailyCoinRewards;
    DailyCoinRewardsPopup _popup;
    string _msg;
    Vector3 _pos;

    public DailyCoinRewardsSystem(DailyCoinRewardsPopup popup)
    {
       _dailyCoinRewards = new DailyCoinRewards();

       _dailyCoinRewards.rewardNotification += readyAwardCallback;

       _popup = popup;
       _popup.setup(_dailyCoinRewards);
    }

    ~DailyCoinRewardsSystem()
    {
        _dailyCoinRewards.rewardNotification -= readyAwardCallback;
        _dailyCoinRewards = null;
        _popup = null;
    }

    public void displayWithMessageAndPosition(string msg, Vector3 pos)
    {
        _msg = msg;
        _pos = pos;

        if(_dailyCoinRewards.rewardReadyWithLocalClock())
        {
            _dailyCoinRewards.rewardReady();

            _popup.setWaitingForServer(true); 
            _popup.displayWithMessageAndPosition(_msg, _pos);
        }
    }     

    void readyAwardCallback(bool awardReady)
    {
        // Answers that arrive outside the front end, or after the popup is cleared, are ignored.
        if(ApplicationState.currentUserLocationInApplication != userAppLocation.kUserIn_FrontEnd || _popup == null)
        {
            return;
        }

        if(awardReady)
        {
            _popup.setWaitingForServer(false);
        }
        else
        {
            _popup.userClosed();
        }
    }
   
}
