/*
 * Fills and animates a mission end screen, for a fail or a completion, and credits the player's
 * account. ShowMissionFinishScreen or ShowSpecialMissionFinishScreen copies the run's stats from
 * GameStats, calls SetEndScreenResult, then sets Time.timeScale to 0; the tweens are set to
 * unscaled update, so the screen keeps animating while gameplay is paused. SetEndScreenResult
 * works out the payout for FailType, credits Account at once, and stages each bar with SetBarStats
 * at growing delays, ending with a PulseEffect on the balance display. The reward video button
 * plays an ad, and a successful result runs RewardVideoComplete, which reuses the stored reward,
 * bonuses and stats to add a second payout.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using I2.Loc;
using DG.Tweening;
using WelbeVel;
using WelbeVel.UI;
using WelbeVel.Analytics;

public class MissionFinishUI : MonoBehaviour
{
    /// <summary>
    /// One animated row of the screen; any of its Text, Transform or CanvasGroup references may be
    /// left unset, and the matching part of the animation is skipped.
    /// </summary>
    [Serializable]
    public class StatsBar
    {
        public Text CashText;
        public Transform CashObject;
        public Text GoldText;
        public Transform GoldObject;
        public CanvasGroup CanvasGroup;

        /// <summary>
        /// Last value shown by the cash tween; the next SetBarStats on this bar counts from it, and
        /// PulseEffect compares the new balance against it.
        /// </summary>
        [HideInInspector]
        public float CurrentCashCount;
        [HideInInspector]
        public float CurrentGoldCount;
        
    }

    [Serializable]
    public class DifficultyInfo
    {
        public string Difficulty;
        public string LocalisedID;
        public Color Color;
    }

    /// <summary>
    /// Chooses which branch of SetEndScreenResult and RewardVideoComplete runs for this screen.
    /// </summary>
    public enum eFailType
    {
        Failed,
        Complete,
    }
    [Space]
    public eFailType FailType;
    /// <summary>
    /// Indexed directly by the difficulty from LoadInScenes, so it needs an entry for every
    /// difficulty value; index 0 is used when LoadInScenes is missing.
    /// </summary>
    public DifficultyInfo[] Difficultys;

    public Text DifficultyText;
    public Text CurrentEpisodeText;
    public Text CurrentMissionText;
    [Space]
    public StatsBar MissionRewardBar;
    public StatsBar GoldenShipBonus;
    public StatsBar UnitsDestroyedBar;
    public StatsBar ItemDropsBar;
    public StatsBar RepairBar;
    public StatsBar TotalBar;

    [Space]
    public UIButton RewardVideo;
    protected List<Tween> _tweenPool = new List<Tween>();

    /// <summary>
    /// Duration in seconds of each bar's count tween, and also the step between bar delays, so bar
    /// n starts after Speed * n.
    /// </summary>
    public float Speed = 1;
    /// <summary>
    /// Hard currency added when the reward video finishes on a fail screen.
    /// </summary>
    public int GoldReward = 2;

    /// <summary>
    /// Shows the account balance rather than a gained amount; it is pulsed by PulseEffect, not
    /// counted up.
    /// </summary>
    public StatsBar CurrentCurrency;

    /// <summary>
    /// Overwritten from GameStats by both Show methods before SetEndScreenResult reads them.
    /// </summary>
    protected int _unitsDestroyed = 500;
    protected int _itemDropsMoney = 100;
    protected int _itemDropsGold = 14;
    protected int _repairCost = 500;
    protected Mission.MissionReward _missionReward;
    protected SpecialMission.MissionReward _specialMissionReward;
    protected Mission.MissionData _missionData;
    protected SpecialMission.MissionData _specialMissionData;
    /// <summary>
    /// Ship multiplier bonus from the completion branch, kept so RewardVideoComplete can rebuild
    /// the total bar.
    /// </summary>
    protected int softBonus;
    protected int hardBonus;

    protected void Awake()
    {
        // The listener is added once, so each click triggers a single ad request.
        if (RewardVideo != null)
        {
            RewardVideo.onClick.AddListener(OnClick);
        }
    }

    public void ShowMissionFinishScreen(Mission.MissionData missionData)
    {   
        if (RewardVideo != null)
        {
            RewardVideo.Interactable = true;
        }

        // SetEndScreenResult takes the regular reward whenever this is non-null, so
        // _specialMissionData is used only while this stays null.
        _missionData = missionData;

        if (CurrentEpisodeText != null)
        {
            CurrentEpisodeText.text = LoadInScenes.Instance.CurrentCampaign.ToString();
        }


        if (CurrentMissionText != null)
        {
            CurrentMissionText.text = LoadInScenes.Instance.CurrentMission.ToString();
        }

        int difficulty = Singleton<LoadInScenes>.Instance != null ? LoadInScenes.Instance.Difficulty : 0;

        // Uses the localised text when the entry has a LocalisedID, otherwise the raw Difficulty
        // string.
        DifficultyText.text = string.IsNullOrEmpty(Difficultys[difficulty].LocalisedID) ? Difficultys[difficulty].Difficulty : ScriptLocalization.Get(Difficultys[difficulty].LocalisedID);

        DifficultyText.color = Difficultys[difficulty].Color;

        // Pickup totals are rounded to whole numbers, so 12.6 picked-up cash becomes 13.
        _unitsDestroyed = GameStats.Instance.UnitsDestroyed;
        _itemDropsMoney = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpCash);
        _itemDropsGold = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpGold);
        _repairCost = GameStats.Instance.DamageCost;
        SetEndScreenResult();

        // Pauses gameplay after the screen is set up; the tweens started in SetEndScreenResult run
        // on unscaled time, so they still play.
        Time.timeScale = 0;
    }

    /// <summary>
    /// Same steps as ShowMissionFinishScreen, but with special mission data and the special mission
    /// number.
    /// </summary>
    public void ShowSpecialMissionFinishScreen(SpecialMission.MissionData missionData)
    {   
        if (RewardVideo != null)
        {
            RewardVideo.Interactable = true;
        }

        _specialMissionData = missionData;

        if (CurrentEpisodeText != null)
        {
            CurrentEpisodeText.text = LoadInScenes.Instance.CurrentCampaign.ToString();
        }


        if (CurrentMissionText != null)
        {
            CurrentMissionText.text = LoadInScenes.Instance.CurrentSpecialMission.ToString();
        }

        int difficulty = Singleton<LoadInScenes>.Instance != null ? LoadInScenes.Instance.Difficulty : 0;

        DifficultyText.text = string.IsNullOrEmpty(Difficultys[difficulty].LocalisedID) ? Difficultys[difficulty].Difficulty : ScriptLocalization.Get(Difficultys[difficulty].LocalisedID);

        DifficultyText.color = Difficultys[difficulty].Color;

        _unitsDestroyed = GameStats.Instance.UnitsDestroyed;
        _itemDropsMoney = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpCash);
        _itemDropsGold = Mathf.RoundToInt(GameStats.Instance.TotalPickedUpGold);
        _repairCost = GameStats.Instance.DamageCost;
        SetEndScreenResult();

        Time.timeScale = 0;
    }

    protected virtual void SetEndScreenResult()
    {
        int difficulty = Singleton<LoadInScenes>.Instance != null ? LoadInScenes.Instance.Difficulty : 0;

        switch (FailType)
        {
            case eFailType.Failed:
                {
                    SetBarStats(UnitsDestroyedBar, 0, _unitsDestroyed);

                    SetBarStats(ItemDropsBar, Speed, _itemDropsMoney, _itemDropsGold);

                    SetBarStats(RepairBar, Speed * 2, _repairCost, 0, true);

                    // A fail pays no mission reward: pickups minus repairs plus the
                    // units-destroyed value; with 100 picked up, 300 repairs and 500 destroyed the
                    // total is 300.
                    int totalSoft = _itemDropsMoney - _repairCost + _unitsDestroyed;
                    int totalHard = _itemDropsGold;

                    SetBarStats(TotalBar, Speed * 3, totalSoft, totalHard);

                    // The display starts at the balance before crediting, so PulseEffect sees the
                    // change and switches to the new value when its tween starts.
                    CurrentCurrency.CurrentCashCount = Account.Instance.SoftCurrency;
                    CurrentCurrency.CurrentGoldCount = Account.Instance.HardCurrency;
                    CurrentCurrency.CashText.text = Account.Instance.SoftCurrency.ToString();
                    CurrentCurrency.GoldText.text = Account.Instance.HardCurrency.ToString();

                    // Pickups are subtracted back out, so hard currency gains 0 and soft gains
                    // units destroyed minus repairs, 200 in the example above; this can be
                    // negative.
                    Account.Instance.HardCurrency += totalHard - _itemDropsGold;
                    Account.Instance.SoftCurrency += totalSoft - _itemDropsMoney;

                    PulseEffect(CurrentCurrency, Account.Instance.SoftCurrency, Account.Instance.HardCurrency, (Speed * 4));
                }
                break;
            case eFailType.Complete:
                {
                    int soft;
                    int hard;

                    // The regular reward is chosen whenever regular mission data was given;
                    // otherwise the special mission data must be set.
                    if (_missionData != null)
                    {
                        _missionReward = _missionData.GetDifficultyReward(difficulty);
                        soft = _missionReward.SoftCurrencyReward;
                        hard = _missionReward.HardCurrencyReward;
                    }
                    else
                    {
                        _specialMissionReward = _specialMissionData.GetDifficultyReward(difficulty);
                        soft = _specialMissionReward.SoftCurrencyReward;
                        hard = _specialMissionReward.HardCurrencyReward;
                    }

                    // Daily missions double the soft reward and mark daily slot 1 or 2 as done;
                    // any other daily number sets no flag.
                    if (LoadInScenes.Instance.isDailyMission)
                    {
                        soft *= 2;

                        if (LoadInScenes.Instance.dailyMissionNumber == 1)
                        {
                            SecurePlayerPrefs.SetInt("dailyMission1Completed", 1);
                        }
                        else if (LoadInScenes.Instance.dailyMissionNumber == 2)
                        {
                            SecurePlayerPrefs.SetInt("dailyMission2Completed", 1);
                        }
                    }
                    else
                    {
                        // A replay of a level already completed before this run: soft is zeroed
                        // and the Skipped flag cleared if the mission was skipped, otherwise
                        // halved with integer division (75 becomes 37), and hard is set to 0.
                        if (LevelManager.IsLevelCompleted () && !LevelManager.Instance.DidJustComplete ())
                        {
                            if (MissionEvents.Skipped)
                            {
                                MissionEvents.Skipped = false;
                                soft = 0;
                            }
                            else
                            {
                                soft /= 2;
                            }
                            hard = 0;
                        }
                    }

                    CurrentCurrency.CashText.text = Account.Instance.SoftCurrency.ToString();
                    CurrentCurrency.GoldText.text = Account.Instance.HardCurrency.ToString();

                    // The bonus is the extra from the current ship's RewardMultiplier, truncated:
                    // soft 75 with a multiplier of 1.5 gives 37, and a multiplier of 1 gives 0.
                    PlayerShipData tankData = Database.Instance.GetTankData(Account.Instance.CurrentShipIndex);

                    softBonus = (int)(soft * tankData.RewardMultiplier - soft);
                    hardBonus = (int)(hard * tankData.RewardMultiplier - hard);

                    // Delays of 0, Speed, 2 * Speed and onward make the bars count up one after
                    // another; the total bar and the balance pulse both start at Speed * 5.
                    SetBarStats(MissionRewardBar, 0, soft, hard);

                    SetBarStats(GoldenShipBonus, Speed , softBonus, hardBonus);

                    SetBarStats(UnitsDestroyedBar, Speed * 2, _unitsDestroyed);

                    SetBarStats(ItemDropsBar, Speed * 3, _itemDropsMoney, _itemDropsGold);

                    SetBarStats(RepairBar, Speed * 4, _repairCost, 0, true);

                    // The total adds the reward, bonus, pickups and units destroyed, minus
                    // repairs. It is credited immediately, before any animation plays, less the
                    // pickups, which Account credited as they were picked up.
                    int totalSoft = soft + softBonus + _itemDropsMoney - _repairCost + _unitsDestroyed;
                    int totalHard = hard + hardBonus + _itemDropsGold;

                    SetBarStats(TotalBar, Speed * 5, totalSoft, totalHard);

                    CurrentCurrency.CurrentCashCount = Account.Instance.SoftCurrency;
                    CurrentCurrency.CurrentGoldCount = Account.Instance.HardCurrency;

                   
                    Account.Instance.HardCurrency += totalHard - _itemDropsGold;
                    Account.Instance.SoftCurrency += totalSoft - _itemDropsMoney;


                    PulseEffect(CurrentCurrency, Account.Instance.SoftCurrency, Account.Instance.HardCurrency, (Speed * 5));
                }
                break;
            default:
                break;
        }
        // Runs after either branch has changed the balance.
        Account.Instance.SaveSpecials();
    }

    bool isReplay(int curMission)
    {
        return true;
    }

    /// <summary>
    /// Tweens each present text from the bar's last shown value to the target over Speed seconds
    /// after the delay, ignoring timeScale; invert prefixes cash with "- " for costs, while gold
    /// always gets "+ ". With fade set, the bar is reset to alpha 0 and fades in over 0.5 s at the
    /// same delay. Count tweens go into _tweenPool for KillAllTweens; the fade tween does not.
    /// </summary>
    protected void SetBarStats(StatsBar statsBar, float delay, float cash = 0, float gold = 0, bool invert = false, bool fade = true)
    {
        if (statsBar.CashText != null)
        {
            Tween cashTween = DOVirtual.Float(statsBar.CurrentCashCount, cash, Speed, (i) =>
            {
                statsBar.CurrentCashCount = i;
                statsBar.CashText.text = (!invert ? "+ " : "- ") + Mathf.Round(i).ToString();
            });

            _tweenPool.Add(cashTween);
            cashTween.SetUpdate(true).SetDelay(delay);
        }
        if (statsBar.GoldText != null)
        {
            Tween goldTween = DOVirtual.Float(statsBar.CurrentGoldCount, gold, Speed, (i) =>
            {
                statsBar.CurrentGoldCount = i;
                statsBar.GoldText.text = "+ " + Mathf.Round(i).ToString();
            });

            goldTween.SetUpdate(true).SetDelay(delay);
            _tweenPool.Add(goldTween);
        }
        if(statsBar.CanvasGroup != null & fade)
        {
            statsBar.CanvasGroup.alpha = 0;
            statsBar.CanvasGroup.DOFade(1, 0.5f).SetDelay(delay).SetUpdate(true);
        }
    }

    protected void PulseEffect(StatsBar CurrentCurrency, int newCashCurrency, int newGoldCurrency, float delay)
    {
        // Skipped when the new value equals the shown count; otherwise the text shows the old
        // count until the punch-scale tween starts after the delay, then jumps to the new value,
        // for example from 1000 to 1200.
        if (CurrentCurrency.CashObject != null && newCashCurrency != CurrentCurrency.CurrentCashCount)
        {
            if (CurrentCurrency.CashText != null)
            {
                CurrentCurrency.CashText.text = CurrentCurrency.CurrentCashCount.ToString();
            }

            Tween cashTween = CurrentCurrency.CashObject.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.6f, 5, 1).SetUpdate(true).SetDelay(delay).OnStart(() =>
            {
                if (CurrentCurrency.CashText != null)
                {
                    CurrentCurrency.CashText.text = newCashCurrency.ToString();
                }
            });
            _tweenPool.Add(cashTween);
        }

        if (CurrentCurrency.GoldObject != null && newGoldCurrency != CurrentCurrency.CurrentGoldCount)
        {
            if (CurrentCurrency.GoldText != null)
            {
                CurrentCurrency.GoldText.text = CurrentCurrency.CurrentGoldCount.ToString();
            }

            Tween goldTween = CurrentCurrency.GoldObject.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.6f, 5, 1).SetUpdate(true).SetDelay(delay).OnStart(() =>
            {
                if (CurrentCurrency.GoldText != null)
                {
                    CurrentCurrency.GoldText.text = newGoldCurrency.ToString();
                }
            });
            _tweenPool.Add(goldTween);
        }
    }

    /// <summary>
    /// The result handler is registered before the video is requested, so the ads manager's reply
    /// reaches OnRewardResult2.
    /// </summary>
    protected void OnClick()
    {
        MyAdsManager.Instance.SetCallback(OnRewardResult2);
        MyAdsManager.Instance.ShowAds(eMyAdsTypes.VIDEO, "videoeverything");
    }
    
    /// <summary>
    /// Stops every pooled tween, skipping null entries, and empties the pool.
    /// </summary>
    public void KillAllTweens()
    {
        foreach(Tween t in _tweenPool)
        {
            if (t != null)
            {
                t.Kill();
            }
        }

        _tweenPool.Clear();
    }

    #region PM

    protected virtual void RewardVideoComplete()
    {
		switch (FailType)
		{
			
			case eFailType.Failed:
                {
                    // CurrentGoldCount still holds the balance set by SetEndScreenResult, so with
                    // a non-zero GoldReward the pulse fires and shows the new total.
                    Account.Instance.HardCurrency += GoldReward;
                    PulseEffect(CurrentCurrency, Account.Instance.SoftCurrency, Account.Instance.HardCurrency, 0.2f);
                    AnalyticsManager.CreateEvent("VideoRewards", "2 Gold after Loss");
                }
                break;
            case eFailType.Complete:
                {
                    // Resyncs the display counts to the balance now, so the pulse below reflects
                    // only this payout.
                    CurrentCurrency.CurrentCashCount = Account.Instance.SoftCurrency;
                    CurrentCurrency.CurrentGoldCount = Account.Instance.HardCurrency;


                    int currentSoft;
                    int currentHard;

                    // Starts again from the stored base reward, so neither the daily doubling nor
                    // the skip zeroing from SetEndScreenResult applies here; only the replay
                    // halving is repeated.
                    if (_missionReward != null)
                    {
                        currentSoft = _missionReward.SoftCurrencyReward;
                        currentHard = _missionReward.HardCurrencyReward;
                    }
                    else
                    {
                        currentSoft = _specialMissionReward.SoftCurrencyReward;
                        currentHard = _specialMissionReward.HardCurrencyReward;
                    }

                    if (LevelManager.IsLevelCompleted() && !LevelManager.Instance.DidJustComplete())
                    {
                        currentSoft /= 2;
                        currentHard = 0;
                    }

                    // Credits the base amount once more, so the shown reward becomes twice the
                    // base: a reward of 200 soft and 10 hard credits another 200 and 10, and the
                    // bar counts on to 400 and 20.
                    Account.Instance.HardCurrency += currentHard;
                    Account.Instance.SoftCurrency += currentSoft;

                    SetBarStats(MissionRewardBar, 0.2f, currentSoft * 2, currentHard * 2);

                    int totalSoft = (currentSoft * 2) + softBonus + _itemDropsMoney - _repairCost + _unitsDestroyed;
                    int totalHard = (currentHard * 2) + hardBonus + _itemDropsGold;

                    SetBarStats(TotalBar, Speed, totalSoft, totalHard);

                    PulseEffect(CurrentCurrency, Account.Instance.SoftCurrency, Account.Instance.HardCurrency, (Speed * 2));

                    // Turned off after one double reward; both Show methods turn it back on.
                    RewardVideo.Interactable = false;

                    // Analytics
                    AnalyticsManager.CreateEvent("VideoRewards", "Double Reward after Win");
                }
                break;
            default:
                break;
        }
    }

    private void OnRewardResult2(eMyAdsTypes adsTypes, bool ret)
    {
        // Only a finished video with a success result pays, and only while an Account instance
        // exists.
        if(adsTypes == eMyAdsTypes.VIDEO && ret && Singleton<Account>.Instance != null)
        {
            RewardVideoComplete();
        }
    }

    #endregion
}
