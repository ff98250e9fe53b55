// The start: does the engine's part and no more. It builds the screens that the scenes would hold
// from the game's own classes, prints each dispatched event, then runs the commands read from
// standard input. The saved game is PlayerPrefs.txt in the data folder (first argument, default
// "save").
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Root of the screens; Main sets it before any builder runs, since each builder parents to it.
    /// </summary>
    static Transform canvas;
    /// <summary>
    /// The level list shown now, or null before the first chapter click.
    /// </summary>
    static GameObject levelList;

    static void Main(string[] args)
    {
        // A relative path resolves against the current directory, e.g. no argument gives the save
        // folder under it.
        EngineHost.Reset(System.IO.Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        // Five stage event names plus one upgrade event per StickUpgradeType, e.g.
        // stage_upgrade_floor, so every name in this set is printed when dispatched.
        var names = new[] { "stage_touch_per", "stage_touch_count_up", "stage_touch_count_reach_1", "stage_guide_1_finished", "stage_level_up_stage" }
            .Concat(Enum.GetValues(typeof(StickUpgradeType)).Cast<StickUpgradeType>().Select(StickUpgradeManager.GetUpgradeEventName));
        foreach (var name in names)
        {
            // Each loop iteration gets its own name variable, so each lambda prints the name it
            // was added for.
            Reg.EventDispatcher.AddEventListener(name, () => Console.WriteLine("[event] " + name));
        }
        // Reads the balance when the event fires; CostCoins fires it after storing the new total.
        Reg.OnCoinCountChanged.AddListener(() => Console.WriteLine("[coins] " + GameRecord.CoinsVolume));
        Reg.OnFBConnected.AddListener(() => Console.WriteLine("[cloud] connected"));
        Reg.OnUploadRecordComplete.AddListener(ok => Console.WriteLine("[cloud] uploaded " + ok));
        Reg.OnLoadRecordComplete.AddListener(record => Console.WriteLine("[cloud] loaded " + record));
        ReportHelper.Initiazlize();

        var app = new GameObject("App");
        app.AddComponent<ActivityLog>();
        // The three cloud buttons are children of the sync object and call its methods directly.
        var sync = new GameObject("DataSyncMonitor").AddComponent<DataSyncMonitor>();
        AddButton("ConnectButton", sync.transform, sync.FBConnect);
        AddButton("UploadButton", sync.transform, sync.UploadRecordData);
        AddButton("LoadButton", sync.transform, sync.LoadRecordData);
        canvas = Node("Canvas", null).transform;
        // Kept for the touch area built in BuildStage, which takes this raycaster.
        var raycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        var title = Add<Text>("Title", canvas, 540, 1850);
        EngineHost.SetField(title.gameObject.AddComponent<LocalizedText>(), "localizedKey", "title");
        BuildChapters();
        BuildStage(raycaster);
        EngineHost.Step();

        string line;
        // Reads until end of input; each line is trimmed and split on runs of spaces.
        while ((line = Console.ReadLine()) != null)
        {
            // A blank line gives an empty word array, which Run accepts, so it prints nothing.
            if (!Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)))
            {
                Console.WriteLine("? unknown or malformed: " + line);
            }
        }
        // Prints the final screen once input ends.
        Console.Write(EngineHost.PrintScreen());
    }

    static bool Run(string[] words)
    {
        // Every word after the command is parsed with the invariant culture, and a non-number
        // becomes NaN; e.g. tap 100 200 gives [100, 200], while click Foo gives [NaN].
        var n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : float.NaN).ToArray();
        // && binds tighter than ||: an empty line returns true, and NaN arguments reject every
        // command except click and send, whose arguments are names.
        if (words.Length == 0 || n.Any(float.IsNaN) && words[0] != "click" && words[0] != "send")
        {
            return words.Length == 0;
        }
        // Each case also checks its argument count, so e.g. tap 5 or pause 1 falls through to
        // false.
        switch (words[0])
        {
            case "tap" when n.Length == 2: EngineHost.Tap(new Vector2(n[0], n[1])); return true;
            case "drag" when n.Length == 4: EngineHost.Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3])); return true;
            case "wait" when n.Length == 1: EngineHost.Wait(n[0]); return true;
            // The engine steps after a click even when no object had that name.
            case "click" when words.Length == 2:
                if (!EngineHost.Click(words[1]))
                {
                    Console.WriteLine("nothing to click named " + words[1]);
                }
                EngineHost.Step();
                return true;
            case "pause" when n.Length == 0: EngineHost.Pause(); return true;
            case "resume" when n.Length == 0: EngineHost.Resume(); return true;
            case "show" when n.Length == 0: Console.Write(EngineHost.PrintScreen()); return true;
            // Takes an object name, a method name and an optional argument; without the fourth
            // word the argument is null.
            case "send" when words.Length == 3 || words.Length == 4:
                if (!EngineHost.SendMessage(words[1], words[2], words.Length == 4 ? words[3] : null))
                {
                    Console.WriteLine("nothing to send to named " + words[1]);
                }
                EngineHost.Step();
                return true;
        }
        return false;
    }

    /// <summary>
    /// SetParent with false keeps local coordinates; a null parent makes the object a scene root.
    /// </summary>
    static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// x and y are positions local to the parent.
    /// </summary>
    static T Add<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component
    {
        var go = Node(name, parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go.AddComponent<T>();
    }

    static Button AddButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        // The Button sits on an Image object and runs onClick when clicked.
        var button = Add<Image>(name, parent).gameObject.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Each chapter gets a slot under Chapters and a card made with no parent; all card fields are
    /// assigned before SetChapterListInfo, and then the card is handed to the slot through Element.
    /// </summary>
    static void BuildChapters()
    {
        var list = Node("Chapters", canvas);
        foreach (var chapter in GameRecord.Chapters)
        {
            var container = Add<ChapterElementContainer>("ChapterSlot" + chapter.id, list.transform);
            var card = Add<ChapterElement>("Chapter" + chapter.id, null);
            var t = card.transform;
            card.chapterText = Add<Text>("Name", t);
            card.levelInfoText = Add<Text>("Levels", t);
            card.passedImage = Node("Passed", t);
            card.lockedImage = Node("Lock", t);
            card.unlockInfo = Node("UnlockInfo", t);
            card.starNumToUnlock = Add<Text>("StarCost", card.unlockInfo.transform);
            card.screenshotImage = Add<RawImage>("Screenshot", t);
            card.passedText = Add<Text>("Stars", t);
            card.gameObject.AddComponent<Button>().onClick.AddListener(card.OnButtonClicked);
            // Clicking the card opens that chapter's levels through ShowLevels.
            card.RegisterClickListener(ShowLevels);
            card.SetChapterListInfo(chapter);
            container.Element = card;
        }
    }

    static void ShowLevels(ChapterInfo chapter)
    {
        // Destroy takes effect at the end of the frame, so the old list can briefly exist beside
        // the new one.
        if (levelList != null)
        {
            UnityEngine.Object.Destroy(levelList);
        }
        levelList = Node("Levels", canvas);
        // Both star sprites are loaded once and shared by every card.
        var starFill = Resources.Load<Sprite>("Images/star_fill");
        var starEmpty = Resources.Load<Sprite>("Images/star_empty");
        // Covers startLevel up to startLevel + LevelCount - 1, e.g. startLevel 5 with 3 levels
        // builds Level5 to Level7.
        for (int level = chapter.startLevel; level < chapter.startLevel + chapter.LevelCount; level++)
        {
            var container = Add<LevelElementContainer>("LevelSlot" + level, levelList.transform);
            var card = Add<LevelElement>("Level" + level, null);
            var t = card.transform;
            card.levelText = Add<Text>("Number", t);
            card.lockedImage = Node("Lock", t);
            card.screenshotImage = Add<RawImage>("Screenshot", t);
            card.gameCenter = Add<Button>("GameCenter" + level, t);
            card.star1 = Add<Image>("Star1", t);
            card.star2 = Add<Image>("Star2", t);
            card.star3 = Add<Image>("Star3", t);
            card.starFill = starFill;
            card.starEmpty = starEmpty;
            card.gameObject.AddComponent<Button>().onClick.AddListener(card.OnButtonClicked);
            card.RegisterClickListener(info => Console.WriteLine("play level " + info.Level));
            card.SetLevelListInfo(new LevelCellInfo { Level = level });
            container.Element = card;
        }
    }

    static GameObject Prefab(string name)
    {
        return EngineHost.MakePrefab(new GameObject(name));
    }

    static void BuildStage(GraphicRaycaster raycaster)
    {
        var manager = StickUpgradeManager.Instance;
        var stage = Node("Stage", canvas);
        var controller = stage.AddComponent<StageController>();
        // Two prefabs per upgrade type, named like Light_1 and Light_2, which are the names
        // GetItemPrefabByType looks up; five types give ten.
        controller.itemPrefabs = Enum.GetValues(typeof(StickUpgradeType)).Cast<StickUpgradeType>()
            .SelectMany(type => Enumerable.Range(1, 2).Select(level => Prefab(type + "_" + level))).ToArray();

        // One popup prefab shared by both upgrade buttons.
        var info = Prefab("UpgradeInfo").AddComponent<FadeUpAway>();
        info.text = Add<Text>("Text", info.transform);
        // Placed at x 300 and 780; each starts on the first unbought upgrade of its track, which
        // is null once the track is complete.
        UpgradeButton("ItemUpgradeButton", stage.transform, controller, info, 300).SetContent(manager.GetCurrentUpgradeItem(), StageUpgradeButtonType.ItemUpgrade);
        UpgradeButton("StickmanUpgradeButton", stage.transform, controller, info, 780).SetContent(manager.GetCurrentStickmanUpgradeItem(), StageUpgradeButtonType.StickmanUpgrade);

        var effects = Add<TouchScreenEffects>("TouchArea", stage.transform);
        var effect = Prefab("TouchEffect");
        effect.AddComponent<SpriteRenderer>();
        effect.AddComponent<FadeScaleAway>();
        effects.effectPrefab = effect;
        effects.raycaster = raycaster;

        Add<TapToStartGuide>("TapToStart", canvas);
        var guide = Add<CanvasGroup>("UpgradeHandGuide", canvas).gameObject.AddComponent<StageUpgradeGuide>();
        // The guide reads the CanvasGroup added to its own object.
        guide.canvasGroup = guide.GetComponent<CanvasGroup>();
        guide.handImage = Add<Image>("Hand", guide.transform);

        var outfits = Node("Outfits", stage.transform);
        // One cell per outfit, spaced 340 apart from x 200, e.g. level 3 sits at 880.
        var cells = manager.Stickmen.ToDictionary(stickman => stickman, stickman => OutfitCell(stickman, outfits.transform, 200 + 340 * (stickman.level - 1)));
        Action showOutfits = () =>
        {
            foreach (var cell in cells)
            {
                // The flag is true when the outfit's level exceeds 1 plus the bought Stickman
                // upgrades; with none bought, it is false only for level 1.
                cell.Value.SetStickInfo(cell.Key, cell.Key.level > 1 + manager.GetItemUpgradeLevel(StickUpgradeType.Stickman));
            }
        };
        showOutfits();

        // Shared by every listener below, so the message shows once per stage rise rather than
        // once per listener.
        int stageLevel = manager.GetStageLevel();
        foreach (StickUpgradeType type in Enum.GetValues(typeof(StickUpgradeType)))
        {
            // Every upgrade event refreshes the outfits and checks whether the stage level rose.
            Reg.EventDispatcher.AddEventListener(StickUpgradeManager.GetUpgradeEventName(type), () =>
            {
                showOutfits();
                if (manager.GetStageLevel() > stageLevel)
                {
                    stageLevel = manager.GetStageLevel();
                    BuildStageUpgradeMsg().Show();
                }
            });
        }
    }

    static StickmanDressCell OutfitCell(StickUpgradeItem stickman, Transform parent, float x)
    {
        var cell = Add<StickmanDressCell>("Outfit" + stickman.level, parent, x, 1400);
        // Fields are set by name, so each string must match a field of StickmanDressCell.
        Set(cell, "bgButton", AddButton("OutfitButton" + stickman.level, cell.transform, cell.OnClicked));
        Set(cell, "contentImage", Add<Image>("Content", cell.transform));
        Set(cell, "stickmanImage", Add<Image>("Stickman", cell.transform));
        Set(cell, "rareImage", Add<Image>("Rare", cell.transform));
        Set(cell, "unlockedBg", Resources.Load<Sprite>("Images/cell_bg"));
        Set(cell, "selectedBg", Resources.Load<Sprite>("Images/cell_selected"));
        return cell;
    }

    static StageUpgradeButton UpgradeButton(string name, Transform parent, StageController controller, FadeUpAway info, float x)
    {
        // Both upgrade buttons sit at y 200.
        var button = Add<StageUpgradeButton>(name, parent, x, 200);
        var t = button.transform;
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<Button>().onClick.AddListener(button.OnUpgradeItemClicked);
        Set(button, "iconImage", Add<Image>("Icon", t));
        var mark = Node("Badge", t);
        Set(button, "upgradeMark", mark);
        Set(button, "upgradeText", Add<Text>("Count", mark.transform));
        Set(button, "coinImage", Add<Image>("Coin", t));
        Set(button, "lockImage", Add<Image>("Lock", t));
        Set(button, "infoText", Add<Text>("Price", t));
        Set(button, "levelText", Add<Text>("Level", t));
        Set(button, "progressImage", Add<Image>("Progress", t));
        Set(button, "infoPrefab", info);
        button.stageController = controller;
        return button;
    }

    static StageUpgradeMsg BuildStageUpgradeMsg()
    {
        // A new message is built for each stage rise.
        var msg = Add<StageUpgradeMsg>("NewLocation", canvas);
        var t = msg.transform;
        Set(msg, "background", Add<Image>("Background", t));
        var banner = Add<Text>("NewLocationBanner", t);
        banner.text = "New location!";
        Set(msg, "newLocationMsg", banner.gameObject);
        var dialog = Node("StationDialog", t);
        Set(msg, "stationDialog", dialog);
        Set(msg, "stationBanner", Node("StationBanner", dialog.transform));
        Set(msg, "stationName", Add<Text>("StationName", dialog.transform));
        Set(msg, "shining", Add<Image>("Shining", dialog.transform));
        var mask = Add<Image>("LocationMask", dialog.transform);
        Set(msg, "locationImgMask", mask);
        Set(msg, "locationImg", Add<Image>("Location", mask.transform));
        Set(msg, "okButton", AddButton("OkButton", dialog.transform, msg.OnOkButtonClick));
        // One sprite per stage, loaded from Stages/1 upward by index plus one.
        Set(msg, "stageImages", StickUpgradeManager.Instance.GetStageLevels().Select((s, i) => Resources.Load<Sprite>("Stages/" + (i + 1))).ToArray());
        return msg;
    }

    /// <summary>
    /// Sets a field by its name through EngineHost.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        EngineHost.SetField(target, field, value);
    }
}
