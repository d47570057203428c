/*
 * Shows frame time and a frames-per-second count in a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class tse_Test_FPS : MonoBehaviour
{
	[SerializeField]
	private Text _uiLabel;

	float deltaTime;

	float oneTime;
	int oneFPSTime;
	int fps;

	void Update()
	{
		// Moving average that gives each new frame a weight of 10%.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;		
	}
	
	void OnGUI()
	{
		float msec = deltaTime * 1000.0f;

		oneFPSTime++;
		// Counts OnGUI calls per accumulated second of smoothed frame time.
		oneTime += deltaTime;
		if(oneTime > 1) 
		{
			fps = oneFPSTime;
			oneFPSTime = 0;
			oneTime -= 1;
		}

		_uiLabel.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
	}
}
