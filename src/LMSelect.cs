/*
 * Runs a modal choice overlay: a background, a title, a cursor and one label-and-button pair per
 * choice taken from an LMSwitchData. setFadein fills the texts, shows only as many choices as the
 * data's caseList holds, and starts runFadein; setFadeout starts runFadeout. Both coroutines fade
 * over _fadefull seconds and then move _state forward, so callers poll getState to know when the
 * overlay is usable or gone. setFadein must run before setFadeout, because runFadeout reads the
 * alpha of the data that setFadein stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Util;

using static tse_DataMgr;

public class LMSelect : MonoBehaviour {

	public Image		_back;
	public Text			_titleText;
	public Text[]		_selectText;
	public Button[]		_selectButton;

	public Image		_cursor;

	/// <summary>
	/// Length in seconds of both fades; Start sets it to 0.5.
	/// </summary>
	float			_fadefull;

	/// <summary>
	/// Progress read through getState: 0 hidden, 1 fading in, 2 fully shown, 3 fading out, 4 faded
	/// out and hidden.
	/// </summary>
	int				_state;

	IEnumerator		coFadein;
	IEnumerator		coFadeout;

	LMSwitchData	_data;

//-----------------------------------------------------

	// Use this for initialization
	void Start () {
		_state		= 0;

		_fadefull	= 0.5f;

		// Every part starts inactive, so nothing is drawn until setFadein.
		_back.gameObject.SetActive(false);
		_titleText.gameObject.SetActive(false);
		_cursor.gameObject.SetActive(false);
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].gameObject.SetActive(false);
		}
		for( int i = 0; i < _selectButton.Length; i++ ) {
			_selectButton[i].gameObject.SetActive(false);
		}
	}
	
//----------------------------------

	public int getState() {
		return _state;
	}
	public void setEnd() {
		// Hides everything at once with no fade and returns to state 0.
		_back.gameObject.SetActive(false);
		_titleText.gameObject.SetActive(false);
		_cursor.gameObject.SetActive(false);
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].gameObject.SetActive(false);
		}
		for( int i = 0; i < _selectButton.Length; i++ ) {
			_selectButton[i].gameObject.SetActive(false);
		}
		_state		= 0;
	}

//----------------------------------

	public void setFadein( LMSwitchData data ) {

		_data		= data;
		// Fixes the background's final opacity as a percentage: the coroutines divide by 100, so
		// 100 becomes alpha 1.0.
		_data.alpha	= 100;

		_titleText.text	= "";
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].text = "";
		}

		// Every part starts fully transparent so runFadein can raise it from 0; choice labels are
		// black, everything else white.
		_titleText.color	= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		_cursor.color		= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		_back.color			= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
		}
		for( int i = 0; i < _selectButton.Length; i++ ) {
			_selectButton[i].image.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
		}

		_back.gameObject.SetActive(true);
		_titleText.gameObject.SetActive(true);
		_titleText.text = _data.title;
		// Only the first caseList.GetCount() labels and buttons are activated and given their
		// choice titles; the rest stay inactive.
		for( int i = 0; i < _data.caseList.GetCount(); i++ ) {
			_selectText[i].gameObject.SetActive(true);
			_selectButton[i].gameObject.SetActive(true);
			_selectText[i].text = _data.caseList.GetList(i).title;
		}

		_state		= 1;
		coFadein	= runFadein();
		StartCoroutine(coFadein);
	}
	public void setFadeout() {
		// Fades from _data.alpha, so this relies on _data stored by an earlier setFadein.
		_state		= 3;
		coFadeout	= runFadeout();
		StartCoroutine(coFadeout);
	}

//-------------------------------

	public IEnumerator runFadein() {

		float	_time		= Time.time;
		float	_rate		= 0.0f;
		float	_s_alpha	= 0.0f;
		float	_e_alpha	= _data.alpha / 100.0f;
		Color	_color;

		while( (Time.time - _time) < _fadefull ) {

			// Example: 0.25 s into a 0.5 s fade _rate is 0.5, so title, cursor, buttons and labels
			// reach alpha 0.5 and the background reaches 0.5 × _e_alpha.
			_rate = (Time.time - _time) / _fadefull;

			_color = new Color( 1.0f, 1.0f, 1.0f, _s_alpha + (1.0f - _s_alpha ) * _rate );
			_titleText.color	= _color;
			_cursor.color		= _color;
			for( int i = 0; i < _selectButton.Length; i++ ) {
				_selectButton[i].image.color = _color;
			}

			_color = new Color( 0.0f, 0.0f, 0.0f, _s_alpha + (1.0f - _s_alpha ) * _rate );
			for( int i = 0; i < _selectText.Length; i++ ) {
				_selectText[i].color = _color;
			}

			_color = new Color( 1.0f, 1.0f, 1.0f, _s_alpha + ( _e_alpha - _s_alpha ) * _rate );
			_back.color			= _color;

			// One step per frame; the fade follows elapsed time, not the frame count.
			yield return null;
		}

		// The loop stops before _rate reaches 1, so the final colors are set exactly here.
		_titleText.color	= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		_cursor.color		= new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		_back.color			= new Color( 1.0f, 1.0f, 1.0f, _e_alpha );
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].color = new Color( 0.0f, 0.0f, 0.0f, 1.0f );
		}
		for( int i = 0; i < _selectButton.Length; i++ ) {
			_selectButton[i].image.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		}

		_state		= 2;
	}
	public IEnumerator runFadeout() {

		float	_time		= Time.time;
		float	_rate		= 0.0f;
		float	_s_alpha	= _data.alpha / 100.0f;
		float	_e_alpha	= 0.0f;
		Color	_color;

		while( (Time.time - _time) < _fadefull ) {

			_rate = (Time.time - _time) / _fadefull;

			_color = new Color( 1.0f, 1.0f, 1.0f, _s_alpha + ( _e_alpha - _s_alpha ) * _rate );
			_titleText.color	= _color;
			_cursor.color		= _color;
			for( int i = 0; i < _selectButton.Length; i++ ) {
				_selectButton[i].image.color = _color;
			}

			_color = new Color( 0.0f, 0.0f, 0.0f, _s_alpha + ( _e_alpha - _s_alpha ) * _rate );
			for( int i = 0; i < _selectText.Length; i++ ) {
				_selectText[i].color = _color;
			}

			_color = new Color( 1.0f, 1.0f, 1.0f, _s_alpha + ( _e_alpha - _s_alpha ) * _rate );
			_back.color			= _color;

			yield return null;
		}

		// Once fully transparent, every part is deactivated, as setEnd does, before state 4 is
		// reported.
		_back.gameObject.SetActive(false);
		_titleText.gameObject.SetActive(false);
		_cursor.gameObject.SetActive(false);
		for( int i = 0; i < _selectText.Length; i++ ) {
			_selectText[i].gameObject.SetActive(false);
		}
		for( int i = 0; i < _selectButton.Length; i++ ) {
			_selectButton[i].gameObject.SetActive(false);
		}

		_state = 4;
	}

}
