/*
 * Holds a GameObject, a Text and two Button references set in the inspector; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class LMExtraVoice : MonoBehaviour {
	public GameObject _object;
	public Text _text;
	public Button _down;
	public Button _play;

	}
