/*
 * Logs a start message through the game manager's console on Start.
 */
using UnityEngine;

public class tse_Test_Engine : MonoBehaviour
{
	void Start () 
	{
		DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.Log("tse_Test_Engine Start", "c");
	}
}
