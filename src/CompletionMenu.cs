/*
 * Shows the last saved score by counting it up from zero over four seconds, revealing a reward
 * coconut each time the shown count passes one of three remotely configured thresholds. Start
 * reads and deletes the saved score, prepares coconuts, boost icons and the brag screen, and
 * starts the ticker only if a score was found. Update feeds the growing count to SetScore, which
 * reveals coconuts in threshold order and holds the label on each threshold for a half-second
 * pulse. The continue button appears once the earned coconuts are opened; pressing it hides the
 * bonus items, schedules their cleanup a second later and resets the flow.
 */
using UnityEngine;

public class CompletionMenu : MonoBehaviour, GameScreen
{
	public SpriteText detailValueText;
	public float tickFrequency = 1f;
	public bool isStarted = false;
	public BragScreen bragScreen;
	public SpriteText coconutText;
	public CoconutButton[] coconuts;
	public BoostIconTextureHelper boostTextureHelper;
	public UberBoostPopupScreenTextureHelper uberboostTextureHelper;
	public ScoreBoostList usedBoosts;
	public ScoreBoostList usedUberBoosts;
	public GameObject continueButton;
	/// <summary>
	/// Stays -1 when no score was saved, which keeps the ticker from starting and leaves the
	/// continue button visible.
	/// </summary>
	int _score = -1;
	float _spinStartTime;
	float _nextTickSound;
	/// <summary>
	/// Update divides the time since _spinStartTime by this to get the count-up fraction; Start
	/// sets it to 4 seconds.
	/// </summary>
	float _totalSpinUpTime;
	MultiStageEtceteraActivityView _multiStageActivityView;
	
	bool _scoreTickerComplete = false;
	/// <summary>
	/// Coconuts the final score earns; OnCoconutPressed counts it down and the continue button
	/// appears at zero or below.
	/// </summary>
	int _coconutsToOpen;
	int[] _coconutScores = new int[3];
	
	BonusItem[] _currentBonusItems;
	
	/// <summary>
	/// Index of the next coconut SetScore may reveal, rising from 0 to 3.
	/// </summary>
	int _lastCoconutIndex;
	readonly float SCORE_ANIMATION_TIME = 0.5f;
	int _scoreToAnimate;
	/// <summary>
	/// Seconds into the current label pulse; while below SCORE_ANIMATION_TIME, SetScore leaves the
	/// label on the coconut's threshold.
	/// </summary>
	float _scoreAnimationTime;

	void Awake ()
	{
		detailValueText.Text = string.Empty;
		_multiStageActivityView = null;
		
		// Thresholds come from the "bonus" remote section, with 50,000, 500,000 and 1,000,000
		// passed as defaults, and are checked in index order.
		Properties properties = RemoteConfig.config.GetProperties( "bonus" );
		_coconutScores[0] = properties.GetInt( "score_for_coconut1", 50000 );
		_coconutScores[1] = properties.GetInt( "score_for_coconut2", 500000 );
		_coconutScores[2] = properties.GetInt( "score_for_coconut3", 1000000 );
	}
	
	void Start ()
	{
		MessengerButton.AddListener( OnButtonPressed );
		
		// LoadScore runs first because InitCoconuts, SetupBrag and the isStarted check below all
		// read _score.
		LoadScore();
		InitCoconuts();

		_spinStartTime = Time.time;
		_totalSpinUpTime = 4.0f;
		// Shows the starting value of zero before the count-up begins in Update; no coconut's label
		// animation is running yet.
		_scoreAnimationTime = SCORE_ANIMATION_TIME;
		SetScore( 0 );

		if ( _score >= 0 )
		{
			isStarted = true;
		}
		
		Player player = MultiplayerManager.instance.localPlayer;
		if ( player )
		{
		}

		// SetupUsedBoosts reads the uber bomb and fire fruit flags, so it has to run before they
		// are cleared below.
		SetupUsedBoosts();
		SetupBrag();
		
		SpectrumGlobalRules.instance.activeUberBomb = false;
		SpectrumGlobalRules.instance.activeFireFruit = false;
		SpectrumGlobalRules.instance.activeMegaBomb = false;
		SpectrumGlobalRules.instance.activeRainbowChains = false;
		
		continueButton.GetComponent<CompletionOkayButton>().OnButtonClicked += OnContinueButtonPressed;
	}
	
	void InitCoconuts()
	{
		_lastCoconutIndex = 0;
		// Coconut i is paired with bonus item i, and OnCoconutPressed looks the item up by the
		// coconut's index.
		_currentBonusItems = BonusItemsManager.instance.GetRandomBonusItemArray(coconuts.Length);
		
		for (int i = 0; i < coconuts.Length; i++)
		{
			coconuts[i].Init(_currentBonusItems[i]);
			coconuts[i].coconutPressed += OnCoconutPressed;
			coconuts[i].gameObject.SetActive(false);
			
			// Example: a score of 600,000 with the default thresholds meets the first two, leaving
			// _coconutsToOpen at 2.
			if (_score >= _coconutScores[i])
			{
				_coconutsToOpen = i + 1;
			}
		}
		
		coconutText.gameObject.SetActive(false);
		// The continue button needs to be shown after the coconuts are hit. It's shown up there if you don't have enough score to open coconuts.
		continueButton.SetActive(_coconutsToOpen <= 0);
	}
	
	void OnCoconutPressed(CoconutButton selected)
	{
		// Error checking so there isn't a mysterious *boom*.
		if (selected.index >= _currentBonusItems.Length ||
			_currentBonusItems[selected.index] == null)
		{
			return;
		}
		
		selected.OpenCoconut();
		_coconutsToOpen--;
		
		// Show the continue button if there aren't any coconuts left to open.
		if (_coconutsToOpen <= 0)
		{
			continueButton.SetActive(true);
			coconutText.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hides every bonus item at once but defers the manager's cleanup by one second through
	/// Invoke, which finds the method by its name string.
	/// </summary>
	void OnContinueButtonPressed()
	{
		// Hide 'em.
		foreach (BonusItem currentBonusItem in _currentBonusItems)
		{
			Rendering.HideObject(currentBonusItem.gameObject);
		}
		
		// Clean 'em up.
		Invoke("CleanupRandomBonusItems", 1f);
		FlowManager.instance.resetWithBoostScreen();
	}
	
	void CleanupRandomBonusItems()
	{
		BonusItemsManager.instance.CleanupRandomBonusItems();
	}
	
	void SetupUsedBoosts()
	{
		// If either list is unassigned, no boost icons are added at all.
		if( usedBoosts == null || usedUberBoosts == null ) 
		{
			return;
		}
		
		foreach( Boost boost in SpectrumGlobalRules.instance.boosts ) 
		{
			if( boost.equipped == true )
			{
				// Equipped regular boosts go to usedBoosts with false; uber bomb and fire fruit
				// icons go to usedUberBoosts with true.
				usedBoosts.addBoost( boostTextureHelper.getTextureForBoostTypes( boost.type ), false );
			}
		}

		if( SpectrumGlobalRules.instance.activeUberBomb == true )
		{
			usedUberBoosts.addBoost( uberboostTextureHelper.uberbombTexture, true );
		}
		
		if( SpectrumGlobalRules.instance.activeFireFruit == true )
		{
			usedUberBoosts.addBoost( uberboostTextureHelper.firefruitTexture, true );
		}
	
	}
	
	void ReportScore()
	{
	}
	
	void SetupBrag()
	{
		bragScreen.initialize( _score );
	}
	
	void PlayerAuthenticated()
	{
		ReportScore();
	}
	
	void OnDestroy()
	{
		MessengerButton.RemoveListener( OnButtonPressed );
	}
	
	void Update()
	{
		// Update the activity viewer.
		if ( _multiStageActivityView != null )
		{
			_multiStageActivityView.update( Time.deltaTime );
		}
		
		// If the screen hasn't been started with values, just leave it.
		if ( isStarted == false )
			return;
		
		
		// Example: 3 seconds in with a 4 second spin-up gives 0.75, so a score of 800,000 shows as
		// 600,000.
		float spinupPercent = ( ( Time.time - _spinStartTime ) / _totalSpinUpTime );
		
		// Update the score as well as the details if the spinup is not yet complete.
		if ( spinupPercent <= 1.0f )
		{
			// Set the local score for the other values.
			int score = (int)Mathf.Lerp( 0, _score, spinupPercent );
			SetScore( score );
			
			// Update score ticker sounds
			if ( Time.time > _nextTickSound && _score > 0 )
			{
				_nextTickSound = Time.time + tickFrequency;
			}

			
		}
		else if ( _scoreTickerComplete == false )
		{
			// Spinup is complete, complete the screen.
			_scoreTickerComplete = true;
			// With isStarted off, later frames return early, so these completion steps run once.
			isStarted = false;
			// Because _scoreTickerComplete is now set, this call skips the pulse wait and writes
			// the exact final score.
			SetScore( _score );
			AudioManager.Play( "score_complete" );
			
			// Animate the score for completion.
			detailValueText.gameObject.animation.Play();
			
			PlayerAuthenticated();
		}
		
		// Animate the label if there was a coconut.
		if ( _scoreTickerComplete == false &&
			 _scoreAnimationTime < SCORE_ANIMATION_TIME )
		{
			_scoreAnimationTime += Time.deltaTime;
			if ( _scoreAnimationTime < SCORE_ANIMATION_TIME )
			{
				// The label grows from 1 to 1.5 over the pulse; after 0.25 seconds it is at 1.25.
				float scale = 1f + ( _scoreAnimationTime / SCORE_ANIMATION_TIME ) * 0.5f;
				detailValueText.transform.localScale = new Vector3( scale, scale, scale );
			}
			else
			{
				detailValueText.transform.localScale = new Vector3( 1f, 1f, 1f );
			}
		}
	}
	
	void LoadScore()
	{
		// Update score
		_score = Persistence.HasKey( "LastScore" ) ? Persistence.GetInt( "LastScore" ) : -1;
		// Deleting the key right after reading means a second visit without a new saved score gets
		// -1.
		Persistence.DeleteKey( "LastScore" );
		Persistence.Save();
	}
	
	/// <summary>
	/// Writes the label only when no pulse is running or the ticker is done, and reveals at most
	/// one coconut per call, the next in order.
	/// </summary>
	void SetScore( int score )
	{
		if ( _scoreTickerComplete ||
			 _scoreAnimationTime >= SCORE_ANIMATION_TIME )
		{
			detailValueText.Text = score.ToString( "n0" );
			detailValueText.transform.localScale = new Vector3( 1f, 1f, 1f );
			
			// Check for coconuts.
			if ( _lastCoconutIndex < 3 && score >= _coconutScores[_lastCoconutIndex] )
			{
				coconutText.gameObject.SetActive( true );
				coconuts[_lastCoconutIndex].gameObject.SetActive( true );
				coconuts[_lastCoconutIndex].ResetAnimation();
				AudioManager.Play( "fruit_cheer" );
				
				// Animate the score.
				if ( _scoreTickerComplete == false &&
					_coconutScores[_lastCoconutIndex] > 0 )
				{
					_scoreToAnimate = _coconutScores[_lastCoconutIndex];
					detailValueText.Text = _scoreToAnimate.ToString( "n0" );
					// The ticker keeps counting during the pulse, so the label jumps ahead once
					// the pulse ends.
					_scoreAnimationTime = 0f;
				}
				++_lastCoconutIndex;
			}
		}
	}
	
	public int GetScore()
	{
		return _score;
	}
	
	void OnButtonPressed( AutoSpriteControlBase button )
	{
	}

	void OnReplayPressed()
	{
		AudioManager.StopMusic();
		ApplicationState.currentUserLocationInApplication = userAppLocation.kUserIn_Game;
		Application.LoadLevel( "Match" );
	}
  
  /// <summary>
  /// Pops this panel without a transition, then opens the mission screen if any achievements are
  /// unclaimed, else the tournament screen.
  /// </summary>
  public void userPressedEscape()
  {
    Debug.Log("CompletionMenu::userPressedEscape");
				FlowManager.instance.popPanelWithNoTransition();
				if (AchievementSystem.instance.getUnclaimedAchievements().Count > 0)
				{
					FlowManager.instance.pushMissionScreen();
				}
				else
				{
					FlowManager.instance.pushTournamentScreen();
				}
  }

public void appEnteredForeground()
{
	
}

public void servePanel()
{

}

public void unservePanel()
{

}
}
