/*
 * Plays background music, two effect channels, voices and UI sounds through five AudioSources,
 * with a stored volume per category. init must run first: it binds the scene manager and data
 * manager that PlayBgm and PlayFx use to turn a name into a file under Resources. A music change
 * never switches the clip directly; PlayBgm loads the new clip and FadeBgm fades the old track out
 * over _bgm_time before starting it. Voice volume is picked from four slots by the first letter of
 * the voice name, and ChangeVolume updates the slots and, where they apply, the live sources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Util;

using static tse_DataMgr;

public class LMSound : MonoBehaviour {

	tse_SceneMgr	_scene;
	tse_DataMgr		_db;

	public AudioSource	_bgm;
	public AudioSource	_fx;
	public AudioSource	_fx2;
	public AudioSource	_voice;
	public AudioSource	_ui;

	/// <summary>
	/// Clip loaded by PlayBgm and started by FadeBgm once the old track has faded; null means play
	/// nothing new.
	/// </summary>
	AudioClip			_bgmclip;

	string				_bgm_name;
	/// <summary>
	/// 1 plays the track once; any other value loops it.
	/// </summary>
	int					_bgm_count;
	/// <summary>
	/// True while FadeBgm runs; stops a second fade from starting and keeps ChangeVolume from
	/// touching the source mid-fade.
	/// </summary>
	bool				_bgm_fade;
	float				_bgm_time;

	string				_fx_name;
	/// <summary>
	/// Scene, as returned by _scene.getScene, in which _fx_name was last played.
	/// </summary>
	string				_fx_scene;

	string				_voice_name;

	string				_ui_name;

	float				_bgm_volume;
	float				_fx_volume;
	/// <summary>
	/// Voice volume slots for names starting with p, a, b and c, set by ChangeVolume ids 3 to 6.
	/// </summary>
	float				_voice_volume1;
	float				_voice_volume2;
	float				_voice_volume3;
	float				_voice_volume4;
	float				_ui_volume;

	IEnumerator			coFadeBgm;

//--------------------------

	public void init( tse_SceneMgr scene ) {
		_scene	= scene;
		_db		= DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();

		_bgm_volume		= 1.0f;
		_fx_volume		= 1.0f;
		_voice_volume1	= 1.0f;
		_voice_volume2	= 1.0f;
		_voice_volume3	= 1.0f;
		_voice_volume4	= 1.0f;
		_ui_volume		= 1.0f;

		_bgm.volume		= _bgm_volume;
		_fx.volume		= _fx_volume;
		// The voice source starts silent until a voice with a matching first letter sets its slot
		// volume.
		_voice.volume	= 0.0f;
		_ui.volume		= _ui_volume;

		_bgm_time		= 1.0f;
		_bgm_fade		= false;
	}

	public float GetBgmVolume() {
		return _bgm_volume;
	}
	public void PlayBgm( string name, int count ) {

		// An empty name is treated like null, so both mean no music and compare equal to an unset
		// _bgm_name.
		if( name == "" ) {
			name = null;
		}

		// Asking again for the current track returns early and does not restart it.
		if( _bgm_name == name ) {
			return;
		}

		_bgm_name	= name;
		_bgm_count	= count;

		_bgm.volume	= _bgm_volume;

		string	path		= Util.LMUtil.LoadbgmFilePath;
		// The name is first mapped through the scene's layer object IDs; if that gives nothing,
		// the name itself is looked up in the file table.
		string	object_id	= _scene.getLayer2ObjectID( _bgm_name );
		if( object_id == null || object_id == "" ) {
			object_id = _bgm_name;
		}
		string	file		= _db.GetLMFile( object_id );
		if( file != null ) {
			string		path2 = path + file;
			// The path is cut at its first '.', dropping the extension, since Resources.Load takes
			// paths without one; e.g. a file "theme.ogg" loads path + "theme".
			path2	= path2.Substring( 0, path2.IndexOf(".") );
			_bgmclip = Resources.Load<AudioClip>( path2 );
		} else {
			_bgmclip = null;
		}

		// If a fade is already running, only the name and clip are replaced; the running FadeBgm
		// reads them after its fade-out and starts this newer track.
		if( !_bgm_fade ) {
			_bgm_fade	= true;
			coFadeBgm	= FadeBgm();
			StartCoroutine( coFadeBgm );
		}
	}

    public void ChangeVolume(int id, float volume)
    {
        // Id 1 sets both effects and UI volume, 2 music, 3 to 6 the voice slots.
        if (id == 1)
        {
            _fx_volume = volume;
        }
        if (id == 1)
        {
            _fx.volume = volume;
        }
        if (id == 1)
        {
            _ui_volume = volume;
        }
        if (id == 1)
        {
            _ui.volume = volume;
        }
        if (id == 2)
        {
            _bgm_volume = volume;
        }
        // During a fade the source volume is left alone; FadeBgm applies _bgm_volume when it
        // starts the new track.
        if (id == 2 && !_bgm_fade)
        {
            _bgm.volume = volume;
        }
        if (id == 3)
        {
            _voice_volume1 = volume;
        }
        if (id == 4)
        {
            _voice_volume2 = volume;
        }
        if (id == 5)
        {
            _voice_volume3 = volume;
        }
        if (id == 6)
        {
            _voice_volume4 = volume;
        }

        if (_voice_name == null || _voice_name == "")
            return;

        // The live voice changes only when the playing voice's first letter matches the changed
        // slot.
        if (id == 3 && _voice_name.Substring(0, 1) == "p")
        {
            _voice.volume = _voice_volume1;
        }
        if (id == 4 && _voice_name.Substring(0, 1) == "a")
        {
            _voice.volume = _voice_volume2;
        }
        if (id == 5 && _voice_name.Substring(0, 1) == "b")
        {
            _voice.volume = _voice_volume3;
        }
        if (id == 6 && _voice_name.Substring(0, 1) == "c")
        {
            _voice.volume = _voice_volume4;
        }
    }

    public void PlayFx( string name ) {

		if( name == "" || name == null ) {
			_fx_name	= null;
			_fx_scene	= null;
			return;
		}

		// The same effect is skipped while it plays, and once stopped it replays only after the
		// scene changes; an empty name clears this memory.
		if( _fx_name == name ) {
			if( _fx.isPlaying ) {
				// 再生中なら抜ける
				return;
			} else {
				if( _fx_scene == _scene.getScene() ) {
					// シーン中は再生しない
					return;
				}
			}
		}

		_fx_name	= name;
		_fx_scene	= _scene.getScene();

		string	path	= Util.LMUtil.LoadSoundFilePath;
		// Effect names always go through the scene's layer object ID before the file lookup,
		// unlike PlayBgm.
		string	file	= _scene.getLayer2ObjectID( _fx_name );
		file	= _db.GetLMFile( file );
		if( file == null ) {
			return;
		}
		string		path2 = path + file;
		path2	= path2.Substring( 0, path2.IndexOf(".") );
		AudioClip _fxclip = Resources.Load<AudioClip>( path2 );

		if( !!_fxclip ) {
			_fx.clip		= _fxclip;
			_fx.loop		= false;
			_fx.volume		= _fx_volume;
			_fx.Play();
		}
	}
	/// <summary>
	/// Plays on the second effect source and looks the name up directly in the file table; the
	/// repeat check compares with the name PlayFx last recorded.
	/// </summary>
	public void PlayFxObject( string name ) {

		if( name == "" || name == null ) {
			_fx_name	= null;
			_fx_scene	= null;
			return;
		}

		if( _fx_name == name ) {
			if( _fx.isPlaying ) {
				// 再生中なら抜ける
				return;
			} else {
				if( _fx_scene == _scene.getScene() ) {
					// シーン中は再生しない
					return;
				}
			}
		}

		string	path	= Util.LMUtil.LoadSoundFilePath;
		string	file	= _db.GetLMFile( name );
		if( file == null ) {
			return;
		}
		string		path2 = path + file;
		path2	= path2.Substring( 0, path2.IndexOf(".") );
		AudioClip _fxclip = Resources.Load<AudioClip>( path2 );

		if( !!_fxclip ) {
			_fx2.clip		= _fxclip;
			_fx2.loop		= false;
			_fx2.volume		= _fx_volume;
			_fx2.Play();
		}
	}

	public void PlayVoice( string name ) {

		_voice_name	= name;

		// Voices are loaded through the scene manager rather than by a path built here.
		AudioClip	_voiceclip = _scene.getVoiceINResource( "voice", _voice_name, -1 );

		if( !!_voiceclip ) {
			_voice.clip		= _voiceclip;
			_voice.loop		= false;
			// Names starting with any other letter keep whatever volume the source last had.
			if( _voice_name.Substring(0,1) == "p" ) {
				_voice.volume	= _voice_volume1;
			}
			if( _voice_name.Substring(0,1) == "a" ) {
				_voice.volume	= _voice_volume2;
			}
			if( _voice_name.Substring(0,1) == "b" ) {
				_voice.volume	= _voice_volume3;
			}
			if( _voice_name.Substring(0,1) == "c" ) {
				_voice.volume	= _voice_volume4;
			}
			_voice.Play();
		}
	}
	public void PlayVoiceExtra( string name ) {
		_voice_name	= name;

		AudioClip	_voiceclip = Resources.Load<AudioClip>( Util.LMUtil.LoadExtraVoiceFilePath + _voice_name );

		if( !!_voiceclip ) {
			_voice.clip		= _voiceclip;
			_voice.loop		= false;
			if( _voice_name.Substring(0,1) == "p" ) {
				_voice.volume	= _voice_volume1;
			}
			if( _voice_name.Substring(0,1) == "a" ) {
				_voice.volume	= _voice_volume2;
			}
			if( _voice_name.Substring(0,1) == "b" ) {
				_voice.volume	= _voice_volume3;
			}
			if( _voice_name.Substring(0,1) == "c" ) {
				_voice.volume	= _voice_volume4;
			}
			_voice.Play();
		}
	}

	public void StopVoice() {
		if( _voice != null ) {
			if( _voice.isPlaying ) {
				_voice.Stop();
			}
		}
	}

	public void PlayUI( string name ) {

		_ui_name	= name;

		AudioClip	_uiclip = Resources.Load<AudioClip>( Util.LMUtil.LoadUISoundFilePath + _ui_name );

		if( !!_uiclip ) {
			// Stopping and clearing first lets each new UI sound cut off the previous one.
			_ui.Stop();
			_ui.clip		= null;
			_ui.clip		= _uiclip;
			_ui.loop		= false;
			_ui.volume		= _ui_volume;
			_ui.Play();
		}
	}

//--------------------------

	private IEnumerator FadeBgm() {

		// Example: with _bgm_volume 0.8 and _bgm_time 1, the volume is about 0.4 after 0.5 s, then
		// the track stops.
		if( _bgm.isPlaying ) {

			float	_time		= Time.time;
			float	_rate		= 0.0f;
			float	_s_volume	= _bgm_volume;
			float	_e_volume	= 0.0f;

			while( (Time.time - _time) < _bgm_time ) {

				_rate = (Time.time - _time) / _bgm_time;

				_bgm.volume = _s_volume + (_e_volume - _s_volume ) * _rate;

				yield return null;
			}
			_bgm.Stop();
		}

		// Plays the new track only if a name and a loaded clip exist, so PlayBgm with an empty
		// name just fades the music out.
		if( _bgm_name != null && _bgm_name != "" && !!_bgmclip ) {
			_bgm.clip		= _bgmclip;
			if( _bgm_count == 1 ) {
				_bgm.loop	= false;
			} else {
				_bgm.loop	= true;
			}
			_bgm.volume	= _bgm_volume;
			_bgm.Play();
		}

		_bgm_fade = false;

		yield return null;
	}
}
