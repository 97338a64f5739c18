/*
 * A collectible bonus that, once AwardBonus runs, plays its sprite animations, grants coins and a
 * boost, shows a reward text and can hide itself after a delay. Awake overwrites frequency,
 * duplicate permission and coin amount from the remote config entry named after bonusName, and
 * records the text's scale and position before hiding it. A granted boost is appended to the
 * bonusBoost0, bonusBoost1 persistence sequence at the first free index, which BonusBoostsManager
 * reads back. Update drives the text pop-in frame by frame from the animation fields near the end
 * of the class.
 */
using UnityEngine;
using System.Collections;

public class BonusItem : MonoBehaviour
{
	public string bonusName;

	public int coinsGiven;
	/// <summary>
	/// The fractional spread around coinsGiven; BonusItemsManager assigns it to each item it hands
	/// out.
	/// </summary>
	public float coinVariance;
	public string boostGiven;
	
	[System.Serializable]
	public class AnimationToPlay
	{
		public SpriteSheet spriteSheet;
		public int animationIndex;
		public float delay;
	}
	
	public AnimationToPlay[] animationsToPlay;
	
	// probability and configuration
	public float frequency;
	public bool allowDuplicate;
	public float hideDelay;
	public bool alwaysClone = false;

	[System.Serializable]
	public class BonusText
	{
		public SpriteText text;
		public float showDelay;
		public bool animateIn;
		public float animateDuration;

		private Vector3 _localPosition;
		
		public Vector3 localPosition { get; set; }
	}	

	public BonusText bonusText;

	public string audioName = "";

	private void Awake()
	{
		// These values replace whatever the inspector set, so changes to these three fields belong
		// in the remote config.
		Properties bonusProperties = RemoteConfig.config.GetProperties("bonus").GetProperties("bonus_" + bonusName);
		frequency = bonusProperties.GetFloat("frequency");
		allowDuplicate = bonusProperties.GetBool("allow_duplicate");
		coinsGiven = bonusProperties.GetInt("coins_to_give");
		
		if(bonusText != null && bonusText.text != null)
		{
			_bonusTextFinalScale = bonusText.text.transform.localScale;
			// The overshoot size for the pop-in, 1.5 times the authored scale.
			_bonusTextLargeScale = _bonusTextFinalScale * 1.5f;
			
			bonusText.text.gameObject.SetActive(false);
			
			bonusText.localPosition = bonusText.text.transform.localPosition;
		}
	}

	void Update()
	{
		if(_bonusTextAnimating)
		{
			_bonusTextAnimTime += Time.deltaTime;
			
			// The animation ends once elapsed time reaches animateDuration, and the else branch
			// then snaps to the exact final scale.
			_bonusTextAnimating = _bonusTextAnimTime < bonusText.animateDuration;
			if(_bonusTextAnimating)
			{
				float progress = _bonusTextAnimTime / bonusText.animateDuration;
				// The first 75% of the time scales from zero up to the overshoot, and the last 25%
				// eases back. With animateDuration 1, progress 0.375 gives 0.75 of the final scale
				// and 0.875 gives 1.25.
				if(progress < .75f)
				{
					// grow up to large scale
					bonusText.text.transform.localScale = _bonusTextLargeScale * (progress / .75f);
				}
				else
				{
					// go down from large scale to final scale
					bonusText.text.transform.localScale = _bonusTextLargeScale - (_bonusTextLargeScale - _bonusTextFinalScale) * ((progress - .75f) / .25f);
				}
			}
			else
			{
				// ensure final scale is correct
				bonusText.text.transform.localScale = _bonusTextFinalScale;
			}
		}
	}
	
	public void PlayAudio()
	{
		if(audioName != string.Empty)
		{
			AudioManager.Play(audioName);
		}
	}
	
	public void AwardBonus()
	{
		// play any animations
		for(int i = 0; i < animationsToPlay.Length; ++i)
		{
			AnimationToPlay animToPlay = animationsToPlay[i];
			if(animToPlay.delay > 0f)
			{
				StartCoroutine(DelayedPlayAnim(animToPlay));
			}
			else
			{
				animToPlay.spriteSheet.SetAnimation(animToPlay.animationIndex, 0);
			}
		}
		
		// give coins
		if(coinsGiven > 0)
		{
			// Multiplies by a random factor between 1 - coinVariance and 1 + coinVariance and
			// truncates; coinsGiven 100 with variance 0.25 gives 75 to 125.
			int coinsToGive = (int)(coinsGiven * (1f + Random.Range(-coinVariance, coinVariance)));
			if(bonusText != null && bonusText.text != null)
			{
				bonusText.text.Text = coinsToGive.ToString();
			}
			
			PlayerData.instance.addCoinsWithoutMultiplier(coinsToGive);
		}
		
		// give boost
		if(boostGiven != null && boostGiven != string.Empty)
		{
			int boostSlot = 0;
			// Finds the first index without a key, so a new boost extends the sequence without
			// overwriting earlier entries.
			while(Persistence.HasKey("bonusBoost" + boostSlot))
			{
				++boostSlot;
				// just incrementing, boostslot variable is what we want at the end of this loop
			}
			
			Persistence.SetString("bonusBoost" + boostSlot, boostGiven);
		}
		
		if(bonusText != null && bonusText.text != null)
		{
			if(bonusText.showDelay > 0f)
			{
				// Invoke calls the method by its string name, so these names must match the
				// methods.
				Invoke("ShowBonusText", bonusText.showDelay);
			}
			else
			{
				ShowBonusText();
			}
		}
		
		if(hideDelay > 0f)
		{
			Invoke("Hide", hideDelay);
		}
	}
	
	private IEnumerator DelayedPlayAnim(AnimationToPlay animToPlay)
	{
		yield return new WaitForSeconds(animToPlay.delay);
		animToPlay.spriteSheet.SetAnimation(animToPlay.animationIndex, 0);
	}

	private void ShowBonusText()
	{
		bonusText.text.gameObject.SetActive(true);
		// Restores the position captured in Awake each time the text is shown.
		bonusText.text.transform.localPosition = bonusText.localPosition;
		
		if(bonusText.animateIn)
		{
			_bonusTextAnimating = true;
			_bonusTextAnimTime = 0f;
		}
	}
	
	/// <summary>
	/// Animation state read by Update; it starts only when animateIn is on.
	/// </summary>
	bool _bonusTextAnimating = false;
	float _bonusTextAnimTime = 0f;
	Vector3 _bonusTextFinalScale;
	Vector3 _bonusTextLargeScale;
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}

}
