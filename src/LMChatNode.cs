/*
 * Holds Text and Image references set in the inspector; no logic of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class LMChatNode : MonoBehaviour {

	public Text _desc;
	public Image _photo;
	public Text _name;
	public Text _text;
	public Image _img;
	}
