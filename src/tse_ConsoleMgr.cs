/*
 * Runs an in-game console that keeps a rolling log text and interprets typed commands. addLog
 * appends each line to a buffer, trims the buffer to about _iUILineMax lines and pushes it to the
 * attached tse_ui_Console. For type "i", the line is then parsed as a command against the game
 * manager's data and scene managers, and the reply is appended the same way. Most commands work
 * only after a one-word unlock command sets _debug, but the clear, reset and fixed-value stat
 * commands work without it. toggleActiveUI shows or hides the attached UI.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class tse_ConsoleMgr : MonoBehaviour
{
		/// <summary>
		/// Counts appended lines and is never decremented, so once it passes the maximum, every
		/// later append drops exactly one oldest line.
		/// </summary>
		int _iUILine;
		int _iUILineMax;
		/// <summary>
		/// Starts null; the first += treats null as an empty string.
		/// </summary>
		string _strUIText;
		tse_ui_Console _pUI;
		bool _ui_active;
		private int fps;
		bool _debug;

		void Awake ()
		{
				_iUILine = 0;
				_iUILineMax = 100;
				_ui_active = false;
				_debug = false;
		}

		/// <summary>
		/// Type "c" logs plain text, "t" adds the current Time.time, and "i" echoes the line and
		/// runs it as a command; any other type is ignored.
		/// </summary>
		public void addLog (string str, string type)
		{
				string txt_result;

				if (type == "c") {
						txt_result = " > " + str + "\n";
						_iUILine++;
						_strUIText += txt_result;

						if (_iUILine > _iUILineMax) {
								// Removes everything up to and including the first newline, which
								// is the oldest line; " > a\n > b\n" becomes " > b\n".
								_strUIText = _strUIText.Remove (0, _strUIText.IndexOf ("\n") + 1);
						}

						if (_pUI) {
								_pUI.setLog (_strUIText);
						}
				}  else if (type == "t") {
						txt_result = " > " + str +"(" + Time.time.ToString() + ")\n";
						_iUILine++;
						_strUIText += txt_result;					

						if (_iUILine > _iUILineMax) {
								_strUIText = _strUIText.Remove (0, _strUIText.IndexOf ("\n") + 1);
						}

						if (_pUI) {
								_pUI.setLog (_strUIText);
						}
				}else if (type == "i") {
						tse_DataMgr db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr ();
						tse_SceneMgr sm = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetSceneMgr ();

						txt_result = " > " + str + "\n";
						_iUILine++;
						_strUIText += txt_result;
						if (_iUILine > _iUILineMax) {
								_strUIText = _strUIText.Remove (0, _strUIText.IndexOf ("\n") + 1);
						}

						if (_pUI) {
								_pUI.setLog (_strUIText);
						}

						txt_result = "";
						// Tokens are split on single spaces, so "page  3" with two spaces yields
						// three tokens and matches no page form.
						string[] source = str.Split (' ');
						int iNum;

						 // Commands in this block need _debug, which is set by the unlock command
						 // further down.
						 if(_debug){

						// path
						if (source [0] == "datapath") {
								txt_result = " " + Application.dataPath + "\n";
						}
						// time
						if (source [0] == "time") {
								txt_result = " " + Time.time.ToString () + "\n";
						}						
						//page
						if (source [0] == "page" && source.Length == 1) {
								txt_result = " " + sm.getPage ().ToString () + " / "+ sm.getPageCount().ToString() + "\n";
						} else if (source [0] == "page" && source.Length == 2 && int.TryParse (source [1], out iNum)) {
								txt_result = " ok \n";
								// A page that is not a number is ignored like an unknown command.
								sm.setScenePage (sm.getScene (), iNum);
						}
						//scene
						if (source [0] == "scene" && source.Length == 1) {
								txt_result = " " + sm.getScene () + "\n";
						} else if (source [0] == "scene" && source.Length == 2) {
								txt_result = " ok \n";
								sm.setScenePage (source [1], 0);
						} else if (source [0] == "scene" && source.Length == 3 && int.TryParse (source [2], out iNum)) {
								txt_result = " ok \n";
								sm.setScenePage (source [1], iNum);
						}
						//test
						if (source [0] == "test") {
								txt_result = " " + sm.getLog ();
						}
						//var
						if (source [0] == "var" && source.Length == 1) {
								// Lists every key on one line as " key / ".
								List<string> sourcevarList = db.GetVarKeys ();
								txt_result = "";
								for (int i = 0; i < sourcevarList.Count; ++i)
										txt_result += " " + sourcevarList [i] + " / ";
								txt_result += "\n";
						} else if (source [0] == "var" && source.Length == 2) {
								// The value is read with the INT type.
								txt_result = " " + db.GetVar (source [1], TSE_VAR_TYPE.INT) + "\n";
						} else if (source [0] == "var" && source.Length == 3) {
								txt_result = " ok \n";

								// "var name value" stores the value as its raw string.
								db.SetVar(source[1], source[2]);
						}
												//func
						if (source [0] == "func" && source.Length == 1) {
								List<string> sourceFuncList = db.GetFuncKeys ();
								txt_result = "";
								for (int i = 0; i < sourceFuncList.Count; ++i)
										txt_result += " " + sourceFuncList [i] + " / ";
								txt_result += "\n";
						} else if (source [0] == "func" && source.Length == 2) {
								txt_result = " ok \n";

								db.RunFunc(source[1]);
						}
						//if
						if (source [0] == "if" && source.Length == 1) {
								List<string> sourceIfList = db.GetIfKeys ();
								txt_result = "";
								for (int i = 0; i < sourceIfList.Count; ++i)
										txt_result += " " + sourceIfList [i] + " / ";
								txt_result += "\n";
						} else if (source [0] == "if" && source.Length == 2) {
								txt_result = " " + db.CheckIf(source [1]).ToString () + " \n";
						}

						//screen
						if (source [0] == "screen" ) {
								txt_result = " " + DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetScreenWdith().ToString() + " * " + DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetScreenHeight().ToString() + "\n";
						}

						if (source [0] == "size" ) {
							txt_result = " " + DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetWindowWdith().ToString() + " * " + DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetWindowHeight().ToString() + "\n";
						}

						if (source [0] == "fps" ) {
								// Gives an instant rate from the last unscaled frame; 0.016 s
								// gives 62.5 + 0.5 = 63, truncated to 63.
								fps = (int)(1.0f / Time.unscaledDeltaTime + 0.5f);
								txt_result = " " + fps.ToString() + "\n";
						}

						if (source [0] == "fullscreen") {
								// "fullscreen" and "window" call the same toggle, so each one
								// flips the current mode rather than forcing one.
								if(ResolutionManager.Instance)
									ResolutionManager.Instance.ToggleFullscreen ();
						}

						if (source [0] == "window") {
								if(ResolutionManager.Instance)
									ResolutionManager.Instance.ToggleFullscreen ();
						}

						if (source [0] == "close") {
							Application.Quit();
						}

						if (source [0] == "esc") {
							Application.Quit();
						}

						if (source [0] == "exit") {
							Application.Quit();							
						}

						if (source [0] == "capture") {
								// Closes the console panel before capturing or saving; both
								// commands assume _pUI is set.
								_pUI.onCloseBtn();
								sm.CaptureScreen ();
						}

						if (source [0] == "save" && source.Length == 2 && int.TryParse (source [1], out iNum)) {
								_pUI.onCloseBtn();
								sm.saveData(iNum);
						}
						}

						// This exact single token turns on _debug for the rest of the object's
						// life, and nothing here turns it off.
						if(source.Length == 1 && source[0] == "xotldkakstp"){
							txt_result = " ok \n";
							_debug = true;
						}

						// clear and reset accept only fixed targets, and each target maps to a
						// save item key, such as scene to ep and guide to in.
						if(source.Length == 2 && source[0] == "clear" && source[1] == "scene"){
							txt_result = " ok \n";
							sm._save.ClearItem ("ep");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "cg"){
							txt_result = " ok \n";
							sm._save.ClearItem ("cg");
						}
						
						if(source.Length == 2 && source[0] == "clear" && source[1] == "scene_dlc1"){
							txt_result = " ok \n";
							sm._save.ClearItem ("ep_dlc1");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "cg_dlc1"){
							txt_result = " ok \n";
							sm._save.ClearItem ("cg_dlc1");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "scene_dlc2"){
							txt_result = " ok \n";
							sm._save.ClearItem ("ep_dlc2");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "cg_dlc2"){
							txt_result = " ok \n";
							sm._save.ClearItem ("cg_dlc2");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "scene_dlc3"){
							txt_result = " ok \n";
							sm._save.ClearItem ("ep_dlc3");
						}

						if(source.Length == 2 && source[0] == "clear" && source[1] == "cg_dlc3"){
							txt_result = " ok \n";
							sm._save.ClearItem ("cg_dlc3");
						}		


						if(source.Length == 2 && source[0] == "clear" && source[1] == "guide"){
							txt_result = " ok \n";
							sm._save.ClearItem ("in");
						}
						
						if(source.Length == 2 && source[0] == "reset" && source[1] == "scene"){
							txt_result = " ok \n";
							sm._save.ResetItem ("ep");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "cg"){
							txt_result = " ok \n";
							sm._save.ResetItem ("cg");
						}
						
						if(source.Length == 2 && source[0] == "reset" && source[1] == "scene_dlc1"){
							txt_result = " ok \n";
							sm._save.ResetItem ("ep_dlc1");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "cg_dlc1"){
							txt_result = " ok \n";
							sm._save.ResetItem ("cg_dlc1");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "scene_dlc2"){
							txt_result = " ok \n";
							sm._save.ResetItem ("ep_dlc2");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "cg_dlc2"){
							txt_result = " ok \n";
							sm._save.ResetItem ("cg_dlc2");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "scene_dlc3"){
							txt_result = " ok \n";
							sm._save.ResetItem ("ep_dlc3");
						}

						if(source.Length == 2 && source[0] == "reset" && source[1] == "cg_dlc3"){
							txt_result = " ok \n";
							sm._save.ResetItem ("cg_dlc3");
						}		


						if(source.Length == 2 && source[0] == "reset" && source[1] == "guide"){
							txt_result = " ok \n";
							sm._save.ResetItem ("in");
						}										

						// Stat commands accept only the exact value shown; it is written to the
						// named variable, and then UpdateData refreshes the game view.
						if (source.Length == 2 && source[0] == "money" && source[1] == "10000000") {
							txt_result = " ok \n";
							db.SetVar("$소지금", source[1]);
							sm._game.UpdateData();
						}
						if (source.Length == 2 && source[0] == "store" && source[1] == "100000000") {
							txt_result = " ok \n";
							db.SetVar ("$편의점자금", source[1]);
							sm._game.UpdateData();
						}							
						if (source.Length == 2 && source[0] == "love1" && source[1] == "100") {
							txt_result = " ok \n";
							db.SetVar("$편수희호감도", source[1]);
							sm._game.UpdateData();
						}
						if (source.Length == 2 && source[0] == "love2" && source[1] == "100") {
							txt_result = " ok \n";
							db.SetVar("$아델라호감도", source[1]);
							sm._game.UpdateData();
						}	
						if (source.Length == 2 && source[0] == "love3" && source[1] == "100") {
							txt_result = " ok \n";
							db.SetVar("$방예나호감도", source[1]);
							sm._game.UpdateData();
						}																							
						// An empty reply means no command matched, or the command prints nothing,
						// as fullscreen, window, the quit commands, capture and save do.
						if (txt_result != "") {
								_iUILine++;
								_strUIText += txt_result;
								if (_iUILine > _iUILineMax) {
										_strUIText = _strUIText.Remove (0, _strUIText.IndexOf ("\n") + 1);
								}

								if (_pUI) {
										_pUI.setLog (_strUIText);
								}									
						}

				}
		}

		public string getConsoleText ()
		{
				return _strUIText;
		}

		/// <summary>
		/// Attaching does not show the existing text; the buffer reaches the UI only on the next
		/// append.
		/// </summary>
		public void setUI (tse_ui_Console ui)
		{
				_pUI = ui;
		}

		public void toggleActiveUI ()
		{
				// With no UI attached, the active flag stays unchanged.
				if (_pUI == null)
						return;

				if (_ui_active) {
						_ui_active = false;
				} else {
						_ui_active = true;
				}

				_pUI._ui.SetActive (_ui_active);
		}

		public bool getActiveUI ()
		{
				return _ui_active;
		}
}
