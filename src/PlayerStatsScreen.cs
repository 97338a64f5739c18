/*
 * Builds the player stats screen. A builder fills a scroll list with one cell per boost type in a
 * PlayerStatistics, each showing the boost's name, texture and use count. The builder creates
 * cells through the screen's instantiateItem and reads names and textures from its
 * boostsStatshelper.
 */
using UnityEngine;

public class BoostStatTableCell : MonoBehaviour {
	
	public GameObject icon;
	public SpriteText title;
	public SpriteText basicText;
	
}

public class BoostsStatsScrollViewBuilder {
	
	private GameObject _cellPrefab;
	private PlayerStatsScreen _statsScreen;
	
	public BoostsStatsScrollViewBuilder(GameObject cellPrefab, PlayerStatsScreen statsScreen) {
		_cellPrefab = cellPrefab;
		_statsScreen = statsScreen;
	}
	
	public void populateScrollListWithStats(UIScrollList list, PlayerStatistics stats) {
		// Cleared first, so calling again with new stats replaces the rows rather than appending
		// to them.
		list.ClearList(true); //clear it to be safe
		
        foreach (BoostTypes boostType in stats._boostsUsed.Keys)
        {
			GameObject statCell = _statsScreen.instantiateItem(_cellPrefab);
			// The cell script is looked up in the children, but the list container only on the
			// prefab's root object.
			BoostStatTableCell cell = statCell.GetComponentInChildren<BoostStatTableCell>();
			
			UIListItemContainer cellListRef = statCell.GetComponent<UIListItemContainer>();
			
			cell.basicText.Text = "used " + stats._boostsUsed[boostType] + " times";
			cell.title.Text = _statsScreen.boostsStatshelper.getNameForBoostType(boostType);
			cell.icon.renderer.material.mainTexture = _statsScreen.boostsStatshelper.getTextureForBoostType(boostType);
			
			list.AddItem(cellListRef);
		}
	}
}

public class PlayerStatsScreen : MonoBehaviour {
	
	public SpriteText playerName;
	public BoostsStatsHelper boostsStatshelper = new BoostsStatsHelper();
	
	private static PlayerStatsScreen _instance;
	
	public static PlayerStatsScreen instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(PlayerStatsScreen)) as PlayerStatsScreen;
			}
			return _instance;
		}
	}
	
	public void OnCurrentUserLoaded(object obj) {
		playerName.Text = FacebookHighscores.instance.currentUserName;
	}
	
	public GameObject instantiateItem(GameObject prefab) {
		return Instantiate(prefab) as GameObject;
	}
}
