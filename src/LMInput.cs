/*
 * Drives a modal text-entry panel through numbered states: 0 idle, 1 background fading in, 2
 * controls shown, 3 fading out, 4 done. setEnd returns the panel to 0. The background alpha ramps
 * over _fadefull seconds, and the text controls appear only after the fade-in finishes. setInput
 * copies the typed text into the data manager's variable named by the button data.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LMInput : MonoBehaviour
{
	public Image _back;

	public Text _titleText;

	public Text _descText;

	public InputField _inputText;

	public Text _defautText;

	public Button _inputButton;

	public GameObject _input;

	private float _fadefull;

	private bool _active;

	private bool _stop;

	private int _state;

	private IEnumerator coFadein;

	private IEnumerator coFadeout;

	private tse_DataMgr.ImageData _data;

	private void Start()
	{
		_state = 0;
		_fadefull = 1f;
		_active = false;
		_stop = false;
		_back.gameObject.SetActive(false);
		_titleText.gameObject.SetActive(false);
		_descText.gameObject.SetActive(false);
		_input.SetActive(false);
		_inputButton.gameObject.SetActive(false);
	}

	public int getState()
	{
		return _state;
	}

	public string getName()
	{
		if (_data != null)
		{
			return _data.name;
		}
		return null;
	}

	/// <summary>
	/// Returns false when no variable name is configured. Empty text leaves the variable as it was
	/// but still returns true.
	/// </summary>
	public bool setInput()
	{
		string text = _inputText.text;
		string _var = _data.buttonData._var;
		if (_var == "")
		{
			return false;
		}
		if (text != "")
		{
			DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().SetVar(_var, text);
		}
		return true;
	}

	public bool getFadeActive()
	{
		return _active;
	}

	public bool getFadeMulti()
	{
		return _active && _data.multi;
	}

	/// <summary>
	/// True only while the panel object is active, the controls are up (runFadein sets _stop), and
	/// button data exists.
	/// </summary>
	public bool getExStop()
	{
		if (_data == null)
		{
			return false;
		}
		if (_data.buttonData == null)
		{
			return false;
		}
		if (base.gameObject.activeSelf && _stop)
		{
			return true;
		}
		return false;
	}

	public void setExStop(bool bStop)
	{
		_stop = bStop;
	}

	public void setEnd()
	{
		_back.gameObject.SetActive(false);
		_titleText.gameObject.SetActive(false);
		_descText.gameObject.SetActive(false);
		_input.SetActive(false);
		_inputButton.gameObject.SetActive(false);
		_stop = false;
		_state = 0;
	}

	public void setFadein(tse_DataMgr.ImageData data, tse_DataMgr db)
	{
		_data = data;
		_titleText.text = db.GetSytemStr("input_0");
		_descText.text = db.GetSytemStr("input_1");
		_defautText.text = db.GetSytemStr("input_2");
		_inputText.text = "";
		_back.gameObject.SetActive(true);
		_state = 1;
		_active = true;
		coFadein = runFadein();
		StartCoroutine(coFadein);
	}

	public void setFadeout()
	{
		_stop = false;
		_state = 3;
		_active = true;
		coFadeout = runFadeout();
		StartCoroutine(coFadeout);
	}

	/// <summary>
	/// The last frame usually leaves alpha short of 1, so the loop is followed by setting it
	/// exactly before the controls are enabled.
	/// </summary>
	public IEnumerator runFadein()
	{
		float _time = Time.time;
		float per = 0f;
		float _s_alpha = 0f;
		float _e_alpha = 1f;
		while (Time.time - _time < _fadefull)
		{
			per = (Time.time - _time) / _fadefull;
			_back.color = new Color(1f, 1f, 1f, _s_alpha + (_e_alpha - _s_alpha) * per);
			yield return null;
		}
		_back.color = new Color(1f, 1f, 1f, 1f);
		_titleText.gameObject.SetActive(true);
		_descText.gameObject.SetActive(true);
		_input.SetActive(true);
		_inputButton.gameObject.SetActive(true);
		_state = 2;
		_active = false;
		_stop = true;
	}

	/// <summary>
	/// The controls are hidden before the background fades, so no input can be entered during the
	/// fade-out.
	/// </summary>
	public IEnumerator runFadeout()
	{
		float _time = Time.time;
		float per = 0f;
		float _s_alpha = 1f;
		float _e_alpha = 0f;
		_titleText.gameObject.SetActive(false);
		_descText.gameObject.SetActive(false);
		_input.SetActive(false);
		_inputButton.gameObject.SetActive(false);
		while (Time.time - _time < _fadefull)
		{
			per = (Time.time - _time) / _fadefull;
			_back.color = new Color(1f, 1f, 1f, _s_alpha + (_e_alpha - _s_alpha) * per);
			yield return null;
		}
		_back.gameObject.SetActive(false);
		_state = 4;
		_active = false;
	}
}
