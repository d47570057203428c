// Save and load slots, settings and play time in init.tss, unlock records in
// data.tss, the gallery and replay, screen capture, full screen / window.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test boots the game afresh through Game and then checks the files the game wrote into the
/// shared save folder: slot N.tss with its N.png, init.tss and data.tss. Boot deletes that folder
/// unless keepSave is passed, so a test sees only its own saves. Tests run one at a time because
/// Game.Player and the folder are shared.
/// </summary>
public class SaveTests
{
	static LMUI UI => Game.SM._ui;
	/// <summary>
	/// Full path of a file inside the shared save folder.
	/// </summary>
	static string File_(string name) => Path.Combine(Game.Save, name);
	/// <summary>
	/// Reads data.tss again on every use, so it reflects the game's latest write, one unlock record
	/// per line.
	/// </summary>
	static string[] Records => File.ReadAllLines(File_("data.tss"));
	/// <summary>
	/// Value of a key=value line in init.tss; "textspeed=0.8" gives "0.8". First throws when no
	/// line has the key, which fails the test.
	/// </summary>
	static string Init(string key) => File.ReadAllLines(File_("init.tss")).First(l => l.StartsWith(key + "=")).Substring(key.Length + 1);

	// Message shown, and its id.
	static int Msg() => Game.SM._msg.gameObject.activeSelf ? Game.SM._msg.getID() : -1;

	// Width and height from the PNG header.
	static (int, int) PngSize(string file)
	{
		// A PNG starts with an 8-byte signature and then the IHDR chunk's 4-byte length and 4-byte
		// type, so width sits at bytes 16 to 19 and height at bytes 20 to 23.
		byte[] b = File.ReadAllBytes(file);
		// Joins four bytes big-endian into an int; bytes 00 00 01 84 give 388.
		int At(int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
		return (At(16), At(20));
	}

	/// <summary>
	/// Starts from an empty save folder and leaves the title through its first button; the scene
	/// check confirms the new game reached 1-01.
	/// </summary>
	static void NewGame()
	{
		Game.Title();
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off");
		Assert.Equal("1-01", Game.SM.getScene());
	}

	// The next start; the offer to go on from the autosave (message 5) is turned down.
	static void NextStart()
	{
		// The earlier run's slots, settings and records stay on disk and are read back as a new
		// process would read them.
		Game.Title(keepSave: true);
		// The autosave prompt appears only when the game offers it, so the id is checked before
		// answering No.
		if (Msg() == 5)
			Game.Do("call tse_SceneMgr.onMsgNo");
	}

	[Fact]
	public void SaveWritesTheSlotAndItsThumbnailAndShowsItsTitleButNotOnTheTitle()
	{
		// Saving from the title shows message 9. After leaving and starting a new game, slot 0
		// still has no file, so that attempt wrote nothing.
		Game.Title();
		Game.Do("key S", "call LMUI.OnSaveBtn 0");
		Assert.Equal(9, Msg());
		Game.Do("key Escape", "key Escape", "call LMTitle.setBtn 0", "call LMTitle.setTrigger Off");
		Assert.False(File.Exists(File_("0.tss")));

		// Settings button 4 selects Korean, so the slot title can be compared with the Korean
		// text. The new game then saves into slot 2, which asks with message 3 first.
		Game.Do("call LMUI.setTrigger Setting_Tab", "call LMUI.OnSettingBtn 4", "key Escape", "key Space", "key S", "call LMUI.OnSaveBtn 2");
		Assert.Equal(3, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");

		// The thumbnail is stored at 388×220, the same size the console capture writes.
		Assert.Equal((388, 220), PngSize(File_("2.png")));
		// A slot file holds three parts joined by "####": title, date, and the state body.
		string[] slot = File.ReadAllText(File_("2.tss")).Split("####");
		Assert.Equal("영업 1일차", slot[0]);
		// The body starts with a version tag, then a base section holding the scene and current
		// page, then the variable section.
		Assert.StartsWith("tse_save_v_12@@@@base////1-01////" + Game.SM.getPage() + "@@@@var////", slot[2]);
		Assert.True(UI.gameObject.activeSelf);
		Assert.Equal("Save_Fast", UI.getState());
		Assert.Equal("영업 1일차", UI._save_title[2].text);
		Assert.Equal(slot[1], UI._save_date[2].text);
		Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$", slot[1]);
		Assert.NotNull(UI._save_img[2].overrideSprite);
		Game.NoErrors();
	}

	[Fact]
	public void LoadBringsBackTheSceneAndPageOrTheHubWithTheVariablesAndTablesAtTheNextStart()
	{
		NewGame();
		// Three Spaces reach the name entry, the name is typed and confirmed, and one more Space
		// moves to page 3.
		Game.Do("key Space", "key Space", "key Space", "set LMInput._inputText 철수", "call tse_SceneMgr.OnInput", "key Space");
		Assert.Equal(3, Game.SM.getPage());
		Game.Do("key S", "call LMUI.OnSaveBtn 0", "call tse_SceneMgr.onMsgYes", "key Escape");
		Game.Do("key F11", "xotldkakstp", "scene game", "key F11", "call LMGame.OnSetQuest 0", "call tse_SceneMgr.onMsgYes"); // the hub; a quest taken
		Game.Do("key S", "call LMUI.OnSaveBtn 1", "call tse_SceneMgr.onMsgYes", "key Escape");

		// Before any load the name variable holds the default 편식, so the slot's values apply only
		// once a slot is loaded.
		NextStart();
		Assert.Equal("편식", Game.DB.GetVar("$이름", 1));
		Game.Do("key L");
		Assert.True(UI._load_img[0].gameObject.activeSelf);
		Assert.NotNull(UI._load_img[0].overrideSprite);
		Game.Do("call LMUI.OnLoadBtn 0");
		// Loading asks with message 4 before it replaces the current state.
		Assert.Equal(4, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");

		// Slot 0 was saved before the quest was taken, so loading it brings back scene 1-01, page
		// 3, the entered name and an untaken quest.
		Assert.Equal(("1-01", 3), (Game.SM.getScene(), Game.SM.getPage()));
		Assert.Equal("철수", Game.DB.GetVar("$이름", 1));
		Assert.Contains("철수!", Game.SM._text._textNText.text);
		Assert.False(Game.SM._title.gameObject.activeSelf);
		Assert.Equal("Close", UI.getState());
		Assert.Equal(0, Game.DB.GetGMQuest(1).accept);

		// Loading slot 1 on top of a loaded game restores the hub and the accepted quest.
		Game.Do("key L", "call LMUI.OnLoadBtn 1", "call tse_SceneMgr.onMsgYes");
		Assert.Equal("game", Game.SM.getScene());
		Assert.Equal(1, Game.DB.GetGMQuest(1).accept);
		Game.NoErrors();
	}

	// The save's title names its add-on story; without that pack installed the load is refused.
	[Theory]
	[InlineData(4)] // Korean: "… / 아델라 After"
	[InlineData(6)] // Traditional Chinese: "… / 艾德菈 After"
	public void LoadOfAnAfterStorySaveIsRefusedWhenItsPackIsMissing(int language)
	{
		// Game.Pack(1) supplies a data path with the first pack installed; the second title button
		// starts scene 01.
		Game.Title(dataPath: Game.Pack(1));
		Game.Do("call LMUI.setTrigger Setting_Tab", "call LMUI.OnSettingBtn " + language, "key Escape", "call LMTitle.setBtn 1", "call LMTitle.setTrigger Off");
		Assert.Equal("01", Game.SM.getScene());
		Game.Do("key S", "call LMUI.OnSaveBtn 1", "call tse_SceneMgr.onMsgYes", "key Escape");
		Assert.Contains(" After", UI._save_title[1].text);

		NextStart(); // without the pack
		Game.Do("key L", "call LMUI.OnLoadBtn 1");
		// Loading without the pack shows message 32, and answering No leaves the game on the
		// title.
		Assert.Equal(32, Msg());
		Game.Do("call tse_SceneMgr.onMsgNo");
		Assert.Equal("title", Game.SM.getScene());
		Game.NoErrors();
	}

	[Fact]
	public void SettingsAreKeptInInitTssAndComeBackAtTheNextStart()
	{
		Game.Title();
		// Slider 0 sets text speed, button 1 turns auto-play on, slider 2 sets music volume,
		// button 4 selects Korean and button 2 selects full screen. Each change is written to
		// init.tss at once, before any quit.
		Game.Do("call LMUI.setTrigger Setting_Tab", "set LMUI._setting_slider[0] 0.8", "call LMUI.OnSettingBtn 1",
			"set LMUI._setting_slider[2] 0.25", "call LMUI.OnSettingBtn 4", "call LMUI.OnSettingBtn 2");
		// Stored forms: textevent "1" means auto-play, language "1" is the Korean button, and
		// fullscreen "0" means full screen ("1" means window, as the last test shows).
		Assert.Equal(("0.8", "1", "0.25", "1", "0"), (Init("textspeed"), Init("textevent"), Init("bgmvolume"), Init("language"), Init("fullscreen")));

		NextStart();
		Assert.Equal(0.8f, UI._setting_slider[0].value);
		Assert.Equal(0.25f, UI._setting_slider[2].value);
		Assert.True(UI._setting[1].activeSelf && !UI._setting[0].activeSelf); // auto-play
		Assert.True(UI._setting[8].activeSelf && !UI._setting[9].activeSelf); // Korean
		// The next start puts the display back into full screen from init.tss, and the toggle pair
		// matches it.
		Assert.True(Screen.fullScreen);
		Assert.True(UI._setting[4].activeSelf && !UI._setting[5].activeSelf); // full screen
		Game.Do("call LMUI.setTrigger Setting_Tab");
		Assert.Equal("설정", UI._title.text);
		Game.NoErrors();
	}

	[Fact]
	public void UnlockRecordsAreWrittenToDataTssAndShownInTheGalleryAtTheNextStart()
	{
		NewGame();
		// Record 0 belongs to episode 1-01; its leading "1" is set as soon as the new game starts.
		Assert.StartsWith("1/0/", Records[0]); // episode 1-01
		Game.Do("key F11", "xotldkakstp", "page 7");
		// The fourth field of record 2 becomes "1" once page 7 has shown the CG.
		Assert.Equal("1", Records[2].Split('/')[3]); // CG 4, ecg_04_01
		Game.Do("scene game", "key F11");
		Assert.True(Game.SM._game._Guide.activeSelf);
		Assert.StartsWith("1/0/", Records[3]); // first guide page
		// data.tss holds 13 record lines at this point.
		Assert.Equal(13, Records.Length);

		NextStart();
		Game.Do("call LMUI.setTrigger Extra_Tab", "call LMUI.OnMenuBtn 3");
		// Scene entries read "?" until their scene is unlocked; only the first one is unlocked
		// here.
		Assert.NotEqual("?", UI._extra_scene[0]._text.text);
		Assert.Equal("?", UI._extra_scene[1]._text.text);
		Game.Do("call LMUI.OnMenuBtn 4");
		Assert.True(UI._extra_cg[3]._img.gameObject.activeSelf);
		Assert.False(UI._extra_cg[0]._img.gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void GalleryShowsCgsInTheViewerAndOpensVoicesOnlyAfterTheThreeEndings()
	{
		Game.Title();
		// The console's clear cg command runs before the gallery opens, so its thumbnails show
		// real sprites.
		Game.Do("clear cg", "call LMUI.setTrigger Extra_Tab", "call LMUI.OnMenuBtn 4");
		Assert.Equal("cg_1", UI._extra_cg[0]._img.overrideSprite.name);
		Image viewer = UI._extra_cg_full.GetComponent<Image>();
		// Button 0 opens the viewer on the first CG. Button 6 steps to its next image, and
		// pressing it on the last image closes the viewer.
		Game.Do("call LMUI.OnExtraBtn 0");
		Assert.Equal("ecg_01_01", viewer.overrideSprite.name);
		Game.Do("call LMUI.OnExtraBtn 6");
		Assert.Equal("ecg_01_emotion_02", viewer.overrideSprite.name);
		Game.Do("call LMUI.OnExtraBtn 6");
		Assert.False(UI._extra_cg_full.gameObject.activeSelf);

		// The voice tab is refused with message 27 until the clear scene command has run; after
		// that it opens.
		Game.Do("call LMUI.OnMenuBtn 2", "call LMUI.OnMenuBtn 5");
		Assert.Equal(27, Msg());
		Game.Do("call tse_SceneMgr.onMsgNo", "clear scene", "call LMUI.OnMenuBtn 5");
		Assert.True(UI._extra_object[3].activeSelf);
		Assert.Equal(Game.DB.GetSytemStr("save_1"), UI._extra_voice[0]._text.text);
		Game.NoErrors();
	}

	[Fact]
	public void ReplayPlaysAnUnlockedSceneWithoutSavingAndReturnsToTheTitle()
	{
		Game.Title();
		// After the clear scene command, the second scene entry asks with message 6 whether to
		// replay.
		Game.Do("clear scene", "call LMUI.setTrigger Extra_Tab", "call LMUI.OnMenuBtn 3", "call LMUI.OnExtraBtn 1");
		Assert.Equal(6, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(("1-02", 0, true), (Game.SM.getScene(), Game.SM.getPage(), Game.SM._replay_mode));

		Game.Do("key S", "call LMUI.OnSaveBtn 0");
		// Saving during a replay shows message 25 instead of the save prompt.
		Assert.Equal(25, Msg());
		// Paging to the replay's end returns to the title.
		Game.Do("key Escape", "key Escape", "key Space", "key Space", "wait 2");
		Assert.Equal("title", Game.SM.getScene());
		Assert.True(Game.SM._title.gameObject.activeSelf);
		// Only data.tss and init.tss exist afterwards. A new game writes the autosave 999.tss, but
		// the replay wrote no slot and no autosave.
		Assert.Equal(new[] { "data.tss", "init.tss" }, Directory.GetFiles(Game.Save, "*.tss").Select(Path.GetFileName).Order());
		Game.NoErrors();
	}

	[Fact]
	public void PlayTimeIsAddedToInitTssAtEachQuit()
	{
		Game.Title();
		// On quit the game writes its running time, truncated to whole seconds, as playtime.
		Game.Do("wait 3", "quit");
		int first = int.Parse(Init("playtime"));
		Assert.Equal((int)Time.time, first);

		Game.Boot(keepSave: true);
		Game.Do("wait 2", "quit");
		// The second quit stores the first total plus this run's whole seconds.
		Assert.Equal(first + (int)Time.time, int.Parse(Init("playtime")));
	}

	[Fact]
	public void ConsoleCaptureWritesCapturePngOnceUnlockedAndShowsTheUiAgain()
	{
		Game.Title();
		// Before the console is unlocked, capture writes no file.
		Game.Do("key F11", "capture");
		Assert.False(File.Exists(File_("capture.png")));
		Game.Do("xotldkakstp", "capture");
		Assert.Equal((388, 220), PngSize(File_("capture.png")));
		// After a capture the console UI is hidden and the game UI is shown again.
		Assert.False(tse_GameMgr.GetInstance.GetConsoleMgr().getActiveUI());
		Assert.True(UI.gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void FullScreenAndWindowSwitchFromTheSettingsAndTheConsole()
	{
		Game.Title();
		Assert.False(Screen.fullScreen);
		// Button 2 switches to full screen and stores "0"; button 3 switches to a window and
		// stores "1".
		Game.Do("call LMUI.setTrigger Setting_Tab", "call LMUI.OnSettingBtn 2");
		Assert.True(Screen.fullScreen && UI._setting[4].activeSelf && !UI._setting[5].activeSelf);
		Assert.Equal("0", Init("fullscreen"));
		Game.Do("call LMUI.OnSettingBtn 3");
		Assert.True(!Screen.fullScreen && UI._setting[5].activeSelf && !UI._setting[4].activeSelf);
		Assert.Equal("1", Init("fullscreen"));

		// The console's fullscreen and window commands switch the display without going through
		// the settings.
		Game.Do("key Escape", "key F11", "xotldkakstp", "fullscreen");
		Assert.True(Screen.fullScreen);
		Game.Do("window");
		Assert.False(Screen.fullScreen);
		Game.NoErrors();
	}
}
