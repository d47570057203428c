/*
 * Plays a scripted scene page by page and handles the input, saving and asset lookup around it.
 * Awake loads the script, game and system data, wires up the UI components, and starts at the
 * intro. From then on Update moves the current page through a fixed sequence of steps counted by
 * _inst. Scene jumps go through setScenePage, which rebuilds the background and layer images for
 * any page from the scene's check list, or through setClearPage for the intro, title and game
 * screens. inputCheck, onClick, OnSelect, OnButton, OnInput and onMsgYes clear the flags that
 * pause Update, or they trigger jumps. Assets come from Resources or from up to three asset
 * bundles beside the data folder, and save slots hold a text record from makeSavedata plus a
 * screenshot thumbnail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using System.IO;
using System;
using Util;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Collections.ObjectModel;

// LMProj


// Scene내 Script 파일 진행을 하기 위한 전체 스크립트
//
// 1. 이미지 JSON 데이터 파일을 읽는다
// 2. 이미지 등장 효과를 관리한다.
// 3. 이미지에 Animator를 통한 클릭/ 드레그 등을 통한 이벤트를 적용한다.
// 4. 이미지가 등상한 후에 일정 시간 이후 화면을 자동으로 넘길 수 있다.
// 5. 선택지, 문자열, 입력 상자 상호 이벤트를 관리한다.
// 6. 선택지 선택 후 또는 이미지 클릭 후 => 다른 Scene 이동을 할 수 있다.
// 7. 선택지 선택 후 또는 이미지 클릭 후 => 전역 변수 등을 연산한다

public class tse_SceneMgr : MonoBehaviour
{
    /// <summary>
    /// Awake loads these three parsers from "script", "game" and "system". SetLanguage then reloads
    /// their strings from the language CSVs whenever the chosen language is 1 to 4.
    /// </summary>
    private TSMLMDataParser xmlDataParser = new TSMLMDataParser();
    private TSMGMDataParser xmlGameParser = new TSMGMDataParser();
    private TSMSYDataParser xmlSystemParser = new TSMSYDataParser();

    /// <summary>
    /// Holds the settings read through GetInit and SetInit, the per-episode seen records and the
    /// save slots. Slot 999 acts as the autosave: each page start writes it, and setClearPage
    /// deletes it when a story scene returns to the title.
    /// </summary>
    public LMSave _save = new LMSave();

    //Resource Data Mgr => 외부 강제 종료
    private tse_DataMgr _db;

    //현재 Scene 정보 => System X
    private string _sceneName, _sceneNext, _scenePrev;
    /// <summary>
    /// _page is the zero-based index of the current page, and Update only advances while _page is
    /// below _pageCount. If the last page has no goto, _page ends up equal to _pageCount and the
    /// scene sits idle until something calls setScenePage.
    /// </summary>
    private int _page, _pageNext, _pageCount;
    /// <summary>
    /// _inst is the step within a page: -1 page start, 0 BGM, 1 sound effect, 2 background in, 3
    /// images in, 4 delay, 5 text, 6 choice, 7 images out, 8 background out, 9 goto. After step 9
    /// the page index grows by one and _inst returns to -1.
    /// </summary>
    private int _inst, _instCount;
    /// <summary>
    /// _bDelay is true only while runDelay is running. _bClickStop makes Update return early until
    /// onClick, OnSelect or a scene change clears it.
    /// </summary>
    private bool _bDelay, _bClickStop;
    /// <summary>
    /// inputCheck recomputes this every frame. It stays true only while a skip key is active, the
    /// UI is closed and the text box is visible.
    /// </summary>
    private bool _skip;
    /// <summary>
    /// These are the current page's in and out image lists, or null when the page has none. They
    /// are refreshed at step -1 and whenever setScenePage loads a new scene.
    /// </summary>
    private ReadOnlyCollection<tse_DataMgr.ImageData> _instImgIn;
    private ReadOnlyCollection<tse_DataMgr.ImageData> _instImgOut;
    /// <summary>
    /// Layer list of the current scene. Each layer's index selects the _imagePool slot it draws
    /// into. The list stays null until the first story scene is loaded, and getLayer2Index needs it
    /// to be set.
    /// </summary>
    private ReadOnlyCollection<tse_DataMgr.Layer> _layer;

    /// <summary>
    /// _pageNode is read by onClick, OnSelect and getLog. Those paths expect a story page to have
    /// been loaded already.
    /// </summary>
    private tse_DataMgr.SceneNode _sceneNode;
    private tse_DataMgr.Page _pageNode;

    //Gameobject 연결
    //1. Background
    public LMBackground _backb, _backf;
    //2. Image
    public GameObject _imageList;
    public GameObject _imageTemplate;
    /// <summary>
    /// Holds one LMImage per layer index. setScenePage grows it through NewImagePooledObj, and it
    /// never shrinks, so a scene with fewer layers fades out the surplus slots.
    /// </summary>
    public List<LMImage> _imagePool;
    //3. Button
    public List<LMButton> _buttonPool;
    //4. Text
    public LMText _text;
    //5. Select
    public LMSelect _select;
    //6. Input
    public LMInput _input;
    //7. Sound
    public LMSound _sound;
    //8. Title
    public LMTitle _title;
    //9. Intro
    public LMIntro _intro;
    //10. UI
    public LMUI _ui;
    //11. Game
    public LMGame _game;
    //12. Msg
    public LMMessagebox _msg;

    /// <summary>
    /// The main and skip buttons are hidden and shown together with the text box. They are also
    /// hidden on the intro, title and game screens.
    /// </summary>
    public GameObject _main_btn;
    public GameObject _skip_btn;
    /// <summary>
    /// Switched on just before Application.Quit, in onMsgYes for message 1 and in onMsgNo for
    /// messages 28, 29 and 33.
    /// </summary>
    public GameObject _black;

    //13. Movie
    public VideoPlayer _movie;
    /// <summary>
    /// runComment sends it the "fadein" trigger when a staff movie starts.
    /// </summary>
    public Animator _movie_ani;

    /// <summary>
    /// Remembers which choice the first click highlighted in OnSelect. It resets to -1 each time
    /// the choices appear, so the first click on any option only highlights it.
    /// </summary>
    private int _select_id;
    /// <summary>
    /// _language is 0 when the "language" setting is missing or is not "1" to "4". Values 1 to 4
    /// choose the language CSVs, the name length limit in OnInput and the sprite suffix in
    /// getSpriteINResource.
    /// </summary>
    private int _language;

    /// <summary>
    /// Set by message 6 (episode replay) and cleared by setClearPage and by messages 4 and 5. While
    /// it is set, the end marker in setScenePage leads to the title instead of the game screen.
    /// </summary>
    public bool _replay_mode;

    /// <summary>
    /// Holds one flag per index 0 to 3. Flags 1 to 3 decide whether LoadDLCFile tries each bundle,
    /// and isDLCDownload refreshes them from the loaded bundles.
    /// </summary>
    List<bool> _dlc_download;
    AssetBundle _ab_dlc1;
    AssetBundle _ab_dlc2;
    AssetBundle _ab_dlc3;

    private bool _testmode = false;

    // Only once
    void Awake()
    {
        // The message box starts hidden so that the activeSelf checks in inputCheck read false
        // until a message is shown.
        _msg.gameObject.SetActive(false);
        // The pool is replaced with an empty list. Slots are then created only when a scene's
        // layer count needs them.
        _imagePool = new List<LMImage>();

        _sceneName = "";
        _page = 0;
        _inst = 0;
        _skip = false;

        _testmode = false;

        // The data manager must be fetched before the Init calls below, which receive it.
        _db = tse_GameMgr.GetInstance.GetDataMgr();
        tse_GameMgr.GetInstance.Log("tse_SceneMgr Start", "c");

        // Base data loads before SetLanguage, which loads the language CSVs after it.
        xmlDataParser.LoadXMLData("script");
        xmlGameParser.LoadCsvData("game");
        xmlSystemParser.LoadCsvData("system");

        tse_GameMgr.GetInstance.SetSceneMgr(this);

        // Buttons are initialised before the first scene change, because both setScenePage and
        // setClearPage fade every button out.
        for (int i = 0; i < _buttonPool.Count; i++)
        {
            _buttonPool[i].Init();
        }
        _game.setSceneMgr(this);
        _msg.Init(this);
        _save.Init(this, _db);
        _ui.setInit(this, _db);
        _sound.init(this);
        _text.Init(this);

        // _sceneName is still empty here. With a language set, SetLanguage therefore ends in
        // setScenePage with an empty name and then setClearPage with an empty name, and the intro
        // call below replaces that state.
        SetLanguage();

        // Reads six volume channels, numbered 1 to 6, from their settings keys. float.TryParse
        // sets iValue to 0 when the value is missing or unparsable, so that channel gets volume 0.
        float iValue;
        float.TryParse(_save.GetInit("fxvolume"), out iValue);
        _sound.ChangeVolume(1, iValue);
        float.TryParse(_save.GetInit("bgmvolume"), out iValue);
        _sound.ChangeVolume(2, iValue);
        float.TryParse(_save.GetInit("pshvolume"), out iValue);
        _sound.ChangeVolume(3, iValue);
        float.TryParse(_save.GetInit("adrvolume"), out iValue);
        _sound.ChangeVolume(4, iValue);
        float.TryParse(_save.GetInit("bynvolume"), out iValue);
        _sound.ChangeVolume(5, iValue);
        float.TryParse(_save.GetInit("cyjvolume"), out iValue);
        _sound.ChangeVolume(6, iValue);

        // The front background is given the back one as its partner, and every scene change clears
        // both instantly.
        _backf.setSceneMgr(this);
        _backb.setSceneMgr(this);
        _backf.setBack(_backb);

        _ui.gameObject.SetActive(true);
        _game.gameObject.SetActive(true);

        // The intro is set up before the bundles load. Bundle assets are only needed later, when
        // sprites, voices or movies are requested.
        setScenePage("intro", 0);

        // The list must exist before LoadDLCFile, which reads indices 1 to 3. All four entries
        // start true, so all three bundle files are tried.
        _dlc_download = new List<bool>();
        _dlc_download.Add(true);
        _dlc_download.Add(true);
        _dlc_download.Add(true);
        _dlc_download.Add(true);

        LoadDLCFile();
    }

    public void OnGameAchieve(int iID)
    {
    }

    //LMProj
    public void LoadDLCFile()
    {
        // For each enabled index, builds the file path beside the data folder, trims any trailing
        // slash and loads the bundle if the file exists. A missing file sets that bundle field to
        // null. If LoadFromFile returns null, the method logs and returns, so a failing dlc1 file
        // means dlc2 and dlc3 are not attempted in this call.
        string strFilePath;

        if (_dlc_download[1])
        {
            strFilePath = getFilepath("dlc1", "some_dlc1");
            strFilePath = strFilePath.TrimEnd(new char[] { '\\', '/' });
            if (File.Exists(strFilePath))
            {
                _ab_dlc1 = AssetBundle.LoadFromFile(strFilePath);
                if (_ab_dlc1 == null)
                {
                    Debug.Log("Failed to load AssetBundle1!");
                    return;
                }
            }
            else
            {
                _ab_dlc1 = null;
            }
        }

        if (_dlc_download[2])
        {
            strFilePath = getFilepath("dlc2", "some_dlc2");
            strFilePath = strFilePath.TrimEnd(new char[] { '\\', '/' });
            if (File.Exists(strFilePath))
            {
                _ab_dlc2 = AssetBundle.LoadFromFile(strFilePath);
                if (_ab_dlc2 == null)
                {
                    Debug.Log("Failed to load AssetBundle2!");
                    return;
                }
            }
            else
            {
                _ab_dlc2 = null;
            }
        }

        if (_dlc_download[3])
        {
            strFilePath = getFilepath("dlc3", "some_dlc3");
            strFilePath = strFilePath.TrimEnd(new char[] { '\\', '/' });
            if (File.Exists(strFilePath))
            {
                _ab_dlc3 = AssetBundle.LoadFromFile(strFilePath);
                if (_ab_dlc3 == null)
                {
                    Debug.Log("Failed to load AssetBundle3!");
                    return;
                }
            }
            else
            {
                _ab_dlc3 = null;
            }
        }
    }

    //LMProj
    public Sprite getSpriteINResource(string type, string file, int iDLC = -1)
    {
        // Returns null at once for a null or empty name. Otherwise the type picks the Resources
        // folder prefix before the name is adjusted for language.
        Sprite aSprite = null;
        // rPath stays empty for any type not tested below, so Resources.Load then receives the
        // bare file name.
        string rPath = "";
        // eFile gets at most one language suffix, and only for "script_image": language 2 adds
        // "e", 3 adds "z" and 4 adds "c". It applies to names starting "sum" when getDLC is 0 and
        // to the exact names listed. Example: with language 2 and getDLC 0, "sumsum-dlc2-1"
        // becomes "sumsum-dlc2-1e" through the prefix test, and the exact test for "sumsum-dlc2-1"
        // then no longer matches, so no second suffix is added.
        string eFile = file;

        if (file == null)
            return null;

        if (file == "")
            return null;

        //경로 생성
        if (type == "game")
        {
            rPath = Util.LMUtil.LoadGameFilePath;
        }

        if (type == "script_image")
        {
            rPath = Util.LMUtil.LoadImgFilePath;
        }

        if (type == "script_back")
        {
            rPath = Util.LMUtil.LoadImgFilePath;
        }

        if (type == "extra_scene")
        {
            rPath = Util.LMUtil.LoadExtraSceneFilePath;
        }

        if (type == "extra_cg")
        {
            rPath = Util.LMUtil.LoadExtraCGFilePath;
        }

        // 언어 테스트
        if (type == "script_image" && _language == 2 && _game.getDLC() == 0 && eFile.Substring(0, 3) == "sum")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "dlc_scenario_13")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "dlc_scenario_14")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "dlc_scenario_15")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "dlc_scenario_16")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "sumsum-dlc2-1")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "sumsum-dlc2-2")
        {
            eFile += "e";
        }
        if (type == "script_image" && _language == 2 && eFile == "sumsum-dlc2-3")
        {
            eFile += "e";
        }

        if (type == "script_image" && _language == 3 && _game.getDLC() == 0 && eFile.Substring(0, 3) == "sum")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "dlc_scenario_13")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "dlc_scenario_14")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "dlc_scenario_15")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "dlc_scenario_16")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "sumsum-dlc2-1")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "sumsum-dlc2-2")
        {
            eFile += "z";
        }
        if (type == "script_image" && _language == 3 && eFile == "sumsum-dlc2-3")
        {
            eFile += "z";
        }


        if (type == "script_image" && _language == 4 && _game.getDLC() == 0 && eFile.Substring(0, 3) == "sum")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "dlc_scenario_13")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "dlc_scenario_14")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "dlc_scenario_15")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "dlc_scenario_16")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "sumsum-dlc2-1")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "sumsum-dlc2-2")
        {
            eFile += "c";
        }
        if (type == "script_image" && _language == 4 && eFile == "sumsum-dlc2-3")
        {
            eFile += "c";
        }

        // With iDLC -1, the search tries Resources with the folder prefix, then bundles 1, 2 and 3
        // by bare name, and the first hit wins. With a given iDLC, only that bundle is tried, and
        // Resources is the fallback. An iDLC outside 1 to 3 therefore searches only Resources.
        if (iDLC == -1)
        {
            // Check in the resource folder first
            aSprite = Resources.Load<Sprite>(rPath + eFile);
            
            if (aSprite == null && _ab_dlc1!=null)
            {                
                aSprite = _ab_dlc1.LoadAsset<Sprite>(eFile);                
            }

            if (aSprite == null && _ab_dlc2 != null)
            {                
                aSprite = _ab_dlc2.LoadAsset<Sprite>(eFile);                
            }

            if (aSprite == null && _ab_dlc3 != null)
            {                
                aSprite = _ab_dlc3.LoadAsset<Sprite>(eFile);                
            }
        }
        else
        {
            if (aSprite == null && iDLC== 3 && _ab_dlc3 != null)
            {                
                aSprite = _ab_dlc3.LoadAsset<Sprite>(eFile);                
            }

            
                        
            if (aSprite == null && iDLC == 2 && _ab_dlc2 != null)
            {                
                aSprite = _ab_dlc2.LoadAsset<Sprite>(eFile);                
            }
                        
            if (aSprite == null && iDLC == 1 && _ab_dlc1 != null)
            {                
                aSprite = _ab_dlc1.LoadAsset<Sprite>(eFile);                
            }

            // Example: iDLC 2 with bundle 2 loaded but lacking the sprite falls through to here
            // and loads rPath plus eFile from Resources. The result is null if that also fails.
            if (aSprite == null)
            {                
                aSprite = Resources.Load<Sprite>(rPath + eFile);
            }
        }

        return aSprite;
    }

    //LMProj
    public AudioClip getVoiceINResource(string type, string file, int iDLC)
    {
        // Searches Resources under the voice folder with the prefixed name first, then bundles 1,
        // 2 and 3 by the bare file name. It returns null when none has the clip.
        AudioClip aClip = null;
        string rPath = "";
        string eFile = file;

        //경로 생성
        if (type == "voice")
        {
            rPath = Util.LMUtil.LoadVoiceFilePath;

        }

        aClip = Resources.Load<AudioClip>(rPath + eFile);
        if (aClip == null && _ab_dlc1 != null)
        {            
            aClip = _ab_dlc1.LoadAsset<AudioClip>(file);            
        }

        if (aClip == null && _ab_dlc2 != null)
        {            
            aClip = _ab_dlc2.LoadAsset<AudioClip>(file);
        }

        if (aClip == null && _ab_dlc3 != null)
        {            
            aClip = _ab_dlc3.LoadAsset<AudioClip>(file);
        }

        return aClip;
    }

    //LMProj
    public VideoClip getMoiveINResource(string type, string file, int iDLC)
    {
        // Uses the same Resources-then-bundles order for video clips. runComment calls it with
        // type "movie" for the staff movies.
        VideoClip vClip = null;
        string rPath = "";
        string eFile = file;

        //경로 생성
        if (type == "movie")
        {
            rPath = Util.LMUtil.LoadMovieFilePath;

        }

        vClip = Resources.Load<VideoClip>(rPath + eFile);
        if (vClip == null && _ab_dlc1 != null)
        {            
            vClip = _ab_dlc1.LoadAsset<VideoClip>(file);            
        }

        if (vClip == null && _ab_dlc2 != null)
        {            
            vClip = _ab_dlc2.LoadAsset<VideoClip>(file);
        }

        if (vClip == null && _ab_dlc3 != null)
        {            
            vClip = _ab_dlc3.LoadAsset<VideoClip>(file);
        }

        return vClip;
    }

    /// <summary>
    /// A UnityEngine.Object converts to false when the bundle reference is null or destroyed, so
    /// flags 1 to 3 are rebuilt from what is loaded now. Index 0 keeps the true value from Awake.
    /// An iDLC outside 0 to 3 makes the List indexer throw ArgumentOutOfRangeException.
    /// </summary>
    public bool isDLCDownload(int iDLC)
    {
        if (_ab_dlc1)
        {
            _dlc_download[1] = true;
        }
        else
        {
            _dlc_download[1] = false;
        }

        if (_ab_dlc2)
        {
            _dlc_download[2] = true;
        }
        else
        {
            _dlc_download[2] = false;
        }

        if (_ab_dlc3)
        {
            _dlc_download[3] = true;
        }
        else
        {
            _dlc_download[3] = false;
        }

        return _dlc_download[iDLC];
    }

    /// <summary>
    /// Cuts Application.dataPath at its last slash to get the parent folder, then appends the
    /// folder and file name. Example: "/root/App_Data" with "dlc1" and "some_dlc1" gives
    /// "/root/dlc1/some_dlc1".
    /// </summary>
    private string getFilepath(string folder, string filename)
    {
        string fPath = "";
        fPath = Application.dataPath;
        fPath = fPath.Substring(0, fPath.LastIndexOf('/'));

        fPath = fPath + "/" + folder + "/" + filename;

        return fPath;
    }

    //LMProj - 언어 설정
    public void SetLanguage()
    {
        // Check if any settings set
        _language = 0;
        // Only the exact strings "1" to "4" change _language. Any other stored value leaves it at
        // 0, and the method then returns before any CSV is reloaded.
        if (_save.GetInit("language") == "1")
        {
            _language = 1;
        }
        if (_save.GetInit("language") == "2")
        {
            _language = 2;
        }
        if (_save.GetInit("language") == "3")
        {
            _language = 3;
        }
        if (_save.GetInit("language") == "4")
        {
            _language = 4;
        }

        // If no language settings changed
        if (_language == 0)
            return;

        // Have to load strings from CSV files
        xmlDataParser.LoadCSVLanguage("story", _language);
        xmlGameParser.LoadCsvLanguage("data", _language);
        xmlSystemParser.LoadCsvLanguage("system", _language);

        // Passes the language to the game and text components, refreshes shop slot 0 and returns
        // the phone to its main view.
        _game.setLanguage(_language);
        _text.setKey(_language);
        _game.OnSetShop(0);

        _game.setPhoneTrigger("Phone_Main");

        // 다시 scene 일때는 새롭게 Page 설정
        if (_sceneName == "2-28-STAFF" || _sceneName == "3-29-STAFF" || _sceneName == "4-20-STAFF" || _sceneName == "STAFF" || _sceneName == "dlc2_29-STAFF" || _sceneName == "dlc2_29-STAFFONLY" || _sceneName == "dlc3_21_STAFF" || _sceneName == "dlc3_21_NOSTAFF")
            return;

        if (_sceneName == "intro")
            return;

        if (_sceneName == "title")
            return;

        if (_sceneName == "game")
            return;
        
        // Staff, intro, title and game scenes keep their state. Any other story scene is reloaded
        // at its current page, so the page restarts at step -1 and its text and images are shown
        // again in the new language.
        setScenePage(_sceneName, _page);
    }

    // Update every frame
    void Update()
    {
        // VER_0.2 : 키 입력 확인
       
        inputCheck();

        // VER_0.1 : 스타트 타이를 건너 뛰기

        if (_sceneName == "")
            return;

        // The title screen needs nothing from this loop, and the game screen only updates its
        // chat, so page stepping runs for story scenes alone.
        if (_sceneName == "title")
        {
            return;
        }
        else if (_sceneName == "game")
        {
            _game.UpdateCharChat();
        }

        if (_sceneName == "game")
            return;

        // VER_0.3 : input 정지 확인
        // VER_0.7 : input 정지 확인

        if (_text.getState() == 3 && _skip == true)
        {
            // While skipping, text state 3 or 4 gets an onClick every frame. This pushes text
            // forward before the click-stop and delay checks below can hold it.
            onClick();
            return;
        }

        if (_text.getState() == 4 && _skip == true)
        {
            onClick();
            return;
        }

        // Each check below returns without advancing _inst. They cover a pending click stop, a
        // running delay, a non-multi fade on the background, input or any button, a raised ex-stop
        // flag, and image fades through getImageMulti.
        if (_bClickStop == true)
            return;

        // VER_0.4 : Delay 확인        

        if (_bDelay == true)              // VER_0.5 :    Delay 실행
            return;                       // VER_0.6 :    Delay 종료

        // VER_0.7 : 배경 imageing 완료 확인

        if (_backf.getFadeActive() == true && _backf.getFadeMulti() == false)
            return;

        if (_input.getFadeActive() == true && _input.getFadeMulti() == false)
            return;

        if (_input.getExStop() == true)
            return;

        for (int i = 0; i < _buttonPool.Count; i++)
        {
            if (_buttonPool[i].getFadeActive() == true && _buttonPool[i].getFadeMulti() == false)
                return;

            if (_buttonPool[i].getExStop() == true)
                return;
        }
       
        // getImageMulti returns false while some active pooled image runs a fade that does not
        // allow other steps to continue.
        if (getImageMulti() == false)
            return;
        //reply 예외처리

        //String 출력
        //Image 출력 => Fade In / Fade Out 출력 시간 확인 => 출력 완료 
        //Delay
        //Click Event => Fade In / Fade Out 출력 완료 => Delay 확인 => Click Event
        if (_page < _pageCount)
        {
            // Page 시작
            // VER_0.1 : 현재 Node Page 확인 (시작) 
            if (_inst < 0)
            {
                // Step -1 is the start of a page. It caches the page node and its in and out image
                // lists, runs the comment commands, marks the page as seen in all four episode
                // lists and autosaves to slot 999. Replay never autosaves.
                _pageNode = _sceneNode.pageList.GetListData()[_page];

                _instImgIn = _instImgOut = null;

                if (_pageNode.imageListIn != null)
                {
                    _instImgIn = _pageNode.imageListIn.GetListData();
                }
                if (_pageNode.imageListOut != null)
                {
                    _instImgOut = _pageNode.imageListOut.GetListData();
                }

                // With _inst at 0, the BGM and sound-effect steps below run in the same frame as
                // the page start, because neither returns.
                _inst = 0;

                // 로그에 대사 넣기
                runComment(_pageNode.comment);

                // 장면 저장하기
                _save.CheckItem("ep", _sceneName, _page + 1);
                _save.CheckItem("ep_dlc1", _sceneName, _page + 1);
                _save.CheckItem("ep_dlc2", _sceneName, _page + 1);
                _save.CheckItem("ep_dlc3", _sceneName, _page + 1);

                if (_replay_mode == false)
                {
                    _save.Savenode(999, _language);
                }
            }

            // VER_0.1 : BGM 출력

            if (_inst == 0)
            {
                // Steps 0 and 1 do not return, so on a page without a background change, steps 0
                // through 3 can all run in one frame.
                _sound.PlayBgm(_pageNode.bgm.name, _pageNode.bgm.count);
                _inst++;
            }

            if (_inst == 1)
            {
                _sound.PlayFx(_pageNode.sound.name);
                _inst++;
            }

            // VER_0.2 : 배경 이미지 출력
            if (_inst == 2 && _pageNode.bgIn != null)
            {
                // Returns after starting the fade. On the next frame the gating above waits for it
                // to finish unless the fade is marked multi.
                _backf.setFadein(_pageNode.bgIn, _skip);


                _inst++;
                return;
            }           

            // VER_0.3 : Active false => inst + 1 (초기화)

            if (_inst == 2 && _pageNode.bgIn == null)
            {            
                _inst++;
            }


            // VER_0.3 : 신규 이미지 출력
            if (_inst == 3 && _pageNode.imageListIn != null && _pageNode.imageListIn.GetCount() > 0)
            {

                // Each incoming image goes to the first button with the same name. With no match,
                // "button" entries are skipped, "input" entries go to the input box, and
                // everything else goes to the pool slot from getLayer2Index, which is slot 0 for a
                // name not in the layer list.
                for (int i = 0; i < _instImgIn.Count; i++)
                {
                    int j;
                    for (j = 0; j < _buttonPool.Count; j++)
                    {
                        if (_buttonPool[j].name == _instImgIn[i].name)
                        {
                            _buttonPool[j].setFadein(_instImgIn[i], _skip);
                            break;
                        }

                    }


                    if (j >= _buttonPool.Count)
                    {
                        if (_instImgIn[i].exType == "button")
                        {

                        }
                        else if (_instImgIn[i].exType == "input")
                        {
                            _input.setFadein(_instImgIn[i], _db);
                        }
                        else
                        {
                            int l2id;
                            l2id = getLayer2Index(_instImgIn[i].name);

                            _imagePool[l2id].setFadein(_instImgIn[i], _skip, _language);
                        }
                    }
                }

                _inst++;
                return;
            }

            // VER_0.4 : Active false => inst + 1 (초기화)
            if (_inst == 3 && _pageNode.imageListIn != null && _pageNode.imageListIn.GetCount() == 0)
            {
                _inst++;
            }

            if (_inst == 3 && _pageNode.imageListIn == null)
            {
                _inst++;
            }

            // VER_0.5 : Delay (delayTime > 0)
            // VER_0.7 : Delay (delayTime = 0)
            // VER_0.8 : Stop (delayTime < 0)

            if (_inst == 4 && _skip == false && _pageNode.delayTime > 0)
            {
                // delayTime is in milliseconds, so 2000 makes runDelay hold Update for 2 seconds
                // through _bDelay. When skipping, the whole step is passed over, and a negative
                // delay sets a click stop instead.
                StartCoroutine(runDelay(_pageNode.delayTime));
                _inst++;
                return;
            }

            if (_inst == 4 && _skip == false && _pageNode.delayTime == 0)
            {
                _inst++;
            }

            if (_inst == 4 && _skip == false && _pageNode.delayTime < 0)
            {
                _bClickStop = true;
                _inst++;
                return;
            }

            if (_inst == 4 && _skip == true)
            {
                _inst++;
            }

            // VER_0.9 : 문자열 출력하기

            if (_inst == 5 && _pageNode.content != null)
            {
                // Handles the text sub-states: 0 starts the fade-in, 2 starts the text-in, and 4
                // sets a click stop that waits for onClick. At 6 or above the text ends and the
                // step advances, and any other state returns and waits.
                if (_text.getState() == 0)
                {
                    _text.setFadein(_pageNode.content, _skip);
                    return;
                }

                if (_text.getState() == 2)
                {
                    _text.setTextin(_skip, _language);
                    return;
                }

                if (_text.getState() == 4)
                {
                    _bClickStop = true;
                    return;
                }
                else if (_text.getState() >= 6)
                {
                    _text.setEnd();
                    _inst++;
                    _select.setEnd();
                }
                else
                {
                    return;
                }
            }

            if (_inst == 5 && _pageNode.content == null)
            {
                _inst++;
                _select.setEnd();
            }

            // VER_0.10 : 선택 하기
            if (_inst == 6 && _pageNode.lmSwitch != null)
            {
                // Handles the choice sub-states: 0 shows the options and resets _select_id, and 2
                // waits behind a click stop for OnSelect. At 4 or above the choice ends and the
                // step advances, and other states wait.
                if (_select.getState() == 0)
                {
                    _select_id = -1;
                    _select.setFadein(_pageNode.lmSwitch);
                    return;
                }

                if (_select.getState() == 2)
                {
                    _bClickStop = true;
                    return;
                }
                else if (_select.getState() >= 4)
                {
                    _select.setEnd();
                    _inst++;
                }
                else
                {
                    return;
                }
            }

            // VER_0.11 : 선택 넘기기
            if (_inst == 6 && _pageNode.lmSwitch == null)
            {
                _inst++;
            }


            // VER_0.13 : 출력 이미지 삭제
            if (_inst == 7 && _pageNode.imageListOut != null && _pageNode.imageListOut.GetCount() > 0)
            {

                // Outgoing images go to a button with the same name first. Otherwise a match on
                // the input box's name fades the input out, and any other name fades its layer
                // slot, but only if that slot is active.
                for (int i = 0; i < _instImgOut.Count; i++)
                {
                    int j;
                    for (j = 0; j < _buttonPool.Count; j++)
                    {
                        if (_buttonPool[j].name == _instImgOut[i].name)
                        {
                            _buttonPool[j].setFadeOut(_instImgOut[i], _skip);
                            break;
                        }
                    }

                    if (j >= _buttonPool.Count)
                    {
                        if (_instImgOut[i].name == _input.getName())
                        {
                            _input.setFadeout();
                        }
                        else
                        {
                            int l2id;
                            l2id = getLayer2Index(_instImgOut[i].name);

                            if (_imagePool[l2id].gameObject.activeSelf == true)
                            {
                                _imagePool[l2id].setFadeOut(_instImgOut[i], _skip);
                            }
                        }
                    }
                }

                _inst++;
                return;
            }

            // VER_0.14 : Active false => inst + 1 (초기화)
            if (_inst == 7 && _pageNode.imageListOut != null && _pageNode.imageListOut.GetCount() == 0)
            {
                _inst++;
            }

            if (_inst == 7 && _pageNode.imageListOut == null)
            {
                _inst++;
            }

            // VER_0.14 : 배경 이미지 삭제
            if (_inst == 8 && _pageNode.bgOut != null)
            {
                _backf.setFadeOut(_pageNode.bgOut, _skip);

                _inst++;
                return;
            }

            // VER_0.15 : Active false => inst + 1 (초기화)
            if (_inst == 8 && _pageNode.bgOut == null)
            {            
                _inst++;
            }



            // VER_0.17 : Scene Go (next / before / others)
            // VER_0.18 : func 실행
            if (_inst == 9 && _pageNode.lmGotoData != null)
            {
                // Goto pages are stored one-based, hence the minus one. RunFunc runs before runIf,
                // so the condition sees the updated variables, and runIf may replace the target.
                // setScenePage then resets _inst to -1, or for the next-page marker raises _inst
                // to 10 so that the next frame advances _page.
                _sceneNext = _pageNode.lmGotoData.scene;
                _pageNext = _pageNode.lmGotoData.page - 1;

                _db.RunFunc(_pageNode.lmGotoData._func);

                runIf(_pageNode.lmGotoData._if);
                runTag(_pageNode.lmGotoData._tag);

                setScenePage(_sceneNext, _pageNext);

                return;
            }

            // VER_0.17 : Active false => inst + 1 (초기화)
            if (_inst == 9 && _pageNode.lmGotoData == null)
            {
                _inst++;
            }

            // Any step index still below 9 at this point advances by one per frame.
            if (_inst < 9) // counter
            {
                _inst++;
                return;
            }

            // The page is finished, and the next frame starts the following page at step -1.
            _page++;
            _inst = -1;
        }       

    }

    /// <summary>
    /// Skips null slots and returns true as soon as an active image has a multi fade. Otherwise it
    /// returns false if any active image has a non-multi fade, and true when nothing fades.
    /// Example: slot 1 fading non-multi and slot 2 fading multi gives true; slot 1 alone gives
    /// false.
    /// </summary>
    public bool getImageMulti()
    {
        int i;
        bool result = true;       

        for (i = 0; i < _imagePool.Count; i++)
        {
            if (_imagePool[i] == null)
                continue;

            if (_imagePool[i].getFadeActive() == true && _imagePool[i].getFadeMulti() == false && _imagePool[i].gameObject.activeSelf == true)
            {
                result = false;
            }

            if (_imagePool[i].getFadeActive() == true && _imagePool[i].getFadeMulti() == true && _imagePool[i].gameObject.activeSelf == true)
            {
                return true;
            }
        }

        return result;
    }
    //LMProj
    public int getPage()
    {
        return _page;
    }

    public int getPageCount()
    {
        return _pageCount;
    }

    public string getScene()
    {
        return _sceneName;
    }

    public string getSceneNext()
    {
        return _sceneNext;
    }

    public string getScenePrev()
    {
        return _scenePrev;
    }

    //LMProj
    public string getLog()
    {
        // Builds a debug summary of the step, choice, text, input, delay, click and fade state. It
        // reads _pageNode and the first choice button, so it needs a loaded page and at least one
        // entry in each of the two choice arrays.
        string sLog = "";
        sLog += "base:" + _sceneName + ":" + _page.ToString() + ":" + _inst.ToString() + "\n";

        sLog += "select:" + _select.getState().ToString() + ":" + _select._selectButton[0].gameObject.activeSelf.ToString() + ":" + _select._selectText[0].text + "\n";

        sLog += "text:" + _text.getState().ToString() + ":" + _text._textNBack.gameObject.activeSelf.ToString() + "\n";

        sLog += "input:" + _input.getState().ToString() + _input.getFadeActive().ToString() + _input.getFadeMulti().ToString() + _input.getExStop().ToString() + "\n";

        sLog += "delay:" + _bDelay.ToString() + ":" + _pageNode.delayTime.ToString() + "\n";

        sLog += "click:" + _bClickStop.ToString() + "\n";

        sLog += "backf:" + _backf.getFadeActive().ToString() + _backf.getFadeMulti().ToString() + _backf.getLog() + "\n";

        for (int i = 0; i < _imagePool.Count; i++)
        {
            if (_imagePool[i].getFadeActive() == true)
                sLog += "_imagePool " + i.ToString() + " :" + _imagePool[i].getFadeActive().ToString() +
                    _imagePool[i].getFadeMulti().ToString() + "\n";
        }

        return sLog;
    }

    /// <summary>
    /// Returns the objectID of the layer with the given name. It returns "" when no scene is loaded
    /// or the name is absent.
    /// </summary>
    public string getLayer2ObjectID(string strID)
    {
        if (_layer == null) return "";
        for (int i = 0; i < _layer.Count; i++)
        {
            if (strID == _layer[i].name) return _layer[i].objectID;
        }
        return "";
    }
    //LMProj
    public int getLayer2Index(string strID)
    {
        // Returns the pool index of the named layer, or 0 when no layer has that name, so unknown
        // names share slot 0. _layer must be set before this is called.
        for (int i = 0; i < _layer.Count; i++)
        {
            if (strID == _layer[i].name) return _layer[i].index;
        }
        return 0;
    }

    //LMProj
    // App End
    void OnApplicationQuit()
    {
        // Time.time counts seconds since startup, so a stored playtime of 3600 with a quit at
        // 125.7 seconds is saved as 3725.
        int iPlaytime = 0;
        int.TryParse(_save.GetInit("playtime"), out iPlaytime);
        iPlaytime += (int)Time.time;

        _save.SetInit("playtime", iPlaytime.ToString());
        Debug.Log("OnApplicationQuit");
    }

    //LMProj
    // VER_0.2 : Keyboard 입력 확인

    private void inputCheck()
    {
        // Escape first declines an open message box. If there is none, it closes an open UI. Only
        // when both are closed does it show message 1, whose Yes quits the game.
        if (Input.GetKeyUp(KeyCode.Escape))
        {            
            if (_msg.gameObject.activeSelf == true)
            {
                onMsgNo();
            }
            else if (_ui.getState() != "Close")
            {
                _ui.setTrigger("Close");
            }
            else
            {                
                _msg.setMsgText(1);
            }           
        }

        // With a message box open, types 0 and 2 confirm and type 1 declines. The early return
        // keeps the same Space press from also reaching onClick further down.
        if (Input.GetKeyUp(KeyCode.Space) || Input.GetKeyUp(KeyCode.Return))
        {
            if (_msg.gameObject.activeSelf == true && _msg.getType() == 0)
            {
                onMsgYes();
                return;
            }

            if (_msg.gameObject.activeSelf == true && _msg.getType() == 1)
            {
                onMsgNo();
                return;
            }

            if (_msg.gameObject.activeSelf == true && _msg.getType() == 2)
            {
                onMsgYes();
                return;
            }

            // VER_PHONE
            if (_game.getGameState() == "Paper_b" || _game.getGameState() == "Paper_s")
            {
                // The paper views return to the main game view, and an open phone chat is
                // recentred. Neither returns, so the key press carries on to the checks below.
                _game.setGameTrigger("Main");
            }

            if(_game._Phone._Msg_Chat.activeSelf == true)
            {
                _game.OnSetPhone("Phone_Msg_Chat_Center");
            }
        }

        // VER_0.2 : Exit 입력 확인 (Ecs)
        // VER_0.3 : Ctrl 입력 확
        // VER_0.4 : Space, Enter 입력 확인
        // VER_0.5 : F5, F9 입력 확인
        // VER_0.6 : Page Down 입력 확인

        if (_ui.getState() == "Log_Tab" && Input.mouseScrollDelta.y != 0)
        {
            // The mouse wheel scrolls the log while the log tab is open.
            _ui.OnLogScroll(Input.mouseScrollDelta.y);
        }

        // VER_0.7 : Console Window 입력 확인
        if (Input.GetKeyUp(KeyCode.F11))
        {
            tse_GameMgr.GetInstance.GetConsoleMgr().toggleActiveUI();
        }

        // While the console is shown, skip handling, clicks, shortcuts and the movie-end check all
        // stop.
        if (tse_GameMgr.GetInstance.GetConsoleMgr().getActiveUI() == true)
        {
            return;
        }

        // VER_0.8 : Select 입력 확인 => Ctrl / Space / Enter
        // VER_0.9 : input 입력 확인

        if (_input.getState() == 2)
        {
            // Input state 2 also appears as a blocking state in onClick, so keys are ignored while
            // it holds.
            return;
        }


        // VER_0.8 : 스킵 on / off

        if (_ui.getState() == "Close")
        {
            // A held Control key keeps skip on from frame to frame, while a Return key-up sets it
            // for a single frame. Skip is only set while the text box is visible, and turning it
            // on also stops the voice. In every other case _skip becomes false again this frame.
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKeyUp(KeyCode.Return))
            {
                // VER_0.1 : 텍스트 출력 중일 때
                if (_text.gameObject.activeSelf == true)
                {
                    _sound.StopVoice();
                    _skip = true;
                }
                else
                {
                    _skip = false;
                }
            }
            else
            {
                _skip = false;
            }
        }
        else
        {
            _skip = false;
        }

        // 2. 스킵 중일 때

        if (_skip == true)
            return;

        if (_ui.getState() == "Close")
        {
            // VER_0.3a : Click 이벤트 
            // VER_0.3b : 저장 열기
            // VER_0.3c : 불러오기 (Page Down)
            // 1. 스페이스 / 클릭 입력
            if (Input.GetKeyUp(KeyCode.Space))
            {
                // Space is the keyboard form of a click and goes through the same onClick path as
                // the on-screen buttons.
                onClick();
            }

            // 2. 저장
            if (Input.GetKeyUp(KeyCode.S))
            {
                _ui.setTrigger("Save_Tab");
            }

            //3. 로드
            if (Input.GetKeyUp(KeyCode.L))
            {
                _ui.setTrigger("Load_Tab");
            }


            // 4. 무한 스크롤 로드
            if (_sceneName != "game" && _sceneName != "title" && _sceneName != "intro" && Input.mouseScrollDelta.y != 0)
            {              
                // In story scenes the wheel opens the log tab. The return stops this same frame
                // from handling right-click and autoplay.
                _ui.setTrigger("Log_Tab");
                return;
            }

            // VER_0.5 : 텍스트 Box 온오프 (우클릭)

            if (Input.GetMouseButtonUp(1))
            {
                // Right-click shows or hides the text box only in text states 3 and 4. Hiding it
                // calls endText first and also hides the main and skip buttons.
                if (_text.getState() == 3 || _text.getState() == 4)
                {
                    if (_text.gameObject.activeSelf == true)
                    {                        
                        _text.endText();
                        _text.gameObject.SetActive(false);
                        _main_btn.SetActive(false);
                        _skip_btn.SetActive(false);
                    }
                    else
                    {
                        _text.gameObject.SetActive(true);
                        _main_btn.SetActive(true);
                        _skip_btn.SetActive(true);
                    }
                }
            }

            // autoplay check
            if (_save.GetInit("textevent") == "1")
            {
                // Autoplay clicks once the text is in state 4, no voice is playing and more than 3
                // seconds have passed since the text ended. Example: text ending at 10.0 seconds
                // fires the click on the first frame after 13.0 seconds.
                if (_text.getState() == 4 && _sound._voice.isPlaying == false)
                {
                    if (Time.time - _text.getEndtime() > 3f)
                    {
                        onClick();
                    }
                }
            }
        }
        else
        {
            // ui close when ui is open and mouse down
            if (Input.GetMouseButtonUp(1))
            {
                _ui.setTrigger("Close");
            }
        }

        if (_movie.gameObject.activeSelf == true)
        {
            // A movie counts as finished when it is prepared, has a positive time and is no longer
            // playing. The click then stops and hides it in onClick if the current scene is one of
            // the staff scenes.
            if (_movie.isPlaying == false && _movie.isPrepared == true && _movie.time > 0)
            {                
                onClick();                
            }

        }
    }

    //LMProj
    // ! _imageTemplate :  image object 생성
    // @ Pooling

    private GameObject NewImagePooledObj(int _id)
    {
        // 1. Object 생성
        GameObject _newImage = Instantiate(_imageTemplate);
        // The new image's slot id is its position in the pool. After parenting, localPosition is
        // set so that later slots get a smaller z: the first is 299 and the tenth is 290.
        LMImage lmImage = _newImage.GetComponent<LMImage>();
        lmImage.setSceneMgr(this, _id);

        // 2. Parent Object (Canvas)에 추가
        _newImage.transform.parent = _imageList.transform;

        // 3. Pool에 추가
        _imagePool.Add(lmImage);

        // 4. Position z-Order (조정)
        float zOrder = _imagePool.Count;
        _newImage.transform.localPosition = new Vector3(0f, 0f, 300f - zOrder);

        // 5. return
        return _newImage;
    }

    //LMProj
    // VER_0.2 : inst 0 : image true 이미지 확인
    //    - _obj : object 확인
    //    - id 값 확인

    public bool CheckActiveImg(string _obj, int _id)
    {
        // Returns true if any active pooled image reports a sprite match through checkSprite, and
        // false otherwise, including when the pool is empty.
        for (int i = 0; i < _imagePool.Count; i++)
        {          

            if (_imagePool[i].gameObject.activeSelf == true && _imagePool[i].checkSprite(_obj, _id) == true)
                return true;
        }

        return false;
    }

    //LMProj
    // VER_0.5 : Delay Coroutine
    private IEnumerator runDelay(int iTime)
    {
        // iTime is in milliseconds, so 1500 gives a wait of 1.5 seconds. The loop also ends early
        // once _skip turns true, and _bDelay is cleared either way.
        _bDelay = true;

        float _time = Time.time;
        float _full = iTime/1000f;

        // A negative time waits about a million seconds, which in practice lasts until skip.
        // Update itself only starts this coroutine with a positive delay.
        if (iTime < 0)
            _full = 1000000f;

        while (Time.time - _time < _full && _skip == false)
        {
            yield return null;
        }
        _bDelay = false;
        yield return null;
    }

    //LMProj
    // VER_0.9 : Click 이벤트
    public void onClick()
    {
        // VER_0.8 : Ui가 열렸을 경우
        if (_ui.getState() == "Open")
        {
            // When the UI is open, the click only closes it and does nothing else.
            _ui.setTrigger("Close");
            return;
        }

        if (_input.getState() == 2)
        {
            return;
        }

        // VER_0.A : Text 출력과 텍스트박스
        // VER_0.B : Text 출력과 텍스트박스
        if (_text.getState() == 3)
        {
          
            // In text state 3, a click ends the text when the box is visible. If the box was
            // hidden by right-click, the click only shows it again.
            if (_text.gameObject.activeSelf == true)
            {
                _text.endText();

            }
            else
            {
                _text.gameObject.SetActive(true);
                _main_btn.SetActive(true);
                _skip_btn.SetActive(true);
            }
        }
        else if (_text.getState() == 4)
        {            
            if (_text.gameObject.activeSelf == true)
            {             
                // In state 4, the click logs the page comment and fades out the text.
                // setFadeoutSkip is used when the next page has text of its own; otherwise,
                // including on the last page, setFadeout with the skip flag is used.
                _ui.AddLog(_pageNode.comment);

                if (_page < (_pageCount - 1))
                {
                    if (_sceneNode.pageList.GetListData()[_page + 1].content == null)
                    {
                        _text.setFadeout(_skip);
                    }
                    else
                    {
                        _text.setFadeoutSkip();
                    }
                }
                else
                {
                    _text.setFadeout(_skip);
                }
            }
            else
            {               
                _text.gameObject.SetActive(true);
                _main_btn.SetActive(true);
                _skip_btn.SetActive(true);
            }
        }
        // VER_0.C : select 선택에서 thru
        // VER_0.D : Select 아웃
        else if (_select.getState() == 2)
        {
            // Returning here leaves _bClickStop set, so a waiting choice can only be released
            // through OnSelect.
            return;
        }

        // VER_AD : 영상 끄기
        if (_movie.gameObject.activeSelf == true)
        {
            // In the staff scenes, a click stops and hides the movie.
            if (_sceneName == "2-28-STAFF" || _sceneName == "3-29-STAFF" || _sceneName == "4-20-STAFF" || _sceneName == "STAFF" || _sceneName == "dlc2_29-STAFF" || _sceneName == "dlc2_29-STAFFONLY" || _sceneName == "dlc3_21_STAFF" || _sceneName == "dlc3_21_NOSTAFF")
            {
                _movie.Stop();
                _movie.gameObject.SetActive(false);
            }

        }

        // 폰 스킵
        _game.SetShopskip();

        // Clearing the flag lets Update continue the page on the next frame.
        if (_bClickStop == true)
        {
            _bClickStop = false;
        }
    }

    //LMProj
    public void OnSelect(int _id)
    {
        // Choices need two clicks. The first click on an option highlights it and records its id,
        // and a second click on the same id commits. Clicking a different option moves the
        // highlight instead.
        if (_select.getState() != 2) return;

        if (_select_id != _id)
        {
            _select._selectButton[_id].Select();
            _select_id = _id;
            return;
        }

        // The chosen case's goto runs in the same order as step 9 of Update: the page is made
        // zero-based, then RunFunc, then runIf, which may replace the target, then runTag.
        _sceneNext = _pageNode.lmSwitch.caseList.GetList(_id).goTo.scene;
        _pageNext = _pageNode.lmSwitch.caseList.GetList(_id).goTo.page - 1;

        _db.RunFunc(_pageNode.lmSwitch.caseList.GetList(_id).goTo._func);

        runIf(_pageNode.lmSwitch.caseList.GetList(_id).goTo._if);
        runTag(_pageNode.lmSwitch.caseList.GetList(_id).goTo._tag);

        // The next-page marker fades out the choices and stays on this page, so Update can finish
        // step 6. Any other target jumps through setScenePage.
        if (_sceneNext != "다음 쪽")
        {
            setScenePage(_sceneNext, _pageNext);
        }
        else
        {
            _select.setFadeout();
        }

        if (_bClickStop == true)
        {
            _bClickStop = false;
        }
    }

    //LMProj
    public void OnButton(int _id)
    {
        // The button's stored data supplies the target, function, condition and tag, which are
        // handled as in a choice.
        tse_DataMgr.ImageButtonData button = _buttonPool[_id].getData();
        _sceneNext = button._scene;
        _pageNext = button._page - 1;

        _db.RunFunc(button._func);

        runIf(button._if);
        runTag(button._tag);

        if (_sceneNext != "다음 쪽")
        {
            setScenePage(_sceneNext, _pageNext);
        }
        else
        {
            // The next-page marker releases the ex-stop on every button. Update's gating loop
            // checks those flags, so the page can move on.
            for (int i = 0; i < _buttonPool.Count; i++)
            {
                _buttonPool[i].setExStop(false);
            }
        }
    }

    //LMProj
    public void OnInput()
    {
        // Rejects a fixed list of reserved names, in Korean and English, with message 22, and
        // rejects names over the language's length limit with message 21. The limit is 6
        // characters for languages 1, 3 and 4 and 10 for language 2, with no limit at 0. Example:
        // a 7-character name under language 1 is cleared. An accepted name that setInput takes
        // releases the input's ex-stop.
        string _str = _input._inputText.text;

        // 예약 문자 블럭

        if(_str == "편수희" || _str == "수희" || _str == "델라" || _str == "아델라" || _str == "예나" || _str == "방예나" || _str == "태식" || _str == "점장" || _str == "본부장" || _str == "실장")
        {
            _input._inputText.text = "";
            _msg.setMsgText(22);   
            return;
        }

        if (_str == "Soohee Pyeon" || _str == "Soohee" || _str == "Dela" || _str == "Adela" || _str == "Yena" || _str == "Yena Bang" || _str == "Taesik" || _str == "Manager" || _str == "Director" || _str == "Producer")
        {
            _input._inputText.text = "";
            _msg.setMsgText(22);   
            return;
        }

        if (_language == 1 && _str.Length > 6)
        {
            _input._inputText.text = "";
            _msg.setMsgText(21);   
            return;
        }
        else if (_language == 2 && _str.Length > 10)
        {
            _input._inputText.text = "";
            _msg.setMsgText(21);   
            return;
        }
        else if (_language == 3 && _str.Length > 6)
        {
            _input._inputText.text = "";
            _msg.setMsgText(21);   
            return;
        }
        else if (_language == 4 && _str.Length > 6)
        {
            _input._inputText.text = "";
            _msg.setMsgText(21);   
            return;
        }


        if (_input.setInput() == true)
        {
            _input.setExStop(false);

            OnGameAchieve(3);
        }
    }
    

    //LMProj
    // VER_0.6 : Scene & Page = (input value)
    public void setScenePage(string strScene, int iPage)
    {
        // VER_0.1a :  scenePrev 설정
        // VER_0.1b :  scene 설정
        // VER_0.1c :  page 설정
        // VER_0.1d :  inst 설정

        // Old Scene 다시 설정 => " " 확인

        if (strScene == "TITLE-01")
        {
            // "TITLE-01" becomes the title. The end marker becomes the title in replay mode and
            // the game screen otherwise.
            strScene = "title";
        }

        if (_replay_mode == true)
        {
            if (strScene == "작품종료")
                strScene = "title";
        }
        else if (strScene == "작품종료")
        {
            strScene = "game";
        }
       


        // An empty name clears everything through setClearPage. _sceneName becomes empty, and
        // Update then does nothing until another jump.
        if (strScene == "")
        {
            setClearPage(strScene);
            return;
        }

        // VER_AD : 영상 끄기
        if (_movie.gameObject.activeSelf == true)
        {
            if (_sceneName == "2-28-STAFF" || _sceneName == "3-29-STAFF" || _sceneName == "4-20-STAFF" || _sceneName == "STAFF" || _sceneName == "dlc2_29-STAFF" || _sceneName == "dlc2_29-STAFFONLY" || _sceneName == "dlc3_21_STAFF" || _sceneName == "dlc3_21_NOSTAFF")
            {
                _movie.Stop();
                _movie.gameObject.SetActive(false);
            }
        }

        if (strScene == "intro")
        {         
            setClearPage(strScene);
            return;
        }

        if (strScene == "title")
        {
            setClearPage(strScene);           
            return;
        }

        if (strScene == "game")
        {
            setClearPage(strScene);            
            return;
        }

        // The next-page marker only moves the step counter. For example, from the goto at step 9
        // it makes _inst 10, so Update advances _page on the next frame.
        if (strScene == "다음 쪽")
        {
            _inst++;
            return;
        }

        // Scene data is reloaded only when the name differs, so jumping within the same scene
        // keeps _sceneNode, _layer and _pageCount.
        if (_sceneName != strScene)
        {
            _sceneName = strScene;

            // Scene의 정보를 획득
            _sceneNode = _db.GetSceneList().GetData(_sceneName);
            _layer = _sceneNode.layerList.GetListData();
            for (int i = 0; i < _layer.Count; i++)
            {
                // The pool grows to at least one slot per layer. Example: a scene with 5 layers
                // and a pool of 3 creates slots 3 and 4.
                if (i >= _imagePool.Count)
                    NewImagePooledObj(i); // 이미지 객체 생성  setScenePage
            }

            _bDelay = false;
            _bClickStop = false;
            _instImgIn = _instImgOut = null;
            _pageCount = _sceneNode.pageList.GetCount();
            // The index is clamped into range before the page node is fetched. Example: iPage 7 in
            // a 5-page scene fetches page 4.
            _pageNode = _sceneNode.pageList.GetListData()[Math.Min(Math.Max(iPage, 0), _pageCount - 1)];

            if (_pageNode.imageListIn != null)
            {
                _instImgIn = _pageNode.imageListIn.GetListData();
            }
            if (_pageNode.imageListOut != null)
            {
                _instImgOut = _pageNode.imageListOut.GetListData();
            }
        }

        // 페이지값 세팅

        if (iPage < 0)
        {
            // iPage itself is clamped the same way, so _page always ends within 0 to _pageCount
            // minus 1.
            iPage = 0;
        }

        if (iPage > _pageCount - 1)
        {
            iPage = _pageCount - 1;
        }

        // 해당 페이지에서 checkImage가 있는가 확인

        int cCount = _sceneNode.checkList.GetCount();
        int aCount = _layer.Count;
        
        // sCheck holds the image name to restore for each layer slot, and pCheck holds the page
        // whose in-list contains it. Slot 0 stands for the background.
        string[] sCheck = new string[aCount];
        int[] pCheck = new int[aCount];

        for (int i = 0; i < aCount; i++)
        {
            sCheck[i] = "";
            pCheck[i] = 0;
        }

        // Replays the scene's check list up to the target page. Entries for earlier pages set
        // (type 0) or clear (type 1) the background, or set (10) or clear (11) the named layer's
        // slot. Example: entries (0, bgA, page 2) and (10, x, page 4) with iPage 5 give slot 0 =
        // bgA from page 2 and x's slot = x from page 4.
        for (int i = 0; i < cCount; i++)
        {
            tse_DataMgr.LMImageCheck cNode = _sceneNode.checkList.GetList(i);

            // check in
            if (cNode.type == 0)
            {
                if (cNode.page < iPage)
                {
                    sCheck[0] = cNode.name;
                    pCheck[0] = cNode.page;
                }
            }
            // check out
            if (cNode.type == 1)
            {
                if (cNode.page < iPage)
                {
                    sCheck[0] = "";
                    pCheck[0] = 0;
                }
            }
            // check layer2 in
            if (cNode.type == 10)
            {
                // From here aCount is reused as the target slot index from getLayer2Index. The
                // arrays keep the size they were created with.
                aCount = getLayer2Index(cNode.name);
            }
            // check layer2 out
            if (cNode.type == 11)
            {
                aCount = getLayer2Index(cNode.name);
            }

            // check layer2 in
            if (cNode.type == 10)
            {
                if (cNode.page < iPage)
                {
                    sCheck[aCount] = cNode.name;
                    pCheck[aCount] = cNode.page;
                }
            }

            // check layer2 out
            if (cNode.type == 11)
            {
                if (cNode.page < iPage)
                {
                    sCheck[aCount] = "";
                    pCheck[aCount] = 0;
                }
            }

            // The loop stops at the first entry whose page equals iPage. That entry is read but
            // not applied, and entries after it are not read.
            if (cNode.page == iPage)
            {
                break;
            }
        }

        // Image 초기화

        _backf.setFadeOut(null, true);
        // Both backgrounds are cleared instantly first. Without a recorded background, the page
        // starts on an empty background.
        _backb.setFadeOut(null, true);

        // The recorded background is faded in instantly from the bgIn of the page that set it.
        if (sCheck.Length != 0 && sCheck[0] != "")
        {
            // 배경화면 출력

            _backf.setFadein(_sceneNode.pageList.GetListData()[pCheck[0]].bgIn,true);
            _backb.setFadeOut(null, true);
        }
      

        // Each layer slot from 1 up is restored instantly from the recorded page's image-in list
        // by matching name. A slot with no record is faded out.
        for (int i = 1; i < _layer.Count; i++)
        {
            if (sCheck[i] != "")
            {
                int j;
                ReadOnlyCollection<tse_DataMgr.ImageData> pageImgIn = _sceneNode.pageList.GetListData()[pCheck[i]].imageListIn.GetListData();
                for (j = 0; j < pageImgIn.Count; j++)
                {
                    if (pageImgIn[j].name == sCheck[i])
                    {
                        _imagePool[i].setFadein(pageImgIn[j], true, _language);
                        break;
                    }
                }
            }
            else
            {
                _imagePool[i].setFadeOut(null, true);
            }
        }

        // Pool slots beyond this scene's layer count are cleared, as are all buttons below.
        for (int i = _layer.Count; i < _imagePool.Count; i++)
        {
            _imagePool[i].setFadeOut(null, true);
        }

        for (int i = 0; i < _buttonPool.Count; i++)
        {
            _buttonPool[i].setFadeOut(null, true);
        }

        // Text, choice and input are reset. _inst is set to -1 so the next Update frame runs the
        // page start, including runComment and the autosave.
        _text.setInit(_language);
        _select.setEnd();
        _input.setEnd();

        _page = iPage;
        _inst = -1;
        _bClickStop = false;

        _main_btn.SetActive(true);
        _skip_btn.SetActive(true);

        // Any open game screen is closed when a story page is entered.
        _game.setGameTrigger("Close");
    }

    //LMProj
    public void setClearPage(string strScene)
    {
        // intro 에서 넘어갈 경우
        if(_sceneName == "intro" && strScene == "title")
        {
            // When the intro moves to the title and autosave slot 999 holds data, message 5 is
            // offered with data 999, and onMsgYes loads that slot if it is accepted. Both
            // _testmode branches do the same here.
            string sSave = _save.Getnode(999).data;
            // 데모 저장 확인
            if (_testmode == true)
            {
                if (sSave != null && sSave != "")
                {
                    _msg.setMsgText(5, 999);
                }
            }
            else
            {
                if (sSave != null && sSave != "")
                {
                    _msg.setMsgText(5, 999);
                }
            }
        }

        if (_sceneName != "intro" && strScene == "title")
        {
            // Returning to the title from any scene other than the intro deletes the autosave.
            _save.Deletenode(999);
        }

        if (strScene == "game" || strScene == "title" || strScene == "intro")
        {
            _main_btn.SetActive(false);
            _skip_btn.SetActive(false);
        }

        // Clearing to any screen ends replay mode and resets the scene, page and step state.
        _replay_mode = false;

        _scenePrev = _sceneName;
        _sceneName = strScene;
        _page = 0;
        _pageCount = 0;
        _inst = -1;
        _bDelay = false;
        _bClickStop = false;
        _instImgIn = _instImgOut = null;

        //LMProj 흐름 
        //마지막에서 타이틀로 돌아왔을 때

        _backf.setFadeOut(null, true);
        _backb.setFadeOut(null, true);

        // _layer is null until a story scene has been loaded, and then the pool and buttons are
        // left as they are.
        if (_layer != null)
        {
            // Slot 0 is skipped here as in setScenePage, where layer 0 stands for the background
            // handled by the background objects.
            for (int i = 1; i < _layer.Count; i++)
            {
                _imagePool[i].setFadeOut(null, true);
            }

            for (int i = _layer.Count; i < _imagePool.Count; i++)
            {
                _imagePool[i].setFadeOut(null, true);
            }

            for (int i = 0; i < _buttonPool.Count; i++)
            {
                _buttonPool[i].setFadeOut(null, true);
            }
        }

        _text.setInit(_language);
        _select.setEnd();
        _input.setEnd();

        // 타이틀 또는 게임

        if (strScene == "intro")
        {
            // The intro and title clear _scenePrev, so getScenePrev returns "" on those screens.
            _scenePrev = "";

            if (_intro.gameObject.activeSelf == false)
                _intro.gameObject.SetActive(true);
        }

        if (strScene == "title")
        {
            _scenePrev = "";

            // The title and game screens both start the same BGM track with a count of 10000.
            _sound.PlayBgm("track_sum_01", 10000);

            // 타이틀
            if (_title.gameObject.activeSelf == false)
                _title.gameObject.SetActive(true);

            _game.setGameTrigger("Close");

            OnGameAchieve(0);
        }

        // 게임 중일 때
        if (strScene == "game")
        {
            _sound.PlayBgm("track_sum_01", 10000);

            if (_game.gameObject.activeSelf == false)
                _game.gameObject.SetActive(true);

            _game.setGameTrigger("First");
        }
    }

    // VER_BC : runIf (if command)
    public void runIf(string strIf)
    {
        // Null and empty conditions do nothing. For a condition that passes, the method may set a
        // new target, then runs its function, then recurses into its nested condition and tag. In
        // a chain, the deepest passing condition with a scene therefore sets the final target.
        if (strIf == null)
            return;

        if (strIf == "")
            return;

        if (_db.CheckIf(strIf) == true)
        {
            tse_DataMgr.GlobalIf _if = _db.GetIf(strIf);
            if (_if._scene != null && _if._scene != "")
            {
                _sceneNext = _if._scene;
                _pageNext = _if._page - 1;
            }

            _db.RunFunc(_if._func);

            runIf(_if._if);
            runTag(_if._tag);
        }
    }

    // VER_BC : runTag (tag command)
    public void runTag(string strTag)
    {
    }

    // VER_BD : runComment (추가 역동 대기중)
    public void runComment(string strComment)
    {
        if (strComment == null)
            return;
        if (strComment == "")
            return;

        // Commands are separated by ';' and processed in order. Example: "@a =
        // 12;#ef=door;#movie=staff" plays voice "a_12", effect "door" and the staff movie.
        // Processing stops at the first empty entry, so "x;;y" never reaches y.
        string[] cmds = strComment.Split(';');

        string[] cmdsub= null;

        for (int i = 0; i < cmds.Length; i++)
        {
            if (cmds[i] == null)
                break;

            if (cmds[i] == "")
                break;

            if (cmds[i].Length > 1 && cmds[i].Substring(0, 1) == "@")
            {
                if(_skip == false)
                {
                    // All spaces are removed, the leading "@" is dropped, and the rest is split at
                    // '='. The voice name is the two parts joined by '_'. Voices and effects are
                    // skipped while skipping, but movies still play.
                    cmdsub = cmds[i].Replace(" ", "").Substring(1).Split('=');                    
                    _sound.PlayVoice(cmdsub[0] + "_" + cmdsub[1]);
                }
            }

            if (cmds[i].Length > 3 && cmds[i].Substring(0, 3) == "#ef")
            {
                if (_skip == false)
                {
                    cmdsub = cmds[i].Replace(" ", "").Split('=');
                    _sound.PlayFxObject(cmdsub[1]);
                }
            }

            if (cmds[i].Length > 6 && cmds[i].Substring(0, 6) == "#movie")
            {
                cmdsub = cmds[i].Replace(" ", "").Split('=');
                // Only the four staff clip names start a movie. It plays once, with its audio set
                // to the current BGM volume.
                if (cmdsub[1] == "staff" || cmdsub[1] == "staff_dlc1" || cmdsub[1] == "staff_dlc2" || cmdsub[1] == "staff_dlc3")
                {
                    _movie.gameObject.SetActive(true);
                    _movie.clip = getMoiveINResource("movie", cmdsub[1],-1);
                    _movie.isLooping = false;
                    _movie.Play();
                    _movie.SetDirectAudioVolume(0, _sound.GetBgmVolume());                    
                    _movie_ani.SetTrigger("fadein");
                }
            }

        }
        
    }

    // VER_C6 : setMsg
    public void setMsg(int iID)
    {
        // 스킵 불가 상황
        if(iID == 8)
        {
            // The skip prompt (message 8) is not shown on the first page before step 4, nor when
            // getSkipPage would return the current page.
            if (_page == 0 && _inst < 4)
                return;
            if (_page == getSkipPage())
                return;
        }

        _msg.setMsgText(iID);
    }

    // VER_B6 : 메시지 YES
    public void onMsgYes()
    {
        // The id and data were given to the message box when it opened. Each branch below tests a
        // different id, so exactly one acts per call.
        int iID = _msg.getID();
        int iData = _msg.getData();

        _sound.PlayUI("click");

        // 게임 종료 Yes
        if (iID == 1)
        {
            _black.gameObject.SetActive(true);
            Application.Quit();
        }

        if (iID == 2)
        {
            _ui.setTrigger("Close");
            _msg.gameObject.SetActive(false);
            // Page 1 is passed, but "title" goes through setClearPage, which resets the page to 0.
            setScenePage("title", 1);
        }

        if (iID == 3)
        {
            _msg.gameObject.SetActive(false);
            // Saving runs as a coroutine so the screenshot can be taken at the end of a frame.
            saveData(iData);
        }

        if (iID == 4)
        {
            _replay_mode = false;
            _msg.gameObject.SetActive(false);
            _sound.StopVoice();
            _game.Init();
            // Messages 4 and 5 both load the slot in data after resetting game state. Message 4
            // also returns the phone to its main view.
            loadData(iData);

            if (_title.gameObject.activeSelf == true)
            {
                _title.gameObject.SetActive(false);
            }

            if (_ui.gameObject.activeSelf == true)
            {
                _ui.setTrigger("Close");
            }

            _game.setPhoneTrigger("Phone_Main");
        }

        if (iID == 5)
        {
            _replay_mode = false;
            _msg.gameObject.SetActive(false);
            _sound.StopVoice();
            _game.Init();
            loadData(iData);

            if (_title.gameObject.activeSelf == true)
            {
                _title.gameObject.SetActive(false);
            }

            if (_ui.gameObject.activeSelf == true)
            {
                _ui.setTrigger("Close");
            }
        }

        // replay
        if (iID == 6)
        {
            _replay_mode = true;
            _msg.gameObject.SetActive(false);
            _sound.StopVoice();
            _game.Init();

            LMSave.LMItem sNode;
            // The data value encodes both the list and the item. Values below 1000 index "ep", and
            // each further thousand selects the dlc1, dlc2 or dlc3 list after subtracting the
            // offset. Example: 2015 reads item 15 of "ep_dlc2".
            if (iData < 1000)
            {
                sNode = _save.GetItem("ep", iData);
            }
            else if (iData < 2000)
            {
                sNode = _save.GetItem("ep_dlc1", iData - 1000);
            }
            else if (iData < 3000)
            {
                sNode = _save.GetItem("ep_dlc2", iData - 2000);
            }
            else
            {
                sNode = _save.GetItem("ep_dlc3", iData - 3000);
            }

            _game.OnSetGame("Main");
            // Replay starts at the episode's stored one-based page minus one. Because _replay_mode
            // is already true, the end marker will lead back to the title.
            setScenePage(sNode._scene, sNode._page - 1);

            if (_title.gameObject.activeSelf == true)
            {
                _title.gameObject.SetActive(false);
            }

            if (_ui.gameObject.activeSelf == true)
            {
                _ui.setTrigger("Close");
            }

            _game.setPhoneTrigger("Phone_Main");
        }

        // 스킵 물어보기
        if (iID == 8)
        {
            OnGameAchieve(4);

            _sound.StopVoice();
            _msg.gameObject.SetActive(false);
            // Skipping jumps to the first page ahead that has a choice or goto, as found by
            // getSkipPage.
            setScenePage(_sceneName, getSkipPage());
        }

        if (iID == 10)
        {
            OnGameAchieve(5);

            _msg.gameObject.SetActive(false);
            _game.setGameTrigger("Open");
        }

        // 폰 확인
        if (iID == 11)
        {
            OnGameAchieve(8);

            _msg.gameObject.SetActive(false);
            // After confirming the phone entry, achievements 21 to 23 are granted either by the
            // confirmed data (29, 57, 76) or by the matching episode having a clear count above
            // zero.
            _game.OnConfirmPhone(iData);

            // 업적
            if(iData == 29)
            {
                OnGameAchieve(21);
            }

            if (iData == 57)
            {
                OnGameAchieve(22);
            }

            if (iData == 76)
            {
                OnGameAchieve(23);
            }

            if (_save.GetItemClear("ep", 28) > 0)
            {
                OnGameAchieve(21);
            }

            if (_save.GetItemClear("ep", 54) > 0)
            {
                OnGameAchieve(22);
            }

            if (_save.GetItemClear("ep", 73) > 0)
            {
                OnGameAchieve(23);
            }
        }

        // LMPhone - 업적 및 할인 확인
        if (iID == 14)
        {
            _msg.gameObject.SetActive(false);
            _game.OnConfirmShop(iData);
        }

        // LMShop - 할인 쿠폰 확인
        if (iID == 15)
        {
            _msg.gameObject.SetActive(false);
            _game.OnConfirmShop(iData);
        }

        // 상품권 쓰기 버튼
        if (iID == 17)
        {
            OnGameAchieve(14);

            _msg.gameObject.SetActive(false);
            _game.OnConfirmPhone(iData);

            // The follow-up achievement is granted when GetGMPresentClearCount(0) returns true
            // after the present is used.
            if (_db.GetGMPresentClearCount(0))
            {
                OnGameAchieve(17);
            }
        }

        // 의뢰 수락
        if (iID == 18)
        {
            OnGameAchieve(11);

            _msg.gameObject.SetActive(false);
            // Accepting a quest passes its id in data to the game component.
            _game.AcceptQuest(iData);
        }

        // 의뢰 완료
        if (iID == 20)
        {
            OnGameAchieve(12);

            _msg.gameObject.SetActive(false);
            _game.OnConfirmPhone(iData);

            // The follow-up achievement is granted when GetGMQuestClearCount(0) returns true after
            // the quest completes.
            if (_db.GetGMQuestClearCount(0))
            {
                OnGameAchieve(13);
            }
        }

        // 배지 만들기 버튼
        if (iID == 30)
        {
            _msg.gameObject.SetActive(false);
            _game.OnConfirmPhone(iData);
        }

        // 폰 배지 확인
        if (iID == 35)
        {
             _msg.gameObject.SetActive(false);
            // This message always confirms shop entry 999 instead of its data value.
            _game.OnConfirmShop(999);
        }

        // 뉴비 컴포라인 아이템 판매
        if (iID == 38)
        {
            _msg.gameObject.SetActive(false);
            _game.OnConfirmPhone(iData);
        }

        if (iID == 39)
        {
            _msg.gameObject.SetActive(false);
            // This message confirms through the game component's point handler and does not read
            // data.
            _game.OnConfirmPoint();
        }

        // 파워포인트 확인
        if (iID == 44)
        {
            _msg.gameObject.SetActive(false);
            _game.OnConfirmPhone(iData);
        }
    }

    /// << <%---------------------------------%> >>   
    // * Active Scene에 존재하는 Input 스킵
    //
    // \ - Scene에 Input가 존재하지 않을 경우 => 현재 Page를 대상으로 삼음
    // / - Scene에 Input가 존재할 경우 => 현재 Page를 포함
    //

    public int getSkipPage()
    {
        // An input that is mid-fade or holding its ex-stop keeps the current page. Otherwise the
        // method scans from the current page for the first page with a choice or goto. Example: on
        // page 3 of 10, a choice on page 6 gives 6, and no such page gives 9.
        int iPage;
        if (_input.getFadeActive() == true && _input.getFadeMulti() == false)
            return _page;

        if (_input.getExStop() == true)
            return _page;
        for (iPage = _page; iPage < _pageCount; iPage++)
        {

            if (_sceneNode.pageList.GetListData()[iPage].lmSwitch != null || _sceneNode.pageList.GetListData()[iPage].lmGotoData != null)
                break;
        }
        if (iPage == _pageCount)
            return (_pageCount - 1);
        return iPage;
    }

    //Msg End

    /// << <%---------------------------------%> >>
    // * On msg No
    public void onMsgNo()
    {        
        // Messages 28, 29 and 33 quit the game even on No. Any other message just closes with a
        // click sound.
        int iID = _msg.getID();
        if (iID == 28 || iID == 29 || iID == 33)
        {
            _black.gameObject.SetActive(true);
            Application.Quit();
        }

        _msg.gameObject.SetActive(false);
        _sound.PlayUI("click");
    }

    /// << <%---------------------------------%> >>
    /// << <%---------------------------------%> >>
    //
    // * SaveData 3개
    // 1. 기초 데이터
    // 2. 전역 변수
    // 3. 최신 넘버

    // VER_UI : 저장 예약
    public string makeSavedata()
    {
        // Sections are separated by "@@@@" and fields by "////", each section starting with its
        // name. Example: "tse_save_v_12@@@@base////s1////3@@@@var////k////v" stores scene s1 at
        // zero-based page 3 plus one variable. loadData reads store and promo in fours, present in
        // threes, msg in fours and quest in threes.
        string s_save = "tse_save_v_12";

        s_save += "@@@@";
        s_save += "base";
        s_save += "////";
        s_save += _sceneName;
        s_save += "////";
        s_save += _page.ToString();

        List<string> s_set = _db.GetVarKeys();
        s_save += "@@@@";
        s_save += "var";
        if (s_set != null && s_set.Count > 0)
        {
            for (int i = 0; i < s_set.Count; i++)
            {
                s_save += "////" + s_set[i];
                s_save += "////" + _db.GetVar(s_set[i], 1);                
            }
        }

        tse_DataMgr.GMEvent v_event;
        s_save += "@@@@";
        s_save += "event";
        for (int i = 0; i < _db.GetGMEventCount(); i++)
        {
            v_event = _db.GetGMEvent(i);
            if (v_event != null)
            {
                s_save += "////" + v_event.id.ToString();
                s_save += "////" + v_event.clear.ToString();
            }
        }

        tse_DataMgr.GMStore v_store;
        s_save += "@@@@";
        s_save += "store";
        for (int i = 0; i < _db.GetGMStoreCount(); i++)
        {
            v_store = _db.GetGMStore(i);
            if (v_store != null)
            {
                s_save += "////" + v_store.id.ToString();
                s_save += "////" + v_store.use.ToString();
                s_save += "////" + v_store.use_count.ToString();
                s_save += "////" + v_store.view.ToString();
            }
        }

        tse_DataMgr.GMPromotion v_promotion;
        s_save += "@@@@";
        s_save += "promo";
        for (int i = 0; i < _db.GetGMPromotionCount(); i++)
        {
            v_promotion = _db.GetGMPromotion(i);
            if (v_promotion != null)
            {
                s_save += "////" + v_promotion.id.ToString();
                s_save += "////" + v_promotion.use.ToString();
                s_save += "////" + v_promotion.use_count.ToString();
                s_save += "////" + v_promotion.view.ToString();
            }
        }

        tse_DataMgr.GMPresent v_present;
        s_save += "@@@@";
        s_save += "present";
        for (int i = 0; i < _db.GetGMPresentCount(); i++)
        {
            v_present = _db.GetGMPresent(i);
            if (v_present != null)
            {
                s_save += "////" + v_present.id.ToString();
                s_save += "////" + v_present.use.ToString();
                s_save += "////" + v_present.use_count.ToString();
            }
        }

        tse_DataMgr.GMMsg v_msg;
        s_save += "@@@@";
        s_save += "msg";
        for (int i = 0; i < _db.GetGMMsgCount(); i++)
        {
            v_msg = _db.GetGMMsg(i);
            if (v_msg != null)
            {
                s_save += "////" + v_msg.id.ToString();
                s_save += "////" + v_msg.clear.ToString();
                s_save += "////" + v_msg.line.ToString();
                s_save += "////" + v_msg.select.ToString();
            }
        }

        tse_DataMgr.GMQuest v_quest;
        s_save += "@@@@";
        s_save += "quest";
        for (int i = 0; i < _db.GetGMQuestCount(); i++)
        {
            v_quest = _db.GetGMQuest(i);
            if (v_quest != null)
            {
                s_save += "////" + v_quest.id.ToString();
                s_save += "////" + v_quest.accept.ToString();
                s_save += "////" + v_quest.clear.ToString();                
            }
        }

        return s_save;
    }

    // VER_AD : 저장 후 => 저장 용량 확인

    public void CaptureScreen()
    {        
        // An id of -1 writes only the shared capture image and no save node.
        StartCoroutine(CaptureScreenCo(-1));
    }

    public void saveData(int iID)
    {
        // Negative slot ids are rejected here, so only CaptureScreen reaches the capture-only
        // path.
        if (iID < 0)
        {
            return;
        }
        
        StartCoroutine(CaptureScreenCo(iID));
    }

    /// <summary>
    /// Screenshot coroutine for both plain capture and slot saves. The texture returned by
    /// CaptureScreenshotAsTexture is destroyed on both paths after encoding, and the resized
    /// texture right after it is encoded.
    /// </summary>
    private IEnumerator CaptureScreenCo(int iID)
    {
        // The first yield lets the UI hide before rendering. WaitForEndOfFrame is needed because
        // CaptureScreenshotAsTexture must run after the frame has been drawn.
        yield return null;
        _ui.gameObject.SetActive(false);

        yield return new WaitForEndOfFrame();
        Texture2D tex = ScreenCapture.CaptureScreenshotAsTexture();

        // The thumbnail is 388 by 220 and cropped to 16:9 by ResizeTexture. Only its PNG bytes are
        // kept.
        Texture2D thumb = ResizeTexture(tex, 388, 220);
        byte[] bytes = thumb.EncodeToPNG();
        Destroy(thumb);

        // A negative id writes a single shared capture.png and does not touch any save node. A
        // non-negative id writes "<id>.png", stores the save node, and brings the UI back on the
        // fast save view.
        if (iID < 0)
        {
            _save.Savefile("capture.png", bytes);
            _ui.gameObject.SetActive(true);
            Destroy(tex);
        }
        else
        {
            _save.Savefile(iID.ToString() + ".png", bytes);
            // The slot's record from makeSavedata is written through Savenode after its image
            // file. The UI then returns on the fast save view.
            _save.Savenode(iID, _language);
            _ui.gameObject.SetActive(true);
            _ui.setTrigger("Save_Fast");
            Destroy(tex);
        }
    }

    // VER_AD : 이미지 리사이징

    private Texture2D ResizeTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Samples the centred 16:9 part of the source into a new texture with bilinear filtering.
        // Because result has mipmaps, GetPixels(0) returns only the top level, 388 times 220 =
        // 85360 pixels.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);

        Color[] rpixels = result.GetPixels(0);

        float incX = (1.0f / targetWidth);
        float incY = (1.0f / targetHeight);

        float yoff = 0.0f;
        float xoff = 0.0f;

        float xf = 1.0f;
        float yf = 1.0f;

        // A taller source is cropped top and bottom. Example: 1920 by 1200 keeps 1080 rows, so
        // yoff is 60/1200 = 0.05 and yf is 0.9. A wider source such as 2560 by 1080 keeps 1920
        // columns, giving xoff 0.125 and xf 0.75.
        if (source.width * 9 < source.height * 16)
        {
            yoff = ((float)source.height - source.width * 9 / 16) / 2.0f / source.height;
            yf = 1.0f - yoff * 2;
        }

        if (source.width * 9 > source.height * 16)
        {
            xoff = ((float)source.width - source.height * 16 / 9) / 2.0f / source.width;            
            xf = 1.0f - xoff * 2;
        }


        // px modulo the width gives the column, and the integer division gives the row. Both are
        // scaled into the cropped window in UV space before sampling.
        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth) * xf + xoff,
                            incY * Mathf.Floor(px / targetWidth) * yf + yoff);
        }

        result.SetPixels(rpixels, 0);
        result.Apply();

        return result;
    }

    public void loadData(int iID)
    {
        int iPage = 0;

        // An empty slot returns at once. Otherwise the record is split into sections, and each
        // section is read by its first field with the step size set by the leading tag.
        string s_save = _save.Getnode(iID).data;
        string s_Scene = "";

        if (s_save == null || s_save == "")
            return;

        string[] sv = s_save.Split(new string[] { "@@@@" }, System.StringSplitOptions.None);

        // Under the "tse_save_v_10" tag, store and promo are read in threes and present in pairs.
        // Under "tse_save_v_11", present is read in threes. Under "tse_save_v_12", store and promo
        // take four fields.
        if (sv[0] == "tse_save_v_10")
        {
            // 과거
            for (int i = 1; i < sv.Length; i++)
            {
                string[] _svn = sv[i].Split(new string[] { "////" }, System.StringSplitOptions.None);

                if (_svn[0] == "base")
                {
                    s_Scene = _svn[1];
                    int.TryParse(_svn[2], out iPage);
                }


                if (_svn[0] == "var")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetVar(_svn[j], _svn[j + 1]);
                    }
                }

                if (_svn[0] == "event")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetGMEventClear(int.Parse(_svn[j]), int.Parse(_svn[j + 1]));
                    }
                }

                if (_svn[0] == "store")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMStoreUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "promo")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMPromotionUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "present")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetGMPresentUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]));
                    }
                }

                if (_svn[0] == "msg")
                {
                    for (int j = 1; j < _svn.Length; j = j + 4)
                    {
                        _db.SetGMMsgView(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]), int.Parse(_svn[j + 3]));
                    }
                }

                if (_svn[0] == "quest")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMQuest(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }
            }
        }


        if (sv[0] == "tse_save_v_11")
        {
            // 과거
            for (int i = 1; i < sv.Length; i++)
            {
                string[] _svn = sv[i].Split(new string[] { "////" }, System.StringSplitOptions.None);

                if (_svn[0] == "base")
                {
                    s_Scene = _svn[1];
                    int.TryParse(_svn[2], out iPage);
                }


                if (_svn[0] == "var")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetVar(_svn[j], _svn[j + 1]);
                    }
                }

                if (_svn[0] == "event")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetGMEventClear(int.Parse(_svn[j]), int.Parse(_svn[j + 1]));
                    }
                }

                if (_svn[0] == "store")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMStoreUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "promo")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMPromotionUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "present")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMPresentUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "msg")
                {
                    for (int j = 1; j < _svn.Length; j = j + 4)
                    {
                        _db.SetGMMsgView(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]), int.Parse(_svn[j + 3]));
                    }
                }

                if (_svn[0] == "quest")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMQuest(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }
            }
        }

        if (sv[0] == "tse_save_v_12")
        {
            // 최신
            for (int i = 1; i < sv.Length; i++)
            {
                string[] _svn = sv[i].Split(new string[] { "////" }, System.StringSplitOptions.None);

                if (_svn[0] == "base")
                {
                    s_Scene = _svn[1];
                    int.TryParse(_svn[2], out iPage);
                }


                if (_svn[0] == "var")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetVar(_svn[j], _svn[j + 1]);
                    }
                }

                if (_svn[0] == "event")
                {
                    for (int j = 1; j < _svn.Length; j = j + 2)
                    {
                        _db.SetGMEventClear(int.Parse(_svn[j]), int.Parse(_svn[j + 1]));
                    }
                }

                if (_svn[0] == "store")
                {
                    for (int j = 1; j < _svn.Length; j = j + 4)
                    {
                        _db.SetGMStoreUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]), int.Parse(_svn[j + 3]));
                    }
                }

                if (_svn[0] == "promo")
                {
                    for (int j = 1; j < _svn.Length; j = j + 4)
                    {
                        _db.SetGMPromotionUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]), int.Parse(_svn[j + 3]));
                    }
                }

                if (_svn[0] == "present")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMPresentUse(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }

                if (_svn[0] == "msg")
                {
                    for (int j = 1; j < _svn.Length; j = j + 4)
                    {
                        _db.SetGMMsgView(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]), int.Parse(_svn[j + 3]));
                    }
                }

                if (_svn[0] == "quest")
                {
                    for (int j = 1; j < _svn.Length; j = j + 3)
                    {
                        _db.SetGMQuest(int.Parse(_svn[j]), int.Parse(_svn[j + 1]), int.Parse(_svn[j + 2]));
                    }
                }
            }
        }

        // After the data is restored, the page stored in the record is used as a zero-based page.
        // An unrecognised tag leaves s_Scene empty, so setScenePage clears to the empty state.
        _scenePrev = "";
        _game.setDLC();
        _game.OnSetGame("Main");
        setScenePage(s_Scene, iPage);
    }
}
