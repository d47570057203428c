/*
 * Runs a title screen. Start hides every button, then shows each DLC button whose content the
 * scene manager reports as downloaded. A chosen mode is stored through setBtn. Once the animator
 * reaches the "Title Off" state, Update hides the object and, if the scene is still "title",
 * resets data, reinitialises the game and opens that mode's first page. onBtn with 0 instead opens
 * an "art" folder beside the data folder.
 */
using UnityEngine;
using System.Diagnostics;

public class LMTitle : MonoBehaviour {

    private tse_SceneMgr _scene;
    private  Animator _animator;

    public GameObject _btn_Art;
    public GameObject _btn_Dlc1;
    public GameObject _btn_Dlc2;
    public GameObject _btn_Dlc3;

    /// <summary>
    /// Mode picked on the title: 0 is the main story and 1 to 3 are DLCs. It is read only after the
    /// exit animation ends.
    /// </summary>
    private int _btn;

    private bool _testmode;

    // Use this for initialization
    void Start () {
        _testmode = false;

        _scene = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetSceneMgr();

        _btn = 0;
        _animator = GetComponent<Animator>();

        _btn_Art.SetActive(false);
        _btn_Dlc1.SetActive(false);
        _btn_Dlc2.SetActive(false);
        _btn_Dlc3.SetActive(false);

        // A DLC that is not downloaded keeps its button hidden.
        if(_scene.isDLCDownload(1)){
            _btn_Dlc1.SetActive(true);
        }

        if (_scene.isDLCDownload(2)) {
            _btn_Dlc2.SetActive(true);
        }

        if (_scene.isDLCDownload(3)) {
            _btn_Dlc3.SetActive(true);
        }

    }

    public void setTrigger(string _str) {
        _animator.SetTrigger(_str); 
    }

    // Update is called once per frame
    void Update () {
        // Deactivating the object stops further Update calls, so the start branch below runs once.
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Title Off")) {
            gameObject.SetActive(false);

            if (_scene.getScene() == "title" && _btn == 0) {
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().ResetVar(_scene, 0);
                _scene._game.Init();
                _scene._game.setDLC();
                _scene.setScenePage("1-01", 0);
            }

            if (_scene.getScene() == "title" && _btn == 1) {
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().ResetVar(_scene, 1);
                _scene._game.Init();
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().SetVar("$dlc", 1);
                _scene._game.setDLC();
                _scene.setScenePage("01", 0);
            }

            if (_scene.getScene() == "title" && _btn == 2) {
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().ResetVar(_scene, 2);
                _scene._game.Init();
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().SetVar("$dlc", 2);
                _scene._game.setDLC();
                _scene.setScenePage("dlc2_01", 0);
            }

            if (_scene.getScene() == "title" && _btn == 3) {
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().ResetVar(_scene, 3);
                _scene._game.Init();
                DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr().SetVar("$dlc", 3);
                _scene._game.setDLC();
                _scene.setScenePage("dlc3_01", 0);
            }
        }
    }

    private string getFilepath(string folder, string filename) {
        string path;
        path = Application.dataPath;
        // Drops the last path segment, so "C:/Game/Game_Data" becomes "C:/Game". With folder "art"
        // and an empty filename, the result is "C:/Game/art/".
        path = path.Substring(0, path.LastIndexOf('/'));
        path += "/" + folder + "/" + filename;
        return path;
    }

    /// <summary>
    /// Only records the choice. Nothing starts until Update sees the Title Off state.
    /// </summary>
    public void setBtn(int iID) {
        _btn = iID;
    }

    public void onBtn(int iID) {
        if (iID == 0) {
            // Trims the trailing separator left by the empty filename, giving "C:/Game/art".
            string fname = getFilepath("art", "").TrimEnd('\\', '/');
            print(fname);
            // UseShellExecute has the operating system open the folder with its default handler.
            Process.Start(new ProcessStartInfo(fname) { UseShellExecute = true });
        }
    }
}
