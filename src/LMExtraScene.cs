/*
 * Holds a GameObject, an Image and a Text reference set in the inspector; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class LMExtraScene : MonoBehaviour {
	public GameObject _object;
	public Image _thumb;
	public Text _text;
	
	}
