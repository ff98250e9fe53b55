/*
 * Drives the stage upgrade UI and StickUpgradeManager through the EngineTest harness, with coins,
 * upgrade levels and the max passed level seeded as PlayerPrefs keys. Btn builds a
 * StageUpgradeButton whose private fields are set by reflection, with a StageController holding
 * two prefabs per upgrade type and a FadeUpAway info prefab. The tests then call SetContent and
 * click, checking texts, images, PlayerPrefs, device calls and the analytics log. The tests for
 * small animated components advance the simulated clock with Step and Wait, often at timeScale 0
 * to show which timers run on unscaled time.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Xunit.Assert;
using U = StickUpgradeType;
using static UnityEngine.EngineHost;

public class StageTests : EngineTest
{
    /// <summary>
    /// Parts created by Btn and kept for later assertions.
    /// </summary>
    GameObject mark; Text count, price; Image coin, lk, fill; Button btn;
    static StickUpgradeManager M => StickUpgradeManager.Instance;
    static GameObject N(string n, Transform p) { var g = new GameObject(n); g.transform.SetParent(p, false); return g; }
    static void S(object o, string f, object v) => SetField(o, f, v);
    static void P(string k, int v) => PlayerPrefs.SetInt(k, v);
    static void Coins(float c) => PlayerPrefs.SetFloat("coins", c);
    /// <summary>
    /// Matches by suffix, so the device prefix need not be repeated in each check.
    /// </summary>
    static bool Called(string s) => DeviceCalls.Any(c => c.EndsWith(s));

    StageUpgradeButton Btn()
    {
        var b = Add<StageUpgradeButton>("Up"); var t = b.transform;
        (btn = b.gameObject.AddComponent<Button>()).onClick.AddListener(b.OnUpgradeItemClicked);
        // Each serialized private field is assigned a freshly created child of the button.
        S(b, "upgradeMark", mark = N("Badge", t));
        S(b, "upgradeText", count = Add<Text>("Count", t));
        S(b, "coinImage", coin = Add<Image>("Coin", t));
        S(b, "lockImage", lk = Add<Image>("Lock", t));
        S(b, "infoText", price = Add<Text>("Price", t));
        S(b, "progressImage", fill = Add<Image>("Progress", t));
        var f = MakePrefab(new GameObject("Info")).AddComponent<FadeUpAway>();
        S(b, "infoPrefab", f); f.text = Add<Text>("Text", f.transform);
        b.stageController = Add<StageController>("Stage");
        // Two prefabs per upgrade type, named "<type>_1" and "<type>_2", one for each item level.
        b.stageController.itemPrefabs = Enum.GetValues<U>()
            .SelectMany(x => new[] { 1, 2 }.Select(l => MakePrefab(new GameObject(x + "_" + l)))).ToArray();
        return b;
    }

    /// <summary>
    /// The coin and lock images are mutually exclusive: coin when the item can be bought, lock
    /// otherwise, with text holding the price or the requirement.
    /// </summary>
    void Shown(bool c, string text) { Equal(c, coin.gameObject.activeSelf); Equal(!c, lk.gameObject.activeSelf); Equal(text, price.text); }

    [Fact]
    public void StageButtonContent()
    {
        // With Light at level 1 and 100 coins, the next item costs 40. The badge shows one
        // affordable upgrade, and the progress bar is half full.
        var b = Btn();
        P("upgrade_Light", 1); Coins(100);
        b.SetContent(M.GetCurrentUpgradeItem());
        Shown(true, "40");
        True(mark.activeSelf); Equal("1", count.text); Equal(0.5f, fill.fillAmount);
        P("upgrade_Speaker", 1); P("upgrade_Floor", 1);
        b.SetContent(M.GetCurrentUpgradeItem());
        // Once Speaker and Floor also reach level 1, the next item is locked and shows "lv.3"
        // instead of a price.
        Shown(false, "lv.3");
        False(mark.activeSelf);
        // Null content shows the lock, clears the text and fills the progress bar completely.
        b.SetContent(null);
        Shown(false, ""); Equal(1f, fill.fillAmount);
    }

    [Fact]
    public void StageButtonClickUpgrades()
    {
        Record("stage_upgrade_light");
        // Trace: Light costs 20, so 100 coins become 80 and its level becomes 1. Right after the
        // click, the fill and the "20" price are still the old values. The refresh to 40 appears
        // only after 0.1 s. The "+0.5/s" popup is parented to the button.
        var b = Btn(); Coins(100);
        b.SetContent(M.GetCurrentUpgradeItem());
        Step();
        Click(btn);
        Equal(80f, GameRecord.CoinsVolume);
        Equal(1, PlayerPrefs.GetInt("upgrade_Light"));
        True(Called("reportEvent(stage, ItemUpgrade, 1)"));
        StartsWith("upgrade_item(", FirebaseAnalytics.Logged.Last());
        Equal(1f, fill.fillAmount); Equal("20", price.text);
        var info = Find("Info(Clone)");
        Same(b.transform, info.transform.parent);
        Equal("+0.5/s", info.GetComponent<FadeUpAway>().text.text);
        Wait(0.1f);
        Equal("40", price.text);
        NotNull(Find("StageItemUpgradedDialog"));
        // The stage event is recorded only when the upgraded dialog is closed, not when the
        // upgrade is bought.
        Empty(Events);
        True(Click("CloseButton"));
        Equal(new[] { "stage_upgrade_light" }, Events);
    }

    [Fact]
    public void StageButtonGuideFifthClick()
    {
        int closes = 0;
        UnityEngine.Events.UnityAction a = () => closes++;
        Reg.OnGuideDialogClose.AddListener(a);
        // Ample coins and a high passed level keep every click from failing on price or on the
        // level gate.
        var b = Btn(); Coins(10000); P("max_passed_level", 20);
        // In guide mode five clicks, each followed by 0.2 s, are needed. The guide-close event
        // fires once, only after the fifth click.
        b.SetContent(M.GetCurrentUpgradeItem(), isFromGuide: true);
        for (int i = 0; i < 5; i++)
        {
            Equal(0, closes);
            Click(btn); Wait(0.2f);
        }
        Reg.OnGuideDialogClose.RemoveListener(a);
        Equal(1, closes);
        Equal(5, M.GetTotalItemUpgradeLevel());
    }

    [Fact]
    public void StageButtonClickBranches()
    {
        // Without coins the click opens PlayGameGuideDialog and upgrades nothing.
        var b = Btn();
        b.SetContent(M.GetCurrentUpgradeItem());
        Click(btn); Step();
        NotNull(Find("PlayGameGuideDialog"));
        Equal(0, M.GetTotalItemUpgradeLevel());
        // With all three items at level 1 the next item is gated, so neither this click nor the
        // click on null content spends coins or shows the dialog.
        Coins(5000); P("upgrade_Light", 1); P("upgrade_Speaker", 1); P("upgrade_Floor", 1);
        b.SetContent(M.GetCurrentUpgradeItem());
        Click(btn); b.SetContent(null); Click(btn);
        Equal(5000f, GameRecord.CoinsVolume);
        Null(Find("StageItemUpgradedDialog"));
        b.SetContent(M.GetCurrentStickmanUpgradeItem());
        // The stickman upgrade still works with progressImage set to null, and its price refreshes
        // to 120 after 0.1 s.
        S(b, "progressImage", null); Click(btn); Wait(0.1f);
        Equal("120", price.text);
        Equal(1, PlayerPrefs.GetInt("upgrade_Stickman"));
        True(Called("reportEvent(stage, StickmanUpgrade, 1)"));
        StartsWith("upgrade_stickman(", FirebaseAnalytics.Logged.Last());
    }

    /// <summary>
    /// Returns the largest x-scale deviation over 240 frames, which detects whether the button's
    /// pulse animation is running.
    /// </summary>
    static float Swing(Transform t)
    {
        float s0 = t.localScale.x, max = 0;
        for (int i = 0; i < 240; i++) { Step(); max = Math.Max(max, Math.Abs(t.localScale.x - s0)); }
        return max;
    }

    [Fact]
    public void StageButtonBadgeFollowsCoins()
    {
        var b = Btn(); Coins(20);
        b.SetContent(M.GetCurrentUpgradeItem());
        Step();
        True(Swing(b.transform) > 0.01f);
        // Spending the coins hides the badge and stops the pulse. Coins written straight to
        // PlayerPrefs need OnCoinCountChanged invoked by hand; then 60 coins cover the 20 and 40
        // upgrades, so the badge shows 2.
        GameRecord.CostCoins(20);
        False(mark.activeSelf);
        Equal(0f, Swing(b.transform));
        Coins(60); Reg.OnCoinCountChanged.Invoke();
        True(mark.activeSelf); Equal("2", count.text);
        True(Swing(b.transform) > 0.01f);
    }

    [Fact]
    public void StageDressCellSelects()
    {
        // With the stickman at level 1, levels 1 and 2 are unlocked and level 3 is locked, because
        // 3 > 1 + 1.
        P("upgrade_Stickman", 1);
        var cells = M.Stickmen.Select(s =>
        {
            var c = Add<StickmanDressCell>("Outfit" + s.level); var t = c.transform;
            var bg = Add<Image>("Bg" + s.level, t).gameObject.AddComponent<Button>();
            bg.onClick.AddListener(c.OnClicked); S(c, "bgButton", bg);
            S(c, "contentImage", Add<Image>("Content", t));
            S(c, "stickmanImage", Add<Image>("Stickman", t));
            S(c, "rareImage", Add<Image>("Rare", t));
            S(c, "unlockedBg", Resources.Load<Sprite>("Images/cell_bg"));
            S(c, "selectedBg", Resources.Load<Sprite>("Images/cell_selected"));
            c.SetStickInfo(s, s.level > 1 + M.GetItemUpgradeLevel(U.Stickman));
            return t;
        }).ToArray();
        Image Img(int i, string n) => cells[i].Find(n).GetComponent<Image>();
        // For the selected cell, the background uses the selected sprite and the content alpha is
        // 0; for every other cell, the normal sprite and alpha 1.
        void Sel(int sel)
        {
            for (int i = 0; i < 3; i++)
            {
                Equal(i == sel ? "cell_selected" : "cell_bg", Img(i, "Bg" + (i + 1)).sprite.name);
                Equal(i == sel ? 0 : 1, Img(i, "Content").color.a);
            }
        }
        Step();
        // The locked cell shows the shaded sprite at scale 1, and clicking it reports false and
        // changes nothing. Unlocked cells show the plain sprite at scale 2.
        Equal("3_shade", Img(2, "Stickman").sprite.name);
        Equal(1f, Img(2, "Stickman").transform.localScale.x);
        False(Click("Bg3"));
        Equal("2", Img(1, "Stickman").sprite.name);
        Equal(2f, Img(1, "Stickman").transform.localScale.x);
        Sel(0);
        True(Click("Bg2"));
        Equal(2, M.GetCurrentStickmanLevel()); Sel(1);
        Click("Bg1");
        Equal(1, M.GetCurrentStickmanLevel()); Sel(0);
    }

    [Fact]
    public void StageUpgradeMsgShowsNewLocation()
    {
        P("upgrade_Light", 1); P("upgrade_Speaker", 1);
        Record("stage_level_up_stage");
        var msg = Add<StageUpgradeMsg>("NewLocation"); var t = msg.transform;
        S(msg, "background", Add<Image>("Background", t));
        S(msg, "newLocationMsg", Add<Text>("Banner", t).gameObject);
        var d = N("Dialog", t); S(msg, "stationDialog", d);
        var name = Add<Text>("Name", d.transform); S(msg, "stationName", name);
        S(msg, "shining", Add<Image>("Shining", d.transform));
        var mask = Add<Image>("Mask", d.transform); S(msg, "locationImgMask", mask);
        var loc = Add<Image>("Loc", mask.transform); S(msg, "locationImg", loc);
        var ok = Add<Button>("Ok", d.transform); ok.onClick.AddListener(msg.OnOkButtonClick); S(msg, "okButton", ok);
        S(msg, "stageImages", new[] { 1, 2, 3 }.Select(i => Resources.Load<Sprite>("Stages/" + i)).ToArray());
        // At timeScale 0 the dialog is still hidden at 2.4 s and visible by 2.6 s, so the sequence
        // runs on unscaled time. With Light and Speaker at level 1 it shows stage image 2 and its
        // name.
        Time.timeScale = 0;
        msg.Show();
        Wait(2.4f);
        False(d.activeSelf);
        Wait(0.2f);
        True(d.activeSelf);
        Equal("Main Street", name.text); Equal("2", loc.sprite.name);
        Click(ok);
        True(Called("reportEvent(stage, upgrade_stage, 2)"));
        // After OK the event arrives between 0.1 s and 0.25 s, and the message object destroys
        // itself.
        Wait(0.1f); Empty(Events);
        Wait(0.15f);
        Single(Events);
        Null(Find("NewLocation"));
    }

    [Fact]
    public void StageUpgradeGuideLeavesAfter8s()
    {
        var g = Add<StageUpgradeGuide>("Guide");
        g.canvasGroup = g.gameObject.AddComponent<CanvasGroup>();
        g.handImage = Add<Image>("Hand", g.transform);
        // The hand has moved away from the origin within 0.6 s. The guide still exists at about
        // 8.1 s and is gone by 8.35 s.
        Step(); Wait(0.6f);
        NotEqual(Vector2.zero, g.handImage.rectTransform.anchoredPosition);
        Wait(7.5f);
        NotNull(Find("Guide"));
        Wait(0.25f);
        Null(Find("Guide"));
    }

    [Fact]
    public void StageDizzyShowsStars()
    {
        var d = Add<Dizzy>("Dizzy");
        d.stars = N("Stars", d.transform); d.stars.SetActive(false);
        // The stars stay hidden at 0.3 s and appear by 0.4 s.
        Step(); Wait(0.3f);
        False(d.stars.activeSelf);
        Wait(0.1f);
        True(d.stars.activeSelf);
    }

    [Fact]
    public void StageFadeScaleAway()
    {
        var r = Add<SpriteRenderer>("Fx"); r.transform.position = new Vector3(0, 1, 0);
        r.gameObject.AddComponent<FadeScaleAway>();
        // At 0.3 s the sprite is still nearly opaque. By 0.95 s its scale has reached 1.5, its y
        // has risen from 1 to 1.5 and its alpha is 0.
        Step(); Wait(0.3f);
        True(r.color.a > 0.9f);
        Wait(0.65f);
        Equal(1.5f, r.transform.localScale.x, 3);
        Equal(1.5f, r.transform.position.y, 3);
        Equal(0f, r.color.a, 3);
    }

    [Fact]
    public void StageTextPlusAnimRisesUnscaled()
    {
        var a = Add<TextPlusAnim>("Plus"); a.number = Add<Text>("N", a.transform);
        // At timeScale 0 the number still rises and reaches y = 300, while staying fully opaque.
        // Once time runs again, it fades to zero within 1.1 s.
        Time.timeScale = 0;
        Step(); Wait(0.5f);
        InRange(a.number.transform.localPosition.y, 1, 299);
        Equal(1f, a.number.color.a);
        Wait(1.2f);
        Equal(300f, a.number.transform.localPosition.y, 3);
        Time.timeScale = 1; Wait(1.1f);
        Equal(0f, a.number.color.a, 3);
    }

    [Fact]
    public void StageRotationPivotTurnsTarget()
    {
        // Rotating the pivot at (1,0,0) by 90° about z moves the target from (2,0,0) to (1,1,0).
        // Both objects keep their original parents, so no reparenting is involved.
        var pa = N("A", null).transform; var ta = N("B", null).transform;
        var p = Add<RotationPivot>("Pivot", pa); p.transform.position = new Vector3(1, 0, 0);
        p.target = N("T", ta).transform; p.target.position = new Vector3(2, 0, 0);
        p.SetRotation(Quaternion.Euler(0, 0, 90));
        True(Vector3.Distance(new Vector3(1, 1, 0), p.target.position) < 1e-4f);
        Same(pa, p.transform.parent); Same(ta, p.target.parent);
    }

    [Fact]
    public void StageManagerRules()
    {
        // Fresh state: Light is the next item. With 1000 coins, 3 item upgrades and 2 stickman
        // upgrades are affordable; raising max_passed_level to 3 lifts the gate to 4 item
        // upgrades, and with 50 coins only 1 is affordable.
        Equal(U.Light, M.GetCurrentUpgradeItem().UpgradeType);
        Equal(U.Stickman, M.GetCurrentStickmanUpgradeItem().UpgradeType);
        Coins(1000);
        Equal(3, M.GetItemUpgradeCount());
        Equal(2, M.GetStickUpgradeCount());
        P("max_passed_level", 3);
        Equal(4, M.GetItemUpgradeCount());
        Coins(50);
        Equal(1, M.GetItemUpgradeCount());
        True(M.UpgradeItem(U.Light));
        True(M.UpgradeItem(U.Stickman));
        Equal(U.Speaker, M.GetCurrentUpgradeItem().UpgradeType);
        // After one Light and one Stickman upgrade, item progress is 0.5, stickman progress is
        // 0.25 and each tap is worth 1.5 hearts.
        Equal(0.5f, M.GetItemUpgradeProgress());
        Equal(0.25f, M.GetStickmanUpgradeProgress());
        Equal(1.5f, M.GetHeartCountPerTap());
        // The stage level rises to 1 after Floor and to 2 after Speaker. A further Light upgrade
        // is then refused, and once all items are done the current item is null at stage 3.
        True(M.UpgradeItem(U.Floor));
        Equal(1, M.GetStageLevel());
        True(M.UpgradeItem(U.Speaker));
        Equal(2, M.GetStageLevel());
        Equal(0.5f, M.GetItemUpgradeProgress());
        True(M.UpgradeItem(U.Light));
        False(M.UpgradeItem(U.Light));
        M.UpgradeItem(U.Speaker); M.UpgradeItem(U.Floor);
        Null(M.GetCurrentUpgradeItem());
        Equal(3, M.GetStageLevel());
    }

    [Fact]
    public void StageTimerAndFadeUpAway()
    {
        bool gone = false, kept = false;
        var o = Add<StageController>("O"); var k = Add<StageController>("K");
        // A timer is tied to its owner: destroying o drops its callback, while the one owned by k
        // still fires.
        Timer.Schedule(0.1f, () => gone = true, o);
        Timer.Schedule(0.1f, () => kept = true, k);
        UnityEngine.Object.Destroy(o.gameObject);
        Wait(0.2f);
        False(gone); True(kept);
        var f = Add<FadeUpAway>("Up"); f.text = Add<Text>("T", f.transform);
        f.transform.localPosition = new Vector3(0, 10, 0);
        // Starting at y = 10, the text has risen and partly faded after 0.5 s, and the object is
        // destroyed by 1.1 s.
        Step(); Wait(0.5f);
        InRange(f.transform.localPosition.y, 11, 109);
        InRange(f.text.color.a, 0.01f, 0.99f);
        Wait(0.6f);
        Null(Find("Up"));
    }
}
