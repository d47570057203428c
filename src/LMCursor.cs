/*
 * Blinks and spins a cursor Image for as long as its object is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LMCursor : MonoBehaviour {

	private float _time = 0.0f;
	private Image _img;
	private IEnumerator coCursor;

	private void Awake() {
		_time = 0.0f;
		_img = GetComponent<Image>();
		_img.color = new Color(_img.color.r, _img.color.g, _img.color.b, 0);
	}
	// アクティブになったタイミングで再生させる
	private void OnEnable() {
		// With _time reset to 0, runCursor takes its first tick's time as the new start.
		_time = 0.0f;
		coCursor = runCursor();
		StartCoroutine(coCursor);
	}
	private void OnDisable() {
		_img.color = new Color(_img.color.r, _img.color.g, _img.color.b, 0);
		if (coCursor != null) {
			StopCoroutine(coCursor);
		}
	}

	// アニメーション
	private IEnumerator runCursor() {
		while (true) {
			if (_time == 0.0f) {
				_time = Time.time;
			}
			float t = Time.time - _time;
			// Turns 72 degrees per second, a full turn every 5 s. Alpha is a triangle wave from 0
			// to 1 and back over 2 s, so at 1.5 s it is 0.5.
			float angle = (t * 72.0f) % 360;
			t = t % 2.0f;
			if (t > 1.0f) {
				t = 2.0f - t;
			}
			_img.color = new Color(_img.color.r, _img.color.g, _img.color.b, t);
			_img.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);

			yield return new WaitForSeconds(0.05f);
		}
	}
}
