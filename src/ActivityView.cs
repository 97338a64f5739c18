/*
 * Wraps the Android progress dialog, titled with the translated "uploading" text and showing the
 * given label.
 */
using UnityEngine;

public class ActivityView 
{
	public static void showActivityViewWithLabel(string label)
	{
		EtceteraAndroid.showProgressDialog (Translations.Xlat("uploading"), label);
	}
	
	public static void hideActivityView()
	{
		EtceteraAndroid.hideProgressDialog();
	}
}
