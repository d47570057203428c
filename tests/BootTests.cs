using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootWakesTheManagersLoadsTheDataAndStartsTheIntro()
	{
		Game.Boot();
		Assert.Equal("intro", Game.SM.getScene());
		Assert.NotEqual(0, Game.DB.GetVarKeys().Count);
		Assert.True(File.Exists(Path.Combine(Game.Save, "init.tss")));
		Game.NoErrors();

		// The game manager placed in the scene outlives the loading of another scene.
		tse_GameMgr gm = tse_GameMgr.GetInstance;
		EngineHost.LoadScene("scene_test2");
		Assert.Same(gm, tse_GameMgr.GetInstance);
		Game.NoErrors();
	}
}
