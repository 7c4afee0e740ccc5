/*
 * Runs a free-reward menu with three sources: a countdown that grants TimerReward of the chosen
 * currency when it reaches zero, a rewarded video shown through AdsManager, and a randomly chosen
 * Tapjoy content type. The countdown survives restarts through two PlayerPrefs keys. RewardTimer
 * holds the seconds left and LastGameTime holds a DateTime.ToBinary value stored as text. Start
 * reads both keys, and ClosePanel or CollectTimerReward write them. Update ticks the shared
 * rewardTime and canCollectReward fields and keeps FreeCashTimeTxt current, while OpenPanel
 * switches between entries of Panels by GameObject name and types each title in with a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

using Tapjoy;

public class FreeCashPanel : MonoBehaviour
{
	private Animator anim;

	public enum rewards{Cash , Gold};
	public rewards RewardType;
	
	public Text FreeCashTimeTxt;
	public enum tapjoycontents {Offerwall , Video , Interstitial};
	public tapjoycontents tapjoytype;
	TapJoy_Controller tapjoy;
	
	public enum videos {UnityRewardVideo , HeyzappRewardVideo , Random};
	public videos VideoType;
	
	public float TimeInSecondsToRewardAfter = 1800;
	public int TimerReward = 100;
	public int videoReward = 100;
	float rewardTime;
	public DateTime CurrentTime;
	public DateTime PreviousTime;
	DateTime OldDate;

	DateTime currentDate;
	TimeSpan Difference;
	bool canCollectReward;

	/// <summary>
	/// One switchable sub-panel paired with the Text its title is typed into; msgSpeed is the delay
	/// per character in seconds.
	/// </summary>
	[System.Serializable]
	public class PanelSystem
	{
		public GameObject panel;
		public Text TitleMsg;
		public float msgSpeed = 0.2f;
		
		public void Enable()
		{
			panel.SetActive(true);
		}
		
		public void Disable()
		{
			panel.SetActive(false);
		}
		
		/// <summary>
		/// Clears the title, then appends one character after each wait, so a 10-character message
		/// at 0.2 s takes 2 s to appear; it runs on this MonoBehaviour via setTitleMessage, so
		/// StopAllCoroutines in ClosePanel halts it.
		/// </summary>
		public IEnumerator typeMessage(string message)
		{
			TitleMsg.text = string.Empty;
			
			foreach(char c in message)
			{
				yield return new WaitForSeconds(msgSpeed);
				TitleMsg.text += c;
			}
		}
	}


	public PanelSystem[] Panels;
	string tempMsg = string.Empty;
	void Start()
	{
		if(GetComponentInChildren<Animator>())
		{
			anim = GetComponentInChildren<Animator>();
		}
		// With no saved timer the reward is collectable at once, and the full interval is stored
		// so later launches have a value to count down from.
		if(PlayerPrefs.HasKey("RewardTimer") == false)
		{
			PlayerPrefs.SetFloat("RewardTimer" , TimeInSecondsToRewardAfter);
			canCollectReward = true;
			rewardTime = 0;
			FreeCashTimeTxt.text = "Collect!\n" + TimerReward.ToString() + " " + RewardType.ToString();
		}
		else
		{
			currentDate = DateTime.Now;
			// LastGameTime holds a DateTime.ToBinary value as text, restored here to measure the
			// time spent away.
			long temp = Convert.ToInt64(PlayerPrefs.GetString("LastGameTime"));
			DateTime oldDate = DateTime.FromBinary(temp);
			
			Difference = currentDate.Subtract(oldDate);
			
			// Time left is the saved remainder minus the time away: a saved 1800 with 600 s
			// elapsed gives 1200, and a result at or below zero means the wait finished while the
			// game was closed.
			rewardTime = PlayerPrefs.GetFloat("RewardTimer") - Convert.ToSingle(Difference.TotalSeconds);
			
			if(rewardTime > 0)
			{
				canCollectReward = false;
			}
			else
			{
				canCollectReward = true;
				rewardTime = 0;
				FreeCashTimeTxt.text = "Collect!\n" + TimerReward.ToString() + " " + RewardType.ToString();
			}
		}
		
		// Seeds the timestamp on the first run so the next Start has something to parse.
		if(PlayerPrefs.HasKey("LastGameTime") == false)
		{
			PlayerPrefs.SetString("LastGameTime" , DateTime.Now.ToBinary().ToString());
		}
		if(tapjoy == null){
			tapjoy = FindObjectOfType<TapJoy_Controller>();
		}

		print("================================================================");
		print("reward time : "+ rewardTime.ToString());
		print("Last game time : " + PlayerPrefs.GetString("LastGameTime"));
		print("Difference : " + Convert.ToSingle(Difference.TotalSeconds));
		print("Reward Time Pref : " + PlayerPrefs.GetFloat("RewardTimer"));
		print("================================================================");


		OpenPanel("MainPanel");
	}
	
	
	void Update()
	{
		if(!canCollectReward)
		{
			// Counts down by frame time, so 1200 s shows as 00h 20m 00s; at zero the reward
			// becomes collectable and counting stops until CollectTimerReward restarts it.
			if(rewardTime > 0)
			{
				rewardTime -= Time.deltaTime;
				TimeSpan t = TimeSpan.FromSeconds( rewardTime );
				
				FreeCashTimeTxt.text = "Collect In:\n" + string.Format("{0:D2}h {1:D2}m {2:D2}s", 
				                                                       t.Hours, 
				                                                       t.Minutes, 
				                                                       t.Seconds);
			}
			else
			{
				rewardTime = 0;
				FreeCashTimeTxt.text = "Collect!\n" + TimerReward.ToString() + " " + RewardType.ToString(); 
				canCollectReward = true;
			}
			
		}
	}
	
	
	
	public void OpenPanel(string name)
	{
		tempMsg = string.Empty;
		// The named panel is shown and given a title, and every other panel except MainPanel is
		// hidden, so MainPanel stays as the backdrop; a name matching none of the titled cases
		// gets an empty title because tempMsg was cleared.
		foreach(PanelSystem pan in Panels)
		{
			if(pan.panel.name.Equals(name))
			{
				pan.Enable();
				if(name.Equals("TapjoyPanel"))
				{
					tempMsg = "Complete offers to earn \n Free Cash";
				}
				else if(name.Equals("VideoCashPanel"))
				{
					tempMsg = "Watch video to earn \n" + videoReward.ToString() + " " + RewardType.ToString();
				}
				else if(name.Equals("TimerRewardPanel_timer_running"))
				{
					// Embeds the current countdown text, so the title is a snapshot taken when the
					// panel opens and does not keep ticking.
					tempMsg = "Earn " + TimerReward.ToString() + " " + RewardType.ToString() + " FREE! \n" + FreeCashTimeTxt.text + "\n \n Watch Video or Complete offer to earn more Cash";
				}
				else if(name.Equals("TimerRewardPanel_No_Timer"))
				{
					tempMsg = "Congratulations!\n You have earned " + TimerReward.ToString() + " " + RewardType.ToString() +"\nCome back in: \n 30m 00s";
				}
				else if(name.Equals("MainPanel"))
				{
					tempMsg = "Free Cash";
				}
			
				setTitleMessage(pan , tempMsg);
			}
			else
			{
				if(pan.panel.name != "MainPanel")
				{
					pan.Disable();
				}
			}
		}
	}
	
	public void ClosePanel(string name)
	{
		foreach(PanelSystem pan in Panels)
		{
			if(pan.panel.name.Equals(name))
			{
				pan.Disable();
				// Stops any title that is still being typed.
				StopAllCoroutines();
				
				if(name.Equals("MainPanel"))
				{
					if(anim != null)
					{
						anim.SetTrigger("In");
					}
					// Saves the remaining seconds together with the moment they were measured,
					// which is what Start subtracts from on the next load.
					if(canCollectReward == false)
					{
						PlayerPrefs.SetString("LastGameTime" , DateTime.Now.ToBinary().ToString());
						PlayerPrefs.SetFloat("RewardTimer" , rewardTime);
					}
					
					// Closing MainPanel tears down the whole menu object.
					Destroy(this.gameObject);
					
				}
			}
		}
	}
	
	void setTitleMessage(PanelSystem CurrentPanel , string TitleMessage)
	{
		StartCoroutine(CurrentPanel.typeMessage(TitleMessage));
	}
	
	public void TapJoyRewards()
	{
		if(tapjoy != null)
		{
			// Range with int bounds excludes 150, giving 0–149: 0–19 picks interstitial (20 of
			// 150), 20–79 picks video (60), and 80–149 picks offerwall (70).
			int TjNum =  UnityEngine.Random.Range(0 , 150);
			if(TjNum < 20)
			{
				tapjoytype = tapjoycontents.Interstitial;
			}
			else if(TjNum < 80)
			{
				tapjoytype = tapjoycontents.Video;
			}
			else if(TjNum < 150)
			{
				tapjoytype = tapjoycontents.Offerwall;
			}
			
			if(tapjoytype == tapjoycontents.Offerwall)
			{
				tapjoy.Call_Content("Offerwall");
			}
			else if(tapjoytype == tapjoycontents.Video)
			{
				tapjoy.Call_Content("Video");
			}
			else if(tapjoytype == tapjoycontents.Interstitial)
			{
				tapjoy.Call_Content("Interstitial");
			}
		}
	}
	
	public void VideoRewards()
	{
		// Every video type is served by AdsManager's rewarded video; it subscribes only when one is ready.
		if(!AdsManager.Instance.HasRewardedVideo())
		{
			return;
		}
		// Removing the handler first keeps it attached only once, even when the button is pressed
		// repeatedly.
		AdsManager.Instance.OnRewardedVideoCallBack -= VideoRewardCallBack;
		AdsManager.Instance.OnRewardedVideoCallBack += VideoRewardCallBack;
		AdsManager.Instance.ShowRewardedVideo(RewardType == rewards.Gold ? global::RewardType.Gold : global::RewardType.Cash, videoReward);
	}

	void VideoRewardCallBack(RewardVideoResults result, global::RewardType type, int reward)
	{
		// Detaches itself so each show pays out at most once; only a Completed result grants
		// videoReward, in the currency selected by RewardType.
		AdsManager.Instance.OnRewardedVideoCallBack -= VideoRewardCallBack;
		if(result == RewardVideoResults.Completed)
		{
			GameController game = FindObjectOfType<GameController>();
			if(RewardType == rewards.Cash)
			{
				game.UpdateCash(videoReward);
			}
			else if(RewardType == rewards.Gold)
			{
				game.UpdateGold(videoReward);
			}
		}
	}
	
	public void CollectTimerReward()
	{
		if(canCollectReward)
		{
			if(RewardType == rewards.Cash)
			{
				GameController game = FindObjectOfType<GameController>();
				game.UpdateCash(TimerReward);
			}
			else if(RewardType == rewards.Gold)
			{
				GameController game = FindObjectOfType<GameController>();
				game.UpdateGold(TimerReward);
			}
			// Restarts at the full interval, saved with the timestamp that goes with it.
			canCollectReward = false;    
			PlayerPrefs.SetFloat("RewardTimer" , TimeInSecondsToRewardAfter);
			PlayerPrefs.SetString("LastGameTime" , DateTime.Now.ToBinary().ToString());
			rewardTime = PlayerPrefs.GetFloat("RewardTimer");
			OpenPanel("TimerRewardPanel_No_Timer");
		}
		else
		{
			// While the countdown runs, the panel only reports the time left.
			OpenPanel("TimerRewardPanel_timer_running");
		}
	}
	
}
