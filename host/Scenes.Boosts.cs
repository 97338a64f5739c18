// The boost, store and completion screens of "Main Menu" (boosts), with the rules object that holds
// the boosts for sale, the bonus items and the prefabs these screens load.
using UnityEngine;

public static partial class Scenes
{
	// One Boost per type the store sells (those with a "boost_data" entry in the config).
	static readonly BoostTypes[] boostsForSale =
	{
		BoostTypes.START_BOMB, BoostTypes.START_ROW, BoostTypes.START_COLUMN, BoostTypes.START_EXTRA_TIME,
		BoostTypes.START_LONG_CHAINS, BoostTypes.START_FOUR_WAY, BoostTypes.START_TIME_TILE, BoostTypes.ACTIVE_SLOWMOTION,
		BoostTypes.ACTIVE_SHUFFLE, BoostTypes.ACTIVE_COLORBOMB, BoostTypes.CHAIN_BOMBS, BoostTypes.FIRE_ORANGE
	};

	/// <summary>
	/// Each texture is 4 by 4 pixels, so only the name set here tells one icon from another:
	/// Tex("bomb") and Tex("row") differ in nothing else.
	/// </summary>
	static Texture2D Tex( string name )
	{
		Texture2D tex = new Texture2D( 4, 4 );
		tex.name = name;
		return tex;
	}

	/// <summary>
	/// The text defaults to empty, so a label a script fills later starts blank; the callers that
	/// pass text give it a starting message instead.
	/// </summary>
	static SpriteText Label( Transform parent, string name, string text = "" )
	{
		SpriteText label = Build.Child<SpriteText>( parent, name );
		label.Text = text;
		return label;
	}

	/// <summary>
	/// Build.Sprite gives the node its own renderer and material, so a script that sets this node's
	/// texture or colour changes no other node.
	/// </summary>
	static GameObject SpriteNode( Transform parent, string name )
	{
		GameObject go = Build.Node( name, parent );
		Build.Sprite( go );
		return go;
	}

	/// <summary>
	/// Fills all twelve icon fields, one texture each, named after its field. Both the equip screen
	/// and the completion screen call this, so each gets its own helper and textures under its own
	/// panel.
	/// </summary>
	static BoostIconTextureHelper BoostIcons( Transform parent )
	{
		BoostIconTextureHelper h = Build.Child<BoostIconTextureHelper>( parent, "Boost Icon Textures" );
		h.colorBomb = Tex( "colorBomb" ); h.boardShuffle = Tex( "boardShuffle" ); h.slowMotion = Tex( "slowMotion" );
		h.bomb = Tex( "bomb" ); h.longChains = Tex( "longChains" ); h.extraTime = Tex( "extraTime" );
		h.fourWay = Tex( "fourWay" ); h.column = Tex( "column" ); h.row = Tex( "row" );
		h.chainBombs = Tex( "chainBombs" ); h.flaminOrange = Tex( "flaminOrange" ); h.random = Tex( "random" );
		return h;
	}

	/// <summary>
	/// Fills the four ultra boost textures; called once for the ultra boost popup and once for the
	/// completion screen, each under its own parent.
	/// </summary>
	static UberBoostPopupScreenTextureHelper UberIcons( Transform parent )
	{
		UberBoostPopupScreenTextureHelper h = Build.Child<UberBoostPopupScreenTextureHelper>( parent, "Ultra Boost Textures" );
		h.uberchainsTexture = Tex( "uberchains" ); h.firefruitTexture = Tex( "firefruit" );
		h.uberbombTexture = Tex( "uberbomb" ); h.megabombTexture = Tex( "megabomb" );
		return h;
	}

	/// <summary>
	/// Wire finds no EZUIButton on the fresh sprite node, so it adds one whose press calls the
	/// slot's userSelectedButton; the slot keeps that button's GameObject, not the component. Three
	/// slots are built for the active boosts and three for the bonus boosts.
	/// </summary>
	static SelectedBoostSlot Slot( Transform parent, string name )
	{
		SelectedBoostSlot slot = Build.Child<SelectedBoostSlot>( parent, name );
		slot.button = Wire( SpriteNode( slot.transform, "Button" ), slot, "userSelectedButton" ).gameObject;
		slot.useCounter = Label( slot.transform, "Use Counter" );
		return slot;
	}

	// The rules object, kept across loads; a copy built by a later load removes itself.
	static void BuildRules()
	{
		// Build.Node gets no parent here, so the rules object sits at the scene root rather than
		// under the UI.
		SpectrumGlobalRules rules = Build.Node( "Spectrum Global Rules" ).AddComponent<SpectrumGlobalRules>();
		// One entry per boostsForSale entry, in the same order, so rules.boosts[i] is the boost of
		// type boostsForSale[i].
		rules.boosts = new Boost[boostsForSale.Length];
		for( int i = 0; i < boostsForSale.Length; i++ )
		{
			// Each boost is a child named after its enum value, for example "START_BOMB".
			Boost boost = Build.Child<Boost>( rules.transform, boostsForSale[i].ToString() );
			boost.type = boostsForSale[i];
			// Text keys come from the lowercased enum name: START_BOMB gives the title
			// "boost_start_bomb" and the description "boost_start_bomb_desc".
			boost.title = "boost_" + boostsForSale[i].ToString().ToLower();
			boost.description = boost.title + "_desc";
			rules.boosts[i] = boost;
		}
	}

	static partial void BuildEquipScreen( MainMenu m )
	{
		// The rules are built as part of the equip screen, so every load of "Main Menu" creates a
		// new rules object before the boost screen is wired.
		BuildRules();
		EZUIPanel panel = m.Panel( "Equip Screen" );
		Transform t = panel.transform;
		// The BoostManager lives on the panel's own object, and the same instance goes to both the
		// flow manager and the main menu manager.
		BoostManager b = panel.gameObject.AddComponent<BoostManager>();
		m.flowManager.equipScreen = b;
		m.mainMenuManager.boostManager = b;
		b.flowManager = m.flowManager;
		b.mainMenuManager = m.mainMenuManager;
		b.panelManagerObject = m.panelManager;
		b.ourPanel = panel;
		// Only the IAP panel is taken here; its StoreManager is added later by BuildStoreScreen,
		// which works because every panel exists before any screen builder runs.
		b.storePanel = m.Panel( "IAP Screen" );
		// BuildMainMenu calls BuildMissionScreen before this method, so the flow manager's mission
		// screen is already set; building the equip screen first would copy null.
		b.missionScreen = m.flowManager.missionScreen;
		b.boostIconTextureHelper = BoostIcons( t );
		b.totalText = Label( t, "Total Text" );
		b.itemScrollList = Build.Child<UIScrollList>( t, "Boost List" );
		// The popup is made at the scene root, not under the panel, and starts at the hidden
		// position.
		b.boostUsePopup = Popup<MMPopup>( "Boost Use Popup" );
		Button( t, "Play Button", b, "OnPlayButtonPressed" );
		// Same handler as the play screen's store button, so both open the store through the flow
		// manager.
		Button( t, "Store Button", m.flowManager, "pushStoreScreen" );

		// Each boost row in the list is made from this prefab: a list container, the cell script,
		// name and cost labels, a button wired back to the cell, an icon button and a lock object.
		b.boostListItemPrefab = EngineHost.Prefab( "Boost List Item", go =>
		{
			go.AddComponent<UIListItemContainer>();
			BoostTableCell cell = go.AddComponent<BoostTableCell>();
			cell.boostName = Label( go.transform, "Name" );
			cell.cost = Label( go.transform, "Cost" );
			// The cell keeps this button's GameObject, while the icon below is kept as its
			// EZUIButton component and gets no method wired.
			cell.button = Button( go.transform, "Button", cell, "userSelectedButton" ).gameObject;
			cell.boostIcon = Build.Child<EZUIButton>( go.transform, "Icon Button" );
			cell.lockIcon = Build.Node( "Lock", go.transform );
		} );
		b.boostIconPrefab = EngineHost.Prefab( "Boost Icon", go =>
		{
			go.AddComponent<BoostScreenBoostIcon>().icon = SpriteNode( go.transform, "Icon" );
		} );

		ActiveBoostsManager active = Build.Child<ActiveBoostsManager>( t, "Active Boosts" );
		active.slots = new SelectedBoostSlot[] { Slot( active.transform, "Slot 1" ), Slot( active.transform, "Slot 2" ), Slot( active.transform, "Slot 3" ) };
		// The field takes the notification component itself; its icon and text are children of
		// that component's object.
		active.ultraBoostGameObject = Build.Child<UberBoostActiveNotification>( active.transform, "Ultra Boost Active" );
		active.ultraBoostGameObject.icon = SpriteNode( active.ultraBoostGameObject.transform, "Icon" );
		active.ultraBoostGameObject.text = Label( active.ultraBoostGameObject.transform, "Text" );
		b.activeBoostsManager = active;

		UberBoostPopupScreen uber = Build.Child<UberBoostPopupScreen>( t, "Ultra Boost Popup" );
		uber.transform.localPosition = hidden;
		uber._titleText = Label( uber.transform, "Title" );
		uber._priceText = Label( uber.transform, "Price" );
		uber._descriptionText = Label( uber.transform, "Description" );
		// The claim and coins buttons are kept by the popup as GameObjects; the pass button is
		// wired but not stored.
		uber._claimButton = Button( uber.transform, "Claim Button", uber, "claim" ).gameObject;
		uber._coinsButton = Button( uber.transform, "Coins Button", uber, "getCoins" ).gameObject;
		Button( uber.transform, "Pass Button", uber, "pass" );
		uber._boostIcon = SpriteNode( uber.transform, "Boost Icon" );
		// The popup has its own ultra boost textures, separate from the completion screen's set.
		uber._helper = UberIcons( uber.transform );
		b.uberBoostScreen = uber;

		SuggestIAPScreen suggest = Build.Child<SuggestIAPScreen>( t, "Suggest IAP Screen" );
		suggest.transform.localPosition = hidden;
		suggest._description = Label( suggest.transform, "Description", "Get {quantity} coins and play now?" );
		b._suggestIAPScreen = suggest;
		Button( suggest.transform, "Yes Button", suggest, "userHitYes" );
		Button( suggest.transform, "No Button", suggest, "userHitNo" );

		BoostsAddTimeButton addTime = Build.Child<BoostsAddTimeButton>( t, "Add Time Button" );
		addTime.extensionProgress = Build.Child<EZUIProgressBar>( addTime.transform, "Progress" );
		addTime.costText = Label( addTime.transform, "Cost" );
		addTime.timeText = Label( addTime.transform, "Time" );
		addTime.buttonText = Label( addTime.transform, "Button Text" );
		// Build.Child put only the add time script on this object, so Wire adds the EZUIButton to
		// that same object and its press calls OnButtonClick there.
		Wire( addTime.gameObject, addTime, "OnButtonClick" );

		BonusBoostsManager bonus = Build.Child<BonusBoostsManager>( t, "Bonus Boosts" );
		bonus.boostManager = b;
		bonus.slots = new SelectedBoostSlot[] { Slot( bonus.transform, "Bonus Slot 1" ), Slot( bonus.transform, "Bonus Slot 2" ), Slot( bonus.transform, "Bonus Slot 3" ) };
	}

	static partial void BuildStoreScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "IAP Screen" );
		StoreManager store = panel.gameObject.AddComponent<StoreManager>();
		// The flow manager reaches the store through this StoreManager on the IAP panel.
		m.flowManager.storeScreen = store;
		store.itemList = Build.Child<UIScrollList>( panel.transform, "IAP List" );
		// Five pile textures in rank order: index 0 is "coins_rank1", index 4 is "coins_rank5".
		store.coinPileRanks = new Texture2D[] { Tex( "coins_rank1" ), Tex( "coins_rank2" ), Tex( "coins_rank3" ), Tex( "coins_rank4" ), Tex( "coins_rank5" ) };
		store.coin_pack_1 = Tex( "coin_pack_1" );
		store.listItemPrefab = EngineHost.Prefab( "IAP List Item", go =>
		{
			go.AddComponent<UIListItemContainer>();
			IAPListItem item = go.AddComponent<IAPListItem>();
			// The purchase button is kept as its EZUIButton component, wired to the item's
			// purchaseItem.
			item.purchaseButton = Button( go.transform, "Purchase Button", item, "purchaseItem" );
			item.priceText = Label( go.transform, "Price" );
			item.miscText = Label( go.transform, "Misc" );
			item.descriptionText = Label( go.transform, "Description" );
			item.discountText = Label( go.transform, "Discount" );
			item.coinPileRank = SpriteNode( go.transform, "Coin Pile" );
		} );
		IAPCloseButton close = Build.Child<IAPCloseButton>( panel.transform, "Close Button" );
		close.iapScreenPanel = panel;
		// Reads the BoostManager that BuildEquipScreen stored; BuildMainMenu calls that method
		// first, and reversing the two calls would leave this null.
		close.boostManager = m.flowManager.equipScreen;
		Wire( close.gameObject, close, "OnButtonPressed" );
		GetMoreButton more = Build.Child<GetMoreButton>( panel.transform, "Get More Button" );
		Wire( more.gameObject, more, "OnButtonPressed" );
		InAppFuelShowSlotsButton slots = Build.Child<InAppFuelShowSlotsButton>( panel.transform, "Free Coins Button" );
		if( slots )
			Wire( slots.gameObject, slots, "OnSlotButtonPress" );

		// The limited offer dialog IAPSpecialOfferSystem loads.
		EngineHost.Prefab( "Limited IAP Offer Dialog", go =>
		{
			IAPOfferDialog dialog = go.AddComponent<IAPOfferDialog>();
			dialog._header = Label( go.transform, "Header", "Limited offer!" );
			dialog._discountText = Label( go.transform, "Discount" );
			dialog._description = Label( go.transform, "Description", "{n} coins for only {price}!" );
			dialog._button = Button( go.transform, "Buy Button", dialog, "buttonPressed" );
			// The buy button gets its own renderer after Button has created it, so one object
			// holds both the button and the sprite.
			Build.Sprite( dialog._button.gameObject );
			Button( go.transform, "Close Button", dialog, "userClosed" );
		} );
	}

	/// <summary>
	/// The object is named "Bonus " plus the bonus name, so the boost item is "Bonus boost", the
	/// name BuildMenuHelpers later finds to attach its animation.
	/// </summary>
	static BonusItem BonusItemNode( Transform parent, string bonusName, string boostGiven )
	{
		BonusItem item = Build.Child<BonusItem>( parent, "Bonus " + bonusName );
		Build.Sprite( item.gameObject );
		item.bonusName = bonusName;
		item.boostGiven = boostGiven;
		// An empty array, not null; BuildMenuHelpers replaces it for the boost item only.
		item.animationsToPlay = new BonusItem.AnimationToPlay[0];
		// The holder has to exist before its text field is set on the next line.
		item.bonusText = new BonusItem.BonusText();
		item.bonusText.text = Label( item.transform, "Bonus Text" );
		return item;
	}

	static partial void BuildCompletionScreen( MainMenu m )
	{
		EZUIPanel panel = m.Panel( "Completion Screen" );
		Transform t = panel.transform;
		CompletionMenu c = panel.gameObject.AddComponent<CompletionMenu>();
		m.flowManager.completionScreen = c;
		c.detailValueText = Label( t, "Score" );
		// The score label carries an Animation whose clip is named "score_complete".
		c.detailValueText.gameObject.AddComponent<Animation>().clip = "score_complete";
		c.coconutText = Label( t, "Coconut Text" );
		c.coconuts = new CoconutButton[3];
		for( int i = 0; i < 3; i++ )
		{
			CoconutButton coconut = Build.Child<CoconutButton>( t, "Coconut " + ( i + 1 ) );
			coconut.index = i;
			Wire( coconut.gameObject, coconut, "OnButtonPressed" );
			// Spaced 100 apart: x is -100, 0 and 100 for indices 0, 1 and 2.
			coconut.transform.localPosition = new Vector3( -100f + 100f * i, 0f, 0f );
			coconut.closedCoconut = SpriteNode( coconut.transform, "Closed" );
			coconut.openCoconut = SpriteNode( coconut.transform, "Open" );
			c.coconuts[i] = coconut;
		}
		c.boostTextureHelper = BoostIcons( t );
		c.uberboostTextureHelper = UberIcons( t );
		// One prefab serves both lists, normal and ultra boosts alike.
		GameObject usedIcon = EngineHost.Prefab( "Used Boost Icon", go => Build.Sprite( go ) );
		c.usedBoosts = Build.Child<ScoreBoostList>( t, "Used Boosts" );
		c.usedBoosts.iconPrefab = usedIcon;
		c.usedUberBoosts = Build.Child<ScoreBoostList>( t, "Used Ultra Boosts" );
		c.usedUberBoosts.iconPrefab = usedIcon;
		CompletionOkayButton okay = Build.Child<CompletionOkayButton>( t, "Continue Button" );
		// The continue button is the okay script's own object, whose press calls that script; the
		// completion menu keeps only the GameObject.
		c.continueButton = Wire( okay.gameObject, okay, "OnButtonPressed" ).gameObject;
		Button( t, "Replay Button", c, "OnReplayPressed" );

		BonusItemsManager bonus = Build.Child<BonusItemsManager>( t, "Bonus Items" );
		bonus.availableBonusItems = new BonusItem[]
		{
			BonusItemNode( bonus.transform, "coins_small", "" ),
			BonusItemNode( bonus.transform, "coins_large", "" ),
			BonusItemNode( bonus.transform, "boost", "START_BOMB" )
		};
		// Index 2 is the boost item giving START_BOMB; reordering the array above changes which
		// item first-time users get.
		bonus.firstTimeUserBonusItem = bonus.availableBonusItems[2];

		BragScreen brag = Build.Child<BragScreen>( t, "Brag Screen" );
		c.bragScreen = brag;
		brag.photoLoader = Build.Child<BragPhotoObjectLoader>( brag.transform, "Photo Loader" );
		GameObject flash = SpriteNode( brag.transform, "Camera Flash" );
		flash.transform.localPosition = new Vector3( 0f, 0f, 100f );
		brag.cameraFlash = flash.AddComponent<Pulses>();
		brag.logo = Build.Node( "Logo", brag.transform );
		// The logo starts at y -100000, far off screen, with a target y of 200 stored separately.
		brag.logo.transform.localPosition = new Vector3( 0f, -100000f, 0f );
		brag.logoTargetY = 200f;
		brag.bragButtons = new Transform[3];
		string[] buttons = { "Facebook", "Twitter", "CameraRoll" };
		for( int i = 0; i < 3; i++ )
		{
			// Each button calls "select" plus its name, for example "selectCameraRoll", and sits
			// at y -200 with x -60, 0 and 60 for indices 0 to 2.
			brag.bragButtons[i] = Button( brag.transform, buttons[i] + " Brag Button", brag, "select" + buttons[i] ).transform;
			brag.bragButtons[i].localPosition = new Vector3( -60f + 60f * i, -200f, 0f );
		}
		// The SMS button is not in bragButtons, so it keeps its default position.
		Button( brag.transform, "SMS Brag Button", brag, "selectSMS" );
		// The only object listed to hide is a new empty "Screen Buttons" node under the completion
		// panel.
		brag.screenshotObjectsToHide = new Transform[] { Build.Node( "Screen Buttons", t ).transform };
	}
}
