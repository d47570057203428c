/*
 * Test component that moves a material's _AlphaMask from 0 to 1 and back, _Time seconds each way.
 * It types out a DLC audio path one character per frame, and it loads and plays that OGG file from
 * disk through UnityWebRequest.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Networking;

public class tse_Test_Mask : MonoBehaviour
{
	public Text _Text;
	[SerializeField]
	public float _Time = 1.0f;
	float _per;
	float _AlphaMask;

	AudioSource _audio;

	int _pos;
	int _len;

	Renderer _render;

	void Start () 
	{
        _audio = gameObject.GetComponent<AudioSource> ();
		_render = gameObject.GetComponent<Renderer> ();

		string path = getFilepath("DLC", "track_sheep_peace.ogg");
		_Text.text = path;

		_len = path.Length;

        StartCoroutine(GetAudioClip());
    }

    void Update () 
	{
		_per += Time.deltaTime / _Time;

		// _per runs from 0 to 2 and then restarts; at 1.5, for example, the mask is 2 - 1.5 = 0.5
		// on the way down.
		if( _per >= 2.0f )
			_per = 0.0f;

		if( _per < 1.0f )
			_AlphaMask =  _per;
		else
			_AlphaMask = 2.0f - _per;

		_render.material.SetFloat("_AlphaMask", _AlphaMask);


		string path = getFilepath("DLC", "track_sheep_peace.ogg");

		_pos++;
		if(_pos == _len) _pos = 0;

		_Text.text =path.Substring(0, _pos);
	}

	string getFilepath(string folder, string filename) 
	{
		string path =Application.dataPath;
		// Drops the last segment of dataPath, so the DLC folder sits beside the data folder.
		path = path.Substring(0, path.LastIndexOf('/'));
		path += "/" + folder + "/" + filename;

		return path;
    }

    IEnumerator GetAudioClip()
    {
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip("file://" + getFilepath("DLC", "track_sheep_peace.ogg"), AudioType.OGGVORBIS))
        {
            yield return www.SendWebRequest();

            Debug.Log("SendWebRequest");

            if (www.isNetworkError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log(www.isDone);

				_audio.clip = DownloadHandlerAudioClip.GetContent(www);
				_audio.Play();

			}
		}
	}
}
