/*
 * Holds inspector-assigned references to one shop entry's image, three texts and five marker
 * objects, with no behavior of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Util;
using static tse_DataMgr;

public class LMShopNode : MonoBehaviour {

	public	Image	_image;
	public	Text	_name;
	public	Text	_money;
	public	Text	_text;

	public	GameObject	_sale;
	public	GameObject	_promotion;
	public	GameObject	_new;
	public	GameObject	_quest;
	public	GameObject	_check;
}
