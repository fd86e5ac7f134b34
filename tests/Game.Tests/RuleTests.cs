/*
 * Pins down the rules beneath the player's jobs: tier targets and rewards, countdown steps, shop
 * and food states, and saving. Most tests seed saved values, relaunch, then read the screen,
 * ControlCenter fields and saved keys. The protection and oil tests hand scene colliders one by
 * one to the role's OnTriggerEnter2D during the guide's first pause, so each pickup or hit is
 * checked alone. Two tests call DecimalHelper and MessageDispatch directly.
 */
using System.Collections.Generic;
using System.IO;
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules under the jobs: tiers, countdowns, purchases, food states, protection, saving.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// All launches in a test share one prefs file, so a later call overwrites only the keys it
    /// names.
    /// </summary>
    private void LaunchWith(params (string key, int value)[] saved)
    {
        LaunchAfterGuides(0, 5);
        foreach ((string key, int value) in saved)
        {
            ToolsManager.SaveData(key, value);
        }
        Launch();
    }

    [Fact]
    public void AdTierShowsProgressThenPaysAndRaisesItsTarget()
    {
        LaunchWith(("ADNum", 3), ("DisTotalNum", 5));
        Click(Lobby + "Achieve");
        string row = AchievementRow("1");
        // 3 ads against a target of 5 fill the bar to 3 / 5 = 0.6, with a reward of 100 and no
        // claim button.
        Assert.Equal(0.6f, At(row + "/ProgressBg/Progress").GetComponent<Image>().fillAmount, 3);
        Assert.Equal("100", Text(row + "/RewardNum"));
        Assert.False(Shown(row + "/GetReward"));
        LaunchWith(("ADNum", 10), ("DisTotalNum", 10));
        Click(Lobby + "Achieve");
        row = AchievementRow("1");
        Assert.False(Shown(row + "/ProgressBg"));
        Assert.Equal("120", Text(row + "/RewardNum"));
        Click(row + "/GetReward");
        Click("Canvas/UIAD/Panel/AchievementBg/GetReward");
        Assert.Equal(120, Center.goldTotal);
        // Claiming at 10 of 10 pays 120 and raises the tier: the target goes from 10 to 15 and the
        // reward from 120 to 140, while the count stays at 10.
        Assert.Equal(15, ToolsManager.LoadData<int>("DisTotalNum"));
        Assert.Equal("140", Text(row + "/RewardNum"));
        Assert.Equal("10", Text(row + "/ProgressBg/Rate/Cur"));
    }

    [Theory]
    [InlineData("1", "ADNum", "DisTotalNum", 80, "300")]
    [InlineData("3", "GameNum", "GameTotalNum", 40, "150")]
    [InlineData("2", "RewardCount", "RewardTotalNum", 80, "250")]
    public void CounterRewardsStopRisingAtTheirCap(string id, string countKey, string targetKey, int target, string reward)
    {
        // Count and target are set to the same high value, so the row shows its capped reward. Row
        // 1 stops at 300, past the 100, 120 and 140 of its first tiers.
        LaunchWith((countKey, target), (targetKey, target));
        Click(Lobby + "Achieve");
        Assert.Equal(reward, Text(AchievementRow(id) + "/RewardNum"));
    }

    [Fact]
    public void CountersWithNothingCountedRestartAtTheFirstTier()
    {
        LaunchWith(("GameTotalNum", 12), ("RewardTotalNum", 15));
        Click(Lobby + "Achieve");
        // With nothing counted, saved targets of 12 and 15 fall back to the first tiers, 4 and 5,
        // and the game target is saved back as 4.
        Assert.Equal("4", Text(AchievementRow("3") + "/ProgressBg/Rate/Total"));
        Assert.Equal("5", Text(AchievementRow("2") + "/ProgressBg/Rate/Total"));
        Assert.Equal(4, ToolsManager.LoadData<int>("GameTotalNum"));
    }

    [Fact]
    public void FinishedRoundsAndClaimedRewardsCountTowardAchievements()
    {
        LaunchWith(("TimeIndex", 0), ("TimeNum", 0), ("RewardCount", 2));
        Engine.Wait(1.1f);
        // With TimeIndex and TimeNum at 0 the reward is ready within 1.1 s. A claim raises
        // RewardNum and RewardCount by one each, and a finished round raises GameNum.
        Click(Lobby + "UIReward");
        Assert.Equal(1, ToolsManager.LoadData<int>("RewardNum"));
        Assert.Equal(3, ToolsManager.LoadData<int>("RewardCount"));
        Click(Lobby + "StartBtn");
        Engine.Wait(1.6f);
        Swipe(true);
        WaitFor(() => Shown("Canvas/UISettlement"), 20);
        Assert.Equal(1, ToolsManager.LoadData<int>("GameNum"));
    }

    [Fact]
    public void HighMetresRowNeedsARecordAboveItsTarget()
    {
        LaunchWith(("DisMax", 100));
        Click(Lobby + "Achieve");
        Assert.False(Shown(AchievementRow("5") + "/GetReward"));
        LaunchWith(("DisMax", 101));
        Click(Lobby + "Achieve");
        // The record must exceed the target: 100 leaves row 5 closed and 101 opens it, while row 6
        // stays closed.
        Assert.True(Shown(AchievementRow("5") + "/GetReward"));
        Assert.False(Shown(AchievementRow("6") + "/GetReward"));
        Click(AchievementRow("5") + "/GetReward");
        Click("Canvas/UIAD/Panel/AchievementBg/GetReward");
        Assert.Equal("5", ToolsManager.LoadData<string>("Achievement"));
    }

    [Fact]
    public void SecondDayLoginUnlocksTheRoleThroughTheRewardPanel()
    {
        LaunchWith(("DayTime", System.DateTime.Now.Day % 28 + 1), ("DayTotalTime", 1));
        Engine.Frame();
        Click(Lobby + "Achieve");
        Click(AchievementRow("4") + "/GetReward");
        Click("Canvas/UIAD/Panel/AchievementBg/GetReward");
        Assert.Equal("4", ToolsManager.LoadData<string>("Achievement"));
        // A login-day total of 1 plus a new day opens row 4, and claiming it puts Role1 straight
        // into use.
        Assert.Equal((int)FoodState.USE, ToolsManager.LoadData<int>("Role1"));
        Click(Lobby + "Save");
        Click("Canvas/UIFood/Left");
        Engine.Wait(0.5f);
        Click("Canvas/UIFood/Right");
        Assert.Equal("State0", At("Canvas/UIFood/State/StateImg").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void RewardCountdownRunsDownAndItsGoldStepsStopAtTheLast()
    {
        LaunchWith(("TimeIndex", 5), ("TimeNum", 0), ("RewardNum", 9));
        Engine.Wait(1.1f);
        Assert.Equal("可领取状态", At(Lobby + "UIReward/RewardAnim").GetComponent<DragonBones.UnityArmatureComponent>().animation.lastAnimationName);
        Click(Lobby + "UIReward");
        // At the last step, TimeIndex 5, a claim pays 300 and the next countdown still reads
        // 30:00, so the steps go no further.
        Assert.Equal(300, Center.goldTotal);
        Engine.Wait(2);
        Assert.Equal("30:00", Text(Lobby + "UIReward/Time"));
    }

    [Fact]
    public void SecondClaimPaysTheNextStep()
    {
        LaunchWith(("TimeIndex", 1), ("TimeNum", 0), ("RewardNum", 1));
        Engine.Wait(1.1f);
        Click(Lobby + "UIReward");
        // Step 1 pays 100 and moves TimeIndex to 2; the first step, in JobTests, pays 50.
        Assert.Equal(100, Center.goldTotal);
        Assert.Equal(2, ToolsManager.LoadData<int>("TimeIndex"));
    }

    [Fact]
    public void ShopSellsWithExactlyEnoughGold()
    {
        LaunchAfterGuides(10, 0);
        Click(Lobby + "Shop");
        Click("Canvas/UIShop/StrengthPanel/Item0/Buy");
        Assert.Equal(0, ToolsManager.LoadData<int>("GoldNum"));
        Assert.Equal(5, ToolsManager.LoadData<int>("EneryNum"));
        // Gold equal to the price, 10, is enough: gold drops to 0 and no tips panel opens.
        Assert.False(Shown("Canvas/UIAD/Panel"));
    }

    [Fact]
    public void FoodStatesShowLocksAndTheFirstTurnsBackToTheLast()
    {
        LaunchAfterGuides(5, 5);
        Click(Lobby + "Save");
        Assert.False(Shown("Canvas/UIFood/Root/Items/Item (0)/lock"));
        Assert.True(Shown("Canvas/UIFood/Root/Items/Item (1)/lock"));
        Click("Canvas/UIFood/Right");
        // Right from the first food wraps round to the last, index 4, whose state is OPEN. With 5
        // gold, buying it shows the tips panel.
        Assert.Equal(4, Center.roleIndex);
        Assert.Equal((int)FoodState.OPEN, Center.stateIndex);
        Click("Canvas/UIFood/State");
        Assert.Equal("金币不足", Text("Canvas/UIAD/Panel/AssetBg/Content"));
        Click("Canvas/UIAD/Panel/AssetBg/Return");
        Click("Canvas/UIFood/Return");
        Click(Lobby + "Save");
        Swipe(false);
        Assert.Equal(4, Center.roleIndex);
        Assert.Equal("Eggplant", At("Canvas/UIFood/Root/Items").GetChild(4).Find("Role").GetComponent<Image>().sprite.name);
        // A reopened panel reached by a swipe also lands on index 4, whose role image uses the
        // Eggplant sprite in full white.
        Assert.Equal(Color.white, At("Canvas/UIFood/Root/Items/Item (4)/Role").GetComponent<Image>().color);
    }

    /// <summary>
    /// The first round with the meat, whose health bonus is one, held at the guide's first pause so
    /// that only the scene items handed to the role here touch it.
    /// </summary>
    private RoleCtrl StartMeatRound()
    {
        Launch();
        LaunchWithMeat();
        Click(Lobby + "Open");
        Click(Lobby + "StartBtn");
        WaitFor(() => Shown("Canvas/UIGuide/Guide0"), 8);
        return At("Canvas/Meat/Role").GetComponent<RoleCtrl>();
    }

    private static Collider2D Item(string path)
    {
        return At("Canvas/Obstacle/" + path).GetComponent<Collider2D>();
    }

    [Fact]
    public void ProtectionIsUsedInOrderQuickInvincibleHealthBonusThenHealth()
    {
        RoleCtrl role = StartMeatRound();
        Assert.True(Shown("Canvas/Meat/HealthInvin"));
        // The meat starts with its health bonus shown. With quick and invincible both taken, the
        // first spike leaves invincible still shown.
        role.OnTriggerEnter2D(Item("Row3/Center/Quick"));
        role.OnTriggerEnter2D(Item("Row2/Center/Invinclible"));
        role.OnTriggerEnter2D(Item("Row0/Left/Ci1"));
        Assert.True(Shown("Canvas/Meat/Invinclible"));
        Engine.Wait(7.1f);
        // 7.1 s outlasts quick and its 2 s tail, so this spike spends invincible. The next spends
        // the bonus and leaves health at 1, and only the hit after that lowers it to 0.
        role.OnTriggerEnter2D(Item("Row0/Left/Ci1"));
        Assert.False(Shown("Canvas/Meat/Invinclible"));
        Assert.True(Shown("Canvas/Meat/HealthInvin"));
        role.OnTriggerEnter2D(Item("Row5/Left/Ji2"));
        Assert.False(Shown("Canvas/Meat/HealthInvin"));
        Assert.Equal(1, role.Health);
        role.OnTriggerEnter2D(Item("Row1/Right/To1"));
        Assert.Equal(0, role.Health);
        Assert.True(Shown("Canvas/Meat/Hurt"));
    }

    [Fact]
    public void AnInvincibilityUnusedInARoundIsGoneInTheNext()
    {
        Launch();
        Click(Lobby + "Open");
        PlayGuideRound();
        Click("Canvas/UISettlement/Bg/Return");
        Engine.Wait(8); // the guide's quick runs out
        Click(Lobby + "StartBtn");
        RoleCtrl role = At("Canvas/Egg/Role").GetComponent<RoleCtrl>();
        int health = role.Health;
        // Nothing unused carries into the new round: the first hit costs one health.
        role.OnTriggerEnter2D(Item("Row1/Right/To1"));
        Assert.Equal(health - 1, role.Health);
    }

    [Fact]
    public void OilIsPassedWhenQuickEndsInvincibleOrTheBonusElseSlides()
    {
        RoleCtrl role = StartMeatRound();
        UIRoleCtrl lanes = Center.uiRoleCtrl[1];
        role.OnTriggerEnter2D(Item("Row3/Center/Quick"));
        // Oil is passed while quick lasts. After quick and its tail end, each oil spends
        // invincible and then the bonus, and only the fourth moves the role out of lane 1.
        role.OnTriggerEnter2D(Item("Row2/Right/Oil"));
        Assert.Equal(1, lanes.curPosIndex);
        Engine.Wait(7.1f);
        role.OnTriggerEnter2D(Item("Row2/Center/Invinclible"));
        role.OnTriggerEnter2D(Item("Row2/Right/Oil"));
        Assert.False(Shown("Canvas/Meat/Invinclible"));
        Assert.Equal(1, lanes.curPosIndex);
        role.OnTriggerEnter2D(Item("Row2/Right/Oil"));
        Assert.False(Shown("Canvas/Meat/HealthInvin"));
        Assert.Equal(1, lanes.curPosIndex);
        role.OnTriggerEnter2D(Item("Row2/Right/Oil"));
        Assert.NotEqual(1, lanes.curPosIndex);
    }

    [Fact]
    public void QuickDoublesTheSpeedThenLeavesAShortInvincibleTail()
    {
        RoleCtrl role = StartMeatRound();
        float speed = Center.valueVariable.bgTime;
        role.OnTriggerEnter2D(Item("Row3/Center/Quick"));
        // Quick doubles bgTime for about 5 s. After that, Speed gives way to SpeedInvin for about
        // 2 more seconds.
        Assert.Equal(speed * 2, Center.valueVariable.bgTime);
        Engine.Wait(5.1f);
        Assert.Equal(speed, Center.valueVariable.bgTime);
        Assert.False(Shown("Canvas/Meat/Speed"));
        Assert.True(Shown("Canvas/Meat/SpeedInvin"));
        Engine.Wait(2);
        Assert.False(Shown("Canvas/Meat/SpeedInvin"));
    }

    [Fact]
    public void MonsterAttacksStopWhenTheGuidePauses()
    {
        Launch();
        Click(Lobby + "Open");
        Click(Lobby + "StartBtn");
        WaitFor(() => Shown("Canvas/UIGuide/Guide0"), 8);
        Engine.Wait(20);
        // Twenty seconds at the paused guide pass with no warning and with the monster's animation
        // stopped.
        Assert.False(Shown("Canvas/UIMonsterAttack/Left/Warn"));
        Assert.False(At("Canvas/Monster").GetComponent<DragonBones.UnityArmatureComponent>().animation.isPlaying);
    }

    [Fact]
    public void SavedValuesAreUnreadableAndComeBackEqual()
    {
        Launch();
        ToolsManager.SaveData("Achievement", "0135");
        // The file must not contain the saved text, yet a relaunch reads it back equal, and
        // ClearData removes the key.
        Assert.DoesNotContain("0135", File.ReadAllText(PlayerPrefs.path));
        Launch();
        Assert.Equal("0135", ToolsManager.LoadData<string>("Achievement"));
        ToolsManager.ClearData("Achievement");
        Assert.False(ToolsManager.IsHaveKey("Achievement"));
    }

    [Theory]
    [InlineData("3.1", 2, "3.10")]
    [InlineData("5", 2, "5.00")]
    [InlineData("3.99", 0, "3")]
    [InlineData("-2.789", 1, "-2.7")]
    public void CutDecimalPadsAndCutsWithoutRounding(string value, int n, string expected)
    {
        // The result keeps exactly n decimals, so ToString pads 3.1 to 3.10. Digits past n are
        // dropped toward zero, so -2.789 gives -2.7, not -2.8.
        Assert.Equal(expected, DecimalHelper.CutDecimalWithN(decimal.Parse(value), n).ToString());
    }

    [Fact]
    public void DispatchCallsListenersInOrderAndHonoursRemovalDuringAPost()
    {
        List<string> calls = new List<string>();
        MessageDispatch dispatch = MessageDispatch.GetInstance();
        System.Action<NotifyEvent> first = null;
        System.Action<NotifyEvent> second = e => calls.Add("second " + e.arguments[0]);
        first = e => { calls.Add("first"); dispatch.RemoveNormalMsgListener(99, first); };
        dispatch.AddMsgListener(99, first);
        dispatch.AddMsgListener(99, second);
        // In the first post, first removes itself and second still runs with 7. The second post
        // calls only second, and once second is removed the third post calls nothing.
        dispatch.PostMsgNotification(new NotifyEvent(99, this, 7));
        dispatch.PostMsgNotification(new NotifyEvent(99, this, 8));
        dispatch.RemoveNormalMsgListener(99, second);
        dispatch.PostMsgNotification(new NotifyEvent(99, this, 9));
        Assert.Equal(new[] { "first", "second 7", "second 8" }, calls);
    }
}
