using UnityEngine;

/// <summary>
/// Placeholder list item whose press handler does nothing.
/// </summary>
public class IAPListItem_SponsorPay : MonoBehaviour
{
	void OnButtonPressed()
	{
	}
}
