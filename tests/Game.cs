// Boots the game the way the player does, for the tests.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	// The game reads its save folder once per process (LMUtil), so every test shares this one.
	public static readonly string Save = Path.Combine(Path.GetTempPath(), "store-novel-tests-" + Environment.ProcessId);

	public static Player Player;
	public static tse_SceneMgr SM => Player.Find<tse_SceneMgr>();
	public static tse_DataMgr DB => tse_GameMgr.GetInstance.GetDataMgr();

	// A fresh start of the game, as a new process would be: the data manager's run-once flag is cleared.
	public static Player Boot(string scene = "main", bool keepSave = false, string dataPath = null)
	{
		if (!keepSave && Directory.Exists(Save))
			Directory.Delete(Save, true);
		typeof(tse_DataMgr).GetField("_Created", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Player = new Player(scene, Save, dataPath);
		Player.Changes();
		return Player;
	}

	public static string Do(params string[] lines)
	{
		foreach (string line in lines)
			Player.Do(line);
		return Player.Changes();
	}

	// From boot through the intro to the title.
	public static Player Title(bool keepSave = false, string dataPath = null)
	{
		Boot("main", keepSave, dataPath);
		for (int i = 0; i < 20 && SM.getScene() != "title"; i++)
			EngineHost.Run(0.5f);
		Assert.Equal("title", SM.getScene());
		return Player;
	}

	// A data folder with an empty pack of the chapter installed beside it (dlcN/some_dlcN),
	// outside the save folder.
	public static string Pack(int dlc)
	{
		string dir = Path.Combine(Path.GetTempPath(), "store-novel-pack" + dlc + "-" + Environment.ProcessId);
		Directory.CreateDirectory(Path.Combine(dir, "data"));
		Directory.CreateDirectory(Path.Combine(dir, "dlc" + dlc));
		string pack = Path.Combine(dir, "dlc" + dlc, "some_dlc" + dlc);
		if (!File.Exists(pack))
			ZipFile.Open(pack, ZipArchiveMode.Create).Dispose();
		return Path.Combine(dir, "data");
	}

	public static void NoErrors() => Assert.Empty(EngineHost.Exceptions);
}
