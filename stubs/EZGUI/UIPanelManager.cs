// Stands in for the EZ GUI framework: brings in panels by name, dismissing the one showing before.
using UnityEngine;

public class UIPanelManager : MonoBehaviour
{
	public UIPanelBase CurrentPanel { get; private set; }

	public void BringIn(string panelName)
	{
		EZUIPanel panel = FindPanel(panelName);
		if (CurrentPanel != null && CurrentPanel != panel && CurrentPanel.Showing)
		{
			CurrentPanel.Dismiss();
		}
		CurrentPanel = panel;
		panel.BringIn();
	}

	EZUIPanel FindPanel(string panelName)
	{
		foreach (EZUIPanel panel in GetComponentsInChildren<EZUIPanel>())
		{
			if (panel.name == panelName)
			{
				return panel;
			}
		}
		foreach (EZUIPanel panel in FindObjectsOfType(typeof(EZUIPanel)))
		{
			if (panel.name == panelName)
			{
				return panel;
			}
		}
		return null;
	}
}
