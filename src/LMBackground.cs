/*
 * Shows one full-screen background image and animates it in or out, working with a partner
 * LMBackground (_back) that holds the previous image while the new one fades in. setSceneMgr and
 * setBack must be called first, because the fade methods read _scene, _db and _back. setFadein
 * loads the sprite named by the BG data, picks a mask material, sets the colour and start
 * transform, then starts the runFadein coroutine. Each frame that coroutine eases its progress
 * with getOption2Per and adds shake offsets from getOption2HE/VE; setFadeOut and runFadeout do the
 * same in reverse. Both coroutines read shared fields (_data, _src_width, _src_height), so these
 * must be set before the coroutine starts.
 */
using UnityEngine;
using System.Collections;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;
using Util;

/// <summary>
/// 背景のレイヤー１の　プレハブにセットするべきクラス
/// </summary>
public class LMBackground : MonoBehaviour
{
	private tse_SceneMgr _scene;
	private tse_DataMgr _db;
	private SpriteRenderer _render;
	/// <summary>
	/// Partner layer. A fade-in first copies this layer's current image onto it, and it is cleared
	/// once the new image is in place.
	/// </summary>
	private LMBackground _back;
	private SpriteRenderer _renderback;

	private Material _defaultMaterial;
	/// <summary>
	/// Factor from the game manager that is multiplied into every scale and position this class
	/// computes.
	/// </summary>
	private float _lm_scale;
	/// <summary>
	/// True only while a fade coroutine is driving this layer; swapSprite, setFadeinSkip and the
	/// ends of both coroutines set it back to false.
	/// </summary>
	private bool _active = false;

	private tse_DataMgr.ResourceObject _object;
	private tse_DataMgr.BGData _data;

	/// <summary>
	/// Pixel size of the loaded sprite, used to stretch it to the 1280x720 frame; the coroutines
	/// read it, so it must be set before they start.
	/// </summary>
	private float _src_width ;
	private float _src_height ;

	// Use this for initialization
	void Awake( )
	{
		// Every transform written later already includes this scale, so it is applied here as well
		// to keep a freshly spawned layer at the same size.
		_lm_scale = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetLMScale();
		_render = this.GetComponent<SpriteRenderer>();
		_render.transform.localScale = new Vector3( _lm_scale , _lm_scale , 1.0f);
		// The prefab's own material is kept so clrSprite can restore it and GetTseMaterial can
		// fall back to it.
		_defaultMaterial = _render.material;

		_active = false;
		// Starts hidden; setFadein, setFadeinSkip or swapSprite turn the object on.
		gameObject.SetActive( false );

	}
	public void setSceneMgr( tse_SceneMgr scene)
	{
		_scene = scene;
		_db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
	}

	/// <summary>
	/// Must be called before any fade, because setFadein and setFadeOut call into _back without
	/// checking it.
	/// </summary>
	public void setBack( LMBackground back )
	{
		_back = back;
		_renderback = _back.GetComponent<SpriteRenderer>();
	}

	public bool getFadeActive()
	{
		return _active;
	}

	/// <summary>
	/// Reads _data.multi, so it can only be called while a fade has data assigned.
	/// </summary>
	public bool getFadeMulti()
	{
		return _active && _data.multi;
	}

	public Sprite getSprite()
	{
		return _render.sprite;
	}
	public Color getColor()
	{
		return _render.color;
	}

	/// <summary>
	/// Builds a one-line debug string of active state, sprite, fade name, type and time, plus the
	/// coroutine handles when present; returns "null" if there is no renderer or no data.
	/// </summary>
	public string getLog()
	{
		string ret = "";
		if( _render == null ||  _data == null )
		{
			return "null";
		}
		ret += " : " + gameObject.activeSelf.ToString() + ":" + _render.name + " : " + _data.name + " : " + _data.fadeType + " : " + _data.time;
		if( coFadein != null ) { ret += ":" + coFadein.ToString(); }
		if( coFadeout != null ) { ret += ":" + coFadeout.ToString(); }

		return ret;
	}

	/// <summary>
	/// Resets this layer to empty and hidden. _bUnload also frees the sprite asset, so pass false
	/// when another renderer still shows the same sprite.
	/// </summary>
	public void clrSprite( bool _bUnload )
	{
		if( _data == null )
		{

			// With no data assigned, nothing is done unless a sprite is showing; the object stays
			// active if it has no sprite.
			if( _render.sprite )
			{
				_render.material = _defaultMaterial;

				//現状ではバック用と フェードイン用のLMBackgroundしか存在しないので、こうやって2つをアンロードする。
				if( _bUnload )
				{
					Resources.UnloadAsset( _render.sprite );
				}
				_render.sprite = null;
				gameObject.SetActive( false );
			}


		}
		else
		{
			// With data assigned, the data is dropped and the object hidden even if no sprite was
			// set.
			_render.material = _defaultMaterial;
			if( _render.sprite )
			{
				//現状ではバック用と フェードイン用のLMBackgroundしか存在しないので、こうやって2つをアンロードする。
				if( _bUnload )
				{
					Resources.UnloadAsset( _render.sprite );
				}
			}
			_render.sprite = null;
			_data = null;

			gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Copies what obj currently shows (sprite, tint, scale) onto this layer and shows it without a
	/// fade, so the old image stays visible beneath the incoming one.
	/// </summary>
	public void swapSprite( LMBackground obj )
	{
		gameObject.SetActive( true );
		_active = false;
		_render.sprite = obj.getSprite();
		_render.color = obj.getColor();
		_render.transform.localScale = obj._render.transform.localScale;
	}

	/// <summary>
	/// Loads the mask material named strMask from the mask folder and switches it to the alpha-clip
	/// mask shader; if no such material exists, the default material is returned instead.
	/// </summary>
	public Material GetTseMaterial( string strMask )
	{
		Material mat = Resources.Load<Material>( LMUtil.LoadMaskMaterialFilePath + strMask );
		if( mat )
		{
			mat.shader = Shader.Find( "Custom/TseMaskShader (AlphaClip)" );
		}
		if( mat )
		{
			return mat;
		}
		return _defaultMaterial;
	}

	/// <summary>
	/// Turns linear progress 0..1 into eased progress, using the option stored in
	/// _data.bgDetailData. Options not listed here return per unchanged.
	/// </summary>
	public float getOption2Per( float per, string option )
	{
		float ret = per;
		if( _data.bgDetailData.option == "accel" )
		{
			// accel: squared, so 0.5 becomes 0.25.
			ret *= ret;
		}
		if( _data.bgDetailData.option == "decel" )
		{
			// decel: mirrored square, so 0.5 becomes 0.75.
			ret = 1.0f - ( 1.0f - ret) * (1.0f - ret );
		}
		else if( _data.bgDetailData.option == "over" )
		{
			// over: rises twice as fast to 1.2 at 0.6, then falls back to 1.0 at 1.0; for example
			// 0.5 gives 1.0 and 0.8 gives 1.1.
			if( ret < 0.6f )
			{
				ret *= 2.0f;
			}
			else
			{
				ret = 1.2f - (ret - 0.6f) / 2.0f;
			}
		}

		return ret;
	}

	/// <summary>
	/// Horizontal shake offset for the hquake options, before the caller scales it by
	/// _lm_scale/100; every other option gives 0.
	/// </summary>
	public float getOption2HE( float per, string option )
	{
		if( _data.bgDetailData.option == "accel" ) return 0.0f;
		if( _data.bgDetailData.option == "decel" ) return 0.0f;
		if( _data.bgDetailData.option == "over" ) return 0.0f;
		if( _data.bgDetailData.option == "vquake" ) return 0.0f;
		if( _data.bgDetailData.option == "vquake2" ) return 0.0f;
		if( _data.bgDetailData.option == "vquake4" ) return 0.0f;
		if( _data.bgDetailData.option == "hquake" || _data.bgDetailData.option == "hquake2" || _data.bgDetailData.option == "hquake4")
		{
			float ret = 0.0f;
			// Each 0.2 of progress is split into ten steps of 0.02, and each step picks a value
			// from a triangle wave. Example: per 0.47 gives 47 % 20 = 7, so step 3 and value 3.0,
			// which hquake doubles to 6.0.
			int rem = (int)(per*100.0f % 20 ) / 2;
			if( rem <1  ) ret = 1.5f;
			else if( rem <2 ) ret = 3.0f;
			else if( rem <3 ) ret = 4.0f;
			else if( rem <4 ) ret = 3.0f;
			else if( rem <5 ) ret = 1.5f;
			else if( rem <6 ) ret = -1.5f;
			else if( rem <7 ) ret = -3.0f;
			else if( rem <8 ) ret = -4.0f;
			else if( rem <9 ) ret = -3.0f;
			else ret =  -1.5f;

			// hquake, hquake2 and hquake4 scale the wave by 2, 4 and 8.
			if( _data.bgDetailData.option == "hquake" ) ret *= 2.0f;
			if( _data.bgDetailData.option == "hquake2" ) ret *= 4.0f;
			if( _data.bgDetailData.option == "hquake4" ) ret *= 8.0f;
			return ret;

		}
		return 0.0f;
	}

	/// <summary>
	/// Vertical counterpart of getOption2HE: it uses the same wave for the vquake options, and the
	/// coroutines subtract it from y.
	/// </summary>
	public float getOption2VE( float per, string option )
	{
		if( _data.bgDetailData.option == "accel" ) return 0.0f;
		if( _data.bgDetailData.option == "decel" ) return 0.0f;
		if( _data.bgDetailData.option == "over" ) return 0.0f;
		if( _data.bgDetailData.option == "hquake" ) return 0.0f;
		if( _data.bgDetailData.option == "hquake2" ) return 0.0f;
		if( _data.bgDetailData.option == "hquake4" ) return 0.0f;
		if( _data.bgDetailData.option == "vquake" || _data.bgDetailData.option == "vquake2" || _data.bgDetailData.option == "vquake4")
		{
			float ret = 0.0f;
			int rem = (int)(per*100.0f % 20 ) / 2;
			if( rem <1  ) ret = 1.5f;
			else if( rem <2 ) ret = 3.0f;
			else if( rem <3 ) ret = 4.0f;
			else if( rem <4 ) ret = 3.0f;
			else if( rem <5 ) ret = 1.5f;
			else if( rem <6 ) ret = -1.5f;
			else if( rem <7 ) ret = -3.0f;
			else if( rem <8 ) ret = -4.0f;
			else if( rem <9 ) ret = -3.0f;
			else ret =  -1.5f;

			if( _data.bgDetailData.option == "vquake" ) ret *= 2.0f;
			if( _data.bgDetailData.option == "vquake2" ) ret *= 4.0f;
			if( _data.bgDetailData.option == "vquake4" ) ret *= 8.0f;
			return ret;

		}
		return 0.0f;
	}

	/// <summary>
	/// Starts a timed fade-in of the image named in data; with skip it places the image at once
	/// through setFadeinSkip.
	/// </summary>
	public void setFadein( tse_DataMgr.BGData data ,bool skip)
	{
		if( skip )
		{
			setFadeinSkip( data );
			return;
		}

		_data = data;
		// The BG name is mapped through the scene's layer-2 ID table to a resource entry; an entry
		// with an empty name means there is nothing to show.
		_object = _db.GetLMObject( _scene.getLayer2ObjectID( _data.name)  );

		if ( _object.name == "" )
		{//nullだったら終了
			return;
		}

		// The current image is handed to the back layer before this renderer's sprite is replaced,
		// so the old picture stays on screen during the fade.
		_back.swapSprite( this );

		string _fileName = _object.file;
		// The resource path is cut at its first '.', so "bg01.png" loads "bg01".
		_fileName = _fileName.Substring	( 0, _fileName.IndexOf( '.' ) );

		_render.sprite = _scene.getSpriteINResource( "script_back", _fileName, -1 );
		// The image is marked as seen in the save data under the cg category and its three dlc
		// categories.
		_scene._save.CheckItem( "cg", _fileName );
		_scene._save.CheckItem( "cg_dlc1", _fileName );
		_scene._save.CheckItem( "cg_dlc2", _fileName );
		_scene._save.CheckItem( "cg_dlc3", _fileName );

		_src_width = _render.sprite.rect.width;
		_src_height = _render.sprite.rect.height;

		// A non-negative time selects the mask variant whose name ends in "2"; a negative time
		// selects the plain mask. The coroutines treat either sign as the same duration.
		if( _data.time >= 0 )
		{
			_render.material = GetTseMaterial( data.fadeType + "2" );
		}else
		{
			_render.material = GetTseMaterial( data.fadeType );
		}

		float _alpha = 1.0f;
		float _r = data.colorFilter.r;
		float _g = data.colorFilter.g;
		float _b = data.colorFilter.b;

		// Colour filter values come in 0..255 and Unity colours need 0..1.
		_r /= 255.0f;
		_g /= 255.0f;
		_b /= 255.0f;

		// Non-fade types start transparent; the fade type keeps alpha 1 here, and runFadein then
		// sets alpha to the progress value from its first frame.
		if( _data.fadeType != "fade" )
		{
			_alpha = 0.0f;
		}else
		{
			_render.material.SetFloat( "_AlphaMask",1.0f );
		}
		_render.color = new UnityEngine.Color( _r,_g,_b,_alpha);

		// The default scale stretches the sprite to fill 1280x720; for example a 640x360 sprite at
		// LM scale 1 gets scale 2,2.
		float scale_x = (1280.0f / _src_width) * _lm_scale;
		float scale_y = (720.0f / _src_height) * _lm_scale;
		float rotate = 0.0f;
		if( data.bgDetailData != null )
		{
			if( data.bgDetailData.width > 0 )
			{
				// A detail width or height replaces the default scale with a ratio of the 1280x720
				// frame; this is only the starting size, because runFadein moves it toward the
				// full-frame size.
				scale_x = (data.bgDetailData.width / 1280.0f) * _lm_scale;

			}
			if( data.bgDetailData.height > 0 )
			{
				scale_y = (data.bgDetailData.height /720.0f) * _lm_scale;
			}
			if( data.bgDetailData.rotate != 0 )
			{
				// Negated because the data's rotation runs the opposite way to Unity's z rotation.
				rotate = -data.bgDetailData.rotate;
			}
		}
		float pos_x = 0;
		float pos_y = 0;
		float pos_z = _render.transform.localPosition.z;
		if( data.bgDetailData != null )
		{
			if( data.bgDetailData.x != 0 )
			{
				// Offsets are in hundredths of a unit after LM scaling; y is negated so that
				// positive data y moves the image down.
				pos_x = (data.bgDetailData.x * _lm_scale) / 100.0f;
			}
			if( data.bgDetailData.y != 0 )
			{
				pos_y = -(data.bgDetailData.y * _lm_scale) / 100.0f;
			}
		}
		_render.transform.localScale = new Vector3( scale_x, scale_y , 1.0f);
		_render.transform.localPosition = new Vector3( pos_x , pos_y, pos_z);
		_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f,rotate);


		// Old coroutines are stopped so that two coroutines never write to the same renderer.
		if( coFadein != null )
		{
			StopCoroutine( coFadein );
		}
		if( coFadeout != null )
		{
			StopCoroutine( coFadeout );
		}



		_active = true;
		gameObject.SetActive( true );
		// The handle is kept so that later calls can stop this fade.
		coFadein = runFadein( );
		StartCoroutine( coFadein );
	}

	/// <summary>
	/// Shows the image in its final state at once: full frame, centred, unrotated, opaque and with
	/// the mask cleared.
	/// </summary>
	public void setFadeinSkip( tse_DataMgr.BGData data )
	{
		if( coFadein != null )
		{
			StopCoroutine( coFadein );
		}
		if( coFadeout != null )
		{
			StopCoroutine( coFadeout );
		}
		_data = data;

		_object = _db.GetLMObject( _scene.getLayer2ObjectID( _data.name)  );

		if ( _object.name == "" )
		{//nullだったら終了

			return;
		}

		_back.swapSprite( this );

		string _fileName = _object.file;
		_fileName = _fileName.Substring	( 0, _fileName.IndexOf( '.' ) );

		_render.sprite = _scene.getSpriteINResource( "script_back", _fileName, -1 );
		_scene._save.CheckItem( "cg", _fileName );
		_scene._save.CheckItem( "cg_dlc1", _fileName );
		_scene._save.CheckItem( "cg_dlc2", _fileName );
		_scene._save.CheckItem( "cg_dlc3", _fileName );

		_src_width = _render.sprite.rect.width;
		_src_height = _render.sprite.rect.height;

		float _r = _data.colorFilter.r;
		float _g = _data.colorFilter.g;
		float _b = _data.colorFilter.b;

		_r /= 255.0f;
		_g /= 255.0f;
		_b /= 255.0f;
		float scale_x = (1280.0f / _src_width) * _lm_scale;
		float scale_y = (720.0f / _src_height) * _lm_scale;
		float pos_x = 0;
		float pos_y = 0;
		float pos_z = _render.transform.localPosition.z;
		float rotate = 0;

		_render.color = new UnityEngine.Color( _r,_g,_b,1.0f);
		_render.material.SetFloat( "_AlphaMask",0.0f );
		_render.transform.localScale = new Vector3( scale_x, scale_y , 1.0f);
		_render.transform.localPosition = new Vector3( pos_x, pos_y, pos_z);
		_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f,rotate);

		//どの時点でもオブジェクト１ = フェードインに入っているオブジェクトに対しての
		//呼び出しだった場合はbackを削除する。(スキップしたけど次のイベント用にはならなかった場合）

		if( _back.getSprite() == _render.sprite )
		{
			// If the back layer shows the very sprite just loaded here, it is cleared without
			// unloading, so the asset this renderer now uses is not freed.
			_back.clrSprite( false );
		}else
		{
			_back.clrSprite( true );
		}



		// The object is shown but not marked active, because no coroutine is running.
		_active = false;
		gameObject.SetActive( true );

	}

	/// <summary>
	/// Fades this layer out using data. A "reserved" type leaves everything untouched; skip clears
	/// the layer at once.
	/// </summary>
	public void setFadeOut( tse_DataMgr.BGData data,bool skip )
	{
		if( data != null && data.fadeType == "reserved" )	return;

		if( skip )
		{
			if( coFadein != null ) { StopCoroutine( coFadein ); }
			if( coFadeout != null ) { StopCoroutine( coFadeout ); }
			clrSprite(true);
			_active = false;

			return;
		}
		_data = data;

		// The back layer is emptied first, so nothing is left behind the image that is fading out.
		_back.clrSprite( true );

		if( _data.time >= 0 )
		{
			_render.material = GetTseMaterial( data.fadeType + "2" );
		}else
		{
			_render.material = GetTseMaterial( data.fadeType );
		}

		float _alpha = 1.0f;
		float _r = data.colorFilter.r;
		float _g = data.colorFilter.g;
		float _b = data.colorFilter.b;

		_r /= 255.0f;
		_g /= 255.0f;
		_b /= 255.0f;
		if( _data.fadeType != "fade" )
		{
			// Both cases start fully opaque; only the fade type also sets the mask value to 1.
			_alpha = 1.0f ;
		}else
		{
			_render.material.SetFloat( "_AlphaMask",1.0f );
		}

		_render.color = new UnityEngine.Color( _r,_g,_b,_alpha );

		if( coFadein != null ) { StopCoroutine( coFadein ); }
		if( coFadeout != null ) { StopCoroutine( coFadeout ); }

		// The GameObject is not switched on here, so a fade-out has no visible effect unless the
		// object is already shown.
		_active = true;
		coFadeout = runFadeout( );
		StartCoroutine( coFadeout );
	}
	/// <summary>
	/// Handles to the running fade coroutines, kept so that any new fade or skip can stop them
	/// first.
	/// </summary>
	IEnumerator coFadein;		//フェードインのコルーチン格納
	IEnumerator coFadeout;
	/// <summary>
	/// Drives the fade-in frame by frame. Progress runs from 0 to 1, and the image moves from the
	/// detail start (size, offset, rotation) to the full-frame, centred, unrotated end.
	/// </summary>
	public IEnumerator runFadein( )
	{
		bool _first = true;

		float _time = Time.time;
		float _per = 0.0f;
		float _HE = 0.0f;
		float _VE = 0.0f;

		// Times are in milliseconds. The sign of time only selects the material, so the duration
		// is its absolute value in seconds.
		float _full = _data.time / 1000.0f;
		float _move = _data.move / 1000.0f;

		if( _full < 0.0f ) _full = -_full;

		float r = _data.colorFilter.r;
		float g = _data.colorFilter.g;
		float b = _data.colorFilter.b;

		r /= 255.0f;
		g /= 255.0f;
		b /= 255.0f;

		float _end_scale_x = (1280.0f / _src_width )  * _lm_scale;
		float _end_scale_y = (720.0f / _src_height )  * _lm_scale;
		float _start_scale_x = _end_scale_x;
		float _start_scale_y = _end_scale_y;
		float _start_rotate = 0;
		if( _data.bgDetailData != null  )
		{
			if( _data.bgDetailData.width > 0 )
			{
				_start_scale_x = (_data.bgDetailData.width / 1280.0f) * _lm_scale;
			}
			if( _data.bgDetailData.height > 0 )
			{
				_start_scale_y = (_data.bgDetailData.height /720.0f) * _lm_scale;
			}
			if( _data.bgDetailData.rotate != 0 )
			{
				_start_rotate = -_data.bgDetailData.rotate;
			}
		}

		float _end_pos_x = 0.0f;
		float _end_pos_y = 0.0f;
		float _start_pos_x = 0.0f;
		float _start_pos_y = 0.0f;
		float _pos_z = _render.transform.localPosition.z;
		if( _data.bgDetailData != null  )
		{
			if( _data.bgDetailData.x != 0  )
			{
				_start_pos_x = (_data.bgDetailData.x * _lm_scale) / 100.0f;
			}
			if( _data.bgDetailData.y != 0  )
			{
				_start_pos_y = -(_data.bgDetailData.y * _lm_scale) / 100.0f;
			}
		}

		// A duration of zero skips the loop and goes straight to the final state.
		while( (Time.time - _time) < _full )
		{
			_per = ( Time.time - _time ) / _full;

			if( _data.move > 0  )
			{//ムーブ後描画時間を残す
				if( _full < _move ) _move = _full;
				// A positive move holds progress at 0 for move seconds, then runs to 1 at the full
				// time; with full 2s and move 500, progress starts at 0.5s and climbs by 1/1.5 per
				// second.
				_per = ( Time.time -  _time - _move ) / ( _full - _move);
				if( _per < 0.0f ) _per = 0.0f;
			}
			if( _data.move < 0  )
			{//ムーブ前の描画時間を残す
				if( _full < -_move ) _move = -_full;
				// A negative move ends progress early and holds it at 1; with full 2s and move
				// -500, progress reaches 1 at 1.5s.
				_per = ( Time.time -  _time ) / ( _full + _move );
				if( _per > 1.0f ) _per = 1.0f;
			}
			if( _data.bgDetailData != null  )
			{
				// Easing and shake apply only when detail data exists, and the shake offsets are
				// converted with the same _lm_scale/100 factor as positions.
				_per = getOption2Per( _per , _data.bgDetailData.option );
				_HE = getOption2HE( _per , _data.bgDetailData.option) * _lm_scale / 100.0f;
				_VE = getOption2VE( _per , _data.bgDetailData.option) * _lm_scale / 100.0f;
			}

			// The fade type reveals the image through vertex alpha; other types wipe it in by
			// lowering the mask threshold from 1 to 0.
			if( _data.fadeType == "fade" )
			{
				_render.color = new UnityEngine.Color( r,g,b,_per );
			}else
			{
				_render.color = new UnityEngine.Color( r,g,b,1.0f );
				_render.material.SetFloat( "_AlphaMask",1.0f - _per );
			}

			if( _data.bgDetailData != null  )
			{
				// The transform is animated only with detail data; without it, the full-frame
				// transform set in setFadein stays.
				_render.transform.localScale = new Vector3( _start_scale_x + ( _end_scale_x - _start_scale_x) * _per, _start_scale_y + ( _end_scale_y - _start_scale_y) * _per , 1.0f);
				_render.transform.localPosition = new Vector3( _start_pos_x + (_end_pos_x - _start_pos_x) * _per + _HE, _start_pos_y + ( _end_pos_y - _start_pos_y) * _per - _VE, _pos_z);
				_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f, _start_rotate * (1.0f - _per) );
			}

			yield return null;
			// The clock restarts after the first frame, so time spent on that frame (for example
			// loading) does not cut into the visible fade.
			if( _first )
			{
				_time = Time.time ;
			}
			_first = false;
		}
		// The final state is forced, because the loop can end before progress reaches exactly 1.
		_render.color = new UnityEngine.Color( r,g,b,1.0f );
		_render.transform.localScale = new Vector3( _end_scale_x, _end_scale_y , 1.0f);
		_render.transform.localPosition = new Vector3( _end_pos_x, _end_pos_y, _pos_z);
		_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f,0.0f);

		if( _data.fadeType != "fade" && _data.fadeType != "none" ) _render.material.SetFloat( "_AlphaMask",0.0f );

		// Same back-layer cleanup as setFadeinSkip: the old image is dropped once the new one
		// covers the frame.
		if( _back.getSprite() == _render.sprite )
		{
			_back.clrSprite( false );
		}else
		{
			_back.clrSprite( true );
		}

		_active = false;
	}

	/// <summary>
	/// Mirror of runFadein: it starts at the full-frame transform, moves toward the detail size,
	/// offset and rotation, and ends hidden and cleared.
	/// </summary>
	public IEnumerator runFadeout( )
	{
		bool _first = true;
		float _time = Time.time;
		float _per = 0.0f;
		float _HE = 0.0f;
		float _VE = 0.0f;

		float _full = _data.time / 1000.0f;
		float _move = _data.move / 1000.0f;

		if( _full < 0.0f ) _full = -_full;

		float r = _data.colorFilter.r;
		float g = _data.colorFilter.g;
		float b = _data.colorFilter.b;

		r /= 255.0f;
		g /= 255.0f;
		b /= 255.0f;
		// Start and end are swapped compared with runFadein; the detail values are the target
		// here.
		float _start_scale_x = (1280.0f / _src_width )  * _lm_scale;
		float _start_scale_y = (720.0f / _src_height )  * _lm_scale;
		float _end_scale_x = _start_scale_x;
		float _end_scale_y = _start_scale_y;
		float _end_rotate = 0;
		if( _data.bgDetailData != null  )
		{
			if( _data.bgDetailData.width > 0 )
			{
				_end_scale_x = (_data.bgDetailData.width / 1280.0f) * _lm_scale;
			}
			if( _data.bgDetailData.height > 0 )
			{
				_end_scale_y = (_data.bgDetailData.height /720.0f) * _lm_scale;
			}
			if( _data.bgDetailData.rotate != 0 )
			{
				_end_rotate = -_data.bgDetailData.rotate;
			}
		}
		float _start_pos_x = 0.0f;
		float _start_pos_y = 0.0f;
		float _end_pos_x = 0.0f;
		float _end_pos_y = 0.0f;
		float _pos_z = _render.transform.localPosition.z;
		if( _data.bgDetailData != null  )
		{
			if( _data.bgDetailData.x != 0  )
			{
				_end_pos_x = (_data.bgDetailData.x * _lm_scale) / 100.0f;
			}
			if( _data.bgDetailData.y != 0  )
			{
				_end_pos_y = -(_data.bgDetailData.y * _lm_scale) / 100.0f;
			}
		}


		// The same timing, move hold and first-frame restart as in runFadein.
		while( (Time.time - _time) < _full )
		{
			_per = ( Time.time - _time ) / _full;

			if( _data.move > 0  )
			{//ムーブ後描画時間を残す
				if( _full < _move ) _move = _full;
				_per = ( Time.time -  _time - _move ) / ( _full - _move);
				if( _per < 0.0f ) _per = 0.0f;
			}
			if( _data.move < 0  )
			{//ムーブ前の描画時間を残す
				if( _full < -_move ) _move = -_full;
				_per = ( Time.time -  _time ) / ( _full + _move );
				if( _per > 1.0f ) _per = 1.0f;
			}
			if( _data.bgDetailData != null  )
			{
				_per = getOption2Per( _per , _data.bgDetailData.option );
				_HE = getOption2HE( _per , _data.bgDetailData.option) * _lm_scale / 100.0f;
				_VE = getOption2VE( _per , _data.bgDetailData.option) * _lm_scale / 100.0f;
			}

			// The fade type lowers vertex alpha; other types raise the mask threshold toward 1 to
			// wipe the image away.
			if( _data.fadeType == "fade" )
			{
				_render.color = new UnityEngine.Color( r,g,b,1.0f - _per );
			}else
			{
				_render.color = new UnityEngine.Color( r,g,b,1.0f );
				_render.material.SetFloat( "_AlphaMask",_per );
			}

			if( _data.bgDetailData != null  )
			{
				_render.transform.localScale = new Vector3( _start_scale_x + ( _end_scale_x - _start_scale_x) * _per, _start_scale_y + ( _end_scale_y - _start_scale_y) * _per , 1.0f);
				_render.transform.localPosition = new Vector3( _start_pos_x + (_end_pos_x - _start_pos_x) * _per + _HE, _start_pos_y + ( _end_pos_y - _start_pos_y) * _per - _VE, _pos_z);
				_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f, _end_rotate * (_per) );
			}

			yield return null;
			if( _first )
			{
				_time = Time.time ;
			}
			_first = false;
		}
		// Snaps to fully transparent at the detail end transform, in case the last frame stopped
		// short of 1.
		_render.color = new UnityEngine.Color( r,g,b,0.0f);
		_render.transform.localScale = new Vector3( _end_scale_x, _end_scale_y , 1.0f);
		_render.transform.localPosition = new Vector3( _end_pos_x, _end_pos_y, _pos_z);
		_render.transform.localEulerAngles = new Vector3( 0.0f,0.0f,_end_rotate);


		if( _data.fadeType != "fade" )
			_render.material.SetFloat( "_AlphaMask",1.0f );

		_active = false;
		// Unloads the sprite and hides the object, leaving the layer empty for the next fade.
		clrSprite(true);
	}



}
