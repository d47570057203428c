/*
 * Component that, in Awake, sets frame pacing, records monitor and window sizes, and creates
 * console and data manager objects, which it then hands out through getters along with a scene
 * manager. Both Log overloads forward to the console manager, so they depend on Awake having run
 * first.
 */
using UnityEngine;

public class tse_GameMgr : DontDestroyMonoSingleton<tse_GameMgr>
{
    private tse_ConsoleMgr _ConsoleMgr = null;
    private tse_DataMgr _DataMgr = null;

    private int _WindowWidth = 0;
    private int _WindowHeight = 0;

    private int _ScreenWidth = 0;
    private int _ScreenHeight = 0;

    private float _LMScale;

    /// <summary>
    /// Serialized, so it can be assigned in the Inspector; SetSceneMgr can replace it at runtime.
    /// </summary>
    [SerializeField]
    private tse_SceneMgr _SceneMgr = null;

    private void Awake()
    {
        _LMScale = 1.5f;

        // Unity ignores targetFrameRate while vSync is on, so vSync is turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        // currentResolution is the monitor's resolution, captured once here.
        _ScreenWidth = Screen.currentResolution.width;
        _ScreenHeight = Screen.currentResolution.height;

        _WindowWidth = Screen.width;
        _WindowHeight = Screen.height;

        if (null == _ConsoleMgr)
        {
            // Each manager gets its own new GameObject named after its type.
            _ConsoleMgr = (new GameObject(typeof(tse_ConsoleMgr).Name)).AddComponent<tse_ConsoleMgr>();
        }

        if (null == _DataMgr)
        {
            _DataMgr = (new GameObject(typeof(tse_DataMgr).Name)).AddComponent<tse_DataMgr>();
        }
    }

    public tse_ConsoleMgr  GetConsoleMgr()
    {
        return _ConsoleMgr;
    }
    
    public void  Log(string strText, string strType)
    {
        _ConsoleMgr.addLog(strText, strType);
    }
    
    public void  Log(string strText)
    {
        _ConsoleMgr.addLog(strText, "");
    }


    public tse_DataMgr  GetDataMgr()
    {
        return _DataMgr;
    }

    public int  GetScreenWdith()
    {
        return _ScreenWidth;
    }
    
    public int  GetScreenHeight()
    {
        return _ScreenHeight;
    }

    public float GetLMScale()
    {
        return _LMScale;
    }

    /// <summary>
    /// This reads Screen.width live rather than the value saved in Awake, so it follows window
    /// resizes.
    /// </summary>
    public int  GetWindowWdith()
    {
        return Screen.width;
    }
    
    public int  GetWindowHeight()
    {
        return Screen.height;
    }

    public tse_SceneMgr GetSceneMgr()
    {
        return _SceneMgr;
    }

    public void SetSceneMgr(tse_SceneMgr lmsceneMgr)
    {
        _SceneMgr = lmsceneMgr;
    }
}
