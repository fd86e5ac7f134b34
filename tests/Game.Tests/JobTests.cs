/*
 * Drives the game through its scenes as a player would, one job per test. Each test seeds
 * preferences through the GameTest launch helpers, then clicks and swipes by object path and lets
 * simulated time pass with Engine.Wait or WaitFor. It then checks which objects are shown, the
 * screen texts, fields of the ControlCenter singleton and the keys read back with
 * ToolsManager.LoadData. A Launch in mid-test restarts from the saved preferences file, so those
 * steps check what survives a restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One short test for each job in JOBS.md, in its order.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void LoadingFillsTheSliderShowsTheRolesAndActivatesTheGame()
    {
        Launch("Loading");
        Slider slider = At("Loading/Slider").GetComponent<Slider>();
        // WaitFor allows 60 frames per simulated second, so this gives the slider 300 frames to
        // pass 0.55. At that point the third role icon must already be shown and the fourth still
        // hidden, so the icons follow the progress.
        WaitFor(() => slider.value > 0.55f, 5);
        Assert.True(Shown("Loading/RoleGroup/Role2"));
        Assert.False(Shown("Loading/RoleGroup/Role3"));
        // The label is the slider value times 100, truncated to an int, with a percent sign: 0.578
        // gives "57%", not 58.
        Assert.Equal((int)(slider.value * 100) + "%", Text("Loading/Text"));
        WaitFor(() => GameObject.Find("Canvas") != null, 6);
        Assert.NotNull(ControlCenter.GetInstance());
    }

    [Fact]
    public void LobbyGuideStepsSeedTotalsThenLaterLaunchesLoadThem()
    {
        Launch();
        Assert.True(Shown(Lobby + "Open"));
        Assert.False(Shown(Lobby + "StartBtn"));
        Assert.False(Shown("Canvas/UIAsset"));
        Click(Lobby + "Open");
        Assert.True(Shown(Lobby + "StartBtn/Finger"));
        Assert.True(Shown("Canvas/UIAsset"));
        Assert.False(Shown("Canvas/UIAsset/GoldImg/Num/Add"));
        // Open seeds the totals the asset bar shows: 200 gold and 11 energy.
        Assert.Equal("200", Text("Canvas/UIAsset/GoldImg/Num"));
        Assert.Equal("11", Text("Canvas/UIAsset/StrengthImg/Num"));
        PlayGuideRound();
        Click("Canvas/UISettlement/Bg/Return");
        Assert.True(Shown(Lobby + "Shop") && Shown(Lobby + "Achieve") && Shown(Lobby + "Set"));
        int gold = Center.goldTotal;
        Assert.NotEqual(200, gold);
        Launch();
        Assert.Equal(gold.ToString(), Text("Canvas/UIAsset/GoldImg/Num"));
        // Gold must have changed during the round, so the relaunch reads a saved value. Energy
        // comes back as 10, one under the 11 shown before the round was started.
        Assert.Equal("10", Text("Canvas/UIAsset/StrengthImg/Num"));
    }

    [Fact]
    public void ARoundSpendsEnergyScrollsCollectsAndEndsOnAnEnemy()
    {
        LaunchAfterGuides(0, 5);
        Click(Lobby + "StartBtn");
        // A second click while the round starts is refused: Engine.Click returns the disabled
        // message instead of null.
        Assert.Equal(Lobby + "StartBtn is disabled", Engine.Click(Lobby + "StartBtn"));
        Engine.Wait(0.4f);
        // At 0.4 s the energy total is still 5, and by 0.6 s the label reads 4, so the energy is
        // taken between the two checks.
        Assert.Equal(5, Center.strengthTotal);
        Engine.Wait(0.2f);
        Assert.Equal("4", Text("Canvas/UIAsset/StrengthImg/Num"));
        Engine.Wait(5);
        Assert.False(Shown("Canvas/Bg/UIBg"));
        Assert.True(Shown("Canvas/Monster"));
        Assert.True(int.Parse(Text("Canvas/UIAsset/DisNum")) > 0);
        Assert.Contains(At("Canvas/CoastCtrl").GetComponentsInChildren<CoastItemCtrl>(), c => c.gameObject.activeSelf);
        Assert.NotEmpty(At("Canvas/Obstacle").GetComponentsInChildren<ObstacleInit>());
        Assert.True(Center.goldTotal > 0);
        Swipe(true);
        // A left swipe puts the first lane controller at index 0, the Left lane in the lane order
        // used in the monster test.
        Assert.Equal(0, Center.uiRoleCtrl[0].curPosIndex);
        WaitFor(() => Shown("Canvas/UISettlement"), 15);
    }

    [Fact]
    public void StartWithoutEnergyShowsTheTips()
    {
        LaunchAfterGuides(0, 0);
        Click(Lobby + "StartBtn");
        Assert.Equal("体力不足", Text("Canvas/UIAD/Panel/AssetBg/Content"));
        Engine.Wait(1);
        Assert.True(Shown("Canvas/Bg/UIBg"));
    }

    /// <summary>A round with the meat, whose health bonus takes the early centre oil, so the role stays in the centre.</summary>
    private void StartMeatRound()
    {
        // Guide flags and totals are saved first, then the meat keys on top; each takes effect at
        // the next Launch.
        LaunchAfterGuides(0, 5);
        LaunchWithMeat();
        Click(Lobby + "StartBtn");
    }

    [Fact]
    public void GoldHandDoublesCoinsWithItsMark()
    {
        StartMeatRound();
        WaitFor(() => Shown("Canvas/Meat/GoldHand"), 30);
        Assert.True(At("Canvas/Meat/GetGold/Gold").gameObject.activeSelf);
        int gold = Center.goldTotal;
        WaitFor(() => Center.goldTotal != gold, 10);
        // The next change of the gold total must be exactly +2 (14 to 16, say), so one coin counts
        // twice while the hand is shown.
        Assert.Equal(gold + 2, Center.goldTotal);
    }

    [Fact]
    public void ObstacleGuidePausesAtEachItemAndEndsAfterTheSeventh()
    {
        Launch();
        Click(Lobby + "Open");
        Click(Lobby + "StartBtn");
        WaitFor(() => Shown("Canvas/UIGuide/Guide0"), 8);
        // The distance is read at the first pause. A swipe the wrong way leaves the role in the
        // centre lane, index 1, and the distance unchanged, so the run stays frozen.
        string distance = Text("Canvas/UIAsset/DisNum");
        Swipe(false);
        Engine.Wait(1);
        Assert.Equal(1, Center.uiRoleCtrl[0].curPosIndex);
        Assert.Equal(distance, Text("Canvas/UIAsset/DisNum"));
        Swipe(true);
        // The asked-for left swipe closes the first prompt at once. At the second prompt a left
        // swipe is ignored, and only a right swipe moves on.
        Assert.False(Shown("Canvas/UIGuide/Guide0"));
        WaitFor(() => Shown("Canvas/UIGuide/Guide1"), 5);
        Swipe(true);
        Assert.True(Shown("Canvas/UIGuide/Guide1"));
        Swipe(false);
        for (int i = 2; i < 7; i++)
        {
            WaitFor(() => Shown("Canvas/UIGuide/Click"), 10);
            Assert.True(Shown("Canvas/UIGuide/Guide" + i + "/Guide"));
            Click("Canvas/UIGuide/Click");
        }
        WaitFor(() => Shown("Canvas/UISettlement"), 3);
        Assert.Equal(1, ToolsManager.LoadData<int>("guideBos"));
        Launch();
        // After the seventh prompt the guide is saved as seen, and a later launch builds an
        // obstacle root with six children.
        Assert.Equal(6, At("Canvas/Obstacle").childCount);
    }

    [Fact]
    public void MonsterWarnsOnTheRoleLaneAndSweepsItsFork()
    {
        StartMeatRound();
        // Warn and ChaZi are looked up once under Left and then followed by reference, so their
        // parent names show which lane object holds them when they appear. Both must match the
        // lane of the second lane controller: index 1 gives Center.
        Transform warn = At("Canvas/UIMonsterAttack/Left/Warn");
        Transform chaZi = At("Canvas/UIMonsterAttack/Left/ChaZi");
        WaitFor(() => warn.gameObject.activeInHierarchy, 20);
        string lane = new[] { "Left", "Center", "Right" }[Center.uiRoleCtrl[1].curPosIndex];
        Assert.Equal(lane, warn.parent.name);
        WaitFor(() => chaZi.gameObject.activeInHierarchy, 4);
        Assert.Equal(lane, chaZi.parent.name);
        float y = chaZi.position.y;
        Engine.Wait(0.2f);
        // Within 0.2 s the fork's y must rise, so it sweeps upward.
        Assert.True(chaZi.position.y > y);
    }

    [Fact]
    public void EndOfRoundKeepsTheRecordSavesGoldAndReturnsToTheLobby()
    {
        LaunchAfterGuides(0, 5);
        Click(Lobby + "StartBtn");
        Engine.Wait(8);
        Swipe(true);
        WaitFor(() => Shown("Canvas/UISettlement"), 20);
        int record = ToolsManager.LoadData<int>("DisMax");
        Assert.True(record > 0);
        Assert.True(Shown("Canvas/UISettlement/Bg/HigNum"));
        Assert.Equal(record.ToString(), Text("Canvas/UISettlement/Bg/HigNum/Num"));
        Assert.Equal(Center.goldTemp.ToString(), Text("Canvas/UISettlement/Bg/RewardNum/Num"));
        Assert.Equal(Center.goldTotal, ToolsManager.LoadData<int>("GoldNum"));
        Click("Canvas/UISettlement/Bg/Return");
        Assert.True(Shown("Canvas/Bg/UIBg"));
        Click(Lobby + "StartBtn");
        // The second round is cut short at 1.6 s, so its distance stays under the record. CurNum
        // is shown in place of HigNum, and DisMax keeps the first round's value.
        Engine.Wait(1.6f);
        Swipe(false);
        WaitFor(() => Shown("Canvas/UISettlement"), 20);
        Assert.True(Shown("Canvas/UISettlement/Bg/CurNum"));
        Assert.True(int.Parse(Text("Canvas/UISettlement/Bg/CurNum/Num")) < record);
        Assert.Equal(record, ToolsManager.LoadData<int>("DisMax"));
    }

    [Fact]
    public void ShopSwitchesTabsSellsEnergyForGoldOrSaysGoldIsShort()
    {
        // Starting from 20 gold and no energy, the first item costs 10 and gives 5 energy, which
        // leaves 10 gold; the second item then gets the tips panel.
        LaunchAfterGuides(20, 0);
        Click(Lobby + "Shop");
        Assert.True(Shown("Canvas/UIShop/StrengthPanel"));
        Click("Canvas/UIShop/ToggleGroup/GoldTog");
        Assert.True(Shown("Canvas/UIShop/GoldPanel"));
        Assert.False(Shown("Canvas/UIShop/StrengthPanel"));
        Click("Canvas/UIShop/ToggleGroup/StrengthTog");
        Click("Canvas/UIShop/StrengthPanel/Item0/Buy");
        Assert.Equal("10", Text("Canvas/UIAsset/GoldImg/Num"));
        Assert.Equal("5", Text("Canvas/UIAsset/StrengthImg/Num"));
        Click("Canvas/UIShop/StrengthPanel/Item1/Buy");
        Assert.Equal("金币不足", Text("Canvas/UIAD/Panel/AssetBg/Content"));
        Click("Canvas/UIAD/Panel/AssetBg/Return");
        Click("Canvas/UIShop/Close");
        Assert.False(Shown("Canvas/UIShop"));
    }

    [Fact]
    public void TimedRewardCountsDownThenPaysAndCounts()
    {
        LaunchAfterGuides(0, 5);
        Engine.Wait(2.5f);
        Assert.Equal("00:58", Text(Lobby + "UIReward/Time"));
        Click(Lobby + "UIReward");
        Assert.Equal("时间未到", Text(Lobby + "UIReward/Word/Content"));
        Engine.Wait(60);
        Click(Lobby + "UIReward");
        // After another minute the claim pays the first step of 50 gold and counts one claim. Two
        // seconds later the next countdown reads 03:00.
        Assert.Equal(50, Center.goldTotal);
        Assert.Equal(1, ToolsManager.LoadData<int>("RewardNum"));
        Engine.Wait(2);
        Assert.Equal("03:00", Text(Lobby + "UIReward/Time"));
    }

    [Fact]
    public void NewDayResetsTheLoginRows()
    {
        LaunchAfterGuides(0, 5);
        // Day % 28 + 1 never equals today's day of month (day 5 gives 6, day 28 gives 1, day 31
        // gives 4), so the next launch sees a new day.
        ToolsManager.SaveData("DayTime", System.DateTime.Now.Day % 28 + 1);
        ToolsManager.SaveData("DayLogin", 1);
        Launch();
        Engine.Frame();
        Assert.Equal(0, ToolsManager.LoadData<int>("DayLogin"));
        // The new day clears the daily login flag and raises the login-day total to 2. Login row 0
        // is then listed again, and row 4 can be claimed.
        Assert.Equal(2, ToolsManager.LoadData<int>("DayTotalTime"));
        Click(Lobby + "Achieve");
        Assert.True(Shown(AchievementRow("0")));
        Assert.True(Shown(AchievementRow("4") + "/GetReward"));
    }

    [Fact]
    public void AchievementsListTheOpenRowsAndPayAClaim()
    {
        LaunchAfterGuides(0, 5);
        // Achievement holds the ids of claimed rows as one string, so with "5" saved, row 5 is
        // left out of the list.
        ToolsManager.SaveData("Achievement", "5");
        Launch();
        Click(Lobby + "Achieve");
        Assert.Null(AchievementRow("5"));
        Assert.Equal("0", Text(AchievementRow("1") + "/ProgressBg/Rate/Cur"));
        Assert.Equal("5", Text(AchievementRow("1") + "/ProgressBg/Rate/Total"));
        string login = AchievementRow("0");
        Click(login + "/GetReward");
        Assert.Equal("50", Text("Canvas/UIAD/Panel/AchievementBg/Num"));
        // The row's GetReward only opens the panel showing 50. The panel's own GetReward pays,
        // hides the row and sets DayLogin.
        Click("Canvas/UIAD/Panel/AchievementBg/GetReward");
        Assert.Equal(50, Center.goldTotal);
        Assert.False(Shown(login));
        Assert.Equal(1, ToolsManager.LoadData<int>("DayLogin"));
    }

    [Fact]
    public void FoodChoiceTurnsBuysUsesAndOpensTheAchievementRow()
    {
        LaunchAfterGuides(30, 5);
        Click(Lobby + "Save");
        Assert.Equal("鸡蛋\n没有特殊能力", Text("Canvas/UIFood/Info/Text"));
        Click("Canvas/UIFood/Left");
        Assert.Equal(1, Center.roleIndex);
        // State on a food that is still locked opens the achievement list with row 4 on top.
        Click("Canvas/UIFood/State");
        Assert.True(Shown("Canvas/UIAchievement"));
        Assert.Equal("4", At(AchievementContent).GetChild(0).GetComponent<AchievementItem>().Id);
        Click("Canvas/UIAchievement/UIBg/Return");
        Engine.Wait(0.5f);
        Click("Canvas/UIFood/Left");
        // Role index 2 costs 10. The first State click buys it (30 gold down to 20), and the
        // second puts it in use, showing Cucumber instead of Egg.
        Assert.Equal("10", Text("Canvas/UIFood/State/GoldState/Num"));
        Click("Canvas/UIFood/State");
        Assert.Equal(20, Center.goldTotal);
        Click("Canvas/UIFood/State");
        Assert.Equal(2, Center.usedRole);
        Assert.True(Shown("Canvas/Cucumber"));
        Assert.False(Shown("Canvas/Egg"));
        Click("Canvas/UIFood/Return");
        Assert.True(Shown(Lobby + "StartBtn") && Shown(Lobby + "Save"));
        Assert.Equal(1, ToolsManager.LoadData<int>("Role2"));
    }

    [Fact]
    public void SettingsSwitchMusicAndSoundsAndALaunchRestoresThem()
    {
        LaunchAfterGuides(0, 5);
        AudioSource music = At("SoundMananger/Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Click(Lobby + "Set");
        Click("Canvas/UISet/Panel/SetBg/Sound/SoundTog");
        Assert.False(music.isPlaying);
        Click("Canvas/UISet/Panel/SetBg/Sound/VoiceTog");
        var sounds = new System.Collections.Generic.List<string>();
        // Only reports raised during the Right click are collected, and with both switches off
        // none are expected.
        Engine.Reported += sounds.Add;
        Click("Canvas/UISet/Panel/SetBg/Right");
        Engine.Reported -= sounds.Add;
        Assert.Empty(sounds);
        Assert.True(Shown("Canvas/UISet/Panel/SetBg/Info"));
        Assert.False(Shown("Canvas/UISet/Panel/SetBg/Sound"));
        Click("Canvas/UISet/Panel/SetBg/Left");
        Assert.True(Shown("Canvas/UISet/Panel/SetBg/Sound"));
        Click("Canvas/UISet/Panel/SetBg/Close");
        Assert.False(Shown("Canvas/UISet/Panel"));
        Launch();
        Assert.False(At("SoundMananger/Music").GetComponent<AudioSource>().isPlaying);
        Assert.False(At("Canvas/UISet/Panel/SetBg/Sound/SoundTog").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.False(At("Canvas/UISet/Panel/SetBg/Sound/VoiceTog").GetComponent<UnityEngine.UI.Toggle>().isOn);
    }

    [Fact]
    public void LobbyViewGuideWalksTheLobbyAndIsSavedAsSeen()
    {
        Launch();
        Click(Lobby + "Open");
        PlayGuideRound();
        Click("Canvas/UISettlement/Bg/Return");
        // Returning from the first round starts the lobby guide with the full mask. Four Click
        // prompts, each due within 2 s, lead to the Save step.
        Assert.True(Shown("Canvas/UIViewGuide/MaskAll") && Shown("Canvas/UIViewGuide/Guide0"));
        for (int i = 1; i < 5; i++)
        {
            WaitFor(() => Shown("Canvas/UIViewGuide/Click"), 2);
            Click("Canvas/UIViewGuide/Click");
        }
        Assert.True(Shown("Canvas/UIViewGuide/MaskSave") && Shown("Canvas/UIViewGuide/Guide4"));
        Click(Lobby + "Save");
        Assert.True(Shown("Canvas/UIViewGuide/Guide5"));
        Swipe(true);
        Assert.False(Shown("Canvas/UIViewGuide/Guide5"));
        Assert.Equal(1, ToolsManager.LoadData<int>("guideView"));
    }

    [Fact]
    public void AdButtonCountsAWatchedAd()
    {
        LaunchAfterGuides(0, 5);
        Click(Lobby + "AD");
        Assert.Equal(1, Center.adNum);
        Assert.Equal(1, ToolsManager.LoadData<int>("ADNum"));
    }

    [Fact]
    public void SavedProgressIsEncryptedAndKeptBetweenLaunches()
    {
        Launch();
        Click(Lobby + "Open");
        PlayGuideRound();
        Click("Canvas/UISettlement/Bg/Return");
        int gold = Center.goldTotal;
        Launch();
        string file = File.ReadAllText(PlayerPrefs.path);
        // The prefs file names the GoldNum key but holds no "<int>" text. Gold, record and guide
        // flag all come back after the relaunch.
        Assert.Contains("GoldNum", file);
        Assert.DoesNotContain("<int>", file);
        Assert.Equal(gold.ToString(), Text("Canvas/UIAsset/GoldImg/Num"));
        Assert.Equal(ToolsManager.LoadData<int>("DisMax"), Center.higtMetres);
        Assert.True(Center.higtMetres > 0);
        Assert.Equal(1, Center.isGuide);
    }

    [Fact]
    public void HelpersCutDecimalsAndGiveUnixSeconds()
    {
        Assert.Equal(3.14m, DecimalHelper.CutDecimalWithN(3.14159m, 2));
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The ±1 range allows for a second boundary between reading now and the helper's own
        // clock.
        Assert.InRange(Tools.TimeStamp.GetTimeStamp(), now - 1, now + 1);
        Assert.InRange(long.Parse(DecimalHelper.GetTimeStamp()), now - 1, now + 1);
    }
}
