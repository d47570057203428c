// The engine test scenes: scene_test and scene_test2, as the player builds them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TestSceneTests
{
	static string Log => tse_GameMgr.GetInstance.GetConsoleMgr().getConsoleText();

	// What Debug.Log prints while the lines run.
	static string Printed(params string[] lines)
	{
		TextWriter old = Console.Out;
		StringWriter sw = new StringWriter();
		Console.SetOut(sw);
		try { Game.Do(lines); }
		finally { Console.SetOut(old); }
		return sw.ToString();
	}

	[Fact]
	public void EngineTestLogsItsStartLine()
	{
		Game.Boot("scene_test");
		Assert.Contains("console > tse_Test_Engine Start", Game.Do("wait 1"));
		Game.NoErrors();
	}

	[Fact]
	public void FpsLabelShowsMillisecondsAndFramesPerSecond()
	{
		Game.Boot("scene_test");
		Assert.Matches(@"tse_Test_FPS/_uiLabel Text ""16\.7 ms \((59|6\d) fps\)""", Game.Do("wait 2"));
		Game.NoErrors();
	}

	[Fact]
	public void MaskPulsesShowsThePathAndPlaysTheTrackBesideTheDataFolder()
	{
		Game.Boot("scene_test");
		tse_Test_Mask mask = Player.Find<tse_Test_Mask>();
		string path = Path.GetDirectoryName(Application.dataPath).Replace('\\', '/') + "/DLC/track_sheep_peace.ogg";
		Assert.True(File.Exists(path));
		float[] alpha = new float[4];
		for (int i = 0; i < 4; i++)
		{
			Game.Do("wait 0.5");
			alpha[i] = mask.GetComponent<Renderer>().material.GetFloat("_AlphaMask");
		}
		Assert.True(alpha[0] < alpha[1] && alpha[1] > alpha[2] && alpha[2] > alpha[3] && alpha[1] > 0.9f);
		string shown = mask._Text.text;
		Assert.True(shown.Length > 0 && path.StartsWith(shown));
		AudioClip clip = mask.GetComponent<AudioSource>().clip;
		Assert.Equal("track_sheep_peace", clip.name);
		Assert.True(clip.length > 0);
		Game.NoErrors();

		// Without the file the request says so, and nothing plays.
		string data = Path.Combine(Game.Save, "elsewhere", "src");
		Game.Boot("scene_test", dataPath: data);
		string printed = Printed("wait 1");
		Assert.Contains("File not found: " + Path.GetDirectoryName(data).Replace('\\', '/') + "/DLC/track_sheep_peace.ogg", printed);
		Assert.Null(Player.Find<tse_Test_Mask>().GetComponent<AudioSource>().clip);
		Game.NoErrors();
	}

	[Fact]
	public void SceneloadLogsStartLoadsSceneTest2AndOpensSteamThroughTheShell()
	{
		Game.Boot("scene_test");
		Assert.Contains("console > start", Game.Do("wait 1"));

		// Handed to the OS shell; with no opener and no c://steam here the answer is "No such file or directory",
		// logged as Unity logs a handler's exception, and the scene goes on.
		Game.Do("call tse_Test_Sceneload.onButtonClick_Sceneload2");
		Assert.All(EngineHost.Exceptions, e => Assert.Contains("'c://steam'", e.Message));
		EngineHost.Exceptions.Clear();

		Assert.Contains("tse_Test_FPS/_uiLabel Text -", Game.Do("call tse_Test_Sceneload.onButtonClick_Sceneload"));
		Player.Find<tse_Test_Sceneload1>();
		Assert.Throws<ArgumentException>(() => Player.Find<tse_Test_Sceneload>());
		Game.NoErrors();
	}
}
