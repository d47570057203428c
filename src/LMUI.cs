/*
 * Runs a tabbed in-game menu for a Unity game: save and load slot pages, settings toggles and
 * sliders, a scrollable dialogue log, and an extras gallery of unlocked scenes, CG images and
 * voices, split into a base set and three add-on sets. setInit has to run first with the scene and
 * data managers, because almost every handler reads _scene._save, _scene._sound, _scene._msg or
 * _db. setTrigger changes tabs by calling OnSetUI, which records the tab name in _main and draws
 * its first view, and then fires the animator trigger of the same name. The button handlers branch
 * on _main, on which extras view object is active, and on the shared page index _main_page, and
 * they pass confirmations to _scene._msg as numbered messages. AddLog appends each displayed line
 * to _log_data, and the log tab pages through that list five rows at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static LMSave;
using Util;

/// <summary>
/// A MonoBehaviour on a GameObject that also carries the Animator fetched in Start. The Inspector
/// fills the public lists, and the handlers index each list by slot or toggle position, so the list
/// lengths and order must match the counts used below.
/// </summary>
public class LMUI : MonoBehaviour
{
    /// <summary>
    /// Scene manager handed in by setInit. Its _save, _sound, _msg and _text members back nearly
    /// every handler, so no handler that reads it may run before setInit.
    /// </summary>
    tse_SceneMgr _scene;
    /// <summary>
    /// Data manager from setInit, used here for localized system strings (GetSytemStr) and event
    /// names (GetGMEvent).
    /// </summary>
    tse_DataMgr _db;
    Animator _animator;
    /// <summary>
    /// Name of the open tab, which is also the animator trigger name. Start sets it to "Close",
    /// OnSetUI replaces it, and OnMenuBtn branches on it.
    /// </summary>
    string _main;
    /// <summary>
    /// Current page, shared by the save, load and extras views. Each view multiplies it by its own
    /// page size (6, 9 or 10) to find the first item it shows.
    /// </summary>
    int _main_page;
    /// <summary>
    /// Item index of the CG currently open full screen, kept between taps so OnExtraBtn can step
    /// through that CG's images.
    /// </summary>
    int _sub_select;
    /// <summary>
    /// Position of the next image in the '#'-separated source list of _sub_select. It is set to 1
    /// after the first image (position 0) opens.
    /// </summary>
    int _sub_page;

    // Main
    public Text _title;
    /// <summary>
    /// Header texts and shared paging controls reused by every tab. Each tab's block in OnSetUI
    /// sets them or hides them.
    /// </summary>
    public Text _desc;
    public Button _prev;
    public Button _next;
    public Text _page;
    public Button _back;
    // Save
    public List<GameObject> _save_default;
    /// <summary>
    /// Save tab slots 0 to 5 on screen. The placeholder shown for an empty slot, the thumbnail, the
    /// title, the date and the button all share one index.
    /// </summary>
    public List<Image> _save_img;
    public List<Text> _save_title;
    public List<Text> _save_date;
    public List<Button> _save_btn;
    // Load
    public List<GameObject> _load_default;
    /// <summary>
    /// Load tab slots 0 to 5, with the same layout as the save lists. OnLoadBtn treats a hidden
    /// image here as an empty slot.
    /// </summary>
    public List<Image> _load_img;
    public List<Text> _load_title;
    public List<Text> _load_date;
    public List<Button> _load_btn;
    // Setting
    public List<GameObject> _setting;
    /// <summary>
    /// _setting holds toggle objects in pairs: 0 to 3 for the text event option, 4 to 7 for full
    /// screen and 8 to 15 for language. Sliders 0 to 6 follow the key order textspeed, fxvolume,
    /// bgmvolume, pshvolume, adrvolume, bynvolume and cyjvolume, used by setInit and
    /// OnSettingSlider.
    /// </summary>
    public List<Slider> _setting_slider;
    // Log
    public Scrollbar _log_scroll;
    /// <summary>
    /// Five visible log rows. Row 4 is the bottom one, and OnSetUI places the newest entry there.
    /// </summary>
    public List<Text> _log_name;
    public List<Text> _log_text;
    public List<Button> _log_btn;
    /// <summary>
    /// Log entries stored as "voice////head////text" strings, oldest first. AddLog caps the list,
    /// and the log views split each entry back into three parts.
    /// </summary>
    List<string> _log_data;
    // Extra
    public List<Button> _extra_btn;
    /// <summary>
    /// Extras views, with one active at a time: 0 is the hub, 1 to 3 are base scenes, CG and
    /// voices, then scenes and CG for add-on 1 (4, 5), add-on 2 (6, 7) and add-on 3 (8, 9). Hub
    /// buttons 3 and 4, 5 and 6, and 7 and 8 belong to add-ons 1, 2 and 3.
    /// </summary>
    public List<GameObject> _extra_object;
    /// <summary>
    /// Nine slots per scene page; the add-on scene lists below use the same layout.
    /// </summary>
    public List<LMExtraScene> _extra_scene;
    /// <summary>
    /// Six slots per CG page, as in the add-on CG lists.
    /// </summary>
    public List<LMExtraCG> _extra_cg;
    public List<LMExtraScene> _extra_scene_dlc1;
    public List<LMExtraCG> _extra_cg_dlc1;
    public List<LMExtraScene> _extra_scene_dlc2;
    public List<LMExtraCG> _extra_cg_dlc2;
    public List<LMExtraScene> _extra_scene_dlc3;
    public List<LMExtraCG> _extra_cg_dlc3;
    /// <summary>
    /// Full-screen image for base CG. Each further tap shows the CG's next image, and the image
    /// hides after the last one; the add-on buttons below work the same way for their sets.
    /// </summary>
    public Button _extra_cg_full;
    public Button _extra_cg_full_dlc1;
    public Button _extra_cg_full_dlc2;
    public Button _extra_cg_full_dlc3;
    /// <summary>
    /// Ten slots per voice page.
    /// </summary>
    public List<LMExtraVoice> _extra_voice;

    void Start()
    {
        // The menu starts closed, and the log list is created here. Both getState and AddLog rely
        // on these values being set.
        _main = "Close";
        _animator = this.GetComponent<Animator>();
        _log_data = new List<string>();
    }

    /// <summary>
    /// Stores the managers and brings every settings control into line with the stored init values.
    /// Other handlers read _scene and _db, so this must be called before any of them.
    /// </summary>
    public void setInit(tse_SceneMgr scene, tse_DataMgr db)
    {
        _scene = scene;
        _db = db;

        // Init Setting
        float val;

        // Text event "0" shows objects 0 and 3. Any other value, including a missing one, shows 1
        // and 2.
        string init_textspeed = _scene._save.GetInit("textevent");
        if (init_textspeed == "0")
        {
            _setting[0].SetActive(true);
            _setting[1].SetActive(false);
            _setting[2].SetActive(false);
            _setting[3].SetActive(true);
        }
        else
        {
            _setting[0].SetActive(false);
            _setting[1].SetActive(true);
            _setting[2].SetActive(true);
            _setting[3].SetActive(false);
        }

        string init_fullscreen = _scene._save.GetInit("fullscreen");
        if (Screen.fullScreen) init_fullscreen = "0";
        else init_fullscreen = "1";

        // The value compared here is taken from Screen.fullScreen on the line above: "0" means the
        // window is full screen, which shows objects 4 and 7.
        if (init_fullscreen == "0")
        {
            _setting[4].SetActive(true);
            _setting[5].SetActive(false);
            _setting[6].SetActive(false);
            _setting[7].SetActive(true);
        }
        else
        {
            _setting[4].SetActive(false);
            _setting[5].SetActive(true);
            _setting[6].SetActive(true);
            _setting[7].SetActive(false);
        }

        // float.TryParse sets val to 0 when the stored string is missing or not a number, so an
        // unset slider starts at 0. Each call overwrites val, so no value carries over to the next
        // slider.
        float.TryParse(_scene._save.GetInit("textspeed"), out val);
        _setting_slider[0].value = val;

        float.TryParse(_scene._save.GetInit("fxvolume"), out val);
        _setting_slider[1].value = val;

        float.TryParse(_scene._save.GetInit("bgmvolume"), out val);
        _setting_slider[2].value = val;

        float.TryParse(_scene._save.GetInit("pshvolume"), out val);
        _setting_slider[3].value = val;

        float.TryParse(_scene._save.GetInit("adrvolume"), out val);
        _setting_slider[4].value = val;

        float.TryParse(_scene._save.GetInit("bynvolume"), out val);
        _setting_slider[5].value = val;

        float.TryParse(_scene._save.GetInit("cyjvolume"), out val);
        _setting_slider[6].value = val;

        // Only "1" to "4" are accepted. Any other value is replaced by a guess from the system
        // language and saved at once, so the guess happens only when no valid language is stored.
        string lang = _scene._save.GetInit("language");
        if (lang != "1" && lang != "2" && lang != "3" && lang != "4")
        {
            // Korean maps to "1", Chinese and Traditional Chinese to "3", Simplified Chinese to
            // "4", and every other language to "3". This branch never picks "2".
            if (Application.systemLanguage == SystemLanguage.Korean) lang = "1";
            else if (Application.systemLanguage == SystemLanguage.Chinese) lang = "3";
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional) lang = "3";
            else if (Application.systemLanguage == SystemLanguage.ChineseSimplified) lang = "4";
            else lang = "3";
            // Saving right away means later runs find a valid value and skip the guess.
            _scene._save.SetInit("language", lang);
            _scene._save.SaveInit();
        }
        // The language objects form pairs (8, 9), (10, 11), (12, 13) and (14, 15). Language k
        // activates the first object of pair k and the second object of every other pair. For "3"
        // that gives 9, 11, 12 and 15.
        if (lang == "1")
        {
            _setting[8].SetActive(true);
            _setting[9].SetActive(false);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (lang == "2")
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(true);
            _setting[11].SetActive(false);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (lang == "3")
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(true);
            _setting[13].SetActive(false);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (lang == "4")
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(true);
            _setting[15].SetActive(false);
        }
    }

    // Trigger
    public void setTrigger(string _str)
    {
        // OnSetUI runs before the trigger so the tab's texts and slots are already drawn when the
        // animation starts. The trigger still fires when OnSetUI returns early for a repeated or
        // empty name.
        OnSetUI(_str);
        _animator.SetTrigger(_str);
    }

    /// <summary>
    /// Returns the open tab name, which is "Close" when no tab has been opened since Start.
    /// </summary>
    public string getState()
    {
        return _main;
    }

    // Menu
    public void OnMenuBtn(int iID)
    {
        // Handles the shared prev and next buttons (iID 0 and 1) and, on the extras tab, the hub
        // and section buttons (2 to 11). Every call plays the click sound first, then updates
        // _main_page and redraws whatever view is visible.
        _scene._sound.PlayUI("click");

        // save_tab save_fast
        // 6 * 9
        if (_main == "Save_Tab" || _main == "Save_Fast")
        {
            // Save pages run from 0 to 8 with six slots each, 54 slots in all. The clamps keep
            // repeated taps at either end on the first or last page.
            if (iID == 0) _main_page--;
            if (iID == 1) _main_page++;
            if (_main_page < 0) _main_page = 0;
            if (_main_page > 8) _main_page = 8;
            // The page text is 1-based, so _main_page 0 shows "1 Page".
            _page.text = (_main_page + 1).ToString() + " " + "Page";
            // Prev hides on page 0 and Next hides on page 8, which keeps the buttons in step with
            // the clamps above.
            if (_main_page == 0) _prev.gameObject.SetActive(false);
            if (_main_page > 0) _prev.gameObject.SetActive(true);
            if (_main_page == 8) _next.gameObject.SetActive(false);
            if (_main_page < 8) _next.gameObject.SetActive(true);

            int i;
            LMSavedata data;
            for (i = 0; i < 6; i++)
            {
                // The slot index is page times six plus position; for example, page 2, position 3
                // reads slot 15.
                data = _scene._save.Getnode(_main_page * 6 + i);
                // A slot counts as empty when it has no data or no thumbnail. In that case its
                // placeholder shows and both texts are cleared, so stale text from another page is
                // not left behind.
                if (data == null || data.thumb == null)
                {
                    _save_default[i].SetActive(true);
                    _save_img[i].gameObject.SetActive(false);
                    _save_title[i].text = "";
                    _save_date[i].text = "";
                }
                else
                {
                    _save_default[i].SetActive(false);
                    _save_img[i].gameObject.SetActive(true);
                    _save_img[i].overrideSprite = data.thumb;
                    _save_title[i].text = data.name;
                    _save_date[i].text = data.date;
                }
            }
        }
        // load_tab
        // 6 * 9
        if (_main == "Load_Tab")
        {
            // Same paging and slot layout as the save tab, drawn into the load lists.
            if (iID == 0) _main_page--;
            if (iID == 1) _main_page++;
            if (_main_page < 0) _main_page = 0;
            if (_main_page > 8) _main_page = 8;
            _page.text = (_main_page + 1).ToString() + " " + "Page";
            if (_main_page == 0) _prev.gameObject.SetActive(false);
            if (_main_page > 0) _prev.gameObject.SetActive(true);
            if (_main_page == 8) _next.gameObject.SetActive(false);
            if (_main_page < 8) _next.gameObject.SetActive(true);

            int i;
            LMSavedata data;
            for (i = 0; i < 6; i++)
            {
                data = _scene._save.Getnode(_main_page * 6 + i);
                if (data == null || data.thumb == null)
                {
                    _load_default[i].SetActive(true);
                    _load_img[i].gameObject.SetActive(false);
                    _load_title[i].text = "";
                    _load_date[i].text = "";
                }
                else
                {
                    _load_default[i].SetActive(false);
                    _load_img[i].gameObject.SetActive(true);
                    _load_img[i].overrideSprite = data.thumb;
                    _load_title[i].text = data.name;
                    _load_date[i].text = data.date;
                }
            }
        }
        // extra_tab
        if (_main == "Extra_Tab")
        {
            // Every extras view below reads its item lists and clear flags from this save object.
            LMSave save = _scene._save;

            // Open CG All
            if (iID == 2)
            {
                // Button 2 returns to the hub. All section views hide, the paging and back buttons
                // hide, and the add-on buttons are set again to match what is installed. It
                // returns so none of the section blocks below redraw.
                _title.text = _db.GetSytemStr("ui_0");
                _desc.text = _db.GetSytemStr("ui_1");
                _page.text = "";
                _prev.gameObject.SetActive(false);
                _next.gameObject.SetActive(false);
                _back.gameObject.SetActive(false);
                _main_page = 0;
                _extra_object[0].SetActive(true);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                // Each installed add-on shows its pair of hub buttons, one for scenes and one for
                // CG; a missing add-on hides both.
                if (_scene.isDLCDownload(1))
                {
                    _extra_btn[3].gameObject.SetActive(true);
                    _extra_btn[4].gameObject.SetActive(true);
                }
                else
                {
                    _extra_btn[3].gameObject.SetActive(false);
                    _extra_btn[4].gameObject.SetActive(false);
                }
                if (_scene.isDLCDownload(2))
                {
                    _extra_btn[5].gameObject.SetActive(true);
                    _extra_btn[6].gameObject.SetActive(true);
                }
                else
                {
                    _extra_btn[5].gameObject.SetActive(false);
                    _extra_btn[6].gameObject.SetActive(false);
                }
                if (_scene.isDLCDownload(3))
                {
                    _extra_btn[7].gameObject.SetActive(true);
                    _extra_btn[8].gameObject.SetActive(true);
                }
                else
                {
                    _extra_btn[7].gameObject.SetActive(false);
                    _extra_btn[8].gameObject.SetActive(false);
                }
                return;
            }

            // Open Scene 
            if (iID == 3)
            {
                // Buttons 3 to 11 open a section: each sets its title, resets _main_page to 0 and
                // makes its view the only active one. None of them returns, so the matching block
                // further down sees its view active and draws page 0 in the same call, because iID
                // is neither 0 nor 1.
                _title.text = _db.GetSytemStr("ui_2");
                _desc.text = _db.GetSytemStr("ui_3");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(true);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open CG 
            if (iID == 4)
            {
                _title.text = _db.GetSytemStr("ui_4");
                _desc.text = _db.GetSytemStr("ui_5");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(true);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open Voice
            if (iID == 5)
            {
                // The voice section opens only after episodes 28, 54 and 73 are all cleared.
                // Otherwise message 27 shows and the current view stays unchanged.
                if (save.GetItemClear("ep", 28) > 0 &&
                    save.GetItemClear("ep", 54) > 0 &&
                    save.GetItemClear("ep", 73) > 0)
                {
                    _title.text = _db.GetSytemStr("ui_6");
                    _desc.text = _db.GetSytemStr("ui_7");
                    _main_page = 0;
                    _extra_object[0].SetActive(false);
                    _extra_object[1].SetActive(false);
                    _extra_object[2].SetActive(false);
                    _extra_object[3].SetActive(true);
                    _extra_object[4].SetActive(false);
                    _extra_object[5].SetActive(false);
                    _extra_object[6].SetActive(false);
                    _extra_object[7].SetActive(false);
                    _extra_object[8].SetActive(false);
                    _extra_object[9].SetActive(false);
                    _back.gameObject.SetActive(true);
                }
                else
                {
                    _scene.setMsg(27);
                    return;
                }
            }

            // Open ep_dlc1
            if (iID == 6)
            {
                _title.text = _db.GetSytemStr("ui_18");
                // Add-on scene views reuse the base scene description string ui_3, and add-on CG
                // views reuse the base CG string ui_5.
                _desc.text = _db.GetSytemStr("ui_3");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(true);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open cg_dlc1
            if (iID == 7)
            {
                _title.text = _db.GetSytemStr("ui_19");
                _desc.text = _db.GetSytemStr("ui_5");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(true);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open ep_dlc2
            if (iID == 8)
            {
                _title.text = _db.GetSytemStr("ui_20");
                _desc.text = _db.GetSytemStr("ui_3");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(true);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open cg_dlc2
            if (iID == 9)
            {
                _title.text = _db.GetSytemStr("ui_21");
                _desc.text = _db.GetSytemStr("ui_5");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(true);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open ep_dlc3
            if (iID == 10)
            {
                _title.text = _db.GetSytemStr("ui_22");
                _desc.text = _db.GetSytemStr("ui_3");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(true);
                _extra_object[9].SetActive(false);
                _back.gameObject.SetActive(true);
            }

            // Open cg_dlc3
            if (iID == 11)
            {
                _title.text = _db.GetSytemStr("ui_23");
                _desc.text = _db.GetSytemStr("ui_5");
                _main_page = 0;
                _extra_object[0].SetActive(false);
                _extra_object[1].SetActive(false);
                _extra_object[2].SetActive(false);
                _extra_object[3].SetActive(false);
                _extra_object[4].SetActive(false);
                _extra_object[5].SetActive(false);
                _extra_object[6].SetActive(false);
                _extra_object[7].SetActive(false);
                _extra_object[8].SetActive(false);
                _extra_object[9].SetActive(true);
                _back.gameObject.SetActive(true);
            }

            // 본편 씬
            if (_extra_object[1].activeSelf)
            {
                // At most one view is active, so only one of the following blocks runs per call.
                // Each block steps _main_page for iID 0 and 1 and then redraws its page.
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                // The last page index comes from the item count at nine per page. For example, 20
                // episodes give (20 - 1) / 9 = 2, so pages 0 to 2 exist. With no items, integer
                // division of -1 by 9 truncates to 0, so Next stays hidden.
                int maxPage = (save.GetItemCount("ep") - 1) / 9;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 9; i++)
                {
                    // The item index is slot plus page times nine. A null item, past the end of
                    // the list, hides its slot.
                    LMItem item = save.GetItem("ep", i + (_main_page * 9));
                    if (item == null)
                    {
                        _extra_scene[i]._object.SetActive(false);
                        continue;
                    }
                    // A cleared item shows its name and a thumbnail; when _data is positive, the
                    // event name from the data manager replaces the item name. An uncleared item
                    // shows "?" and no thumbnail.
                    if (item._clear > 0)
                    {
                        _extra_scene[i]._object.SetActive(true);
                        _extra_scene[i]._text.text = item._name;
                        if (item._data > 0) _extra_scene[i]._text.text = _db.GetGMEvent(item._data).name;
                        _extra_scene[i]._thumb.gameObject.SetActive(true);
                        // Base thumbnails load with Resources.Load from LMUtil's extra scene path,
                        // while the add-on views load theirs through _scene.getSpriteINResource.
                        _extra_scene[i]._thumb.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadExtraSceneFilePath + item._scene);
                    }
                    else
                    {
                        _extra_scene[i]._object.SetActive(true);
                        _extra_scene[i]._text.text = "?";
                        _extra_scene[i]._thumb.gameObject.SetActive(false);
                    }
                }
            }

            // 본편 CG
            if (_extra_object[2].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                // Six CG per page; for example, 19 CG give (19 - 1) / 6 = 3, so pages 0 to 3
                // exist.
                int maxPage = (save.GetItemCount("cg") - 1) / 6;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 6; i++)
                {
                    LMItem item = save.GetItem("cg", i + (_main_page * 6));
                    if (item == null)
                    {
                        _extra_cg[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_cg[i]._object.SetActive(true);
                        _extra_cg[i]._img.gameObject.SetActive(true);
                        _extra_cg[i]._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadExtraCGFilePath + "cg_" + item._id);
                    }
                    else
                    {
                        // CG 19 shows while uncleared when exactly 18 CG count as cleared.
                        // OnExtraBtn lets it open when at least 18 are cleared.
                        if (item._id == 19 && save.GetItemClearCount("cg") == 18)
                        {
                            _extra_cg[i]._object.SetActive(true);
                            _extra_cg[i]._img.gameObject.SetActive(true);
                            _extra_cg[i]._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadExtraCGFilePath + "cg_" + item._id);
                        }
                        else
                        {
                            _extra_cg[i]._object.SetActive(true);
                            _extra_cg[i]._img.gameObject.SetActive(false);
                        }
                    }
                }
            }

            // 본편 음성
            if (_extra_object[3].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                // Ten voices per page, so the last page is (count - 1) / 10.
                int maxPage = (save.GetItemCount("vo") - 1) / 10;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 10; i++)
                {
                    LMItem item = save.GetItem("vo", i + (_main_page * 10));
                    if (item == null)
                    {
                        // A missing voice hides both its row and the _down object of that row.
                        _extra_voice[i]._object.SetActive(false);
                        _extra_voice[i]._down.gameObject.SetActive(false);
                        continue;
                    }
                    if (item._clear == 0)
                    {
                        _extra_voice[i]._object.SetActive(true);
                        _extra_voice[i]._down.gameObject.SetActive(false);
                        _extra_voice[i]._text.text = _db.GetSytemStr("save_" + item._id);
                        _extra_voice[i]._play.interactable = true;
                    }
                    else
                    {
                        _extra_voice[i]._object.SetActive(true);
                        _extra_voice[i]._down.gameObject.SetActive(false);
                        _extra_voice[i]._text.text = "?";
                        _extra_voice[i]._play.interactable = false;
                    }
                }
            }

            // DLC1 씬
            if (_extra_object[4].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                // Same paging, nine-slot layout and reveal rule as the base scene view, applied to
                // the add-on 1 list.
                int maxPage = (save.GetItemCount("ep_dlc1") - 1) / 9;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 9; i++)
                {
                    LMItem item = save.GetItem("ep_dlc1", i + (_main_page * 9));
                    if (item == null)
                    {
                        _extra_scene_dlc1[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_scene_dlc1[i]._object.SetActive(true);
                        _extra_scene_dlc1[i]._text.text = item._name;
                        if (item._data > 0) _extra_scene_dlc1[i]._text.text = _db.GetGMEvent(item._data).name;
                        _extra_scene_dlc1[i]._thumb.gameObject.SetActive(true);
                        // Add-on thumbnails come from the "extra_scene" group of
                        // _scene.getSpriteINResource, named by item._scene.
                        _extra_scene_dlc1[i]._thumb.overrideSprite = _scene.getSpriteINResource("extra_scene", item._scene, -1);
                    }
                    else
                    {
                        _extra_scene_dlc1[i]._object.SetActive(true);
                        _extra_scene_dlc1[i]._text.text = "?";
                        _extra_scene_dlc1[i]._thumb.gameObject.SetActive(false);
                    }
                }
            }

            // DLC1 CG
            if (_extra_object[5].activeSelf)
            {
                // Add-on CG views show no paging controls: the page text is blank and both arrows
                // are hidden, so the buttons only ever show page 0.
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = "";
                _prev.gameObject.SetActive(false);
                _next.gameObject.SetActive(false);
                int i;
                for (i = 0; i < 6; i++)
                {
                    LMItem item = save.GetItem("cg_dlc1", i + (_main_page * 6));
                    if (item == null)
                    {
                        _extra_cg_dlc1[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_cg_dlc1[i]._object.SetActive(true);
                        _extra_cg_dlc1[i]._img.gameObject.SetActive(true);
                        // Add-on 1 CG files are numbered after the base set as item id plus 19, so
                        // id 1 loads "cg_20".
                        _extra_cg_dlc1[i]._img.overrideSprite = _scene.getSpriteINResource("extra_cg", "cg_" + (item._id + 19), -1);
                    }
                    else
                    {
                        _extra_cg_dlc1[i]._object.SetActive(true);
                        _extra_cg_dlc1[i]._img.gameObject.SetActive(false);
                    }
                }
            }

            // DLC2 씬
            if (_extra_object[6].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                int maxPage = (save.GetItemCount("ep_dlc2") - 1) / 9;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 9; i++)
                {
                    LMItem item = save.GetItem("ep_dlc2", i + (_main_page * 9));
                    if (item == null)
                    {
                        _extra_scene_dlc2[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_scene_dlc2[i]._object.SetActive(true);
                        _extra_scene_dlc2[i]._text.text = item._name;
                        if (item._data > 0) _extra_scene_dlc2[i]._text.text = _db.GetGMEvent(item._data).name;
                        // Item 36 of add-on 2 takes its title from system string game_91, which
                        // replaces both the item name and the event name.
                        if (item._id == 36) _extra_scene_dlc2[i]._text.text = _db.GetSytemStr("game_91");
                        _extra_scene_dlc2[i]._thumb.gameObject.SetActive(true);
                        _extra_scene_dlc2[i]._thumb.overrideSprite = _scene.getSpriteINResource("extra_scene", item._scene, -1);
                    }
                    else
                    {
                        _extra_scene_dlc2[i]._object.SetActive(true);
                        _extra_scene_dlc2[i]._text.text = "?";
                        _extra_scene_dlc2[i]._thumb.gameObject.SetActive(false);
                    }
                }
            }

            // DLC2 CG
            if (_extra_object[7].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = "";
                _prev.gameObject.SetActive(false);
                _next.gameObject.SetActive(false);
                int i;
                for (i = 0; i < 6; i++)
                {
                    LMItem item = save.GetItem("cg_dlc2", i + (_main_page * 6));
                    if (item == null)
                    {
                        _extra_cg_dlc2[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_cg_dlc2[i]._object.SetActive(true);
                        _extra_cg_dlc2[i]._img.gameObject.SetActive(true);
                        // Add-on 2 CG files use item id plus 25, so id 1 loads "cg_26".
                        _extra_cg_dlc2[i]._img.overrideSprite = _scene.getSpriteINResource("extra_cg", "cg_" + (item._id + 25), -1);
                    }
                    else
                    {
                        _extra_cg_dlc2[i]._object.SetActive(true);
                        _extra_cg_dlc2[i]._img.gameObject.SetActive(false);
                    }
                }
            }

            // DLC3 씬
            if (_extra_object[8].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = (_main_page + 1).ToString() + " " + "Page";
                if (_main_page == 0) _prev.gameObject.SetActive(false);
                if (_main_page > 0) _prev.gameObject.SetActive(true);

                int maxPage = (save.GetItemCount("ep_dlc3") - 1) / 9;
                if (_main_page == maxPage) _next.gameObject.SetActive(false);
                if (_main_page < maxPage) _next.gameObject.SetActive(true);

                int i;
                for (i = 0; i < 9; i++)
                {
                    LMItem item = save.GetItem("ep_dlc3", i + (_main_page * 9));
                    if (item == null)
                    {
                        _extra_scene_dlc3[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_scene_dlc3[i]._object.SetActive(true);
                        _extra_scene_dlc3[i]._text.text = item._name;
                        if (item._data > 0) _extra_scene_dlc3[i]._text.text = _db.GetGMEvent(item._data).name;
                        _extra_scene_dlc3[i]._thumb.gameObject.SetActive(true);
                        _extra_scene_dlc3[i]._thumb.overrideSprite = _scene.getSpriteINResource("extra_scene", item._scene, -1);
                    }
                    else
                    {
                        _extra_scene_dlc3[i]._object.SetActive(true);
                        _extra_scene_dlc3[i]._text.text = "?";
                        _extra_scene_dlc3[i]._thumb.gameObject.SetActive(false);
                    }
                }
            }

            // DLC3 CG
            if (_extra_object[9].activeSelf)
            {
                if (iID == 0) _main_page--;
                if (iID == 1) _main_page++;
                _page.text = "";
                _prev.gameObject.SetActive(false);
                _next.gameObject.SetActive(false);
                int i;
                for (i = 0; i < 6; i++)
                {
                    LMItem item = save.GetItem("cg_dlc3", i + (_main_page * 6));
                    if (item == null)
                    {
                        _extra_cg_dlc3[i]._object.SetActive(false);
                        continue;
                    }
                    if (item._clear > 0)
                    {
                        _extra_cg_dlc3[i]._object.SetActive(true);
                        _extra_cg_dlc3[i]._img.gameObject.SetActive(true);
                        // Add-on 3 CG files use item id plus 31, so id 1 loads "cg_32".
                        _extra_cg_dlc3[i]._img.overrideSprite = _scene.getSpriteINResource("extra_cg", "cg_" + (item._id + 31), -1);
                    }
                    else
                    {
                        _extra_cg_dlc3[i]._object.SetActive(true);
                        _extra_cg_dlc3[i]._img.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
    // Setting Btn
    public void OnSettingBtn(int i)
    {
        // Applies a settings button. Buttons 0 and 1 set the text event option, 2 and 3 switch
        // into and out of full screen, and 4 to 7 pick languages 1 to 4. The method updates the
        // pair objects, stores and saves the choice, and reloads the header texts.
        if (i == 0)
        {
            _setting[0].SetActive(true);
            _setting[1].SetActive(false);
            _setting[2].SetActive(false);
            _setting[3].SetActive(true);
        }
        if (i == 1)
        {
            _setting[0].SetActive(false);
            _setting[1].SetActive(true);
            _setting[2].SetActive(true);
            _setting[3].SetActive(false);
        }
        if (i == 2)
        {
            // Button 2 acts only while the window is not full screen, so a second tap does not
            // toggle back. Button 3 checks the opposite state in the same way.
            if (Screen.fullScreen == false)
            {
                _setting[4].SetActive(true);
                _setting[5].SetActive(false);
                _setting[6].SetActive(false);
                _setting[7].SetActive(true);
                // ResolutionManager.Instance is checked first; when it is absent, the toggle
                // objects still change but the screen mode stays as it is.
                if (ResolutionManager.Instance) ResolutionManager.Instance.ToggleFullscreen();
            }
        }
        if (i == 3)
        {
            if (Screen.fullScreen == true)
            {
                _setting[4].SetActive(false);
                _setting[5].SetActive(true);
                _setting[6].SetActive(true);
                _setting[7].SetActive(false);
                if (ResolutionManager.Instance) ResolutionManager.Instance.ToggleFullscreen();
            }
        }
        // Same pair layout as in setInit: button 4 + k picks language k + 1 and activates the
        // first object of pair k.
        if (i == 4)
        {
            _setting[8].SetActive(true);
            _setting[9].SetActive(false);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (i == 5)
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(true);
            _setting[11].SetActive(false);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (i == 6)
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(true);
            _setting[13].SetActive(false);
            _setting[14].SetActive(false);
            _setting[15].SetActive(true);
        }
        if (i == 7)
        {
            _setting[8].SetActive(false);
            _setting[9].SetActive(true);
            _setting[10].SetActive(false);
            _setting[11].SetActive(true);
            _setting[12].SetActive(false);
            _setting[13].SetActive(true);
            _setting[14].SetActive(true);
            _setting[15].SetActive(false);
        }

        // Maps the button to its stored key. An index outside 0 to 7 leaves the key empty and
        // matches no SetInit call below, but SaveInit still runs.
        string idStr = "";
        if (i == 0) idStr = "textevent";
        if (i == 1) idStr = "textevent";
        if (i == 2) idStr = "fullscreen";
        if (i == 3) idStr = "fullscreen";
        if (i == 4) idStr = "language";
        if (i == 5) idStr = "language";
        if (i == 6) idStr = "language";
        if (i == 7) idStr = "language";

        // Stored values are "0" or "1" for text event, "0" for full screen on and "1" for off, and
        // i - 3 for language, so button 6 stores "3". The full screen value is stored even when
        // the screen mode did not change.
        if (i == 0) _scene._save.SetInit(idStr, "0");
        if (i == 1) _scene._save.SetInit(idStr, "1");
        if (i == 0) _scene._save.SetInit(idStr, "0");
        if (i == 1) _scene._save.SetInit(idStr, "1");
        if (i == 2) _scene._save.SetInit(idStr, "0");
        if (i == 3) _scene._save.SetInit(idStr, "1");
        if (i == 4) _scene._save.SetInit(idStr, "1");
        if (i == 5) _scene._save.SetInit(idStr, "2");
        if (i == 6) _scene._save.SetInit(idStr, "3");
        if (i == 7) _scene._save.SetInit(idStr, "4");
        // The new values are saved before SetLanguage runs, so it sees the chosen language.
        _scene._save.SaveInit();

        // Only the language buttons reload the language.
        if (i == 4 || i == 5 || i == 6 || i == 7) _scene.SetLanguage();

        // The header texts are read again after SetLanguage so they appear in the newly chosen
        // language.
        _title.text = _db.GetSytemStr("ui_14");
        _desc.text = _db.GetSytemStr("ui_15");
    }

    // Setting Slider
    public void OnSettingSlider(int i)
    {
        // Stores slider i under its key, saves, and passes the value to the sound manager. The key
        // order must match the slider order in _setting_slider.
        string idStr = "";
        if (i == 0) idStr = "textspeed";
        if (i == 1) idStr = "fxvolume";
        if (i == 2) idStr = "bgmvolume";
        if (i == 3) idStr = "pshvolume";
        if (i == 4) idStr = "adrvolume";
        if (i == 5) idStr = "bynvolume";
        if (i == 6) idStr = "cyjvolume";

        // The value is converted to a string, stored, and parsed back below, so the sound manager
        // gets exactly the stored number, or 0 if parsing fails.
        _scene._save.SetInit(idStr, _setting_slider[i].value.ToString());
        _scene._save.SaveInit();

        float volume;
        float.TryParse(_scene._save.GetInit(idStr), out volume);
        // ChangeVolume receives the slider index as its first argument for every slider, including
        // index 0 (textspeed).
        _scene._sound.ChangeVolume(i, volume);
    }

    // Save Btn
    public void OnSaveBtn(int i)
    {
        // 리플레이 모드이면 무시
        if (_scene._replay_mode == true)
        {
            // Saving is refused in replay mode (message 25) and on the title screen (message 9).
            // Otherwise message 3 carries the slot index, page times six plus i; for example, page
            // 1, button 2 gives 8.
            _scene._msg.setMsgText(25);
            return;
        }
        // 타이틀이면 무시 
        if(_scene.getScene() == "title")
        {
            _scene._msg.setMsgText(9);
            return;
        }

        _scene._msg.setMsgText(3, (_main_page * 6) + i);
    }

    // Load Btn
    public void OnLoadBtn(int i)
    {
        // A slot whose thumbnail is hidden is empty, so the tap is ignored. OnMenuBtn and OnSetUI
        // set that state when they draw the page.
        if (_load_img[i].gameObject.activeSelf == false) return;

        string info = _load_title[i].text;
        // A save whose title names an add-on that is not installed cannot be loaded. Each add-on
        // shows its own message. The match is on title text in all four languages (LMSave.Savenode).
        if (!_scene.isDLCDownload(1))
        {
            if (info.Contains("아델라 After") || info.Contains("Adela After") || info.Contains("艾德菈 After"))
            {
                _scene._msg.setMsgText(32);
                return;
            }
        }
        if (!_scene.isDLCDownload(2))
        {
            if (info.Contains("방예나 After") || info.Contains("Yena After") || info.Contains("藝娜 After") || info.Contains("艺娜 After"))
            {
                _scene._msg.setMsgText(36);
                return;
            }
        }
        if (!_scene.isDLCDownload(3))
        {
            if (info.Contains("편수희 After") || info.Contains("Soohee After") || info.Contains("秀熙 After"))
            {
                _scene._msg.setMsgText(43);
                return;
            }
        }
        // Message 4 carries the slot index by the same rule as saving: page times six plus i.
        _scene._msg.setMsgText(4, (_main_page * 6) + i);
    }

    // Extra Btn
    public void OnExtraBtn(int i)
    {
        // 본편 SCENE
        if (_extra_object[1].activeSelf)
        {
            // Handles a tap in the active extras view, with i as the slot on the current page. In
            // CG views, any i of 6 or more advances the open full-screen image instead. The scene
            // item index matches the scene page drawing: slot plus page times nine.
            LMItem item = _scene._save.GetItem("ep", i + (_main_page * 9));
            if (item == null) return;
            if (item._clear == 0) return;
            // Scenes replay only from the title screen, through message 6 with the item index.
            // Anywhere else, message 42 shows instead.
            if (_scene.getScene() == "title")
                _scene._msg.setMsgText(6, (_main_page * 9) + i);
            else
                _scene._msg.setMsgText(42);
        }
        // 본편 CG All
        if (_extra_object[2].activeSelf)
        {
            // CG 
            if (i < 6)
            {
                LMItem data = _scene._save.GetItem("cg", i + (_main_page * 6));
                Image img = _extra_cg_full.gameObject.GetComponent<Image>();
                if (data == null) return;
                // Same unlock rule as the CG page: an uncleared CG stays closed, except CG 19,
                // which opens once at least 18 CG are cleared.
                if (data._id != 19 && data._clear == 0) return;
                if (data._id == 19 && _scene._save.GetItemClearCount("cg") < 18) return;
                // _source lists the CG's image names separated by '#'. The first one shows now,
                // and _sub_page points at the second.
                string[] cg = data._source.Split('#');
                img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadImgFilePath + cg[0]);
                _extra_cg_full.gameObject.SetActive(true);
                _sub_select = i + (_main_page * 6);
                _sub_page = 1;
            }
            // CG Sub
            else
            {
                LMItem data = _scene._save.GetItem("cg", _sub_select);
                Image img = _extra_cg_full.gameObject.GetComponent<Image>();
                string[] cg = data._source.Split('#');
                // When _sub_page equals the number of images, all of them have been shown and the
                // viewer closes. For example, "a#b#c" shows a on opening, b and c on the next two
                // taps, and closes on the fourth tap.
                if (cg.Length == _sub_page)
                {
                    _extra_cg_full.gameObject.SetActive(false);
                }
                else
                {
                    img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadImgFilePath + cg[_sub_page]);
                    _sub_page++;
                }
            }
        }
        // 본편 SOUND
        if (_extra_object[3].activeSelf)
        {
            // Plays the voice named by _source of the item on that row, using ten items per page.
            LMItem data = _scene._save.GetItem("vo", i + (_main_page * 10));
            _scene._sound.PlayVoiceExtra(data._source);
        }
        // DLC1 SCENE
        if (_extra_object[4].activeSelf)
        {
            LMItem item = _scene._save.GetItem("ep_dlc1", i + (_main_page * 9));
            if (item == null) return;
            if (item._clear == 0) return;
            // Add-on scenes use the same message with 1000, 2000 or 3000 added, which keeps the
            // sets apart in one number. For example, add-on 1, page 1, slot 4 gives 9 + 4 + 1000 =
            // 1013.
            if (_scene.getScene() == "title")
                _scene._msg.setMsgText(6, (_main_page * 9) + i + 1000);
            else
                _scene._msg.setMsgText(42);
        }
        // DLC1 CG All
        if (_extra_object[5].activeSelf)
        {
            // CG 
            if (i < 6)
            {
                LMItem data = _scene._save.GetItem("cg_dlc1", i + (_main_page * 6));
                Image img = _extra_cg_full_dlc1.gameObject.GetComponent<Image>();
                if (data == null) return;
                if (data._clear == 0) return;
                string[] cg = data._source.Split('#');
                // Add-on images load from the "script_image" group through
                // _scene.getSpriteINResource, where the base set uses Resources.Load with
                // LMUtil.LoadImgFilePath.
                img.overrideSprite = _scene.getSpriteINResource("script_image", cg[0], -1);
                _extra_cg_full_dlc1.gameObject.SetActive(true);
                _sub_select = i + (_main_page * 6);
                _sub_page = 1;
            }
            // CG Sub
            else
            {
                LMItem data = _scene._save.GetItem("cg_dlc1", _sub_select);
                Image img = _extra_cg_full_dlc1.gameObject.GetComponent<Image>();
                string[] cg = data._source.Split('#');
                if (cg.Length == _sub_page)
                {
                    _extra_cg_full_dlc1.gameObject.SetActive(false);
                }
                else
                {
                    img.overrideSprite = _scene.getSpriteINResource("script_image", cg[_sub_page], -1);
                    _sub_page++;
                }
            }
        }
        // DLC2 SCENE
        if (_extra_object[6].activeSelf)
        {
            LMItem item = _scene._save.GetItem("ep_dlc2", i + (_main_page * 9));
            if (item == null) return;
            if (item._clear == 0) return;
            if (_scene.getScene() == "title")
                _scene._msg.setMsgText(6, (_main_page * 9) + i + 2000);
            else
                _scene._msg.setMsgText(42);
        }
        // DLC2 CG All
        if (_extra_object[7].activeSelf)
        {
            // CG 
            if (i < 6)
            {
                LMItem data = _scene._save.GetItem("cg_dlc2", i + (_main_page * 6));
                Image img = _extra_cg_full_dlc2.gameObject.GetComponent<Image>();
                if (data == null) return;
                if (data._clear == 0) return;
                string[] cg = data._source.Split('#');
                img.overrideSprite = _scene.getSpriteINResource("script_image", cg[0], -1);
                _extra_cg_full_dlc2.gameObject.SetActive(true);
                _sub_select = i + (_main_page * 6);
                _sub_page = 1;
            }
            // CG Sub
            else
            {
                LMItem data = _scene._save.GetItem("cg_dlc2", _sub_select);
                Image img = _extra_cg_full_dlc2.gameObject.GetComponent<Image>();
                string[] cg = data._source.Split('#');
                if (cg.Length == _sub_page)
                {
                    _extra_cg_full_dlc2.gameObject.SetActive(false);
                }
                else
                {
                    img.overrideSprite = _scene.getSpriteINResource("script_image", cg[_sub_page], -1);
                    _sub_page++;
                }
            }
        }
        // DLC3 SCENE
        if (_extra_object[8].activeSelf)
        {
            LMItem item = _scene._save.GetItem("ep_dlc3", i + (_main_page * 9));
            if (item == null) return;
            if (item._clear == 0) return;
            if (_scene.getScene() == "title")
                _scene._msg.setMsgText(6, (_main_page * 9) + i + 3000);
            else
                _scene._msg.setMsgText(42);
        }
        // DLC3 CG All
        if (_extra_object[9].activeSelf)
        {
            // CG 
            if (i < 6)
            {
                LMItem data = _scene._save.GetItem("cg_dlc3", i + (_main_page * 6));
                Image img = _extra_cg_full_dlc3.gameObject.GetComponent<Image>();
                if (data == null) return;
                if (data._clear == 0) return;
                string[] cg = data._source.Split('#');
                img.overrideSprite = _scene.getSpriteINResource("script_image", cg[0], -1);
                _extra_cg_full_dlc3.gameObject.SetActive(true);
                _sub_select = i + (_main_page * 6);
                _sub_page = 1;
            }
            // CG Sub
            else
            {
                LMItem data = _scene._save.GetItem("cg_dlc3", _sub_select);
                Image img = _extra_cg_full_dlc3.gameObject.GetComponent<Image>();
                string[] cg = data._source.Split('#');
                if (cg.Length == _sub_page)
                {
                    _extra_cg_full_dlc3.gameObject.SetActive(false);
                }
                else
                {
                    img.overrideSprite = _scene.getSpriteINResource("script_image", cg[_sub_page], -1);
                    _sub_page++;
                }
            }
        }
    }

    /// <summary>
    /// Opens a fixed download address with Application.OpenURL, which passes it to the system's
    /// default handler.
    /// </summary>
    public void OnDownloadBtn()
    {
        Application.OpenURL("http://downloads.example/pds/somesome_extra.zip");
    }

    // Log Scroll
    public void OnLogScroll()
    {
        // Redraws the five rows from the scrollbar position. With five or fewer entries it returns
        // without drawing, because OnSetUI has already drawn them all and there is nothing to
        // scroll.
        if (_log_data.Count < 6)
        {
            return;
        }
        int i;
        string[] data;
        // The first row index is the scroll value times (count - 5), truncated. With 25 entries, a
        // value of 0.5 gives 10 and shows entries 10 to 14, and a value of 1 gives 20 and shows
        // the newest five.
        int val = (int)(_log_scroll.value * (_log_data.Count - 5));
        for (i = 0; i < 5; i++)
        {
            data = _log_data[val + i].Split(new string[] { "////" }, System.StringSplitOptions.None);
            // The voice button shows only for entries that recorded a voice name in their first
            // field.
            if (data[0] != "") _log_btn[i].gameObject.SetActive(true);
            else _log_btn[i].gameObject.SetActive(false);
            _log_name[i].text = data[1];
            _log_text[i].text = data[2];
        }
    }
    public void OnLogScroll(float _delta)
    {
        // Moves the scrollbar by one entry per wheel step, where a step is 1 / (count - 5); with
        // 25 entries that is 0.05. A positive delta moves toward 0, the older entries, a negative
        // one toward 1, and the result is clamped to 0..1.
        float step = 1f / (_log_data.Count - 5);
        float val = _log_scroll.value;
        if (_delta > 0)
        {
            val -= step;
        }
        if (_delta < 0)
        {
            val += step;
        }
        if (val < 0)
        {
            val = 0;
        }
        if (val > 1)
        {
            val = 1;
        }
        _log_scroll.value = val;
    }

    // Log Voice
    public void OnLogVoice(int iID)
    {
        // Plays the voice of row iID by locating its entry as OnLogScroll does: the first visible
        // index plus the row.
        string fileName;
        int stIndex;

        if (_log_data.Count < 5)
        {
            stIndex = _log_data.Count - 5;
        }
        else
        {
            stIndex = (int)(_log_scroll.value * (_log_data.Count - 5));
        }
        // The first part of the entry, before the first "////", is the voice name that AddLog
        // stored.
        fileName = _log_data[stIndex + iID].Split(new string[] { "////" }, System.StringSplitOptions.None)[0];

        _scene._sound.PlayVoice(fileName);
    }

    // UI 오픈 체크 
    public void OnSetUI(string _name)
    {
        // Switches the open tab to _name and draws its first view; null and empty names change
        // nothing.
        if (_name == null)
        {
            return;
        }
        if (_name == "")
        {
            return;
        }
        // 씬 중복시 리턴		
        if (_main == _name)
        {
            // Reopening the tab that is already open does nothing, except for Save_Fast, which
            // redraws so its slots are up to date.
            if (_name != "Save_Fast")
            {
                return;
            }
        }
        // The close sound plays for "Close" and the open sound for every other name.
        if (_name == "Close")
        {
            _scene._sound.PlayUI("ui_off");
        }
        else
        {
            _scene._sound.PlayUI("ui_on");
        }

        // _main changes before the blocks below because they test it. A name that matches none of
        // them still becomes the open tab, with nothing redrawn.
        _main = _name;
        // log
        if (_main == "Log_Tab")
        {
            _title.text = _db.GetSytemStr("ui_8");
            _desc.text = _db.GetSytemStr("ui_9");
            _page.text = "";
            _prev.gameObject.SetActive(false);
            _next.gameObject.SetActive(false);
            _back.gameObject.SetActive(false);

            _log_text[0].text = "";
            _log_text[1].text = "";
            _log_text[2].text = "";
            _log_text[3].text = "";
            _log_text[4].text = "";
            _log_name[0].text = "";
            _log_name[1].text = "";
            _log_name[2].text = "";
            _log_name[3].text = "";
            _log_name[4].text = "";
            _log_btn[0].gameObject.SetActive(false);
            _log_btn[1].gameObject.SetActive(false);
            _log_btn[2].gameObject.SetActive(false);
            _log_btn[3].gameObject.SetActive(false);
            _log_btn[4].gameObject.SetActive(false);

            // The log opens scrolled to the bottom (value 1). The handle size is the visible
            // share, so 20 entries give 5 / 20 = 0.25; with five or fewer entries it stays 1.
            _log_scroll.value = 1;
            _log_scroll.size = 1;
            if (_log_data.Count > 5)
            {
                _log_scroll.size = 5.0f / _log_data.Count;
            }

            int i;
            string[] data;
            for (i = 0; i < 5; i++)
            {
                // Fills rows from the bottom up with the newest entries. With 3 entries, rows 4, 3
                // and 2 are filled and the loop stops, leaving rows 0 and 1 as cleared above.
                if (_log_data.Count - 1 - i < 0)
                {
                    break;
                }
                data = _log_data[_log_data.Count - 1 - i].Split(new string[] { "////" }, System.StringSplitOptions.None);
                // All voice buttons were hidden above, so only the rows that have a voice name are
                // switched on here.
                if (data[0] != "") _log_btn[4 - i].gameObject.SetActive(true);
                _log_name[4 - i].text = data[1];
                _log_text[4 - i].text = data[2];
            }
        }
        // save_tab save_fast
        if (_main == "Save_Tab" || _main == "Save_Fast")
        {
            _title.text = _db.GetSytemStr("ui_10");
            _desc.text = _db.GetSytemStr("ui_11");
            _back.gameObject.SetActive(false);

            // Save_Tab always opens on page 0, while Save_Fast keeps the last page used.
            if (_main == "Save_Tab") _main_page = 0;
            _page.text = (_main_page + 1).ToString() + " " + "Page";
            if (_main_page == 0) _prev.gameObject.SetActive(false);
            if (_main_page > 0) _prev.gameObject.SetActive(true);
            if (_main_page == 8) _next.gameObject.SetActive(false);
            if (_main_page < 8) _next.gameObject.SetActive(true);

            int i;
            LMSavedata data;
            for (i = 0; i < 6; i++)
            {
                data = _scene._save.Getnode(_main_page * 6 + i);
                if (data == null || data.thumb == null)
                {
                    _save_default[i].SetActive(true);
                    _save_img[i].gameObject.SetActive(false);
                    _save_title[i].text = "";
                    _save_date[i].text = "";
                }
                else
                {
                    _save_default[i].SetActive(false);
                    _save_img[i].gameObject.SetActive(true);
                    _save_img[i].overrideSprite = data.thumb;
                    _save_title[i].text = data.name;
                    _save_date[i].text = data.date;
                }
            }
        }
        // load_tab
        if (_main == "Load_Tab")
        {
            _title.text = _db.GetSytemStr("ui_12");
            _desc.text = _db.GetSytemStr("ui_13");
            // The load tab always starts on page 0, so its page text and arrows are set directly.
            _page.text = "1" + " " + "Page";
            _prev.gameObject.SetActive(false);
            _next.gameObject.SetActive(true);
            _back.gameObject.SetActive(false);
            _main_page = 0;

            int i;
            LMSavedata data;
            for (i = 0; i < 6; i++)
            {
                data = _scene._save.Getnode(_main_page * 6 + i);
                if (data == null || data.thumb == null)
                {
                    _load_default[i].SetActive(true);
                    _load_img[i].gameObject.SetActive(false);
                    _load_title[i].text = "";
                    _load_date[i].text = "";
                }
                else
                {
                    _load_default[i].SetActive(false);
                    _load_img[i].gameObject.SetActive(true);
                    _load_img[i].overrideSprite = data.thumb;
                    _load_title[i].text = data.name;
                    _load_date[i].text = data.date;
                }
            }
        }
        // config_tab
        if (_main == "Setting_Tab")
        {
            _title.text = _db.GetSytemStr("ui_14");
            _desc.text = _db.GetSytemStr("ui_15");
            _page.text = "";
            _prev.gameObject.SetActive(false);
            _next.gameObject.SetActive(false);
            _back.gameObject.SetActive(false);
        }
        // extra_tab
        if (_main == "Extra_Tab")
        {
            // Opening the extras tab shows the hub view with the add-on buttons set per install,
            // as button 2 in OnMenuBtn does.
            _title.text = _db.GetSytemStr("ui_0");
            _desc.text = _db.GetSytemStr("ui_1");
            _page.text = "";
            _prev.gameObject.SetActive(false);
            _next.gameObject.SetActive(false);
            _back.gameObject.SetActive(false);
            _extra_object[0].SetActive(true);
            _extra_object[1].SetActive(false);
            _extra_object[2].SetActive(false);
            _extra_object[3].SetActive(false);
            _extra_object[4].SetActive(false);
            _extra_object[5].SetActive(false);
            _extra_object[6].SetActive(false);
            _extra_object[7].SetActive(false);
            _extra_object[8].SetActive(false);
            _extra_object[9].SetActive(false);
            if (_scene.isDLCDownload(1))
            {
                _extra_btn[3].gameObject.SetActive(true);
                _extra_btn[4].gameObject.SetActive(true);
            }
            else
            {
                _extra_btn[3].gameObject.SetActive(false);
                _extra_btn[4].gameObject.SetActive(false);
            }
            if (_scene.isDLCDownload(2))
            {
                _extra_btn[5].gameObject.SetActive(true);
                _extra_btn[6].gameObject.SetActive(true);
            }
            else
            {
                _extra_btn[5].gameObject.SetActive(false);
                _extra_btn[6].gameObject.SetActive(false);
            }
            if (_scene.isDLCDownload(3))
            {
                _extra_btn[7].gameObject.SetActive(true);
                _extra_btn[8].gameObject.SetActive(true);
            }
            else
            {
                _extra_btn[7].gameObject.SetActive(false);
                _extra_btn[8].gameObject.SetActive(false);
            }
        }
        // help_tab
        if (_main == "Help_Tab")
        {
            _title.text = _db.GetSytemStr("ui_16");
            _desc.text = _db.GetSytemStr("ui_17");
            _page.text = "";
            _prev.gameObject.SetActive(false);
            _next.gameObject.SetActive(false);
            _back.gameObject.SetActive(false);
        }
    }

    // UI LOG
    public void AddLog(string comment)
    {
        // Appends the line currently on screen to the log, together with the voice named in
        // comment when there is one. Each entry holds whatever text is displayed at the moment of
        // the call.
        string tmpStr;
        string voice = "";
        string head = "";
        string text = "";
        // Scan Voice
        if (comment != null && comment != "")
        {
            // comment is a ';'-separated list. The scan stops at the first empty field, and the
            // first field starting with '@' supplies the voice.
            string[] com = comment.Split(';');
            string[] data = null;
            string tmp = "";

            int i;
            for (i = 0; i < com.Length; i++)
            {
                if (com[i] == null || com[i] == "") break;
                if(com[i].Substring(0,1) == "@")
                {
                    tmp = com[i].Substring(1);
                    tmp = tmp.Replace(" ", "");
                    data = tmp.Split('=');
                    // Spaces are removed and the text is split on '=', and the first two parts are
                    // joined with '_'; for example, "@ vo = 12" becomes "vo_12". If no field
                    // starts with '@', voice stays empty.
                    voice = data[0] + "_" + data[1];
                    break;
                }
            }
        }
        // Text Load
        head = _scene._text._textNHead.text;
        // head fills the name row of the log and text fills the text row.
        text = _scene._text._textNText.text;
        // When the normal text field is empty, the text comes from _textFText instead.
        if (text == "") text = _scene._text._textFText.text;
        // Text Log
        tmpStr = voice + "////" + head + "////" + text;

        // The oldest entry is removed whenever more than 200 are stored, before the new one is
        // added, so the list holds at most 201 entries.
        if (_log_data.Count > 200) _log_data.RemoveAt(0);
        _log_data.Add(tmpStr);
    }
}
