/*
 * Test buttons: one loads scene_test2 and the other opens a fixed folder through the system shell;
 * Start logs to the console.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Diagnostics;

public class tse_Test_Sceneload : MonoBehaviour
{
	void Start () 
	{
		DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.Log("start", "c");
	}

	public void onButtonClick_Sceneload()
	{
		SceneManager.LoadScene ("scene_test2");
	}

	public void onButtonClick_Sceneload2()
	{
		string folder = @"c://steam";
		// UseShellExecute lets the shell open a folder path instead of running it as a program.
		Process.Start(new ProcessStartInfo(folder.TrimEnd('\\','/')) { UseShellExecute = true });		
	}

}
