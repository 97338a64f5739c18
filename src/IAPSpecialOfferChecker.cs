/// <summary>
/// Lets a named special offer through once a day; the day is timed across launches and starts
/// when the checker is first made.
/// </summary>
public class IAPSpecialOfferChecker
{
	const float HOURS_BETWEEN_OFFERS = 24f;
	
	TimedEvent _timer;
	
	public IAPSpecialOfferChecker(string offerName)
	{
		_timer = new TimedEvent("IAPSpecialOffer_" + offerName, HOURS_BETWEEN_OFFERS * 3600000f);
	}
	
	/// <summary>
	/// Each offer let through starts a new wait; forceAvailable skips the wait.
	/// </summary>
	public bool specialOfferAvailable(bool forceAvailable)
	{
		if(!forceAvailable && _timer.count < 1)
		{
			return false;
		}
		
		_timer.ResetTimer();
		return true;
	}
}
