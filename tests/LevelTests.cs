/*
 * Tests the level and chapter list cards, the level image cache, reporting and a set of utility
 * helpers against the engine host, starting each test from the fresh state that EngineTest builds.
 * Card widgets are built from GameObjects at runtime, and their serialized fields are wired by
 * hand. PlayerPrefs keys are seeded to drive star, pass and lock state. Screenshot files are
 * created by copying a bundled PNG into the paths that ImageUtil reports, so the cards find them
 * on disk and cached textures can be compared by identity. Recorded device calls are compared as
 * formatted strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static Xunit.Assert;

public class LevelTests : EngineTest
{
	/// <summary>
	/// F and E are separate sprite instances given to each card as the filled and empty star, so
	/// star arrays compare by reference.
	/// </summary>
	Sprite F = new Sprite(), E = new Sprite();
	/// <summary>
	/// Every recorded device call string starts with this prefix, followed by the method name and
	/// its arguments.
	/// </summary>
	const string Dev = "[device] com.game.platform.PlatformUtils.";

	/// <summary>
	/// Copies the bundled btn_orange.png to the given path, creating parent folders and overwriting
	/// any file there. Later asserts expect a texture 4 pixels wide from this image.
	/// </summary>
	string Png(string path)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.Copy(Path.Combine(AppContext.BaseDirectory, "Resources/Images/btn_orange.png"), path, true);
		return path;
	}

	/// <summary>
	/// Goes through dynamic so one helper can fill the same-named fields on LevelElement and
	/// LevelElementSmall. The locked image is a bare GameObject, while the other parts are children
	/// of the card.
	/// </summary>
	T Card<T>() where T : Component
	{
		dynamic e = Add<T>("card"); Transform t = e.transform;
		e.levelText = Add<Text>("n", t); e.lockedImage = new GameObject("l"); e.screenshotImage = Add<RawImage>("i", t);
		e.gameCenter = Add<Button>("gc", t); e.star1 = Add<Image>("s", t); e.star2 = Add<Image>("s", t); e.star3 = Add<Image>("s", t);
		e.starFill = F; e.starEmpty = E;
		return (T)e;
	}

	/// <summary>
	/// StarsOn checks only the first and third star objects.
	/// </summary>
	static Sprite[] Stars(dynamic e) => new Sprite[] { e.star1.sprite, e.star2.sprite, e.star3.sprite };
	static bool StarsOn(dynamic e) => e.star1.gameObject.activeSelf && e.star3.gameObject.activeSelf;
	static bool On(dynamic c) => c.gameObject.activeSelf;
	static void P(string k, int v) => PlayerPrefs.SetInt(k, v);
	static LevelCellInfo L(int n) => new LevelCellInfo { Level = n };
	/// <summary>
	/// Returns whatever the shared cache holds for a path, so tests can assert that a card shows
	/// that exact texture.
	/// </summary>
	static Texture Cached(string p) => LevelImageCache.Instance.GetCachedImage(p);

	[Fact]
	public void LevelChapterCard()
	{
		var box = Add<ChapterElementContainer>("box");
		var e = Add<ChapterElement>("c"); var t = e.transform;
		e.chapterText = Add<Text>("n", t); e.levelInfoText = Add<Text>("r", t); e.passedText = Add<Text>("s", t);
		e.starNumToUnlock = Add<Text>("c", t); e.screenshotImage = Add<RawImage>("i", t);
		e.passedImage = new GameObject("p"); e.lockedImage = new GameObject("l"); e.unlockInfo = new GameObject("u");
		box.Element = e;
		var ch = GameRecord.Chapters; ChapterInfo got = null;
		e.RegisterClickListener(c => got = c);
		// With no prefs set, the first chapter hides the range, passed text and lock, leaves the
		// unlock count empty and shows the built-in texture named 101.
		e.SetChapterListInfo(ch[0]);
		False(On(e.levelInfoText) || On(e.passedText) || e.lockedImage.activeSelf);
		Equal("", e.starNumToUnlock.text); Equal("101", e.screenshotImage.texture.name);
		// Chapter 2 covers levels 6 to 15, so 3 + 2 seeded stars out of ten levels times three
		// stars gives "5/30".
		P("level_star_6", 3); P("level_star_15", 2);
		e.SetChapterListInfo(ch[1]);
		Equal("6-15", e.levelInfoText.text); Equal("5/30", e.passedText.text); Equal("0", e.starNumToUnlock.text);
		True(e.lockedImage.activeSelf && e.unlockInfo.activeSelf); Equal("201", e.screenshotImage.texture.name);
		// Setting Chapter2 to 1 unlocks the card. A plain screenshot file on disk then replaces
		// the built-in texture through the cache.
		P("Chapter2", 1);
		var plain = Png(ImageUtil.GetScreenshotFilePath(true, 201));
		e.SetChapterListInfo(ch[1]);
		False(e.lockedImage.activeSelf || e.unlockInfo.activeSelf);
		Same(Cached(plain), e.screenshotImage.texture); Equal(4, e.screenshotImage.texture.width);
		// Once a passed screenshot exists for the same level, it is preferred over the plain one.
		var passed = Png(ImageUtil.GetPassedScreenshotFilePath(true, 201));
		e.SetChapterListInfo(ch[1]);
		Same(Cached(passed), e.screenshotImage.texture); NotNull(Cached(passed));
		// A chapter whose only level has no image hides the screenshot and clears its texture.
		e.SetChapterListInfo(new ChapterInfo { id = 9, Name = "x", startLevel = 26, levels = new[] { 999 } });
		False(On(e.screenshotImage)); Null(e.screenshotImage.texture); Equal("20", e.starNumToUnlock.text);
		e.OnButtonClicked(); Equal(9, got.id);
		// Assigning a new Element detaches the previous one and parents the new one under the
		// container.
		var other = Add<ChapterElement>("o");
		box.Element = other;
		Null(e.transform.parent); Same(box.transform, other.transform.parent);
	}

	[Fact]
	public void LevelCard()
	{
		// Level 7 is passed with three stars. Level 8 has two stars but lies beyond the max passed
		// level.
		P("max_passed_level", 7); P("level_star_7", 3); P("level_star_8", 2);
		var e = Card<LevelElement>(); Add<LevelElementContainer>("box").Element = e;
		EngineHost.Step();
		var passed = Png(ImageUtil.GetPassedScreenshotFilePath(true, 202));
		e.SetLevelListInfo(L(7));
		Equal("7", e.levelText.text); False(e.lockedImage.activeSelf); True(On(e.gameCenter));
		Equal(new[] { F, F, F }, Stars(e)); True(StarsOn(e));
		Same(Cached(passed), e.screenshotImage.texture); NotNull(Cached(passed));
		// Clicking game center produces exactly one device call, which carries level 7.
		EngineHost.Click(e.gameCenter);
		Equal(Dev + "showGameCenter(False, 7, False, , , 0)", EngineHost.DeviceCalls.Single());
		// Level 8 shows two filled stars and one empty, with game center and the screenshot
		// hidden.
		e.SetLevelListInfo(L(8));
		Equal(new[] { F, F, E }, Stars(e)); False(On(e.gameCenter)); False(On(e.screenshotImage));
		e.SetLevelListInfo(L(9));
		True(e.lockedImage.activeSelf); Equal(new[] { E, E, E }, Stars(e));
		// Level 16 shows unlocked, and the card writes Level16 = 1 to PlayerPrefs.
		e.SetLevelListInfo(L(16));
		False(e.lockedImage.activeSelf); Equal(1, PlayerPrefs.GetInt("Level16", 0));
		e.SetLevelListInfo(L(6));
		Equal("201", e.screenshotImage.texture.name);
		// Stars are hidden in challenge mode, and also for tutorial level 3 outside it.
		SceneNavigator.mIsChallenge = true;
		e.SetLevelListInfo(L(7));
		False(StarsOn(e));
		var tut = Card<LevelElement>(); SceneNavigator.mIsChallenge = false;
		tut.SetLevelListInfo(L(3));
		False(StarsOn(tut));
	}

	[Fact]
	public void LevelCardGameCenterAndLockRules()
	{
		P("max_passed_level", 8); P("level_star_3", 3); P("level_star_6", 2); P("Level12", 1);
		var e = Card<LevelElement>();
		// Sets challenge mode, shows the level and returns whether game center is visible. Outside
		// challenge mode levels 3 and 6 hide it. In challenge mode they show it, but level 9, past
		// max passed 8, does not.
		bool Gc(int level, bool ch) { SceneNavigator.mIsChallenge = ch; e.SetLevelListInfo(L(level)); return On(e.gameCenter); }
		False(Gc(3, false)); False(Gc(6, false)); True(Gc(6, true)); True(Gc(3, true)); False(Gc(9, true));
		// With max passed 8, level 9 is open and 10 is locked, while 12 is open because Level12 is
		// set. IsPassed holds up to level 8.
		False(L(12).IsLocked); True(L(10).IsLocked); False(L(9).IsLocked); True(L(8).IsPassed); False(L(9).IsPassed);
	}

	[Fact]
	public void LevelSmallCard()
	{
		// Seeded stars for level 9 stay empty and the number hidden until level 9 counts as
		// passed.
		P("level_star_9", 3);
		var e = Card<LevelElementSmall>(); Add<LevelElementContainerSmall>("box").Element = e;
		e.SetLevelListInfo(L(9));
		True(e.lockedImage.activeSelf); False(On(e.levelText)); Equal(new[] { E, E, E }, Stars(e));
		P("max_passed_level", 9);
		e.SetLevelListInfo(L(9));
		True(On(e.levelText)); Equal(new[] { F, F, F }, Stars(e)); True(On(e.gameCenter));
	}

	[Fact]
	public void LevelImageCacheByPath()
	{
		// Entries are keyed by path string, and a second write replaces the first. Empty or null
		// keys can be written without error but never read back.
		var c = LevelImageCache.Instance; Texture2D a = new Texture2D(1, 1), b = new Texture2D(1, 1); var p = DataPath + "/a";
		c.CacheImage(p, a); Same(a, c.GetCachedImage(p));
		c.CacheImage(p, b); Same(b, c.GetCachedImage(p)); Null(c.GetCachedImage(p + "x"));
		c.CacheImage("", a); c.CacheImage(null, a);
		Null(c.GetCachedImage("")); Null(c.GetCachedImage(null));
	}

	[Fact]
	public void LevelReports()
	{
		// Sets version and product name, reruns initialization and returns the upgrade value. The
		// asserts trace 0 on first launch, 1 for the same version, 2 for a lower one, 0 for a
		// higher one and 2 when the stored version cannot be parsed.
		int Launch(string v) { EngineHost.SetPlayerSettings(v, "G"); ReportHelper.Initiazlize(); return ReportHelper.Strategy.upgrade; }
		Equal(0, Launch("1.2.0"));
		Contains("\"version\":\"1.2.0\"", CPlayerPrefs.GetString("report_fields", null));
		Equal(1, Launch("1.2.0")); Equal(2, Launch("1.1.9")); Equal(0, Launch("1.3"));
		PlayerPrefs.SetString("report_fields", "{\"version\":\"abc\"}"); Equal(2, Launch("1.3"));
		// The payment detail joins ink, current level, purchase count, amount, last purchase
		// level, pack, diamond, success as 1 or 0, and ad completions with dashes, for example
		// 120-5-2-99-4-3-50-1-6.
		P("ink", 120); P("current_level", 5);
		var s = ReportHelper.Strategy; s.purchase_count = 2; s.purchase_amount = 99; s.last_purchase_level = 4; s.ad_complete = 6;
		var sku = new SkuInfo { Pack = 3, Diamond = 50 };
		ReportHelper.PaymentSuccess("ok", sku, true); ReportHelper.PaymentFailed("no", sku, false); ReportHelper.AdShowFailure("v", "x");
		Equal(new[] { Dev + "reportEvent(purchase, ok, 120-5-2-99-4-3-50-1-6)", Dev + "reportEvent(purchase, no, 120-5-2-99-4-3-50-0-6)",
			Dev + "reportRealTimeEvent(ad_show_failure, v, x)" }, EngineHost.DeviceCalls);
	}

	[Fact]
	public void LevelRandomUtil()
	{
		var arr = new[] { "a", "b", "c", "d" }; var col = arr.ToList(); int k;
		// Forty rounds cover the random choice. Each exclusion set is checked for which items may
		// come back and for the index reported.
		for (int i = 0; i < 40; i++)
		{
			Equal("c", arr.GetRandomItem(out k, new[] { 0, 1, 3 })); Equal(2, k);
			Contains(arr.GetRandomItem(out k, new List<int> { 1, 2 }), new[] { "a", "d" });
			Equal("b", col.GetRandomItem(out k, new[] { 0, 2, 3 })); Equal(1, k);
			NotEqual("a", col.GetRandomItem(out k, new List<int> { 0 })); InRange(k, 1, 3);
			// Four items with index 2 excluded yield 0, 1 or 3. PutValues fills the three
			// non-excluded slots, so 7 + 8 + 9 = 24.
			InRange(col.GenerateRandom(2), 0, 3); NotEqual(2, col.GenerateRandom(2));
			var l = new List<int> { 0, 0, 0, 0, 0 }; l.PutValues(new[] { 1, 3 }, 7, 8, 9);
			True(l[1] == 0 && l[3] == 0 && l.Sum() == 24);
		}
		// Excluding every index, or passing at least as many exclusions as there are items, even
		// out-of-range ones, yields null and index -1.
		Null(arr.GetRandomItem(out k, new[] { 0, 1, 2, 3 })); Equal(-1, k);
		Null(arr.GetRandomItem(out k, new List<int> { 9, 9, 9, 9, 9 })); Equal(-1, k);
		Null(col.GetRandomItem(out k, new[] { 0, 1, 2, 3, 4 })); Equal(-1, k);
		Null(col.GetRandomItem(out k, new List<int> { 3, 2, 1, 0 })); Equal(-1, k);
		False(RandomUtil.GetBool(0)); True(RandomUtil.GetBool(1));
	}

	[Fact]
	public void LevelDiamondPath()
	{
		// The start is given at z 5, yet the path is expected flat at z 0, with 100 points and the
		// second half resting on the end point.
		Vector3 s = new Vector3(1, 2, 0), end = new Vector3(10, -4, 0);
		for (int i = 0; i < 10; i++)
		{
			var p = GetMovePath.GetDiamondMovePath(new Vector3(1, 2, 5), end, (ParticleMoveType)(i % 2));
			Equal(100, p.Count); Equal(0, p[0].z);
			// The trailing copy loop shifts points by one, so p[0] is the second curve point, just off start.
			True(Vector3.Distance(p[0], s) < 1.5f, p[0].ToString());
			All(p.Skip(50), v => True(v == end));
		}
	}

	/// <summary>
	/// Corners come from the min and max of x (-2..3) and y (-1..4), ordered bottom-left,
	/// bottom-right, top-right, top-left.
	/// </summary>
	[Fact]
	public void LevelGeoBounds() =>
		Equal(new[] { new Vector2(-2, -1), new Vector2(3, -1), new Vector2(3, 4), new Vector2(-2, 4) },
			GeoUtil.CalculateBounds(new[] { new Vector2(3, -1), new Vector2(-2, 4), new Vector2(1, 1) }));

	[Fact]
	public void LevelFileUtil()
	{
		// Saving creates missing folders, and non-ASCII text round-trips. Loading a missing file
		// returns false with a null result.
		string f = Path.Combine(DataPath, "a/b/c.txt"), g = Path.Combine(DataPath, "g"), bin = Path.Combine(DataPath, "d/e.bin");
		True(FileUtil.SaveString(f, "héllo")); True(FileUtil.LoadString(f, out var s)); Equal("héllo", s);
		False(FileUtil.LoadString(g, out s)); Null(s);
		True(FileUtil.SaveBin(bin, new byte[] { 1, 2 })); True(FileUtil.LoadBin(bin, out var b)); Equal(new byte[] { 1, 2 }, b);
		False(FileUtil.LoadBin(g, out b)); Null(b);
		// Moving onto an existing file leaves the source in place. Moving a missing source or
		// deleting a missing file raises nothing.
		FileUtil.MoveFile(f, bin); True(File.Exists(f));
		FileUtil.MoveFile(f, g); False(File.Exists(f)); True(File.Exists(g));
		FileUtil.MoveFile(f, g); FileUtil.DeleteFile(g); FileUtil.DeleteFile(DataPath + "/no/x");
		False(File.Exists(g));
	}

	[Fact]
	public void LevelImageUtil()
	{
		Equal("level3_sucess.png", ImageUtil.GetPassedScreenshotFileName(true, 3));
		Equal("level3_failure.png", ImageUtil.GetPassedScreenshotFileName(false, 3)); Equal("7.png", ImageUtil.GetScreenshotFileName(7));
		// Passed screenshots, screenshots and videos sit in separate folders under the data path,
		// and the video is named after the product.
		Equal(Path.Combine(DataPath, "passed_screenshots", "level3_sucess.png"), ImageUtil.GetPassedScreenshotFilePath(true, 3));
		Equal(Path.Combine(DataPath, "screenshots", "7.png"), ImageUtil.GetScreenshotFilePath(false, 7));
		EngineHost.SetPlayerSettings("1", "Stick"); Equal(Path.Combine(DataPath, "videos", "Stick.mp4"), ImageUtil.GetVideoFilePath());
		var tex = ImageUtil.LoadImageFromFile(Png(DataPath + "/x.png"));
		Equal(4, tex.width); All(tex.GetPixels(), c => Equal(Color.white, c));
		Null(ImageUtil.LoadImageFromFile(DataPath + "/none.png"));
		// Resizing 2x1 to 4x2 gives rows of red, red, the red-blue midpoint and blue, with both
		// rows equal.
		Color red = new Color(1, 0, 0), blue = new Color(0, 0, 1);
		var src = new Texture2D(2, 1); src.SetPixels(new[] { red, blue });
		var r = ImageUtil.Resize(src, 4, 2); var px = r.GetPixels();
		Equal((4, 2), (r.width, r.height));
		Equal(new[] { red, red, new Color(0.5f, 0, 0.5f), blue }, px.Take(4)); Equal(px.Take(4), px.Skip(4));
		Equal("btn_orange", ImageUtil.GetButtonImage(ButtonImageType.ORANGE).name);
		Equal("btn_disable", ImageUtil.GetButtonImage(ButtonImageType.GRAY).name);
	}

	[Fact]
	public void LevelPathUtil()
	{
		// GetPath inserts a slash, while GetUnityPersistentDataPath appends the name directly.
		Equal(DataPath + "/a", PathUtil.GetPath("a"));
		Equal(DataPath + "a", PathUtil.GetUnityPersistentDataPath("a"));
	}

	[Fact]
	public void LevelGameRecordAndChapterRules()
	{
		// Chapters span levels 1-5, 6-15 and 16-25, and levels 0 and 26 have none. Real ids map 1
		// to 101, 15 to 210 and 16 to 301, and leave 26 as is.
		Equal(new[] { 1, 2, 2, 3, 3 }, new[] { 5, 6, 15, 16, 25 }.Select(l => GameRecord.GetChapterByLevel(l).id));
		Null(GameRecord.GetChapterByLevel(26)); Null(GameRecord.GetChapterByLevel(0));
		Equal(new[] { 101, 210, 301, 26 }, new[] { 1, 15, 16, 26 }.Select(GameRecord.GetRealLevelId));
		True(GameRecord.IsTutorialLevel(5)); False(GameRecord.IsTutorialLevel(6) || GameRecord.IsTutorialLevel(26));
		// Spending 2.5 of 10 coins leaves 7.5 and raises OnCoinCountChanged once.
		PlayerPrefs.SetFloat("coins", 10); int n = 0; UnityEngine.Events.UnityAction h = () => n++;
		Reg.OnCoinCountChanged.AddListener(h);
		GameRecord.CostCoins(2.5f);
		Reg.OnCoinCountChanged.RemoveListener(h);
		EngineHost.SetDataPath(DataPath);
		Equal(7.5f, GameRecord.CoinsVolume); Equal(1, n);
		// Chapter 2 stars sum only levels 6 and 15 (1 + 2 = 3). The chapter unlocks once max
		// passed reaches 5, and IsLocked reflects prefs changed after the chapter was fetched.
		P("level_star_5", 3); P("level_star_6", 1); P("level_star_15", 2); P("level_star_16", 3); P("max_passed_level", 4);
		var ch = GameRecord.Chapters[1];
		Equal(3, ch.Star); True(ch.IsLocked);
		P("max_passed_level", 5); False(ch.IsLocked);
	}
}
