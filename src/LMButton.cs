/*
 * Shows an Image and animates how it appears and disappears, using coroutines. setFadein or
 * setFadeOut stores an ImageData and derives start and end scale, position and rotation from it.
 * runFadein or runFadeout then interpolates alpha and transform each frame, using a progress value
 * shaped by getOption2Per, getOption2HE and getOption2VE. Init must run first, because it caches
 * the Image and the global scale that every placement multiplies by. The fades share _data, the
 * cached sprite size and the _active and _stop flags, which callers poll through getFadeActive,
 * getFadeMulti and getExStop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LMButton : MonoBehaviour {
	private Image _image = null;

	/// <summary>
	/// True from the start of a non-skipped fade until its coroutine finishes; skipped fades leave
	/// it false.
	/// </summary>
	private bool _active = false;
	private bool _stop = false;
	/// <summary>
	/// Global scale from the game manager; every size, position and quake offset is multiplied by
	/// it.
	/// </summary>
	private float _lm_scale;
	private tse_DataMgr.ImageData _data;

	/// <summary>
	/// Pixel size of the current sprite, captured when a fade starts; data.width divided by it
	/// gives the scale that shows the sprite at that width.
	/// </summary>
	private float _src_width;
	private float _src_height;

	/// <summary>
	/// Kept so a later fade can stop the running coroutine with StopCoroutine.
	/// </summary>
	private IEnumerator coFadein;
	private IEnumerator coFadeout;

	/// <summary>
	/// Must run before any fade call: caches the Image, applies the global scale, and hides the
	/// object with both flags cleared.
	/// </summary>
	public void Init() {
		_lm_scale = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetLMScale();
		_image = GetComponent<Image>();

		_image.transform.localScale = new Vector3(_lm_scale, _lm_scale, 1.0f);

		_active = false;
		gameObject.SetActive(false);

		_stop = false;
	}
	public bool getFadeActive() {
		return _active;
	}
	public bool getFadeMulti() {
		// Because && short-circuits, _data is read only while a fade runs, and every path that
		// sets _active true stores _data first.
		return _active && _data.multi;
	}
	/// <summary>
	/// True only once a fade-in has finished (runFadein or setFadeinSkip sets _stop) while the object is still shown
	/// and the data carries button data.
	/// </summary>
	public bool getExStop() {
		if ( _data == null ) return false;
		if ( _data.buttonData == null ) return false;
		if (gameObject.activeSelf && _stop) return true;
		return false;
	}
	public void setExStop(bool bStop) {
		_stop = bStop;
	}
	/// <summary>
	/// Needs _data stored by an earlier fade call.
	/// </summary>
	public tse_DataMgr.ImageButtonData getData() {
		return _data.buttonData;
	}

	/// <summary>
	/// Remaps progress (0..100) by fadeEffect.option, reading _data rather than the option argument.
	/// The result can exceed 100: with "over", 50 becomes 100 and 60 becomes 120.
	/// </summary>
	public float getOption2Per(float per, string option) {
		float per2 = per;
		if (_data.fadeEffect.option == "accel") {
			// "accel" squares the value over 100, so 50 gives 25.
			per2 = per2 * per2 / 100.0f;
		}
		// "decel" mirrors accel: 50 gives 100 - 50 * 50 / 100 = 75.
		if (_data.fadeEffect.option == "decel") {
			per2 = 100.0f - (100.0f - per2) * (100.0f - per2) / 100.0f;
		}
		if (_data.fadeEffect.option == "over") {
			if (per2 < 60.0f) {
				per2 *= 2.0f;	// 0~60 -> 0~120
			} else {
				per2 = 120.0f - (per2 - 60.0f) / 40.0f * 20.0f;	// 60 ~ 100 -> 120 ~ 100
			}
		}

		return per2;
	}

	/// <summary>
	/// Horizontal shake offset for the hquake options and zero for all others; like getOption2Per
	/// it reads the option from _data. per is the 0..1 progress, so step climbs from 0 to about 25
	/// and step % 10 walks the ten-entry wave 1.5, 3, 4, 3, 1.5, -1.5, -3, -4, -3, -1.5 about two
	/// and a half times over the fade.
	/// </summary>
	public float getOption2HE(float per, string option) {
		if (_data.fadeEffect.option == "accel") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "decel") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "over") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "vquake" ||
				_data.fadeEffect.option == "vquake2" ||
				_data.fadeEffect.option == "vquake4"
				) {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "hquake" ||
				_data.fadeEffect.option == "hquake2" ||
				_data.fadeEffect.option == "hquake4"
				) {
			// per 0.5 gives step = 50/4 = 12, step % 10 = 2, so the base offset is 4.0, doubled to
			// 8.0 for "hquake".
			int step = (int)(per * 100.0f) / 4;
			float distance2 = 0.0f;

			if ( (step % 10) < 1) {
				distance2 =  1.5f;
			}
			else if ((step % 10) < 2){
				distance2 =  3.0f;
			}
			else if ((step % 10) < 3){
				distance2 =  4.0f;
			}
			else if ((step % 10) < 4){
				distance2 =  3.0f;
			}
			else if ((step % 10) < 5){
				distance2 =  1.5f;
			}
			else if ((step % 10) < 6){
				distance2 = -1.5f;
			}
			else if ((step % 10) < 7){
				distance2 = -3.0f;
			}
			else if ((step % 10) < 8){
				distance2 = -4.0f;
			}
			else if ((step % 10) < 9){
				distance2 = -3.0f;
			}
			else {
				distance2 = -1.5f;
			}

			// The three variants scale the same wave by 2, 4 and 8.
			if (_data.fadeEffect.option == "hquake" ) {
				distance2 *= 2.0f;
			}
			if (_data.fadeEffect.option == "hquake2" ) {
				distance2 *= 4.0f;
			}
			if (_data.fadeEffect.option == "hquake4" ) {
				distance2 *= 8.0f;
			}

			return distance2;
		}
		return 0.0f;
	}
	/// <summary>
	/// Vertical counterpart of getOption2HE; the fade coroutines subtract it from y. Example: per
	/// 0.25 gives step 25 / 4 = 6, base -3.0, doubled to -6.0 for "vquake".
	/// </summary>
	public float getOption2VE(float per, string option) {
		if (_data.fadeEffect.option == "accel") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "decel") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "over") {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "hquake" ||
				_data.fadeEffect.option == "hquake2" ||
				_data.fadeEffect.option == "hquake4"
		   ) {
			return 0.0f;
		}
		if (_data.fadeEffect.option == "vquake" ||
				_data.fadeEffect.option == "vquake2" ||
				_data.fadeEffect.option == "vquake4"
				) {
			int step = (int)(per * 100.0f) / 4;
			float distance2 = 0.0f;

			if ( (step % 10) < 1) {
				distance2 =  1.5f;
			}
			else if ((step % 10) < 2){
				distance2 =  3.0f;
			}
			else if ((step % 10) < 3){
				distance2 =  4.0f;
			}
			else if ((step % 10) < 4){
				distance2 =  3.0f;
			}
			else if ((step % 10) < 5){
				distance2 =  1.5f;
			}
			else if ((step % 10) < 6){
				distance2 = -1.5f;
			}
			else if ((step % 10) < 7){
				distance2 = -3.0f;
			}
			else if ((step % 10) < 8){
				distance2 = -4.0f;
			}
			else if ((step % 10) < 9){
				distance2 = -3.0f;
			}
			else {
				distance2 = -1.5f;
			}

			if (_data.fadeEffect.option == "vquake" ) {
				distance2 *= 2.0f;
			}
			if (_data.fadeEffect.option == "vquake2" ) {
				distance2 *= 4.0f;
			}
			if (_data.fadeEffect.option == "vquake4" ) {
				distance2 *= 8.0f;
			}

			return distance2;
		}
		return 0.0f;
	}

	/// <summary>
	/// With skip, jumps to the finished state; otherwise places the object at the fade's starting
	/// pose and starts runFadein.
	/// </summary>
	public void setFadein(tse_DataMgr.ImageData data, bool skip) {
		if (skip) {
			setFadeinSkip(data);
		}
		else {
			_data = data;

			_src_width = _image.sprite.rect.width;
			_src_height = _image.sprite.rect.height;

			// colorFilter channels are treated as 0..255 and become the 0..1 tint; runFadein
			// overwrites alpha each frame.
			float alpha = 1.0f;
			float r = data.colorFilter.r;
			float g = data.colorFilter.g;
			float b = data.colorFilter.b;
			r /= 255.0f;
			g /= 255.0f;
			b /= 255.0f;
			_image.color = new Color(r, g, b, alpha);

			float scale_x = data.width / _src_width * _lm_scale;
			float scale_y = data.height / _src_height * _lm_scale;
			float rotate = 0.0f;
			if (data.fadeEffect != null) {
				// A percent other than 100 replaces the size-based scale with percent / 100 of the
				// global scale, not of the sprite's scale: 50 with _lm_scale 1.5 gives 0.75.
				if (data.fadeEffect.widthPercent != 100) {
					scale_x = (data.fadeEffect.widthPercent * _lm_scale) / 100.0f;
				}
				if (data.fadeEffect.hegithPercent != 100) {
					scale_y = (data.fadeEffect.hegithPercent * _lm_scale) / 100.0f;
				}
				if (data.fadeEffect.rotate != 0) {
					rotate = -data.fadeEffect.rotate;
				}
			}

			// Moves from the rectangle's x,y corner to its centre, measured from (640, 360) with y
			// negated: x 100, width 200, _lm_scale 1 gives -440.
			float pos_x = (data.x + data.width / 2 - 640) * _lm_scale;
			float pos_y = -(data.y + data.height / 2 - 360) * _lm_scale;
			float pos_z = _image.transform.localPosition.z;

			if (data.fadeEffect != null) {
				// Non-zero effect offsets shift only the start point; y is subtracted inside the
				// negation, so a positive fadeEffect.y raises the image.
				if (data.fadeEffect.x != 0) {
					pos_x = (data.x + data.width / 2 - 640 + data.fadeEffect.x) * _lm_scale;
				}
				if (data.fadeEffect.y != 0) {
					pos_y = -(data.y + data.height / 2 - 360 - data.fadeEffect.y) * _lm_scale;
				}
			}

			_image.transform.localScale = new Vector3(scale_x, scale_y, 1.0f);
			_image.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
			_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotate);

			// Stopping both coroutines keeps an earlier fade from writing alpha or transform
			// alongside the new one.
			if (coFadein != null) {
				StopCoroutine(coFadein);
			}
			if (coFadeout != null) {
				StopCoroutine(coFadeout);
			}
			_active = true;
			gameObject.SetActive(true);
			coFadein = runFadein();
			StartCoroutine(coFadein);
		}
	}
	/// <summary>
	/// Applies the fade-in's end state at once with no coroutine: size from data, no effect offset
	/// and zero rotation; with _stop true, getExStop can report true immediately.
	/// </summary>
	public void setFadeinSkip(tse_DataMgr.ImageData data) {

		if (coFadein != null) {
			StopCoroutine(coFadein);
		}
		if (coFadeout != null) {
			StopCoroutine(coFadeout);
		}
		_data = data;

		_src_width = _image.sprite.rect.width;
		_src_height = _image.sprite.rect.height;

		float alpha = 1.0f;
		float r = data.colorFilter.r;
		float g = data.colorFilter.g;
		float b = data.colorFilter.b;
		r /= 255.0f;
		g /= 255.0f;
		b /= 255.0f;
		_image.color = new Color(r, g, b, alpha);

		float scale_x = _data.width / _src_width * _lm_scale;
		float scale_y = _data.height / _src_height * _lm_scale;

		// 最終割合
		float pos_x = (data.x + data.width / 2 - 640) * _lm_scale;
		float pos_y = -(data.y + data.height / 2 - 360) * _lm_scale;
		float pos_z = _image.transform.localPosition.z;

		_image.transform.localScale = new Vector3(scale_x, scale_y, 1.0f);
		_image.transform.localPosition = new Vector3(pos_x, pos_y, pos_z);
		_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		gameObject.SetActive(true);
		_active = false;	// 完了
		_stop = true;
	}

	public void setFadeOut(tse_DataMgr.ImageData data, bool skip) {
		// Cleared before the reserved check, so even a refused fade-out makes getExStop return
		// false.
		_stop = false;
		// fadeオブジェクトをタップした場合、フェードアウトさせない
		if (data != null && data.fadeType == "reserved") {
			return;
		}
		// Skipping hides the object and ends its fade; scale, position and alpha are left as they were.
		if ( skip ) {
			gameObject.SetActive(false);
			_active = false;
		}
		else {
			_data = data;
			_active = true;
			if (coFadein != null) {			// fadeinが残っている状態でfadeoutを開始する
				StopCoroutine(coFadein);
			}
			coFadeout = runFadeout();
			StartCoroutine(coFadeout);
		}
	}

	/// <summary>
	/// Fades from the effect pose (start) to the data pose (end).
	/// </summary>
	public IEnumerator runFadein() {
		float _time = Time.time;
		float per = 0.0f;
		float HE = 0.0f;
		float VE = 0.0f;

		// time and move are milliseconds; a negative time counts by its magnitude, and time 0
		// skips the loop straight to the end state.
		float full = _data.time / 1000.0f;
		float move = _data.move / 1000.0f;
		if (full < 0.0f) {
			full = -full;
		}

		float e_scale_x = _data.width / _src_width * _lm_scale;
		float e_scale_y = _data.height / _src_height * _lm_scale;
		float s_scale_x = e_scale_x;
		float s_scale_y = e_scale_y;

		float rotate = 0.0f;

		if (_data.fadeEffect != null) {
			if (_data.fadeEffect.widthPercent != 100) {
				s_scale_x = (_data.fadeEffect.widthPercent * _lm_scale) / 100.0f;
			}
			if (_data.fadeEffect.hegithPercent != 100) {
				s_scale_y = (_data.fadeEffect.hegithPercent * _lm_scale) / 100.0f;
			}

			if (_data.fadeEffect.rotate != 0) {
				rotate = -_data.fadeEffect.rotate;
			}
		}

		// 最終割合
		float e_pos_x = (_data.x + _data.width / 2 - 640) * _lm_scale;
		float e_pos_y = -(_data.y + _data.height / 2 - 360) * _lm_scale;
		float s_pos_x = (_data.x + _data.width / 2 - 640) * _lm_scale;
		float s_pos_y = -(_data.y + _data.height / 2 - 360) * _lm_scale;
		float pos_z = _image.transform.localPosition.z;


		if (_data.fadeEffect != null) {
			if (_data.fadeEffect.x != 0) {
				s_pos_x = (_data.x + _data.width / 2 - 640 + _data.fadeEffect.x) * _lm_scale;
			}
			if (_data.fadeEffect.y != 0) {
				s_pos_y = -(_data.y + _data.height / 2 - 360 - _data.fadeEffect.y) * _lm_scale;
			}
		}


		// フェードイン遷移
		while (Time.time - _time < full) {
			per = (Time.time - _time) / full;

			// Positive move delays the fade: per stays 0 for move seconds and then rises over the
			// rest; time 1000, move 400 gives (0.7 - 0.4) / 0.6 = 0.5 at 0.7 s.
			if (_data.move > 0) {
				if (full < move) {
					move = full;
				}
				per = (Time.time - _time - move) / (full - move);
				if (per < 0.0f) per = 0.0f;
			}
			// Negative move finishes early: per reaches 1 after time + move seconds and is held
			// there; time 1000, move -400 gives 0.3 / 0.6 = 0.5 at 0.3 s.
			if (_data.move < 0) {
				if (full < -move) {
					move = -full;
				}
				per = (Time.time - _time) / (full + move);
				if (per > 1.0f) per = 1.0f;
			}

			// With "over" the shaped per can pass 1, so scale and position overshoot the end pose
			// before settling back.
			if (_data.fadeEffect != null) {
				per = getOption2Per(per * 100.0f, _data.fadeEffect.option) / 100.0f;
				HE = getOption2HE(per, _data.fadeEffect.option) * _lm_scale;
				VE = getOption2VE(per, _data.fadeEffect.option) * _lm_scale;
			}

			_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, per);

			// Without a fadeEffect only alpha animates; the transform stays where setFadein placed
			// it.
			if (_data.fadeEffect != null) {
				_image.transform.localScale = new Vector3(s_scale_x + (e_scale_x - s_scale_x) * per,
						s_scale_y + (e_scale_y - s_scale_y) * per,
						1.0f);
				_image.transform.localPosition = new Vector3(
						s_pos_x + (e_pos_x - s_pos_x) * per + HE,
						s_pos_y + (e_pos_y - s_pos_y) * per - VE,
						pos_z);

				// Rotation unwinds from the effect angle to 0 as per reaches 1.
				_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotate * (1.0f-per));
			}
			yield return null;
		}

		// The last frame inside the loop stops short of per 1 and may still carry a shake offset,
		// so the exact end state is written here.
		_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1.0f);

		_image.transform.localScale = new Vector3(e_scale_x, e_scale_y, 1.0f);
		_image.transform.localPosition = new Vector3(e_pos_x, e_pos_y, pos_z);
		_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
		_active = false;	// 完了
		_stop = true;
		yield return null;
	}

	/// <summary>
	/// Mirror of runFadein: starts at the data pose with full alpha and moves toward the effect
	/// pose, with alpha at 1 - per and rotation growing to the effect angle; progress, move and
	/// option shaping work the same way.
	/// </summary>
	public IEnumerator runFadeout() {
		float _time = Time.time;
		float per = 0.0f;
		float HE = 0.0f;
		float VE = 0.0f;

		float full = _data.time / 1000.0f;
		float move = _data.move / 1000.0f;
		if (full < 0.0f) {
			full = -full;
		}

		float s_scale_x = _data.width / _src_width * _lm_scale;
		float s_scale_y = _data.height / _src_height * _lm_scale;
		float e_scale_x = s_scale_x;
		float e_scale_y = s_scale_y;

		float rotate = 0.0f;

		if (_data.fadeEffect != null) {
			if (_data.fadeEffect.widthPercent != 100) {
				e_scale_x = (_data.fadeEffect.widthPercent * _lm_scale) / 100.0f;
			}
			if (_data.fadeEffect.hegithPercent != 100) {
				e_scale_y = (_data.fadeEffect.hegithPercent * _lm_scale) / 100.0f;
			}

			if (_data.fadeEffect.rotate != 0) {
				rotate = -_data.fadeEffect.rotate;
			}
		}

		float e_pos_x = (_data.x + _data.width / 2 - 640) * _lm_scale;
		float e_pos_y = -(_data.y + _data.height / 2 - 360) * _lm_scale;
		float s_pos_x = (_data.x + _data.width / 2 - 640) * _lm_scale;
		float s_pos_y = -(_data.y + _data.height / 2 - 360) * _lm_scale;
		float pos_z = _image.transform.localPosition.z;


		if (_data.fadeEffect != null) {
			if (_data.fadeEffect.x != 0) {
				e_pos_x = (_data.x + _data.width / 2 - 640 + _data.fadeEffect.x) * _lm_scale;
			}
			if (_data.fadeEffect.y != 0) {
				e_pos_y = -(_data.y + _data.height / 2 - 360 - _data.fadeEffect.y) * _lm_scale;
			}
		}

		// フェードアウト遷移
		while (Time.time - _time < full) {
			per = (Time.time - _time) / full;

			if (_data.move > 0) {
				if (full < move) {
					move = full;
				}
				per = (Time.time - _time - move) / (full - move);
				if (per < 0.0f) per = 0.0f;
			}
			if (_data.move < 0) {
				if (full < -move) {
					move = -full;
				}
				per = (Time.time - _time) / (full + move);
				if (per > 1.0f) per = 1.0f;
			}

			if (_data.fadeEffect != null) {
				per = getOption2Per(per * 100.0f, _data.fadeEffect.option) / 100.0f;
				HE = getOption2HE(per, _data.fadeEffect.option) * _lm_scale;
				VE = getOption2VE(per, _data.fadeEffect.option) * _lm_scale;
			}

			_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 1.0f - per);

			if (_data.fadeEffect != null) {
				_image.transform.localScale = new Vector3(s_scale_x + (e_scale_x - s_scale_x) * per,
						s_scale_y + (e_scale_y - s_scale_y) * per,
						1.0f);
				_image.transform.localPosition = new Vector3(s_pos_x + (e_pos_x - s_pos_x) * per + HE,
						s_pos_y + (e_pos_y - s_pos_y) * per - VE,
						pos_z);
				_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotate * per);
			}
			yield return null;
		}

		// Leaves the transform at the effect pose and hides the object; the next setFadein
		// rebuilds the pose from its own data.
		_image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0.0f);

		_image.transform.localScale = new Vector3(e_scale_x, e_scale_y, 1.0f);
		_image.transform.localPosition = new Vector3(e_pos_x, e_pos_y, pos_z);
		_image.transform.localEulerAngles = new Vector3(0.0f, 0.0f, rotate);
		_active = false;	// 完了
		gameObject.SetActive(false);
		yield return null;
	}
}
