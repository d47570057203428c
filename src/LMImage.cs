/*
 * Shows one scripted image as a sprite and animates its entrance and exit. setSceneMgr must run
 * before either fade method, because both read the scene and data managers it stores. setFadein
 * and setFadeOut load the sprite and mask material, work out the end pose from the image data,
 * then start runFadein or runFadeout. Each frame those coroutines turn elapsed time into a
 * progress value, reshape it with the getOption2 helpers, and drive alpha or the shader's
 * _AlphaMask together with scale, position and rotation. Skip paths jump straight to the end
 * state, and clrSprite releases assets and hides the object.
 */
using System.Collections;
using Util;
using UnityEngine;

public class LMImage : MonoBehaviour
{
	private tse_SceneMgr _scene;

	private tse_DataMgr _db;

	private SpriteRenderer _render;

	private Material _defaultMaterial;

	/// <summary>
	/// Scale factor from the game manager. It multiplies every scale and position this component
	/// computes.
	/// </summary>
	private float _lm_scale;

	/// <summary>
	/// True while a fade coroutine is running; callers poll it through getFadeActive and
	/// getFadeMulti.
	/// </summary>
	private bool _active;

	private int _id;

	private tse_DataMgr.ResourceObject _object;

	private tse_DataMgr.ImageData _data;

	/// <summary>
	/// Source size that data.width and data.height are divided by to get the transform scale.
	/// </summary>
	private float _src_width;

	private float _src_height;

	/// <summary>
	/// Handles to the running coroutines, kept so a new fade can stop the previous one before
	/// starting.
	/// </summary>
	private IEnumerator coFadein;

	private IEnumerator coFadeout;

	/// <summary>
	/// +1 or -1 per axis; a negative scale mirrors the sprite, set from data.invert "w", "h" or
	/// "wh".
	/// </summary>
	private int _src_invert_w;

	private int _src_invert_h;

	/// <summary>
	/// Applies the scale at once and remembers the sprite's starting material so clrSprite and
	/// GetTseMaterial can fall back to it; the object starts hidden.
	/// </summary>
	private void Awake()
	{
		_lm_scale = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetLMScale();
		_render = GetComponent<SpriteRenderer>();
		_render.transform.localScale = new Vector3(_lm_scale, _lm_scale, 1f);
		_defaultMaterial = _render.material;
		_active = false;
		base.gameObject.SetActive(false);
	}

	public void setSceneMgr(tse_SceneMgr scene, int id)
	{
		_scene = scene;
		_id = id;
		_db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
	}

	public bool getFadeActive()
	{
		return _active;
	}

	public void setFadeActive(bool _fade)
	{
		_active = _fade;
	}

	public bool getFadeMulti()
	{
		return _active && _data.multi;
	}

	public Sprite getSprite()
	{
		return _render.sprite;
	}

	/// <summary>
	/// Returns true only for a different slot (other id) that holds the object with the same name.
	/// </summary>
	public bool checkSprite(string _obj, int id)
	{
		if (_id == id)
		{
			return false;
		}
		if (_object.name == _obj)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restores the default material and hides the object. A mask material is unloaded only for
	/// fade types other than "", "none", "fade" and "reserved", and only when it differs from the
	/// default. The sprite is unloaded only when _scene.CheckActiveImg returns false for this
	/// object name and id, and only when the fade type is not "none". Returns early if no data has
	/// been set yet.
	/// </summary>
	public void clrSprite()
	{
		if (_data == null)
		{
			return;
		}
		if (_data.fadeType != "" && _data.fadeType != "none" && _data.fadeType != "fade" && _data.fadeType != "reserved" && _render.material != _defaultMaterial)
		{
			Resources.UnloadAsset(_render.material);
		}
		_render.material = _defaultMaterial;
		if (!_scene.CheckActiveImg(_object.name, _id) && _data.fadeType != "none" && (bool)_render.sprite)
		{
			Resources.UnloadAsset(_render.sprite);
		}
		_render.sprite = null;
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Loads the named mask material and switches it to the alpha-clip mask shader; when nothing
	/// loads, the default material is returned so callers always get a usable material.
	/// </summary>
	public Material GetTseMaterial(string strMask)
	{
		Material material = Resources.Load<Material>(LMUtil.LoadMaskMaterialFilePath + strMask);
		if ((bool)material)
		{
			material.shader = Shader.Find("Custom/TseMaskShader (AlphaClip)");
		}
		if ((bool)material)
		{
			return material;
		}
		return _defaultMaterial;
	}

	/// <summary>
	/// Eases progress by _data.fadeEffect.option. For per 0.5, "accel" gives 0.25 and "decel" gives
	/// 0.75. "over" doubles up to 0.6, reaching 1.2, then falls back: 0.8 gives 1.2 - 0.1 = 1.1,
	/// and 1.0 gives 1.0. Other options return per unchanged.
	/// </summary>
	public float getOption2Per(float per, string option)
	{
		float result = per;
		if (_data.fadeEffect.option == "accel")
		{
			result *= result;
		}
		if (_data.fadeEffect.option == "decel")
		{
			result = 1f - (1f - result) * (1f - result);
		}
		if (_data.fadeEffect.option == "over")
		{
			if (result < 0.6f)
			{
				result *= 2f;
			}
			else
			{
				result = 1.2f - (result - 0.6f) / 2f;
			}
		}
		return result;
	}

	/// <summary>
	/// Horizontal shake offset for the "hquake" options; every other option yields 0. The step
	/// cycles through 0..9 once per 0.2 of progress. For example, per 0.37 gives 37 % 20 = 17, then
	/// 17 / 2 = 8, so the offset is -3. "hquake" doubles that to -6, "hquake2" quadruples it and
	/// "hquake4" multiplies it by 8.
	/// </summary>
	public float getOption2HE(float per, string option)
	{
		if (_data.fadeEffect.option == "accel")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "decel")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "over")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "vquake" || _data.fadeEffect.option == "vquake2" || _data.fadeEffect.option == "vquake4")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "hquake" || _data.fadeEffect.option == "hquake2" || _data.fadeEffect.option == "hquake4")
		{
			float offset = 0f;
			int step = (int)(per * 100f % 20f) / 2;
			if (step < 1)
			{
				offset = 1.5f;
			}
			else if (step < 2)
			{
				offset = 3f;
			}
			else if (step < 3)
			{
				offset = 4f;
			}
			else if (step < 4)
			{
				offset = 3f;
			}
			else if (step < 5)
			{
				offset = 1.5f;
			}
			else if (step < 6)
			{
				offset = -1.5f;
			}
			else if (step < 7)
			{
				offset = -3f;
			}
			else if (step < 8)
			{
				offset = -4f;
			}
			else if (step < 9)
			{
				offset = -3f;
			}
			else
			{
				offset = -1.5f;
			}
			if (_data.fadeEffect.option == "hquake")
			{
				offset *= 2f;
			}
			if (_data.fadeEffect.option == "hquake2")
			{
				offset *= 4f;
			}
			if (_data.fadeEffect.option == "hquake4")
			{
				offset *= 8f;
			}
			return offset;
		}
		return 0f;
	}

	/// <summary>
	/// Vertical counterpart of getOption2HE, using the same step table and multipliers for the
	/// "vquake" options.
	/// </summary>
	public float getOption2VE(float per, string option)
	{
		if (_data.fadeEffect.option == "accel")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "decel")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "over")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "hquake" || _data.fadeEffect.option == "hquake2" || _data.fadeEffect.option == "hquake4")
		{
			return 0f;
		}
		if (_data.fadeEffect.option == "vquake" || _data.fadeEffect.option == "vquake2" || _data.fadeEffect.option == "vquake4")
		{
			float offset = 0f;
			int step = (int)(per * 100f % 20f) / 2;
			if (step < 1)
			{
				offset = 1.5f;
			}
			else if (step < 2)
			{
				offset = 3f;
			}
			else if (step < 3)
			{
				offset = 4f;
			}
			else if (step < 4)
			{
				offset = 3f;
			}
			else if (step < 5)
			{
				offset = 1.5f;
			}
			else if (step < 6)
			{
				offset = -1.5f;
			}
			else if (step < 7)
			{
				offset = -3f;
			}
			else if (step < 8)
			{
				offset = -4f;
			}
			else if (step < 9)
			{
				offset = -3f;
			}
			else
			{
				offset = -1.5f;
			}
			if (_data.fadeEffect.option == "vquake")
			{
				offset *= 2f;
			}
			if (_data.fadeEffect.option == "vquake2")
			{
				offset *= 4f;
			}
			if (_data.fadeEffect.option == "vquake4")
			{
				offset *= 8f;
			}
			return offset;
		}
		return 0f;
	}

	/// <summary>
	/// Prepares the start pose of an animated entrance and starts runFadein. A skip request goes to
	/// setFadeinSkip instead. An object with an empty name returns early, leaving the sprite and
	/// coroutines untouched.
	/// </summary>
	public void setFadein(tse_DataMgr.ImageData data, bool skip, int language)
	{
		if (skip)
		{
			setFadeinSkip(data);
			return;
		}
		_data = data;
		_object = _db.GetLMObject(_scene.getLayer2ObjectID(_data.name));
		if (_object.name == "")
		{
			return;
		}
		string file = _object.file;
		// Drops the extension, so "bg01.png" is looked up as "bg01".
		file = file.Substring(0, file.IndexOf('.'));
		_render.sprite = _scene.getSpriteINResource("script_image", file);
		_scene._save.CheckItem("cg", file);
		_scene._save.CheckItem("cg_dlc1", file);
		_scene._save.CheckItem("cg_dlc2", file);
		_scene._save.CheckItem("cg_dlc3", file);
		Debug.Log(file);
		_src_width = _render.sprite.rect.width;
		_src_height = _render.sprite.rect.height;
		// When the object's recorded size differs and the sprite rect is exactly 2048 on one axis
		// while the object is larger, the object's size is used as the source size instead.
		if (_object.width != _src_width || _object.height != _src_height)
		{
			if (_src_width == 2048f && _object.width > _src_width)
			{
				_src_width = _object.width;
				_src_height = _object.height;
			}
			if (_src_height == 2048f && _object.height > _src_height)
			{
				_src_width = _object.width;
				_src_height = _object.height;
			}
		}
		_src_invert_w = 1;
		_src_invert_h = 1;
		if (_data.invert == "w")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "h")
		{
			_src_invert_h = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_h = -1;
		}
		// A non-negative time selects the mask material with "2" appended; a negative time selects
		// the plain one. The duration itself uses the absolute value.
		if (_data.time >= 0)
		{
			_render.material = GetTseMaterial(data.fadeType + "2");
		}
		else
		{
			_render.material = GetTseMaterial(data.fadeType);
		}
		float alpha = 1f;
		float red = data.colorFilter.r;
		float green = data.colorFilter.g;
		float blue = data.colorFilter.b;
		// Converts the 0..255 filter to Unity's 0..1 range; 128 becomes about 0.502.
		red /= 255f;
		green /= 255f;
		blue /= 255f;
		// Mask transitions start at alpha 0 in color, raised to 1 on the first frame, and the mask
		// drives the reveal. "fade" starts with the mask fully set and ramps alpha instead.
		if (_data.fadeType == "none")
		{
			alpha = 1f;
		}
		else if (_data.fadeType != "fade")
		{
			alpha = 0f;
		}
		else
		{
			_render.material.SetFloat("_AlphaMask", 1f);
		}
		_render.color = new Color(red, green, blue, alpha);
		// For example, a data width of 640 over a 1280 source at scale 1 gives 0.5, or -0.5 when
		// mirrored.
		float scaleX = data.width / _src_width * _lm_scale * _src_invert_w;
		float scaleY = data.height / _src_height * _lm_scale * _src_invert_h;
		float rotate = 0f;
		if (data.fadeEffect != null)
		{
			if (data.fadeEffect.widthPercent != 100)
			{
				scaleX = data.fadeEffect.widthPercent * scaleX / 100f;
			}
			if (data.fadeEffect.hegithPercent != 100)
			{
				scaleY = data.fadeEffect.hegithPercent * scaleY / 100f;
			}
			if (data.fadeEffect.rotate != 0)
			{
				rotate = 0f - data.fadeEffect.rotate;
			}
		}
		// Takes the image's centre and moves the origin to (640, 360), with y flipped so it grows
		// upward. x 0 with width 1280 gives 0. The result is multiplied by _lm_scale and divided
		// by 100.
		float x = ((float)data.x + data.width / 2 - 640f) * _lm_scale / 100f;
		float y = (0f - ((float)data.y + data.height / 2 - 360f)) * _lm_scale / 100f;
		float posZ = _render.transform.localPosition.z;
		if (data.fadeEffect != null)
		{
			if (data.fadeEffect.x != 0)
			{
				x = ((float)data.x + data.width / 2 - 640f + data.fadeEffect.x) * _lm_scale / 100f;
			}
			if (data.fadeEffect.y != 0)
			{
				y = (0f - ((float)data.y + data.height / 2 - 360f - data.fadeEffect.y)) * _lm_scale / 100f;
			}
		}
		_render.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		_render.transform.localPosition = new Vector3(x, y, posZ);
		_render.transform.localEulerAngles = new Vector3(0f, 0f, rotate);
		// Stops any running fade so two coroutines never write the same renderer.
		if (coFadein != null)
		{
			StopCoroutine(coFadein);
		}
		if (coFadeout != null)
		{
			StopCoroutine(coFadeout);
		}
		_active = true;
		base.gameObject.SetActive(true);
		coFadein = runFadein();
		StartCoroutine(coFadein);
	}

	/// <summary>
	/// Shows the image at once in its final state: full alpha, _AlphaMask 0, and no fadeEffect
	/// scale, offset or rotation. The current material is kept. _active ends false, so callers see
	/// no fade in progress.
	/// </summary>
	public void setFadeinSkip(tse_DataMgr.ImageData data)
	{
		if (coFadein != null)
		{
			StopCoroutine(coFadein);
		}
		if (coFadeout != null)
		{
			StopCoroutine(coFadeout);
		}
		_data = data;
		_object = _db.GetLMObject(_scene.getLayer2ObjectID(_data.name));
		if (_object.name == "")
		{
			return;
		}
		string file = _object.file;
		file = file.Substring(0, file.IndexOf('.'));
		_render.sprite = _scene.getSpriteINResource("script_image", file);
		_scene._save.CheckItem("cg", file);
		_scene._save.CheckItem("cg_dlc1", file);
		_scene._save.CheckItem("cg_dlc2", file);
		_scene._save.CheckItem("cg_dlc3", file);
		_src_width = _render.sprite.rect.width;
		_src_height = _render.sprite.rect.height;
		_src_invert_w = 1;
		_src_invert_h = 1;
		if (_data.invert == "w")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "h")
		{
			_src_invert_h = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_h = -1;
		}
		float alpha = 1f;
		float red = data.colorFilter.r;
		float green = data.colorFilter.g;
		float blue = data.colorFilter.b;
		red /= 255f;
		green /= 255f;
		blue /= 255f;
		_render.color = new Color(red, green, blue, alpha);
		_render.material.SetFloat("_AlphaMask", 0f);
		float scaleX = _data.width / _src_width * _lm_scale * _src_invert_w;
		float scaleY = _data.height / _src_height * _lm_scale * _src_invert_h;
		float x = ((float)data.x + data.width / 2 - 640f) * _lm_scale / 100f;
		float y = (0f - ((float)data.y + data.height / 2 - 360f)) * _lm_scale / 100f;
		float z = _render.transform.localPosition.z;
		_render.transform.localScale = new Vector3(scaleX, scaleY, 1f);
		_render.transform.localPosition = new Vector3(x, y, z);
		base.gameObject.SetActive(true);
		_active = false;
	}

	/// <summary>
	/// A "reserved" type does nothing at all. A skip request clears the sprite at once. Otherwise
	/// the sprite, object and source size from the earlier fade-in are reused, and only the data,
	/// inversion and material are refreshed before runFadeout starts.
	/// </summary>
	public void setFadeOut(tse_DataMgr.ImageData data, bool skip)
	{
		if (data != null && data.fadeType == "reserved")
		{
			return;
		}
		if (skip)
		{
			clrSprite();
			if (coFadein != null)
			{
				StopCoroutine(coFadein);
			}
			if (coFadeout != null)
			{
				StopCoroutine(coFadeout);
			}
			_active = false;
			return;
		}
		_data = data;
		_src_invert_w = 1;
		_src_invert_h = 1;
		if (_data.invert == "w")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "h")
		{
			_src_invert_h = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_w = -1;
		}
		if (_data.invert == "wh")
		{
			_src_invert_h = -1;
		}
		if (_data.time >= 0)
		{
			_render.material = GetTseMaterial(data.fadeType + "2");
		}
		else
		{
			_render.material = GetTseMaterial(data.fadeType);
		}
		float alpha = 1f;
		float red = data.colorFilter.r;
		float green = data.colorFilter.g;
		float blue = data.colorFilter.b;
		red /= 255f;
		green /= 255f;
		blue /= 255f;
		if (_data.fadeType != "fade")
		{
			alpha = 1f;
		}
		else
		{
			_render.material.SetFloat("_AlphaMask", 1f);
		}
		_render.color = new Color(red, green, blue, alpha);
		if (coFadein != null)
		{
			StopCoroutine(coFadein);
		}
		if (coFadeout != null)
		{
			StopCoroutine(coFadeout);
		}
		_active = true;
		coFadeout = runFadeout();
		StartCoroutine(coFadeout);
	}

	/// <summary>
	/// Animates from the fadeEffect start pose to the data's end pose. A zero duration skips the
	/// loop and applies the end state directly.
	/// </summary>
	public IEnumerator runFadein()
	{
		bool _first = true;
		float _time = Time.time;
		float per = 0f;
		float _HE = 0f;
		float _VE = 0f;
		float _full = _data.time / 1000f;
		float _move = _data.move / 1000f;
		if (_full < 0f)
		{
			_full = 0f - _full;
		}
		float _e_scale_x = _data.width / _src_width * _lm_scale * _src_invert_w;
		float _e_scale_y = _data.height / _src_height * _lm_scale * _src_invert_h;
		float _s_scale_x = _e_scale_x;
		float _s_scale_y = _e_scale_y;
		float _rotate = 0f;
		if (_data.fadeEffect != null)
		{
			if (_data.fadeEffect.widthPercent != 100)
			{
				_s_scale_x = _data.fadeEffect.widthPercent * _s_scale_x / 100f;
			}
			if (_data.fadeEffect.hegithPercent != 100)
			{
				_s_scale_y = _data.fadeEffect.hegithPercent * _s_scale_y / 100f;
			}
			if (_data.fadeEffect.rotate != 0)
			{
				_rotate = 0f - _data.fadeEffect.rotate;
			}
		}
		float _e_pos_x = ((float)_data.x + _data.width / 2 - 640f) * _lm_scale / 100f;
		float _e_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f)) * _lm_scale / 100f;
		float _s_pos_x = ((float)_data.x + _data.width / 2 - 640f) * _lm_scale / 100f;
		float _s_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f)) * _lm_scale / 100f;
		float _pos_z = _render.transform.localPosition.z;
		if (_data.fadeEffect != null)
		{
			if (_data.fadeEffect.x != 0)
			{
				_s_pos_x = ((float)_data.x + _data.width / 2 - 640f - _data.fadeEffect.x) * _lm_scale / 100f;
			}
			if (_data.fadeEffect.y != 0)
			{
				_s_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f - _data.fadeEffect.y)) * _lm_scale / 100f;
			}
		}
		// A positive move delays the ramp. With time 1000 and move 400, per stays 0 until 0.4 s,
		// and at 0.7 s it is (0.7 - 0.4) / 0.6 = 0.5. A negative move finishes early: move -400
		// reaches per 0.5 at 0.3 s and per 1 at 0.6 s. Either move is capped at the full duration.
		while (Time.time - _time < _full)
		{
			per = (Time.time - _time) / _full;
			if (_data.move > 0)
			{
				if (_full < _move)
				{
					_move = _full;
				}
				per = (Time.time - _time - _move) / (_full - _move);
				if (per < 0f)
				{
					per = 0f;
				}
			}
			if (_data.move < 0)
			{
				if (_full < 0f - _move)
				{
					_move = 0f - _full;
				}
				per = (Time.time - _time) / (_full + _move);
				if (per > 1f)
				{
					per = 1f;
				}
			}
			if (per < 0f)
			{
				per = 0f;
			}
			if (per > 1f)
			{
				per = 1f;
			}
			if (_data.fadeEffect != null)
			{
				per = getOption2Per(per, _data.fadeEffect.option);
				_HE = getOption2HE(per, _data.fadeEffect.option) * _lm_scale / 100f;
				_VE = getOption2VE(per, _data.fadeEffect.option) * _lm_scale / 100f;
			}
			// "fade" ramps vertex alpha. The other mask types keep alpha at 1 and lower _AlphaMask
			// from 1 to 0 as per rises, revealing the image through the mask.
			if (_data.fadeType == "none")
			{
				_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, 1f);
			}
			else if (_data.fadeType == "fade")
			{
				_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, per);
			}
			else
			{
				_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, 1f);
				_render.material.SetFloat("_AlphaMask", 1f - per);
			}
			if (_data.fadeEffect != null)
			{
				_render.transform.localScale = new Vector3(_s_scale_x + (_e_scale_x - _s_scale_x) * per, _s_scale_y + (_e_scale_y - _s_scale_y) * per, 1f);
				_render.transform.localPosition = new Vector3(_s_pos_x + (_e_pos_x - _s_pos_x) * per + _HE, _s_pos_y + (_e_pos_y - _s_pos_y) * per - _VE, _pos_z);
				// Rotation eases from the fadeEffect angle back to 0.
				_render.transform.localEulerAngles = new Vector3(0f, 0f, _rotate * (1f - per));
			}
			yield return null;
			// Restarts the clock after the first yielded frame, so elapsed time is measured from
			// the first rendered frame rather than from the call.
			if (_first)
			{
				_time = Time.time;
			}
			if (_first)
			{
				_first = false;
			}
		}
		// Forces the exact end pose, because the last loop frame usually stops short of per 1.
		_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, 1f);
		_render.transform.localScale = new Vector3(_e_scale_x, _e_scale_y, 1f);
		_render.transform.localPosition = new Vector3(_e_pos_x, _e_pos_y, _pos_z);
		_render.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		if (_data.fadeType != "fade")
		{
			_render.material.SetFloat("_AlphaMask", 0f);
		}
		_active = false;
	}

	/// <summary>
	/// Mirror of runFadein: it starts at the data pose and moves toward the fadeEffect pose,
	/// rotating from 0 to the fadeEffect angle. "fade" lowers alpha, and the mask types raise
	/// _AlphaMask from 0 to 1. When it finishes it calls clrSprite, which hides the object and
	/// releases its assets.
	/// </summary>
	public IEnumerator runFadeout()
	{
		bool _first = true;
		float _time = Time.time;
		float per = 0f;
		float _HE = 0f;
		float _VE = 0f;
		float _full = _data.time / 1000f;
		float _move = _data.move / 1000f;
		if (_full < 0f)
		{
			_full = 0f - _full;
		}
		float _s_scale_x = _data.width / _src_width * _lm_scale * _src_invert_w;
		float _s_scale_y = _data.height / _src_height * _lm_scale * _src_invert_h;
		float _e_scale_x = _s_scale_x;
		float _e_scale_y = _s_scale_y;
		float _rotate = 0f;
		if (_data.fadeEffect != null)
		{
			if (_data.fadeEffect.widthPercent != 100)
			{
				_e_scale_x = _data.fadeEffect.widthPercent * _e_scale_x / 100f;
			}
			if (_data.fadeEffect.hegithPercent != 100)
			{
				_e_scale_y = _data.fadeEffect.hegithPercent * _e_scale_y / 100f;
			}
			if (_data.fadeEffect.rotate != 0)
			{
				_rotate = 0f - _data.fadeEffect.rotate;
			}
		}
		float _e_pos_x = ((float)_data.x + _data.width / 2 - 640f) * _lm_scale / 100f;
		float _e_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f)) * _lm_scale / 100f;
		float _s_pos_x = ((float)_data.x + _data.width / 2 - 640f) * _lm_scale / 100f;
		float _s_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f)) * _lm_scale / 100f;
		float _pos_z = _render.transform.localPosition.z;
		if (_data.fadeEffect != null)
		{
			if (_data.fadeEffect.x != 0)
			{
				_e_pos_x = ((float)_data.x + _data.width / 2 - 640f - _data.fadeEffect.x) * _lm_scale / 100f;
			}
			if (_data.fadeEffect.y != 0)
			{
				_e_pos_y = (0f - ((float)_data.y + _data.height / 2 - 360f - _data.fadeEffect.y)) * _lm_scale / 100f;
			}
		}
		while (Time.time - _time < _full)
		{
			per = (Time.time - _time) / _full;
			if (_data.move > 0)
			{
				if (_full < _move)
				{
					_move = _full;
				}
				per = (Time.time - _time - _move) / (_full - _move);
				if (per < 0f)
				{
					per = 0f;
				}
			}
			if (_data.move < 0)
			{
				if (_full < 0f - _move)
				{
					_move = 0f - _full;
				}
				per = (Time.time - _time) / (_full + _move);
				if (per > 1f)
				{
					per = 1f;
				}
			}
			if (per < 0f)
			{
				per = 0f;
			}
			if (per > 1f)
			{
				per = 1f;
			}
			if (_data.fadeEffect != null)
			{
				per = getOption2Per(per, _data.fadeEffect.option);
				_HE = getOption2HE(per, _data.fadeEffect.option) * _lm_scale / 100f;
				_VE = getOption2VE(per, _data.fadeEffect.option) * _lm_scale / 100f;
			}
			if (_data.fadeType == "fade")
			{
				_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, 1f - per);
			}
			else
			{
				_render.material.SetFloat("_AlphaMask", per);
			}
			if (_data.fadeEffect != null)
			{
				_render.transform.localScale = new Vector3(_s_scale_x + (_e_scale_x - _s_scale_x) * per, _s_scale_y + (_e_scale_y - _s_scale_y) * per, 1f);
				_render.transform.localPosition = new Vector3(_s_pos_x + (_e_pos_x - _s_pos_x) * per + _HE, _s_pos_y + (_e_pos_y - _s_pos_y) * per - _VE, _pos_z);
				_render.transform.localEulerAngles = new Vector3(0f, 0f, _rotate * per);
			}
			yield return null;
			if (_first)
			{
				_time = Time.time;
			}
			if (_first)
			{
				_first = false;
			}
		}
		_render.color = new Color(_render.color.r, _render.color.g, _render.color.b, 0f);
		_render.transform.localScale = new Vector3(_e_scale_x, _e_scale_y, 1f);
		_render.transform.localPosition = new Vector3(_e_pos_x, _e_pos_y, _pos_z);
		_render.transform.localEulerAngles = new Vector3(0f, 0f, _rotate);
		if (_data.fadeType != "fade")
		{
			_render.material.SetFloat("_AlphaMask", 1f);
		}
		_active = false;
		clrSprite();
	}
}
