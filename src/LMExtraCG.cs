/*
 * Holds a GameObject and an Image reference set in the inspector; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class LMExtraCG : MonoBehaviour {
	public GameObject _object;
	public Image _img;

	}
