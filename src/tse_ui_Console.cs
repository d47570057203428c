/*
 * Console panel that starts hidden, registers itself with the console manager in Awake, shows the
 * log text it is given and sends typed lines back.
 */
using UnityEngine;
using UnityEngine.UI;

public class tse_ui_Console : MonoBehaviour {
	[SerializeField]
	public GameObject _ui = null ;
	public Text _ui_Text = null ;
	public ScrollRect _ui_Scroll = null ;
	public InputField _ui_Input = null ;

	// Use this for initialization
	void Awake () {
		_ui.SetActive(false) ;
		tse_GameMgr.GetInstance.GetConsoleMgr().setUI(this);
	}
	public void setLog(string str) {
		if (_ui_Text)
			_ui_Text.text = str ;
		// Zero is the bottom, so each update scrolls to the newest line.
		if (_ui_Scroll)
			_ui_Scroll.verticalNormalizedPosition = 0 ;
	}

	public void	onInputText(string str) {
		if ("" == str) return ;
		// Typed input is logged with the "i" tag before the field is cleared.
		tse_GameMgr.GetInstance.GetConsoleMgr().addLog(str, "i") ;
		if (_ui_Input)
			_ui_Input.text = "" ;
	}
	public void	onCloseBtn(){
		tse_GameMgr.GetInstance.GetConsoleMgr().toggleActiveUI() ;
	}
}
