/*
 * Empty test MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class tse_Test_Sceneload1 : MonoBehaviour
{
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
