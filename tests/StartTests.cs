// Intro, title and the chapter starts, DLC packs, resume, quit, back to title, language, message box.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : IDisposable
{
	/// <summary>
	/// Read through Game.SM on every use, so after each Game.Boot or Game.Title the helpers reach
	/// the scene manager of that fresh start.
	/// </summary>
	static tse_SceneMgr SM => Game.SM;

	// The game folder of the DLC tests, removed after each test.
	static readonly string Dir = Path.Combine(Path.GetTempPath(), "store-novel-dlc-" + Environment.ProcessId);

	/// <summary>
	/// xUnit calls this after each test. Removing the folder means the next test's GameDir starts
	/// empty, so no pack from one test shows up in another.
	/// </summary>
	public void Dispose()
	{
		if (Directory.Exists(Dir))
			Directory.Delete(Dir, true);
	}

	// A game folder in the temp dir: Data/ (the data path) beside dlcN/some_dlcN packs, each a zip of assets by bare name.
	static string GameDir(params (int dlc, string[] files)[] packs)
	{
		// Data is created even when no pack is given. It is the folder handed back as the data
		// path, and the dlcN folders are made beside it.
		Directory.CreateDirectory(Path.Combine(Dir, "Data"));
		// The placeholders are read from the source tree's Resources/some folder.
		string some = Path.Combine(Src(), "some");
		foreach ((int dlc, string[] files) in packs)
		{
			// Each pack is a zip named some_dlcN, with no extension, inside a dlcN folder.
			Directory.CreateDirectory(Path.Combine(Dir, "dlc" + dlc));
			using ZipArchive zip = ZipFile.Open(Path.Combine(Dir, "dlc" + dlc, "some_dlc" + dlc), ZipArchiveMode.Create);
			foreach (string f in files)
			{
				// Each pack asset is a copy of a shipped placeholder of its kind.
				string from = f.EndsWith(".png") ? "img/bg_room.png" : f.EndsWith(".wav") ? "voice/a_001.wav" : "movie/staff.mp4";
				// The entry keeps the bare file name. For example, "pack_1.png" is a copy of
				// img/bg_room.png, and any name that is neither .png nor .wav, such as
				// "staff_dlc1.mp4", is a copy of movie/staff.mp4.
				zip.CreateEntryFromFile(Path.Combine(some, from), f);
			}
		}
		return Path.Combine(Dir, "Data");
	}

	/// <summary>
	/// Walks up from the test binaries one parent at a time to the folder holding
	/// src/Assembly-CSharp.csproj. Path.GetDirectoryName returns null at the root, which ends the
	/// loop and throws.
	/// </summary>
	static string Src()
	{
		for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
			if (File.Exists(Path.Combine(d, "src", "Assembly-CSharp.csproj")))
				return Path.Combine(d, "src", "Resources");
		throw new DirectoryNotFoundException("src/");
	}

	/// <summary>
	/// Gives null for a text that is hidden in the hierarchy, so one value tells hidden apart from
	/// shown, and "" apart from hidden.
	/// </summary>
	static string Text(Text t) => t.gameObject.activeInHierarchy ? t.text : null;
	/// <summary>
	/// The name of the back layer's sprite, or null when it has none.
	/// </summary>
	static string Back() => SM._backf.GetComponent<SpriteRenderer>().sprite?.name;
	static int Var(string name) => Game.DB.GetVarInt(name);
	/// <summary>
	/// Reads init.tss in the save folder and returns the text after the first '=' of the first
	/// "key=" line. First throws when no such line exists.
	/// </summary>
	static string Init(string key) => File.ReadAllLines(Path.Combine(Game.Save, "init.tss")).First(l => l.StartsWith(key + "=")).Split('=')[1];

	[Fact]
	public void IntroPlaysATitleCallThenOpensTheTitleWithItsBgm()
	{
		// Starts from the intro rather than the title.
		Game.Boot();
		EngineHost.Run(1.5f);
		Assert.Equal("Intro idle", SM._intro.GetComponent<Animator>().currentStateName);
		// The pattern accepts t1 to t9 and t10 to t15, so any of fifteen title calls passes.
		Assert.Matches("^t([1-9]|1[0-5])$", SM._sound._ui.clip.name);
		// That makes 5 s in total from boot, by which point the intro has handed over to the
		// title.
		EngineHost.Run(3.5f);
		Assert.Equal("title", SM.getScene());
		Assert.False(SM._intro.gameObject.activeSelf);
		Assert.True(SM._title.gameObject.activeSelf);
		Assert.Equal("Title On", SM._title.GetComponent<Animator>().currentStateName);
		Assert.Equal("track_sum_01", SM._sound._bgm.clip.name);
		Assert.True(SM._sound._bgm.isPlaying);
		Game.NoErrors();
	}

	// The title button and the off trigger: the variables reset, the store game is set to the chapter, the script starts.
	[Theory]
	[InlineData(0, "1-01", "$편수희호감도", 10, "bg_room")]
	[InlineData(1, "01", "$아델라호감도", 100, "ecg_dlc_01")]
	[InlineData(2, "dlc2_01", "$방예나호감도", 100, "ecg_dlc02_02")]
	[InlineData(3, "dlc3_01", "$편수희호감도", 100, "ecg_dlc03_01")]
	public void TitleButtonStartsTheGameOrItsChapter(int btn, string scene, string love, int value, string back)
	{
		// All three packs are installed, each holding the sprite its chapter opens on, so Back()
		// can name it.
		Game.Title(dataPath: GameDir((1, new[] { "ecg_dlc_01.png" }), (2, new[] { "ecg_dlc02_02.png" }), (3, new[] { "ecg_dlc03_01.png" })));
		// The index equals btn. Button 0 is not checked, since it starts the new game.
		GameObject[] chapters = { SM._title._btn_Art, SM._title._btn_Dlc1, SM._title._btn_Dlc2, SM._title._btn_Dlc3 };
		Assert.True(btn == 0 || chapters[btn].activeSelf);
		// The money is raised before starting, so the 100000 below proves the start resets the
		// variables.
		Game.Do("money 10000000");
		Assert.Equal(10000000, Var("$소지금"));
		// setBtn picks the button and setTrigger Off plays its closing animation, which starts the
		// game.
		Game.Do("call LMTitle.setBtn " + btn, "call LMTitle.setTrigger Off");
		Assert.False(SM._title.gameObject.activeSelf);
		Assert.Equal(scene, SM.getScene());
		Assert.Equal(btn, Var("$dlc"));
		Assert.Equal(btn, SM._game.getDLC());
		// The base game starts the heroine at 10 and each chapter at 100.
		Assert.Equal(value, Var(love));
		Assert.Equal(100000, Var("$소지금"));
		Assert.Equal(back, Back());
		// Mapping a hidden text to "" makes a hidden box fail the same way as an empty one.
		Assert.NotEqual("", Text(SM._text._textNText) ?? "");
		Game.NoErrors();
	}

	// Cleared endings give their start bonus: the main ones only to a new game, each chapter's only to that chapter.
	[Theory]
	[InlineData(0, 10500000, 0, 10, 0)]
	[InlineData(1, 10000000, 5, 15, 0)]
	[InlineData(2, 10000000, 0, 10, 10)]
	public void ClearedEndingsGiveTheirStartBonus(int btn, int store, int dlc1Bonus, int fanRate, int dlc2Bonus)
	{
		Game.Title(dataPath: GameDir((1, new[] { "ecg_dlc_01.png" }), (2, new[] { "ecg_dlc02_02.png" })));
		// Clears the main ending and the first two chapter endings, then starts the chosen button.
		Game.Do("clear scene", "clear scene_dlc1", "clear scene_dlc2", "call LMTitle.setBtn " + btn, "call LMTitle.setTrigger Off");
		Assert.Equal(store, Var("$편의점자금"));
		// The bonus is the fund above 10000000: in row 0, 10500000 - 10000000 = 500000. In the
		// chapter rows the fund is not raised, so the bonus is 0.
		Assert.Equal(store - 10000000, Var("$편수희보너스"));
		// The new game also gets 500000 more in hand: 600000 against the 100000 a chapter starts
		// with.
		Assert.Equal(btn == 0 ? 600000 : 100000, Var("$소지금"));
		Assert.Equal(dlc1Bonus, Var("$DLC1보너스"));
		// The base rate is 10. Chapter 1 adds its 5, giving 15.
		Assert.Equal(fanRate, Var("$팬클럽증가율"));
		Assert.Equal(dlc2Bonus, Var("$DLC2보너스"));
		Game.NoErrors();
	}

	// Without its pack a chapter has no button on the title, so the click can't be made: the new
	// game starts.
	[Fact]
	public void AChapterWithoutItsPackCantBeStartedFromTheTitle()
	{
		// No data path is given, so no pack is installed.
		Game.Title();
		// The click on chapter 2 still goes through and starts the new game.
		Game.Do("call LMTitle.setBtn 2", "call LMTitle.setTrigger Off");
		Assert.Equal("1-01", SM.getScene());
		Assert.Equal(0, Var("$dlc"));
		Game.NoErrors();
	}

	[Fact]
	public void DlcPacksShowTheirButtonsAndLoadTheirAssets()
	{
		// Pack 1 holds a voice, a movie, a sprite and a_001.wav, a name the shipped voices already
		// use. Pack 3 holds only a sprite, and there is no pack 2.
		Game.Title(dataPath: GameDir((1, new[] { "d_001.wav", "staff_dlc1.mp4", "a_001.wav", "pack_1.png" }), (3, new[] { "pack_3.png" })));
		LMTitle title = SM._title;
		Assert.True(title._btn_Dlc1.activeSelf);
		Assert.False(title._btn_Dlc2.activeSelf);
		Assert.True(title._btn_Dlc3.activeSelf);
		Assert.Equal("d_001", SM.getVoiceINResource("voice", "d_001", -1)?.name);
		Assert.NotNull(SM.getMoiveINResource("movie", "staff_dlc1", -1));
		Assert.Equal("pack_1", SM.getSpriteINResource("script_back", "pack_1")?.name);
		// The pack 3 sprite is found with 3 as the last argument, where the pack 1 lookups pass -1
		// or nothing.
		Assert.Equal("pack_3", SM.getSpriteINResource("game", "pack_3", 3)?.name);
		// Resources come first: the shipped voice, not the pack's copy.
		Assert.Same(Resources.Load<AudioClip>("some/voice/a_001"), SM.getVoiceINResource("voice", "a_001", -1));

		// A new start without a data path loses every pack: its buttons hide and its assets are no
		// longer found.
		Game.Title();
		Assert.False(SM._title._btn_Dlc1.activeSelf || SM._title._btn_Dlc2.activeSelf || SM._title._btn_Dlc3.activeSelf);
		Assert.Null(SM.getVoiceINResource("voice", "d_001", -1));
		Assert.Null(SM.getSpriteINResource("game", "pack_3", 3));
		Game.NoErrors();
	}

	[Fact]
	public void AutosaveIsOfferedAtTheTitleAndYesContinuesFromItsPage()
	{
		Game.Title();
		// Space moves one page on, and the autosave 999.tss is written.
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "key Space");
		int page = SM.getPage();
		Assert.True(File.Exists(Path.Combine(Game.Save, "999.tss")));

		// keepSave keeps the save folder across the restart, so the title finds the autosave.
		Game.Title(keepSave: true);
		Assert.True(SM._msg.gameObject.activeSelf);
		Assert.Equal(5, SM._msg.getID());
		Assert.Equal(Game.DB.GetReservedString(8), Text(SM._msg._notice_title));
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.False(SM._msg.gameObject.activeSelf);
		Assert.False(SM._title.gameObject.activeSelf);
		Assert.Equal("1-01", SM.getScene());
		// The continued game resumes on the same page it was saved on.
		Assert.Equal(page, SM.getPage());
		Assert.Equal("bg_room", Back());
		Game.NoErrors();
	}

	[Fact]
	public void EscapeAsksToQuitAndYesQuitsAddingThePlayTime()
	{
		Game.Title();
		// Escape at the title opens box 1 and does not quit yet.
		Game.Do("key Escape");
		Assert.Equal(1, SM._msg.getID());
		Assert.Equal(Game.DB.GetReservedString(0), Text(SM._msg._notice_title));
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal("0", Init("playtime"));
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.True(EngineHost.QuitRequested);
		Assert.True(SM._black.activeSelf);
		// Playtime goes from 0 to the whole seconds of Time.time at the moment of quitting.
		Assert.Equal(((int)Time.time).ToString(), Init("playtime"));
		Game.NoErrors();
	}

	[Fact]
	public void BackToTitleAsksAndYesOpensTheTitleDroppingTheAutosave()
	{
		Game.Title();
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "key Space");
		Assert.True(File.Exists(Path.Combine(Game.Save, "999.tss")));
		// Box 2 asks whether to go back to the title.
		Game.Do("call tse_SceneMgr.setMsg 2");
		Assert.Equal(Game.DB.GetReservedString(2), Text(SM._msg._notice_title));
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal("title", SM.getScene());
		Assert.Equal("Title On", SM._title.GetComponent<Animator>().currentStateName);
		Assert.False(SM._msg.gameObject.activeSelf);
		// The story text box is hidden after going back.
		Assert.Null(Text(SM._text._textNText));
		Assert.False(File.Exists(Path.Combine(Game.Save, "999.tss")));
		// The title starts a game again.
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off");
		Assert.Equal("1-01", SM.getScene());
		Game.NoErrors();
	}

	[Theory]
	[InlineData(4, "1", "편수희", "메뉴 1", "₩10,000,000", "key_description")]
	[InlineData(5, "2", "Soohee", "Menu 1", "$10,000.00", "key_description")]
	[InlineData(6, "3", "平秀熙", "選單1", "NT$250,000", "key_description_zh")]
	[InlineData(7, "4", "平秀熙", "菜单1", "NT$250,000", "key_description_cn")]
	public void LanguageButtonSwitchesTextsStoryDataAndMoney(int btn, string code, string head, string menu, string money, string key)
	{
		Game.Title();
		// From another language, so every text has to change.
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "money 10000000", "call LMUI.OnSettingBtn " + (btn == 5 ? 4 : 5), "call LMUI.OnSettingBtn " + btn);
		Assert.Equal(code, Init("language"));
		Assert.Equal(head, Text(SM._text._textNHead));
		Assert.Equal(menu, SM._game._Lang_Text[1].text);
		// The same 10000000 is shown in each language's money format.
		Assert.Contains(money, SM._game._Main_Money.text);
		// Codes 1 and 2 share one key sprite, while 3 and 4 each have their own.
		Assert.Equal(key, SM._text._textNKey.overrideSprite.name);
		Assert.Equal(Game.DB.GetSytemStr("ui_14"), SM._ui._title.text);
		// This is event 1's row in data.csv. The names start after column 3, so code "2" reads
		// column 5.
		string[] row = File.ReadAllLines(Path.Combine(EngineHost.ResourcesPath, "some", "data.csv")).First(l => l.StartsWith("event,1,,이름,")).Split(',');
		Assert.Equal(row[3 + int.Parse(code)], Game.DB.GetGMEvent(1).name);
		Game.NoErrors();
	}

	[Fact]
	public void MessageBoxLayoutsAndKeys()
	{
		Game.Title();
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "key Space");
		LMMessagebox msg = SM._msg;
		// Kept to show that Escape below leaves the page where it was.
		int page = SM.getPage();

		// Notice with ok only: Space closes it.
		Game.Do("call tse_SceneMgr.setMsg 9");
		// Box 9 is a notice with ok only, and its info title stays hidden.
		Assert.Equal(Game.DB.GetReservedString(16), Text(msg._notice_title));
		Assert.Null(Text(msg._info_title));
		Assert.True(msg._ok.gameObject.activeSelf);
		Assert.False(msg._yes.gameObject.activeSelf || msg._no.gameObject.activeSelf);
		Game.Do("key Space");
		Assert.False(msg.gameObject.activeSelf);

		// Info with yes and no: Escape cancels, Enter says yes (skip to the next choice).
		Game.Do("call tse_SceneMgr.setMsg 8");
		Assert.Equal(Game.DB.GetReservedString(14), Text(msg._info_title));
		Assert.Equal(Game.DB.GetGMScene2Desc("1-01"), Text(msg._info_desc));
		Assert.Null(Text(msg._notice_title));
		Assert.True(msg._yes.gameObject.activeSelf && msg._no.gameObject.activeSelf);
		Assert.False(msg._ok.gameObject.activeSelf);
		Game.Do("key Escape");
		Assert.False(msg.gameObject.activeSelf);
		Assert.Equal(page, SM.getPage());
		// Return answers yes and skips ahead to the choice page.
		Game.Do("call tse_SceneMgr.setMsg 8", "key Return");
		Assert.False(msg.gameObject.activeSelf);
		Assert.Equal(4, SM.getPage()); // the choice page of 1-01

		// Notice with yes and no: Space says yes.
		Game.Do("call tse_SceneMgr.setMsg 2");
		Assert.True(msg._yes.gameObject.activeSelf && msg._no.gameObject.activeSelf);
		// On a notice with yes and no, Space answers yes, and box 2 goes back to the title.
		Game.Do("key Space");
		Assert.Equal("title", SM.getScene());
		Game.NoErrors();
	}
}
