/*
 * Shows the player's statistics screen as two scrollable text columns built fresh on each entry,
 * with a trophy case whose trophies open an info popup. The internal camera and the drag container
 * are switched on only while the state is entered, and switched off again only once the tween-out
 * finishes.
 */
using System;
using UnityEngine;

public class StatsMenuState : MenuState
{
	public tk2dTextMesh LeftText;
	public tk2dTextMesh RightText;
	
	public Camera InternalCamera;
	
	public TrophyCase TrophyCase;
	public tk2dSpriteCollectionData TrophySpriteCollection;
	
	public DraggableContainer DraggableContainer;
	
	/// <summary>
	/// The screen starts inert: its camera and dragging stay off until EnterState. The trophy click
	/// handler is attached once for the object's lifetime.
	/// </summary>
	private void Awake()
	{
		this.TrophyCase.TrophyClicked += this.OnTrophyClicked;
		this.InternalCamera.enabled = false;
		this.DraggableContainer.enabled = false;
	}
	
	protected override void EnterState(object pExtraParameter)
	{
		// Stats are rebuilt before anything tweens in, so the text and the scroll limit are
		// current when the screen becomes visible.
		this.UpdateStats();
		this.TrophyCase.Refresh();
		this.DraggableContainer.enabled = true;
		this.InternalCamera.enabled = true;
		this.Invoke("OnEnteredState", this.TweenInBistates());
	}
	
	public override void LeaveState()
	{
		// The camera and drag container stay active until the tween-out ends, and only then is the
		// leave completed.
		this.Invoke("OnStatesTweenedOut", this.TweenOutBistates());
	}
	
	protected void OnStatesTweenedOut()
	{
		this.InternalCamera.enabled = false;
		this.DraggableContainer.enabled = false;
		this.OnLeftState();
	}
	
	protected void OnBackButton()
	{
		this.MenuStateCollection.SwitchToState("Start");
	}

	private void OnTrophyClicked(CollectibleDatabase.CollectibleData pTrophy)
	{
		// The popup text is the trophy name wrapped in the localized left and right decoration
		// strings, then a newline and the description.
		string trophyText = EVDAFEN.LanguageManager.Instance.GetText("cl_name_decoration_left") + EVDAFEN.LanguageManager.Instance.GetText(pTrophy.NameStringId) + EVDAFEN.LanguageManager.Instance.GetText("cl_name_decoration_right") + "\n" + EVDAFEN.LanguageManager.Instance.GetText(pTrophy.DescriptionStringId);
		MessagePopup.Parameters parameters = MessagePopup.Parameters.MakeMessage(
			trophyText,
			x => false);
		// The icon comes from the trophy sprite collection at three-quarters scale.
		parameters.IconCollection = this.TrophySpriteCollection;
		parameters.IconName = pTrophy.RewardTokenIconId;
		parameters.IconScale = 0.75F;
		this.MenuStateCollection.ShowPopup("Message", parameters);
		EVDAFEN.IcyTowerMetrics.LogEvent("Screen_TrophyInfo");
	}
	
	protected void UpdateStats()
	{
		EVDAFEN.LanguageManager language = EVDAFEN.LanguageManager.Instance;
		EVDAFEN.TwoColumnLayout layout = new EVDAFEN.TwoColumnLayout();
		EVDAFEN.PlayerProfile profile = EVDAFEN.PlayerProfileRegistry.Instance.ActiveProfile;
		EVDAFEN.PlayerStats stats = profile.Stats;

		// Entries without a value act as section headings. AddIfNonZero omits stats the player has
		// never earned.
		layout.AddBreak();
		
		layout.Add("stats_profile");
		layout.Add("stats_alltimefloor", profile.AlltimeHighestFloor);
		// The level number is shown as the stored PlayerLevel plus one.
		layout.Add("stats_level", profile.LevelTitle + " " + language.GetText("stats_level_value", profile.PlayerLevel + 1));
		
		layout.AddBreak();
		
		layout.Add("stats_most");
		layout.Add("stats_mostpowerups_singlegame", stats.PowerupsPickedUpSingleGame);
		layout.Add("stats_mostcoins_singlegame", profile.AlltimeHighestCoins);
		layout.Add("stats_mostrewardtokens_singlegame", stats.RewardTokensPickedUpSingleGame);
		layout.AddIfNonZero("stats_mostcoins_magnet", stats.MostCoinsUsingMagnet);
		layout.AddIfNonZero("stats_mostcoins_wallwalk", stats.MostCoinsUsingWallwalk);
		layout.AddIfNonZero("stats_mostcoins_umbrella", stats.MostCoinsUsingUmbrella);
		layout.AddIfNonZero("stats_highest_nocoins", stats.HighestFloorWithoutCoins);
		layout.Add("stats_highest_fall", stats.HighestFall);
		
		layout.Add("stats_streak_1", stats.LongestJumpStreakSingle);
		layout.Add("stats_streak_2", stats.LongestJumpStreakDouble);
		layout.Add("stats_streak_3", stats.LongestJumpStreakTriple);
		layout.Add("stats_streak_4", stats.LongestJumpStreakQuadruple);

		layout.AddBreak();
		
		// Reads speedup records 1, 2, 3 and onward until one returns 0. The first zero ends the
		// list, so later records are never shown.
		for(int i=1;;++i)
		{
			int highestFloor = stats.GetHighestFloorOnSpeedupRecord(i);
			if(highestFloor == 0)
			{
				break;
			}
			layout.Add("stats_speedup_record_" + i,highestFloor);
		}
		
		layout.AddBreak();
		
		layout.Add("stats_alltime");
		layout.Add("stats_sessions_started", stats.SessionsStarted);
		layout.Add("stats_sessions_quit", stats.SessionsQuit);
		layout.Add("stats_alltimejumps", stats.TimesJumped);
		layout.Add("stats_alltimeclimbed", stats.FloorsClimbed);
		layout.Add("stats_alltimecoins", profile.AlltimeCoinsCollected);
		layout.Add("stats_alltimespent", profile.AlltimeCoinsSpent);
		layout.Add("stats_alltimepowerups", stats.PowerupsPickedUp);
		layout.Add("stats_alltimerewardtokens", stats.RewardTokensPickedUp);

		layout.AddIfNonZero("stats_alltime_kickbacks", stats.BoosterUsesKickback);
		layout.AddIfNonZero("stats_alltime_rockets", stats.BoosterUsesRocket);
		layout.AddIfNonZero("stats_alltime_doublecoins", stats.BoosterUsesDoubleCoins);
		layout.AddIfNonZero("stats_alltime_coinucopias", stats.BoosterUsesCoinucopia);
		layout.AddIfNonZero("stats_alltime_powershowers", stats.BoosterUsesPowerShower);
		layout.AddIfNonZero("stats_alltime_quickfixes", stats.BoosterUsesQuickFix);
		
		// The average coins per session is guarded against zero sessions. For example, 1500 coins
		// over 10 sessions shows 150.
		layout.Add("stats_avgcoins", (stats.SessionsStarted > 0 ? ((float)profile.AlltimeCoinsCollected / stats.SessionsStarted) : 0));
		layout.Add("stats_avgfloors", stats.AverageFloorsPerSession);
		
		layout.Add("stats_stuntscompleted", profile.StuntsProgress.CompletedStuntsCount);

		layout.AddBreak();

		layout.Add("Version", EVDAFEN.BuildVersion.Version.ToString());

		this.LeftText.text = layout.Left;
		this.LeftText.Commit();
		this.RightText.text = layout.Right;
		this.RightText.Commit();

		// The scroll limit is the left column's rendered height plus a 10-unit margin, made
		// negative. For example, 400 units of text gives a MaximumOffset of -410. Both columns are
		// assumed to be about the same height.
		Vector2 dimensions = LeftText.GetMeshDimensionsForString(LeftText.text);
		float height = dimensions.y + 10f;

		this.DraggableContainer.MaximumOffset = -height;
	}

	/// <summary>
	/// Back returns to the start menu.
	/// </summary>
	protected override void OnBack()
	{
		this.OnBackButton();
	}
}
