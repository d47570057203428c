// The in-game console: typed lines go to tse_ui_Console.onInputText, as the player sends them.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ConsoleTests
{
	/// <summary>
	/// Looked up through Player.Find at each use rather than cached.
	/// </summary>
	static tse_ui_Console UI => Player.Find<tse_ui_Console>();
	/// <summary>
	/// The console manager's whole log; the tests split it on newlines to count the kept lines.
	/// </summary>
	static string Log => tse_GameMgr.GetInstance.GetConsoleMgr().getConsoleText();

	/// <summary>
	/// Reaches the first scene, 1-01, from the title through host commands; the assert makes a
	/// calling test fail early if that scene is not reached.
	/// </summary>
	static void NewGame()
	{
		Game.Title();
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "key Space");
		Assert.Equal("1-01", Game.SM.getScene());
	}

	/// <summary>
	/// One line per record block of data.tss, whose values are separated by slashes.
	/// </summary>
	static string[] Blocks() => File.ReadAllLines(Path.Combine(Game.Save, "data.tss"));

	/// <summary>
	/// Pressing F11 shows the panel, and a line typed while it is open comes back in the output as
	/// "console &gt; hello".
	/// </summary>
	[Fact]
	public void F11TogglesThePanelWhichBlocksGameKeysKeepsTheLast100LinesAndClosesByItsButton()
	{
		NewGame();
		Game.Do("wait 3");
		string shown = Game.Do("key F11", "hello");
		Assert.True(UI._ui.activeSelf);
		Assert.Contains("tse_ui_Console/_ui/_ui_Text Text \"", shown);
		Assert.Contains("console > hello", shown);

		// While it is open, Space does not turn the page.
		int page = Game.SM.getPage();
		Game.Do("key Space", "key Space");
		Assert.Equal(page, Game.SM.getPage());

		// Sends 120 lines straight to the handler. The log keeps the last 100, so line0 to line19
		// are dropped, and the kept lines run from line20 to line119.
		for (int i = 0; i < 120; i++)
			UI.onInputText("line" + i);
		string[] lines = Log.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
		Assert.Equal(100, lines.Length);
		Assert.Equal(" > line20", lines[0]);
		Assert.Equal(" > line119", lines[99]);
		Assert.Equal(Log, UI._ui_Text.text);

		// Closing by the button shows in the output as a change of the panel's Text, hides the
		// panel, and lets Space turn the page again.
		Assert.Contains("tse_ui_Console/_ui/_ui_Text Text -", Game.Do("call tse_ui_Console.onCloseBtn"));
		Assert.False(UI._ui.activeSelf);
		Game.Do("key Space");
		Assert.NotEqual(page, Game.SM.getPage());
		// F11 alone both opens and closes the panel.
		Game.Do("key F11");
		Assert.True(UI._ui.activeSelf);
		Game.Do("key F11");
		Assert.False(UI._ui.activeSelf);
		Game.NoErrors();
	}

	/// <summary>
	/// Until the unlock word is typed, debug commands give no console answer and change nothing;
	/// afterwards each command answers on a line starting with "console ".
	/// </summary>
	[Fact]
	public void DebugCommandsAnswerOnlyAfterTheUnlockWord()
	{
		NewGame();
		Assert.DoesNotContain("console /", Game.Do("datapath", "page 3"));
		Assert.Equal(0, Game.SM.getPage());

		Assert.Contains("console ok", Game.Do("xotldkakstp"));
		Assert.Contains("console " + Application.dataPath + "\n", Game.Do("datapath"));
		Assert.Contains("console 0 / 10", Game.Do("page"));
		Game.Do("page 3");
		Assert.Equal(("1-01", 3), (Game.SM.getScene(), Game.SM.getPage()));
		Assert.Contains("console 3 / 10", Game.Do("page"));
		Assert.Contains("console 1-01", Game.Do("scene"));
		Assert.Contains("console base:1-01:3:", Game.Do("test"));
		Assert.Matches(@"console \d+\.\d+", Game.Do("time"));

		Assert.Contains("console 100000", Game.Do("var $소지금"));
		Game.Do("var $소지금 500");
		Assert.Equal(500, Game.DB.GetVarInt("$소지금"));
		Assert.Contains(" $소지금 / ", Game.Do("var"));
		Assert.Contains("console f_like /  f_later /", Game.Do("func"));
		Assert.Contains("console if_like /  if_later /", Game.Do("if"));
		Assert.Contains("console False", Game.Do("if if_like"));
		Assert.Contains("console 1920 * 1080", Game.Do("screen"));
		Assert.Contains("console 1920 * 1080", Game.Do("size"));
		// Takes the last output line that starts with "console " and skips those 8 characters, so
		// "console 60" reads as 60.
		int fps = int.Parse(Game.Do("fps").Split('\n').Last(l => l.StartsWith("console ")).Substring(8));
		Assert.Equal(60, fps);
		// The test holds only if fullscreen changes the starting state and window brings it back.
		bool full = Screen.fullScreen;
		Game.Do("fullscreen");
		Assert.NotEqual(full, Screen.fullScreen);
		Game.Do("window");
		Assert.Equal(full, Screen.fullScreen);

		Game.Do("scene 1-01 5");
		Assert.Equal(("1-01", 5), (Game.SM.getScene(), Game.SM.getPage()));
		// capture and save each close the open panel, and they write capture.png and 2.tss to the
		// save folder.
		Game.Do("key F11", "capture");
		Assert.False(UI._ui.activeSelf);
		Assert.True(File.Exists(Path.Combine(Game.Save, "capture.png")));
		Game.Do("key F11", "save 2");
		Assert.False(UI._ui.activeSelf);
		Assert.True(File.Exists(Path.Combine(Game.Save, "2.tss")));
		Game.NoErrors();

		// exit makes Player.Do return false and sets the host's quit request.
		Assert.False(Game.Player.Do("exit"));
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ClearAndResetSetARecordBlockAndCheatsTakeOnlyTheirExactValue()
	{
		Game.Title();
		// Blocks in data.tss: ep, vo, cg, in, then ep/cg/in of each DLC; no unlock word needed.
		(string word, int line)[] blocks = { ("scene", 0), ("cg", 2), ("guide", 3), ("scene_dlc1", 4), ("cg_dlc1", 5),
			("scene_dlc2", 7), ("cg_dlc2", 8), ("scene_dlc3", 10), ("cg_dlc3", 11) };
		foreach ((string word, int line) in blocks)
		{
			Assert.Contains("console ok", Game.Do("clear " + word));
			// After clear, every slash-separated value in the block is 1; reset turns them all
			// back to 0.
			Assert.All(Blocks()[line].Split('/'), v => Assert.Equal("1", v));
			Game.Do("reset " + word);
			Assert.All(Blocks()[line].Split('/'), v => Assert.Equal("0", v));
		}

		// Private LMGame fields, read by reflection to check that the money and store cheats reach
		// the running game as well as the variable table.
		FieldInfo money = typeof(LMGame).GetField("_money", BindingFlags.Instance | BindingFlags.NonPublic);
		FieldInfo store = typeof(LMGame).GetField("_store", BindingFlags.Instance | BindingFlags.NonPublic);
		// Cheats answer only to their exact value: 5, 1 and 99 give no "console ok" and leave $소지금
		// unchanged.
		Assert.DoesNotContain("console ok", Game.Do("money 5", "store 1", "love1 99"));
		Assert.NotEqual(5, Game.DB.GetVarInt("$소지금"));
		Game.Do("money 10000000", "store 100000000", "love1 100", "love2 100", "love3 100");
		Assert.Equal(10000000, Game.DB.GetVarInt("$소지금"));
		Assert.Equal(10000000, money.GetValue(Game.SM._game));
		Assert.Equal(100000000, store.GetValue(Game.SM._game));
		// love1 to love3 set the three affection variables in this order.
		Assert.Equal(new[] { 100, 100, 100 }, new[] { "$편수희호감도", "$아델라호감도", "$방예나호감도" }.Select(Game.DB.GetVarInt));
		Game.NoErrors();
	}
}
