/*
 * Runs the store screen of the game. It reads and writes game variables through the data manager
 * and lays out the shelves, shop slots, customers, a phone menu and weekly report papers.
 * setGameTrigger and setPhoneTrigger are the entry points: each records the state string, runs
 * OnSetGame or OnSetPhone to fill the panel, then fires the animator trigger. Cached fields such
 * as _day, _store and _money copy data-manager variables and are refreshed by UpdateData.
 * UpdateData in turn reads the shelves in _object, which UpdateShop fills. Opening the store runs
 * the Shopopen coroutine for seven one-second days, then a weekly paper writes the new funds.
 * Confirm handlers apply purchases, presents, events and quests, then save with Savenode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Util;

public class LMGame : MonoBehaviour
{
    /// <summary>
    /// Scene manager handed in by setSceneMgr. Sound, dialogs, sprite loading, saves, achievements
    /// and scene jumps all go through it, so methods that touch it need setSceneMgr to have been
    /// called first.
    /// </summary>
    tse_SceneMgr _scene;
    /// <summary>
    /// Data manager that holds the game variables and data tables. It is fetched in both Start and
    /// setSceneMgr, so whichever runs first leaves it set.
    /// </summary>
    tse_DataMgr _db;

    public Animator _Ani_Game;
    public Animator _Ani_Phone;

    public GameObject _Guide;
    public List<GameObject> _Guide_Page;
    public List<Text> _Guide_Text;

    /// <summary>
    /// Ids behind the nine slot buttons. In shop mode 1 they are store ids; in mode 2 they are
    /// promotion ids, or 0 for an empty location. OnClickShop and OnConfirmShop read this array by
    /// button index, so it must be refilled every time the slots are redrawn. Its nine entries
    /// match the j == 9 limits in the slot builders.
    /// </summary>
    public int[] _Shop_Slot_ID = new int[9];

    /// <summary>
    /// Customer id for each customer node 0 to 10. 0 means none, ids below 37 load a sprite through
    /// GetGMVipFile, 37 to 41 use nb_ sprites and 42 to 46 use ng_ sprites. Nodes 2 to 10 stand in
    /// front of shelves 0 to 8, and UpdateCharChat reads this array to pick the bubble text.
    /// </summary>
    public int[] _Shop_Char_ID = new int[11];

    /// <summary>
    /// Deck of customer ids dealt by UpdateShop. Init fills it with 1 to 36 and then overwrites
    /// slot 0 with 4, so 4 appears twice and 1 never appears. RandomCharSeed shuffles it before
    /// every deal, and iCount walks it from the front. One deal uses at most 28 entries: one for
    /// node 1 and up to three for each of nodes 2 to 10.
    /// </summary>
    public int[] _Shop_Char_Seed = new int[36];

    public Text _Main_Title;
    public Text _Main_Week;
    public Text _Main_Store;
    public Text _Main_Money;
    public Button _Main_Open;

    public GameObject _Open;
    /// <summary>
    /// Handle of the running Shopopen coroutine. _Shopopen blocks a second start while a week is
    /// running, and _Shopskip lets SetShopskip cut each day's count-up short. Shopopen clears both
    /// flags when the week ends.
    /// </summary>
    private System.Collections.IEnumerator coShopopen;
    private bool _Shopopen = false;
    private bool _Shopskip = false;
    public Text _Open_Name;
    public Text _Open_Day;
    public Text _Open_Costomer;
    public Text _Open_Cash;
    public Text _Open_Week;
    public GameObject _Paper_s;
    public Text _Paper_s_Store;
    public Text _Paper_s_Desc;
    public GameObject _Paper_b;
    public Text _Paper_b_Name;
    public Text _Paper_b_Store;
    public Text _Paper_b_Salary1;
    public Text _Paper_b_Salary2;
    public Text _Paper_b_Desc1;
    public Text _Paper_b_Desc2;
    public GameObject _Fan;
    public Text _Fan_Name;
    public Text _Fan_Desc;
    public Text _Fan_Grade;
    public Text _Fan_Member;
    public Text _Fan_Increase;
    public GameObject _Sq;
    public Text _Sq_Company;
    public Text _Sq_Name;
    public Text _Sq_Grade;
    public Text _Sq_Point;
    public Slider _Sq_Slider;
    public Button _Sq_New;
    public Button _Sq_Up;
    public GameObject _Sq_Fx;

    /// <summary>
    /// Six top menu buttons and their new badges. OnSetShop turns on three buttons per mode; badges
    /// 2 and 3 follow GetGMStoreView(0).
    /// </summary>
    public List<Button> _Shop_Menu_btn;
    public List<GameObject> _Shop_Menu_new;
    /// <summary>
    /// Category buttons for shelf locations 1 to 9, with their badges. _Shop_Edit_new[i] belongs to
    /// location i + 1, which is why OnClickShop indexes it with locate - 1.
    /// </summary>
    public List<Button> _Shop_Edit_btn;
    public List<GameObject> _Shop_Edit_new;
    /// <summary>
    /// Nine slot buttons, paired by index with the _Shop_Slot_obj cards and the _Shop_Slot_ID ids.
    /// _Shop_All_btn is the extra buy-all slot, which OnClickShop and OnConfirmShop handle as id
    /// 999.
    /// </summary>
    public List<Button> _Shop_Slot_btn;
    public List<LMShopNode> _Shop_Slot_obj;
    public Button _Shop_All_btn;
    public LMShopNode _Shop_All_obj;
    /// <summary>
    /// dlc value 0 to 3, loaded from $dlc by setDLC and reset to 0 by Init. Store, promotion,
    /// event, quest, message and present rows are shown only when their dlc field equals it. Many
    /// branches below also use it to pick buttons, sprites and end days.
    /// </summary>
    private int _dlc;
    /// <summary>
    /// Current shop panel: 0, 1 or 2, as set by OnSetShop. UpdateShop uses it to redraw the open
    /// slot list. OnClickShop and OnConfirmShop use it to decide whether _Shop_Slot_ID holds stores
    /// or promotions.
    /// </summary>
    private int _Shop_Mode = 0;
    /// <summary>
    /// Shelf location whose stores mode 1 is listing: 1 to 9, or 0 when none is picked. UpdateShop
    /// passes it back to OnSetShopSlot to redraw the same list after a purchase.
    /// </summary>
    private int _Shop_Slot = 0;
    /// <summary>
    /// Store in use at each shelf location, at index locate - 1, or null when the location is
    /// empty. UpdateShop fills it. UpdateData sums its sale values into _wallet_delta and OnOpen
    /// checks it for stock, so both see old shelves until UpdateShop runs again.
    /// </summary>
    private tse_DataMgr.GMStore[] _object = new tse_DataMgr.GMStore[9];

    /// <summary>
    /// Scene layers. _Shop_Back[0] is the default background, and entries 1 to 3 replace it once
    /// present 45, 51 or 57 is in use. _Shop_Sq holds four stamps for each of presents 32 to 39,
    /// and _Shop_Request holds nine request items. The customer node lists follow, and the bubble
    /// lists are indexed by shelf 0 to 8.
    /// </summary>
    public List<GameObject> _Shop_Back;
    public List<Image> _Shop_Back_Image;
    public List<Image> _Shop_Static;
    public List<Image> _Shop_Sq;
    public List<GameObject> _Shop_Request;
    public List<Image> _Shop_Request_Image;
    public List<Image> _Shop_Object;
    public List<GameObject> _Shop_Char_Node;
    public List<Image> _Shop_Char_Img;
    public List<Button> _Shop_Char_Quest;
    public List<GameObject> _Shop_Char_Chat;
    public List<Text> _Shop_Char_Chat_Text;

    /// <summary>
    /// Id of the quest that the last CheckQuest put on node 1, or 0 if there is none. AcceptQuest
    /// and OnSetQuest read it to know which quest is on offer.
    /// </summary>
    public int _Shop_Char_Quest_ID = 0;

    /// <summary>
    /// State of the chat bubble machine driven by UpdateCharChat. _Shop_Char_State steps from 0 to
    /// 4, _Shop_Char_Time is when the current step began, and _Shop_Char_Active is the talking
    /// shelf, 0 to 8, or -1 right after a customer roll.
    /// </summary>
    private float _Shop_Char_Time;
    private int _Shop_Char_State;
    private int _Shop_Char_Active;

    public LMPhone _Phone;

    /// <summary>
    /// Fixed labels that setLanguage fills from system_0 to system_63, so the list needs at least
    /// 64 entries in key order. Entries 24 to 27, 53 and 63 are also rewritten by
    /// UpdatePhonePresent.
    /// </summary>
    public List<Text> _Lang_Text;

    /// <summary>
    /// Language code 0 to 4 from setLanguage. It selects the money format in getMoney, label font
    /// sizes, speaker name strings in chats and the day and customer suffixes in Shopopen.
    /// </summary>
    private int _language = 0;
    /// <summary>
    /// Set to 0 when a conversation opens and raised once for its header node.
    /// </summary>
    public int _phone_chat_line = 0;

    /// <summary>
    /// Cultures for getMoney: ko-KR formats language 1 and en-US formats the other codes.
    /// </summary>
    private System.Globalization.CultureInfo _kor;
    private System.Globalization.CultureInfo _eng;
    private System.Globalization.CultureInfo _jpn;

    /// <summary>
    /// Tuning row from GetGmbase. It holds the profit percent, customer growth, salary table, tax,
    /// living costs, the end day for each dlc value and the bonuses shown for events 29, 57, 76 and
    /// 78.
    /// </summary>
    private tse_DataMgr.GMBase _base;
    /// <summary>
    /// Cached copies of data-manager variables, reloaded by UpdateData. Handlers that change
    /// _store, _money, _costomer_delta or _sq_grade write the variable back at once with SetVar, so
    /// a later UpdateData does not undo the change.
    /// </summary>
    private int _day;
    private int _costomer_day;
    private int _profit;
    private int _costomer_delta;
    private int _store;
    private int _wallet_base;
    private int _wallet_delta;
    private int _money;
    private int _salary;
    private int _fan_grade;
    private int _fan_member;
    private int _fan_delta;
    private int _fan_bonus;
    private int _sq_grade;
    private int _sq_point;
    private int _sq_bonus;

    /// <summary>
    /// Current animator states. setGameTrigger skips a trigger that equals _Ani_Game_State, and
    /// OnClickPhone and OnConfirmPhone branch on _Ani_Phone_State. _Ani_Detail_Slot keeps the
    /// present tab that UpdatePhonePresent showed last.
    /// </summary>
    private string _Ani_Game_State;
    private string _Ani_Phone_State;
    private string _Ani_Detail_State;
    private int _Ani_Detail_Slot;

	// Use this for initialization
	void Start ()
    {
        // Defaults for a fresh scene: screen closed, day 1, shop mode 0 and dlc 0. The real day
        // and dlc value arrive later through UpdateData and setDLC.
        _Ani_Game_State = "Close";
        _Ani_Phone_State = "Phone Main";
        _Shopopen = false;
        _Shopskip = false;
        _kor = new System.Globalization.CultureInfo("ko-KR");
        _eng = new System.Globalization.CultureInfo("en-US");
        _jpn = new System.Globalization.CultureInfo("ja-JP");
        // _base is read only here, so Start must run before the methods that read it:
        // UpdateMainIcon, UpdateUI, the papers, Shopopen and the action list.
        _db = tse_GameMgr.GetInstance.GetDataMgr();
        _base = _db.GetGmbase();
        _day = 1;
        _Shop_Mode = 0;
        _Shop_Slot = 0;
        _dlc = 0;
    }

    /// <summary>
    /// Gives this component its scene manager and fetches the data manager again, so it also works
    /// when called before Start.
    /// </summary>
    public void setSceneMgr(tse_SceneMgr scene)
    {
        _scene = scene;
        _db = tse_GameMgr.GetInstance.GetDataMgr();
    }

    /// <summary>
    /// Resets a new game: dlc 0, and every event, store, promotion, present, message and quest row
    /// set back to its zero state. Each table is walked by index up to its own count, so added data
    /// rows need no change here. Last, the customer deck is rebuilt in order, and RandomCharSeed
    /// shuffles it later.
    /// </summary>
    public void Init()
    {
        _dlc = 0;
        _db.SetVar("$dlc", 0);

        for(int i = 0; i < _db.GetGMEventCount(); i++)
        {
            _db.SetGMEventClear(i, 0);
        }
        for (int i = 0; i < _db.GetGMStoreCount(); i++)
        {
            _db.SetGMStoreUse(i, 0, 0, 0);
        }
        for (int i = 0; i < _db.GetGMPromotionCount(); i++)
        {
            _db.SetGMPromotionUse(i, 0, 0, 0);
        }
        for (int i = 0; i < _db.GetGMPresentCount(); i++)
        {
            _db.SetGMPresentUse(i, 0, 0);
        }
        for (int i = 0; i < _db.GetGMMsgCount(); i++)
        {
            _db.SetGMMsgView(i, 0, 0, 0);
        }
        for (int i = 0; i < _db.GetGMQuestCount(); i++)
        {
            _db.SetGMQuest(i, 0, 0);
        }
        // After the loop the deck is 1, 2, ..., 36; the next line makes it 4, 2, 3, 4, 5, ..., 36.
        for (int i = 0; i < _Shop_Char_Seed.Length; i++)
        {
            _Shop_Char_Seed[i] = i + 1;
        }
        _Shop_Char_Seed[0] = 4;
    }

    /// <summary>
    /// Copies $dlc into _dlc. Call it after that variable is loaded or changed, because every list
    /// below filters by _dlc.
    /// </summary>
    public void setDLC()
    {
        _dlc = _db.GetVarInt("$dlc");
    }

    public int getDLC()
    {
        return _dlc;
    }

    public int getDay()
    {
        return _day;
    }

    public string getGameState()
    {
        return _Ani_Game_State;
    }

    /// <summary>
    /// Accepts codes 1 to 4 only. Any other code sets 0 and returns before touching a label, so the
    /// labels keep their previous text. A valid code refills the 64 fixed labels, sets font sizes
    /// for codes 1 and 2, and redraws the header through UpdateUI.
    /// </summary>
    public void setLanguage(int language)
    {
        _language = 0;

        if (language == 1)
        {
            _language = 1;
        }

        if (language == 2)
        {
            _language = 2;
        }

        if (language == 3)
        {
            _language = 3;
        }

        if (language == 4)
        {
            _language = 4;
        }

        if (_language == 0) return;

        // Label i takes the string system_i, so _Lang_Text must be ordered to match those keys.
        for (int i = 0; i < 64; i++)
        {
            _Lang_Text[i].text = _db.GetSytemStr("system_" + i.ToString());
        }

        // Codes 1 and 2 size labels 0 to 6, 35 and 37. Codes 3 and 4 keep the sizes set in the
        // scene.
        if (_language == 1)
        {
            _Lang_Text[0].fontSize = 20;
            _Lang_Text[1].fontSize = 20;
            _Lang_Text[2].fontSize = 20;
            _Lang_Text[3].fontSize = 20;
            _Lang_Text[4].fontSize = 20;
            _Lang_Text[5].fontSize = 20;
            _Lang_Text[6].fontSize = 20;
            _Lang_Text[35].fontSize = 16;
            _Lang_Text[37].fontSize = 16;
            UpdateUI();
        }
        if (_language == 2)
        {
            _Lang_Text[0].fontSize = 12;
            _Lang_Text[1].fontSize = 12;
            _Lang_Text[2].fontSize = 12;
            _Lang_Text[3].fontSize = 12;
            _Lang_Text[4].fontSize = 12;
            _Lang_Text[5].fontSize = 12;
            _Lang_Text[6].fontSize = 12;
            _Lang_Text[35].fontSize = 12;
            _Lang_Text[37].fontSize = 12;
            UpdateUI();
        }
        if (_language == 3 || _language == 4) UpdateUI();
    }

    /// <summary>
    /// Enters a screen state. A repeat of the current state is ignored, so OnSetGame never runs
    /// twice for it. OnSetGame fills the panel before the animator trigger fires. Going to Close or
    /// Open also sends the phone back to Phone_Main.
    /// </summary>
    public void setGameTrigger(string _str)
    {
        if (_Ani_Game_State == _str) return;

        _Ani_Game_State = _str;

        OnSetGame(_str);

        _Ani_Game.SetTrigger(_str);

        if (_str == "Close")
        {
            setPhoneTrigger("Phone_Main");
        }

        if (_str == "Open")
        {
            setPhoneTrigger("Phone_Main");
        }
    }

    /// <summary>
    /// Repeats are not filtered here. The state is stored before OnSetPhone runs because Phone_Some
    /// calls OnClickPhone, which branches on _Ani_Phone_State.
    /// </summary>
    public void setPhoneTrigger(string _str)
    {
        _Ani_Phone_State = _str;

        OnSetPhone(_str);

        _Ani_Phone.SetTrigger(_str);
    }

    /// <summary>
    /// Switches the shop panel. Everything is hidden first. Mode 0 then shows customer nodes, mode
    /// 1 shows the nine category buttons with their badges and clears the slot list, and mode 2
    /// fills the slot list with promotions. Any other value leaves the panel empty but is still
    /// stored in _Shop_Mode.
    /// </summary>
    public void OnSetShop(int iMode)
    {
        _Shop_Mode = iMode;

        _Shop_Menu_btn[0].gameObject.SetActive(false);
        _Shop_Menu_btn[1].gameObject.SetActive(false);
        _Shop_Menu_btn[2].gameObject.SetActive(false);
        _Shop_Menu_btn[3].gameObject.SetActive(false);
        _Shop_Menu_btn[4].gameObject.SetActive(false);
        _Shop_Menu_btn[5].gameObject.SetActive(false);

        if (_Shop_Menu_new[0] != null) _Shop_Menu_new[0].gameObject.SetActive(false);
        if (_Shop_Menu_new[1] != null) _Shop_Menu_new[1].gameObject.SetActive(false);
        if (_Shop_Menu_new[2] != null) _Shop_Menu_new[2].gameObject.SetActive(false);
        if (_Shop_Menu_new[3] != null) _Shop_Menu_new[3].gameObject.SetActive(false);
        if (_Shop_Menu_new[4] != null) _Shop_Menu_new[4].gameObject.SetActive(false);
        if (_Shop_Menu_new[5] != null) _Shop_Menu_new[5].gameObject.SetActive(false);

        for (int i = 0; i < _Shop_Slot_btn.Count; i++)
        {
            _Shop_Slot_btn[i].gameObject.SetActive(false);
        }
        _Shop_All_btn.gameObject.SetActive(false);

        _scene._sound.PlayUI("click");

        // Mode 0 shows nodes from the ids UpdateShop already rolled; it does not roll them again.
        if (iMode == 0)
        {
            _Shop_Menu_btn[0].gameObject.SetActive(true);
            _Shop_Menu_btn[3].gameObject.SetActive(true);
            _Shop_Menu_btn[5].gameObject.SetActive(true);
            for (int i = 0; i < _Shop_Edit_btn.Count; i++)
            {
                _Shop_Edit_btn[i].gameObject.SetActive(false);
            }

            if (_db.GetGMStoreView(0))
            {
                _Shop_Menu_new[3].gameObject.SetActive(true);
            }

            for (int i = 0; i < 11; i++)
            {
                _Shop_Char_Node[i].SetActive(false);
                // Node 0 shows for dlc 0 only after event 3 is cleared, and for dlc 1 to 3 always.
                // Nodes 1 to 10 show when UpdateShop gave them an id; node 0's id stays 0, so only
                // these dlc tests decide it.
                if (i == 0 && _db.GetGMEvent(3).clear > 0 && _dlc == 0)
                {
                    _Shop_Char_Node[i].SetActive(true);
                }
                if (i == 0 && _dlc == 1)
                {
                    _Shop_Char_Node[i].SetActive(true);
                }
                if (i == 0 && _dlc == 2)
                {
                    _Shop_Char_Node[i].SetActive(true);
                }
                if (i == 0 && _dlc == 3)
                {
                    _Shop_Char_Node[i].SetActive(true);
                }
                if (_Shop_Char_ID[i] > 0)
                {
                    _Shop_Char_Node[i].SetActive(true);
                }
            }
        }
        if (iMode == 1)
        {
            _Shop_Menu_btn[1].gameObject.SetActive(true);
            _Shop_Menu_btn[2].gameObject.SetActive(true);
            _Shop_Menu_btn[5].gameObject.SetActive(true);
            for (int i = 0; i < 11; i++)
            {
                _Shop_Char_Node[i].SetActive(false);
            }

            if (_db.GetGMStoreView(0))
            {
                _Shop_Menu_new[2].gameObject.SetActive(true);
            }

            // The badge for category i + 1 follows GetGMStoreView(i + 1), the same call
            // OnClickShop uses to refresh it.
            for (int i = 0; i < _Shop_Edit_btn.Count; i++)
            {
                _Shop_Edit_btn[i].gameObject.SetActive(true);
                if (_db.GetGMStoreView(i + 1))
                {
                    _Shop_Edit_new[i].SetActive(true);
                }
                else
                {
                    _Shop_Edit_new[i].SetActive(false);
                }
            }

            // Passing 0 hides the slot list until a category is picked.
            OnSetShopSlot(0);
        }

        if (iMode == 2)
        {
            _Shop_Menu_btn[1].gameObject.SetActive(true);
            _Shop_Menu_btn[3].gameObject.SetActive(true);
            _Shop_Menu_btn[4].gameObject.SetActive(true);
            for (int i = 0; i < _Shop_Edit_btn.Count; i++)
            {
                _Shop_Edit_btn[i].gameObject.SetActive(false);
            }

            if (_db.GetGMStoreView(0))
            {
                _Shop_Menu_new[3].gameObject.SetActive(true);
            }

            for (int i = 0; i < 11; i++)
            {
                _Shop_Char_Node[i].SetActive(false);
            }

            OnSetShopAdv();
        }
    }

    /// <summary>
    /// Formats an amount for the current language. Code 1 uses the ko-KR currency format on the
    /// full amount. Codes 3 and 4 divide by 40 with integer division, format with en-US, cut at the
    /// decimal point and prefix NT: 5039 becomes 125, shown as NT$125. Any other code divides by
    /// 1000 and uses en-US currency, so 5000 shows as $5.00.
    /// </summary>
    public string getMoney(int iMoney)
    {
        if (_language == 1)
        {
            return iMoney.ToString("C", _kor);
        }
        if (_language == 3 || _language == 4)
        {
            return "NT" + (iMoney / 40).ToString("C", _eng).Split('.')[0];
        }

        return (iMoney / 1000f).ToString("C", _eng);
    }

    /// <summary>
    /// Lists the stores for shelf location iStore. All slots are hidden first, and 0 stops there.
    /// In table order, each store whose dlc equals _dlc and whose locate equals iStore takes the
    /// next slot. It is buyable when its condition holds and shown locked as ??? with its disable
    /// text otherwise. Both kinds use up a slot, and listing stops after nine.
    /// </summary>
    public void OnSetShopSlot(int iStore)
    {
        // Stored so UpdateShop can redraw this same list after a purchase.
        _Shop_Slot = iStore;
        int j;

        for (j = 0; j < _Shop_Slot_btn.Count; j++)
        {
            _Shop_Slot_btn[j].gameObject.SetActive(false);
        }
        _Shop_All_btn.gameObject.SetActive(false);

        if (iStore == 0) return;

        _scene._sound.PlayUI("click");

        j = 0;
        for (int ic = 0; ic < _db.GetGMStoreCount(); ic++)
        {
            tse_DataMgr.GMStore tStore = _db.GetGMStore(ic);
            if (tStore != null
                && tStore.dlc == _dlc
                && tStore.locate == iStore
                )
            {
                if (_db.GMIf(tStore.condition))
                {
                    // The slot keeps the store id for OnClickShop. The card shows the price and a
                    // line with the store's sale value wrapped in the game_0 strings.
                    _Shop_Slot_ID[j] = tStore.id;
                    _Shop_Slot_obj[j]._name.text = tStore.name;
                    _Shop_Slot_obj[j]._money.text = getMoney(tStore.money);
                    _Shop_Slot_obj[j]._text.text = _db.GetSytemStr("game_0_0") + getMoney(tStore.sale) + _db.GetSytemStr("game_0_1");

                    // A store already in use gets the sale marker and never the new badge. For dlc
                    // 0 only, the check marker follows whether the promotion row at the same table
                    // index has been used.
                    if (tStore.use > 0)
                    {
                        _Shop_Slot_obj[j]._sale.gameObject.SetActive(true);
                        _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._new.gameObject.SetActive(false);

                        if (_dlc == 0 && _db.GetGMPromotion(ic).use > 0)
                        {
                            _Shop_Slot_obj[j]._check.gameObject.SetActive(true);
                        }
                        else
                        {
                            _Shop_Slot_obj[j]._check.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);

                        // The new badge is for unviewed stores with a real unlock condition. A
                        // null or empty condition, or exactly $dlc==0, counts as always available
                        // and gets no badge.
                        if (tStore.view == 0 && tStore.condition != null && tStore.condition != "" && tStore.condition != "$dlc==0")
                        {
                            _Shop_Slot_obj[j]._new.gameObject.SetActive(true);
                            _Shop_Slot_obj[j]._check.gameObject.SetActive(false);
                        }
                        else
                        {
                            _Shop_Slot_obj[j]._new.gameObject.SetActive(false);

                            if (_dlc == 0 && _db.GetGMPromotion(ic).use > 0)
                            {
                                _Shop_Slot_obj[j]._check.gameObject.SetActive(true);
                            }
                            else
                            {
                                _Shop_Slot_obj[j]._check.gameObject.SetActive(false);
                            }
                        }
                    }

                    // The sprite name is the location's prefix plus sid - 1: locate 3 with sid 2
                    // gives mart_03_drink_setting_01. The same prefixes appear in OnSetShopAdv and
                    // in UpdateShop's files array, so all three places must change together.
                    _Shop_Slot_obj[j]._image.gameObject.SetActive(true);
                    if (tStore.locate == 1)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_01_snack_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 2)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_02_ramen_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 3)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_03_drink_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 4)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_04_alcohol_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 5)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_05_frozen_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 6)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_06_Instant_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 7)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_07_stationery_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 8)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_08_etc01_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (tStore.locate == 9)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_09_etc02_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }

                    _Shop_Slot_btn[j].interactable = true;
                    _Shop_Slot_btn[j].gameObject.SetActive(true);

                    // Horizontal scale of the slot image by location: 1 for locations 1, 2 and 7,
                    // 0.582519 for 3 to 5, and separate values for 6, 8 and 9. OnSetShopAdv
                    // repeats this table.
                    if (tStore.locate == 1)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (tStore.locate == 2)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (tStore.locate == 3)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (tStore.locate == 4)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (tStore.locate == 5)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (tStore.locate == 6)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.620248f, 1f, 1f);
                    }
                    if (tStore.locate == 7)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (tStore.locate == 8)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.455884f, 1f, 1f);
                    }
                    if (tStore.locate == 9)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.484376f, 1f, 1f);
                    }
                    j++;

                    // Nine is the number of slot buttons and of _Shop_Slot_ID entries.
                    if (j == 9) break;
                }
                else
                {
                    // A locked store still stores its id, but its button is not interactable, so
                    // it never reaches OnClickShop.
                    _Shop_Slot_ID[j] = tStore.id;
                    _Shop_Slot_obj[j]._name.text = "???";
                    _Shop_Slot_obj[j]._money.text = tStore.disable;
                    _Shop_Slot_obj[j]._text.text = "";
                    _Shop_Slot_obj[j]._image.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._new.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._check.gameObject.SetActive(false);
                    _Shop_Slot_btn[j].interactable = false;
                    _Shop_Slot_btn[j].gameObject.SetActive(true);
                    j++;

                    if (j == 9) break;
                }
            }
        }
    }

    /// <summary>
    /// Lists one promotion per shelf location 1 to 9. A location with no store in use gets a locked
    /// slot whose text is game_1 to game_9. Otherwise the slot shows the promotion with the in-use
    /// store's id, if its dlc matches and its condition holds; if not, nothing is listed and no
    /// slot is used. Afterwards the buy-all slot appears only if all nine locations listed one,
    /// none has run today and the funds cover their total.
    /// </summary>
    public void OnSetShopAdv()
    {
        // Today's day, compared with each promotion's use value to find promotions that already
        // ran today.
        int iDay = _db.GetVarInt("$영업일");

        int j;
        int i;

        int notRunCount = 0;
        int listedCount = 0;
        int totalPrice = 0;

        for (j = 0; j < _Shop_Slot_btn.Count; j++)
        {
            _Shop_Slot_btn[j].gameObject.SetActive(false);
        }
        _Shop_All_btn.gameObject.SetActive(false);

        j = 0;
        for (i = 1; i < 10; i++)
        {
            tse_DataMgr.GMStore tStore = _db.GetGMStoreUse(i);
            if (tStore == null)
            {
                // Id 0 marks an empty location. The buy-all loop in OnConfirmShop never meets it,
                // because an empty location keeps listedCount below 9 and the buy-all slot hidden.
                _Shop_Slot_ID[j] = 0;
                _Shop_Slot_obj[j]._name.text = "???";
                if (i == 1) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_1");
                if (i == 2) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_2");
                if (i == 3) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_3");
                if (i == 4) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_4");
                if (i == 5) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_5");
                if (i == 6) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_6");
                if (i == 7) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_7");
                if (i == 8) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_8");
                if (i == 9) _Shop_Slot_obj[j]._money.text = _db.GetSytemStr("game_9");
                _Shop_Slot_obj[j]._text.text = "";
                _Shop_Slot_obj[j]._image.gameObject.SetActive(false);
                _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);
                _Shop_Slot_obj[j]._new.gameObject.SetActive(false);
                _Shop_Slot_btn[j].interactable = false;
                _Shop_Slot_btn[j].gameObject.SetActive(true);
                j++;
            }
            else
            {
                // Promotions are looked up by the in-use store's id, so promotion ids must line up
                // with store ids.
                tse_DataMgr.GMPromotion tPromotion = _db.GetGMPromotion(tStore.id);
                if (tPromotion != null
                    && tPromotion.dlc == _dlc
                    && _db.GMIf(tPromotion.condition))
                {
                    _Shop_Slot_ID[j] = tPromotion.id;
                    _Shop_Slot_obj[j]._name.text = tPromotion.desc;
                    _Shop_Slot_obj[j]._money.text = getMoney(tPromotion.money);

                    _Shop_Slot_obj[j]._text.text = _db.GetSytemStr("game_10_0") + tPromotion.customer.ToString() + _db.GetSytemStr("game_10_1");

                    _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._new.gameObject.SetActive(false);
                    _Shop_Slot_obj[j]._check.gameObject.SetActive(false);

                    // Marker order: the quest marker shows when the linked quest is accepted but
                    // not cleared, and the ran-today marker then replaces it when use equals
                    // today.
                    if (tPromotion.quest > 0)
                    {
                        tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(tPromotion.quest);
                        if (tQuest != null)
                        {
                            if (tQuest.accept > 0 && tQuest.clear == 0)
                            {
                                _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                                _Shop_Slot_obj[j]._quest.gameObject.SetActive(true);
                                _Shop_Slot_obj[j]._promotion.gameObject.SetActive(false);
                                _Shop_Slot_obj[j]._new.gameObject.SetActive(false);
                            }
                        }
                    }

                    if (tPromotion.use == iDay)
                    {
                        _Shop_Slot_obj[j]._sale.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._quest.gameObject.SetActive(false);
                        _Shop_Slot_obj[j]._promotion.gameObject.SetActive(true);
                        _Shop_Slot_obj[j]._new.gameObject.SetActive(false);
                    }

                    _Shop_Slot_obj[j]._image.gameObject.SetActive(true);
                    if (i == 1)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_01_snack_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 2)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_02_ramen_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 3)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_03_drink_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 4)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_04_alcohol_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 5)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_05_frozen_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 6)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_06_Instant_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 7)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_07_stationery_setting_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 8)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_08_etc01_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }
                    if (i == 9)
                    {
                        _Shop_Slot_obj[j]._image.overrideSprite = _scene.getSpriteINResource("game", "mart_09_etc02_0" + (tStore.sid - 1).ToString(), tStore.dlc);
                    }

                    if (i == 1)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (i == 2)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (i == 3)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (i == 4)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (i == 5)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.582519f, 1f, 1f);
                    }
                    if (i == 6)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.620248f, 1f, 1f);
                    }
                    if (i == 7)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (i == 8)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.455884f, 1f, 1f);
                    }
                    if (i == 9)
                    {
                        _Shop_Slot_obj[j]._image.rectTransform.localScale = new Vector3(0.484376f, 1f, 1f);
                    }

                    _Shop_Slot_btn[j].interactable = true;
                    _Shop_Slot_btn[j].gameObject.SetActive(true);
                    // These totals feed the buy-all test. notRunCount counts promotions whose use
                    // is not today.
                    totalPrice += tPromotion.money;
                    if (tPromotion.use != iDay) notRunCount++;
                    listedCount++;
                    j++;
                }
            }
        }

        // Example: nine listed promotions at 1,000 each, none run today, need _store of at least
        // 9,000. _store is the cached value, so it is only as fresh as the last UpdateData.
        if (listedCount == 9 && notRunCount == 9 && _store >= totalPrice)
        {
            _Shop_All_obj._name.text = _db.GetSytemStr("game_72");
            _Shop_All_obj._money.text = getMoney(totalPrice);
            _Shop_All_obj._text.text = _db.GetSytemStr("game_73");
            _Shop_All_obj._sale.gameObject.SetActive(false);
            _Shop_All_obj._quest.gameObject.SetActive(false);
            _Shop_All_obj._promotion.gameObject.SetActive(false);
            _Shop_All_obj._new.gameObject.SetActive(false);
            _Shop_All_obj._check.gameObject.SetActive(false);
            _Shop_All_obj._image.gameObject.SetActive(false);
            _Shop_All_btn.interactable = true;
            _Shop_All_btn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills the game panel for a screen trigger before its animation plays. Main and First reload
    /// data, redraw the header, shop, phone icons and shop panel, then check achievements. Open
    /// starts the weekly run. Paper_b and Paper_s settle the week's sales into the funds.
    /// </summary>
    public void OnSetGame(string strTrigger)
    {
        if (strTrigger == "Main" || strTrigger == "First")
        {
            // Order matters. UpdateData refreshes the cached values that UpdateUI draws, and
            // UpdateShop rolls the customers before OnSetShop(0) shows their nodes.
            UpdateData();
            UpdateUI();
            UpdateShop(0);
            UpdateMainIcon();
            OnSetShop(0);
            // Guide pages appear only in the scene named game.
            if (_scene.getScene() == "game")
            {
                UpdateGuide();
            }

            // Achievement checks use the values just reloaded: day 302, funds over 100,000,000 and
            // pocket money over 10,000,000.
            if (_day == 302)
            {
                _scene.OnGameAchieve(18);
            }
            if (_store > 100000000)
            {
                _scene.OnGameAchieve(19);
            }
            if (_money > 10000000)
            {
                _scene.OnGameAchieve(20);
            }
            if (_db.GetGMPromotionClearCount(0))
            {
                _scene.OnGameAchieve(16);
            }

            // Playtime is the saved total plus seconds since app start. Unparsable saved text
            // counts as 0 because TryParse sets playtime to 0.
            int playtime = 0;
            int.TryParse(_scene._save.GetInit("playtime"), out playtime);
            playtime += (int)Time.time;
            if (playtime > 7200)
            {
                _scene.OnGameAchieve(1);
            }
            if (playtime > 72000)
            {
                _scene.OnGameAchieve(2);
            }
            if (_scene._save.GetItemCount("ep") == _scene._save.GetItemClearCount("ep"))
            {
                _scene.OnGameAchieve(2);
            }
            if (_db.GetGMQuestClearCount(0))
            {
                _scene.OnGameAchieve(13);
            }

            // First entry with dlc 3 plays the reveal animation chosen by the previous scene's
            // name.
            if (strTrigger == "First" && _dlc == 3)
            {
                coOutside = runOutside();
                StartCoroutine(coOutside);
            }
        }

        // The _Shopopen guard keeps a second Open from starting another coroutine while a week
        // runs. The report panels are switched on before the run starts.
        if (strTrigger == "Open")
        {
            if (!_Shopopen)
            {
                _Shopopen = true;
                _Shopskip = false;
                if (!_Open.activeSelf) _Open.SetActive(true);
                if (!_Paper_b.activeSelf) _Paper_b.SetActive(true);
                if (!_Paper_s.activeSelf) _Paper_s.SetActive(true);
                coShopopen = Shopopen();
                StartCoroutine(coShopopen);
            }
        }

        // Payday paper. Daily customers are _costomer_day plus this week's _costomer_delta; weekly
        // sales are wallet * customers * 7; revenue is sales / 100 * profit. Example: 20 + 5
        // customers, wallet 3,000 + 500 and profit 10 give sales 3,500 * 25 * 7 = 612,500 and
        // revenue 6,125 * 10 = 61,250, which is added to the funds. The division happens first, so
        // weekly sales below 100 earn nothing.
        if (strTrigger == "Paper_b")
        {
            UpdateData();

            _Paper_b_Name.text = _db.GetSytemStr("game_11_0") + _db.GetVar("$이름", _language) + _db.GetSytemStr("game_11_1");

            int costomer = _costomer_day + _costomer_delta;
            int Sales = (_wallet_base + _wallet_delta) * costomer * 7;
            int Revenue = Sales / 100 * _profit;
            int Funds = _store + Revenue;

            _db.SetVar("$전주손님", costomer);
            _db.SetVar("$전주매출", Sales);

            string strPlus = "";
            strPlus = strPlus + _db.GetSytemStr("game_12_0") + (costomer * 7).ToString() + _db.GetSytemStr("game_12_1") + "\n";
            strPlus = strPlus + getMoney(_wallet_base + _wallet_delta) + "\n";
            strPlus += "\n";
            strPlus = strPlus + getMoney(Sales) + "\n";
            strPlus = strPlus + _profit.ToString() + "%\n";
            strPlus = strPlus + getMoney(Revenue) + "\n";
            strPlus += "\n";
            strPlus = strPlus + getMoney(Funds) + "\n";
            _Paper_b_Store.text = strPlus;

            // The funds are written here, not in Shopopen, whose totals are display only. The
            // customer base then grows by delta * costomer_In / 100 with integer division: delta 5
            // with costomer_In 50 adds 2. The stored delta is cleared so the next week starts from
            // 0.
            _db.SetVar("$편의점자금", Funds);
            _costomer_day += _costomer_delta * _base.costomer_In / 100;
            _db.SetVar("$손님수", _costomer_day);
            _db.SetVar("$손님변화", 0);

            // Weeks since day 1, mod 4; 0 means payday. Shopopen has already moved the day on by
            // 7, so day 29 gives 28 / 7 = 4, and 4 mod 4 = 0.
            int count = (_day - 1) / 7;
            count %= 4;

            if (count == 0)
            {
                // Hourly wage is Salary_min plus one Salary2 per full Salary1 of weekly sales,
                // capped at Salary_max. With 8,000, 100,000 and 100, sales of 612,500 give 8,000 +
                // 6 * 100 = 8,600 an hour, or 1,376,000 for 8 * 20 hours. Percent tax tax_i, the
                // table income tax and five living costs are subtracted. The rest is added to
                // pocket money, which goes down when costs exceed pay.
                int tSalary = _base.Salary_min + (Sales / _base.Salary1) * _base.Salary2;
                if (tSalary > _base.Salary_max)
                {
                    tSalary = _base.Salary_max;
                }
                _db.SetVar("$시급", tSalary);

                strPlus = "";
                strPlus = strPlus + getMoney(tSalary) + "\n";
                int Salary = tSalary * 8 * 20;
                strPlus = strPlus + getMoney(Salary) + "\n";
                strPlus += "\n";
                strPlus += "\n";
                int tax = Salary * _base.tax_i / 100;
                strPlus = strPlus + getMoney(tax) + "\n";
                int incomeTax = _db.GetGmIncomeTax(Salary);
                strPlus = strPlus + getMoney(incomeTax) + "\n";
                strPlus += "\n";
                Salary = Salary - tax - incomeTax;
                strPlus = strPlus + getMoney(Salary) + "\n";
                _Paper_b_Salary1.text = strPlus;

                strPlus = "";
                strPlus = strPlus + getMoney(_base.house) + "\n";
                strPlus = strPlus + getMoney(_base.phone) + "\n";
                strPlus = strPlus + getMoney(_base.electric) + "\n";
                strPlus = strPlus + getMoney(_base.trans) + "\n";
                strPlus = strPlus + getMoney(_base.etc) + "\n";
                strPlus += "\n";
                Salary = Salary - _base.house - _base.phone - _base.electric - _base.trans - _base.etc;
                strPlus = strPlus + getMoney(Salary) + "\n";
                strPlus += "\n";
                _money += Salary;
                strPlus = strPlus + getMoney(_money) + "\n";
                _db.SetVar("$소지금", _money);
                _Paper_b_Salary2.text = strPlus;

                _Paper_b_Desc2.text = "";
                _scene.OnGameAchieve(9);
            }
            else
            {
                // Off weeks show the weeks left to payday: count 1 gives 3.
                count = 4 - count;
                _Paper_b_Salary1.text = "";
                _Paper_b_Salary2.text = "";
                _Paper_b_Desc2.text = _db.GetSytemStr("game_13_0") + count.ToString() + _db.GetSytemStr("game_13_1");
            }

            strPlus = "";
            strPlus += _db.GetSytemStr("game_14");
            strPlus += _db.GetSytemStr("game_15");
            strPlus += _db.GetSytemStr("game_16");
            // _costomer_delta still holds this week's value here and is cleared just below. Both
            // lines show only when promotions raised customers; the second shows the lasting
            // growth added above.
            if (_costomer_delta > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_17_0") + _costomer_delta.ToString() + _db.GetSytemStr("game_17_1");
            }
            if (_costomer_delta > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_18_0") + (_costomer_delta * _base.costomer_In / 100).ToString() + _db.GetSytemStr("game_18_1");
            }
            _Paper_b_Desc1.text = strPlus;

            _costomer_delta = 0;

            _scene._sound.PlayUI("shop_paper");
        }

        // Same settlement as Paper_b without the salary block, so any change to the sales formula
        // has to be made in both.
        if (strTrigger == "Paper_s")
        {
            UpdateData();

            int costomer = _costomer_day + _costomer_delta;
            int Sales = (_wallet_base + _wallet_delta) * costomer * 7;
            int Revenue = Sales / 100 * _profit;
            int Funds = _store + Revenue;

            _db.SetVar("$전주손님", costomer);
            _db.SetVar("$전주매출", Sales);

            string strPlus = "";
            strPlus = strPlus + _db.GetSytemStr("game_12_0") + (costomer * 7).ToString() + _db.GetSytemStr("game_12_1") + "\n";
            strPlus = strPlus + getMoney(_wallet_base + _wallet_delta) + "\n";
            strPlus += "\n";
            strPlus = strPlus + getMoney(Sales) + "\n";
            strPlus = strPlus + _profit.ToString() + "%\n";
            strPlus = strPlus + getMoney(Revenue) + "\n";
            strPlus += "\n";
            strPlus = strPlus + getMoney(Funds) + "\n";
            _Paper_s_Store.text = strPlus;

            _db.SetVar("$편의점자금", Funds);
            _costomer_day += _costomer_delta * _base.costomer_In / 100;
            _db.SetVar("$손님수", _costomer_day);
            _db.SetVar("$손님변화", 0);

            strPlus = "";
            strPlus += _db.GetSytemStr("game_14");
            strPlus += _db.GetSytemStr("game_15");
            strPlus += _db.GetSytemStr("game_16");
            if (_costomer_delta > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_17_0") + _costomer_delta.ToString() + _db.GetSytemStr("game_17_1");
            }
            if (_costomer_delta > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_18_0") + (_costomer_delta * _base.costomer_In / 100).ToString() + _db.GetSytemStr("game_18_1");
            }
            _Paper_s_Desc.text = strPlus;

            _costomer_delta = 0;

            _scene._sound.PlayUI("shop_paper");
        }
    }

    /// <summary>
    /// Fills the phone page named by the trigger. Each list page hides all its nodes first and
    /// fills them from index 0. The message pages pick one thread per character and rebuild saved
    /// lines.
    /// </summary>
    public void OnSetPhone(string strTrigger)
    {
        if (strTrigger == "Phone_Main")
        {
            UpdateMainIcon();
        }

        // Lists each bonus variable that is above 0. Money bonuses go through getMoney; the others
        // are plain numbers, and the $DLC2보너스 one has a percent sign. With no bonus, game_24 is
        // shown.
        if (strTrigger == "Phone_Info")
        {
            string strPlus = "";
            int iPlus = 0;

            iPlus = _db.GetVarInt("$편수희보너스");
            if (iPlus > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_19_0") + "<color='#ff0000'>+ " + getMoney(iPlus) + "</color>" + _db.GetSytemStr("game_19_1") + "\n\n";
            }

            iPlus = _db.GetVarInt("$아델라보너스");
            if (iPlus > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_20_0") + "<color='#ff0000'>+ " + getMoney(iPlus) + "</color>" + _db.GetSytemStr("game_20_1") + "\n\n";
            }

            iPlus = _db.GetVarInt("$방예나보너스");
            if (iPlus > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_21_0") + "<color='#ff0000'>+ " + iPlus.ToString() + "</color>" + _db.GetSytemStr("game_21_1") + "\n\n";
            }

            iPlus = _db.GetVarInt("$솔로보너스");
            if (iPlus > 0)
            {
                strPlus = strPlus + _db.GetSytemStr("game_22_0") + "<color='#ff0000'>+ " + getMoney(iPlus) + "</color>" + _db.GetSytemStr("game_22_1") + "\n\n";
            }

            if (_dlc == 1)
            {
                iPlus = _db.GetVarInt("$DLC1보너스");
                if (iPlus > 0)
                {
                    strPlus = strPlus + _db.GetSytemStr("game_23_0") + "<color='#ff0000'>+ " + iPlus.ToString() + "</color>" + _db.GetSytemStr("game_23_1") + "\n\n";
                }
            }

            if (_dlc == 2)
            {
                iPlus = _db.GetVarInt("$DLC2보너스");
                if (iPlus > 0)
                {
                    strPlus = strPlus + _db.GetSytemStr("game_77_0") + "<color='#ff0000'>+ " + iPlus.ToString() + "%</color>" + _db.GetSytemStr("game_77_1") + "\n\n";
                }
            }

            if (strPlus == "")
            {
                strPlus = _db.GetSytemStr("game_24");
            }

            _Phone._Info_Text.text = strPlus;
        }

        // The character page opens on character 1.
        if (strTrigger == "Phone_Some")
        {
            _scene._sound.PlayUI("click");
            OnClickPhone(1);
        }

        // Action list of up to six events. An event qualifies when its dlc matches and it is not
        // both cleared and played. On the end day for the current _dlc, its name must also start
        // with one of three lock strings. For charater1 values 1 to 3, GetGMEventNowCharAction
        // must be false for both other characters. Qualifying events with a met condition get an
        // active entry; the rest get a disabled entry only when their disable condition holds.
        if (strTrigger == "Phone_Action")
        {
            _scene._sound.PlayUI("click");
            int j = 0;
            int i;
            // The day comes from $영업일 here, while UpdateMainIcon's copy of this filter uses _day.
            // The list and the home badge agree only while both hold the same value.
            int iDay = _db.GetVarInt("$영업일");

            _Phone._Act_Node[0].gameObject.SetActive(false);
            _Phone._Act_Node[1].gameObject.SetActive(false);
            _Phone._Act_Node[2].gameObject.SetActive(false);
            _Phone._Act_Node[3].gameObject.SetActive(false);
            _Phone._Act_Node[4].gameObject.SetActive(false);
            _Phone._Act_Node[5].gameObject.SetActive(false);
            for (i = 0; i < _db.GetGMEventCount(); i++)
            {
                tse_DataMgr.GMEvent tEvent = _db.GetGMEvent(i);
                if (tEvent != null
                    && tEvent.dlc == _dlc
                    && (tEvent.clear == 0 || tEvent.play == 0)
                    && (_dlc != 0 || iDay != _base.end || tEvent.name.IndexOf(_db.GetSytemStr("lock_0")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_1")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_2")) == 0)
                    && (_dlc != 1 || iDay != _base.enddlc1 || tEvent.name.IndexOf(_db.GetSytemStr("lock_3")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_4")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_5")) == 0)
                    && (_dlc != 2 || iDay != _base.enddlc2 || tEvent.name.IndexOf(_db.GetSytemStr("lock_6")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_7")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_8")) == 0)
                    && (_dlc != 3 || iDay != _base.enddlc3 || tEvent.name.IndexOf(_db.GetSytemStr("lock_9")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_10")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_11")) == 0)
                    && (tEvent.charater1 != 1 || !_db.GetGMEventNowCharAction(2))
                    && (tEvent.charater1 != 1 || !_db.GetGMEventNowCharAction(3))
                    && (tEvent.charater1 != 2 || !_db.GetGMEventNowCharAction(1))
                    && (tEvent.charater1 != 2 || !_db.GetGMEventNowCharAction(3))
                    && (tEvent.charater1 != 3 || !_db.GetGMEventNowCharAction(1))
                    && (tEvent.charater1 != 3 || !_db.GetGMEventNowCharAction(2))
                    )
                {
                    if (_db.GMIf(tEvent.condition))
                    {
                        _Phone._Act_ID[j] = tEvent.id;
                        _Phone._Act_Title[j].text = tEvent.name;

                        // Events 79, 116, 155 and 184 pay money rather than cost it, and
                        // OnClickPhone and OnConfirmPhone treat the same ids as income. The three
                        // lists must stay in step.
                        if (tEvent.id == 29) _Phone._Act_Desc[j].text = _db.GetSytemStr("game_25_0") + "<color='#ff0000'>+ " + getMoney(_db.GetGmbase().end_p_bonus) + "</color>" + _db.GetSytemStr("game_25_1");
                        else if (tEvent.id == 57) _Phone._Act_Desc[j].text = _db.GetSytemStr("game_26_0") + "<color='#ff0000'>+ " + getMoney(_db.GetGmbase().end_a_bonus) + "</color>" + _db.GetSytemStr("game_26_1");
                        else if (tEvent.id == 76) _Phone._Act_Desc[j].text = _db.GetSytemStr("game_27_0") + "<color='#ff0000'>+ " + _db.GetGmbase().end_b_bonus.ToString() + "</color>" + _db.GetSytemStr("game_27_1");
                        else if (tEvent.id == 78) _Phone._Act_Desc[j].text = _db.GetSytemStr("game_28_0") + "<color='#ff0000'>+ " + getMoney(_db.GetGmbase().end_s_bonus) + "</color>" + _db.GetSytemStr("game_28_1");
                        else if (tEvent.id == 79 || tEvent.id == 116 || tEvent.id == 155 || tEvent.id == 184) _Phone._Act_Desc[j].text = "<color='#ff0000'>+ " + getMoney(tEvent.money) + "</color>";
                        else if (tEvent.money == 0) _Phone._Act_Desc[j].text = getMoney(tEvent.money);
                        else _Phone._Act_Desc[j].text = "<color='#ff0000'>- " + getMoney(tEvent.money) + "</color>";

                        // charater1 picks the main portrait, icons 0 to 3. charater2 and charater3
                        // add up to two more portraits, which stay hidden unless the value is 1 to
                        // 3.
                        if (tEvent.charater1 == 0)
                        {
                            _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon0");
                        }
                        if (tEvent.charater1 == 1)
                        {
                            _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                        }
                        if (tEvent.charater1 == 2)
                        {
                            _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                        }
                        if (tEvent.charater1 == 3)
                        {
                            _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                        }

                        _Phone._Act_Char2[j].gameObject.SetActive(false);
                        if (tEvent.charater2 == 1)
                        {
                            _Phone._Act_Char2[j].gameObject.SetActive(true);
                            _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                        }
                        if (tEvent.charater2 == 2)
                        {
                            _Phone._Act_Char2[j].gameObject.SetActive(true);
                            _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                        }
                        if (tEvent.charater2 == 3)
                        {
                            _Phone._Act_Char2[j].gameObject.SetActive(true);
                            _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                        }

                        _Phone._Act_Char3[j].gameObject.SetActive(false);
                        if (tEvent.charater3 == 1)
                        {
                            _Phone._Act_Char3[j].gameObject.SetActive(true);
                            _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                        }
                        if (tEvent.charater3 == 2)
                        {
                            _Phone._Act_Char3[j].gameObject.SetActive(true);
                            _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                        }
                        if (tEvent.charater3 == 3)
                        {
                            _Phone._Act_Char3[j].gameObject.SetActive(true);
                            _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                        }

                        _Phone._Act_Node[j].interactable = true;
                        _Phone._Act_Node[j].gameObject.SetActive(true);
                        j++;

                        if (j == 6) break;
                    }
                    else
                    {
                        // A disabled entry stores id 0 and is not interactable, so the confirm
                        // path never reads it.
                        if(tEvent.disable_condition != null && _db.GMIf(tEvent.disable_condition))
                        {
                            _Phone._Act_ID[j] = 0;
                            _Phone._Act_Title[j].text = tEvent.name;
                            _Phone._Act_Desc[j].text = "<color='#ff0000'>" + tEvent.disable_desc + "</Color>";

                            if (tEvent.charater1 == 0)
                            {
                                _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon0");
                            }
                            if (tEvent.charater1 == 1)
                            {
                                _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                            }
                            if (tEvent.charater1 == 2)
                            {
                                _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                            }
                            if (tEvent.charater1 == 3)
                            {
                                _Phone._Act_Char1[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                            }

                            _Phone._Act_Char2[j].gameObject.SetActive(false);
                            if (tEvent.charater2 == 1)
                            {
                                _Phone._Act_Char2[j].gameObject.SetActive(true);
                                _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                            }
                            if (tEvent.charater2 == 2)
                            {
                                _Phone._Act_Char2[j].gameObject.SetActive(true);
                                _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                            }
                            if (tEvent.charater2 == 3)
                            {
                                _Phone._Act_Char2[j].gameObject.SetActive(true);
                                _Phone._Act_Char2[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                            }

                            _Phone._Act_Char3[j].gameObject.SetActive(false);
                            if (tEvent.charater3 == 1)
                            {
                                _Phone._Act_Char3[j].gameObject.SetActive(true);
                                _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
                            }
                            if (tEvent.charater3 == 2)
                            {
                                _Phone._Act_Char3[j].gameObject.SetActive(true);
                                _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
                            }
                            if (tEvent.charater3 == 3)
                            {
                                _Phone._Act_Char3[j].gameObject.SetActive(true);
                                _Phone._Act_Char3[j].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
                            }

                            _Phone._Act_Node[j].interactable = false;
                            _Phone._Act_Node[j].gameObject.SetActive(true);
                            j++;

                            if (j == 6) break;
                        }
                    }
                }
            }

            // The heading depends only on whether any entry, active or disabled, was placed.
            if (j == 0)
            {
                _Phone._Act_Head.text = _db.GetSytemStr("game_29");
            }
            else
            {
                _Phone._Act_Head.text = _db.GetSytemStr("game_30");
            }
        }

        // Quest list of up to five accepted, uncleared quests with this dlc. The state marker
        // shows when a quest's end condition is met, and OnClickPhone uses that marker to choose
        // between a hint and the completion dialog.
        if (strTrigger == "Phone_Quest")
        {
            _scene._sound.PlayUI("click");
            int count = 0;

            _Phone._Quest_Node[0].gameObject.SetActive(false);
            _Phone._Quest_Node[1].gameObject.SetActive(false);
            _Phone._Quest_Node[2].gameObject.SetActive(false);
            _Phone._Quest_Node[3].gameObject.SetActive(false);
            _Phone._Quest_Node[4].gameObject.SetActive(false);
            for (int i = 0; i < _db.GetGMQuestCount(); i++)
            {
                tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(i);
                if (tQuest != null
                    && tQuest.dlc == _dlc
                    && tQuest.accept > 0
                    && tQuest.clear == 0
                    )
                {
                    _Phone._Quest_Node[count].gameObject.SetActive(true);
                    _Phone._Quest_ID[count] = tQuest.id;
                    _Phone._Quest_Obj[count]._name.text = tQuest.name;
                    _Phone._Quest_Obj[count]._story.text = tQuest.text_start;
                    _Phone._Quest_Obj[count]._reward.text = tQuest.desc_r;
                    _Phone._Quest_Obj[count]._char.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + _db.GetGMVipFile(tQuest.vip));
                    if (_db.GMIf(tQuest.condition_end))
                    {
                        _Phone._Quest_Obj[count]._state.gameObject.SetActive(true);
                        _Phone._Quest_Obj[count]._image.gameObject.SetActive(false);
                    }
                    else
                    {
                        _Phone._Quest_Obj[count]._state.gameObject.SetActive(false);
                        _Phone._Quest_Obj[count]._image.gameObject.SetActive(false);
                    }
                    count++;

                    if (count == 5) break;
                }
            }

            if (count == 0)
            {
                _Phone._Quest_Notice.text = _db.GetSytemStr("game_31");
            }
            else
            {
                _Phone._Quest_Notice.text = _db.GetSytemStr("game_32");
            }
        }

        // Each dlc value opens its own present tab: tab 1 for 0, and tabs 4, 5 and 6 for 1, 2 and
        // 3.
        if (strTrigger == "Phone_Present")
        {
            _scene._sound.PlayUI("click");

            if (_dlc == 0)
            {
                UpdatePhonePresent(1);
            }

            if (_dlc == 1)
            {
                UpdatePhonePresent(4);
            }

            if (_dlc == 2)
            {
                UpdatePhonePresent(5);
            }

            if (_dlc == 3)
            {
                UpdatePhonePresent(6);
            }
        }

        // Back to the thread picker. The thread ids are cleared, UpdateMsgNormalChat picks one
        // everyday thread per character, and new badges show for threads whose select value is
        // still 0.
        if (strTrigger == "Phone_Msg" || strTrigger == "Phone_Msg_Chat_Left")
        {
            _scene._sound.PlayUI("click");

            _Phone._Msg_Select.SetActive(true);
            _Phone._Msg_Chat.SetActive(false);

            _Phone._Msg_Char_ID1 = 0;
            _Phone._Msg_Char_ID2 = 0;
            _Phone._Msg_Char_ID3 = 0;

            _Phone._Msg_Char_New1.SetActive(false);
            _Phone._Msg_Char_New2.SetActive(false);
            _Phone._Msg_Char_New3.SetActive(false);

            UpdateMsgNormalChat();

            if (_Phone._Msg_New_ID1 > 0)
            {
                _Phone._Msg_Char_New1.gameObject.SetActive(true);
            }

            if (_Phone._Msg_New_ID2 > 0)
            {
                _Phone._Msg_Char_New2.gameObject.SetActive(true);
            }

            if (_Phone._Msg_New_ID3 > 0)
            {
                _Phone._Msg_Char_New3.gameObject.SetActive(true);
            }

        }

        // Opens character 1's thread, and does nothing when its id is 0. Old chat nodes are
        // destroyed from the last child back. Destroy only takes effect at the end of the frame,
        // so childCount stays valid inside the loop. A thread with no saved progress shows its
        // first line. Otherwise line is reset to 0 and every saved line is inserted again, which
        // rebuilds the view up to where the player stopped.
        if (strTrigger == "Phone_Char_1")
        {
            if (_Phone._Msg_Char_ID1 == 0) return;

            _scene.OnGameAchieve(10);
            _Phone._Msg_Select.SetActive(false);
            _Phone._Msg_Chat.SetActive(true);

            int tTotal = _Phone._Msg_Char_Content.transform.childCount;
            for (int i = 0; i < tTotal; i++)
            {
                Destroy(_Phone._Msg_Char_Content.transform.GetChild(tTotal - 1 - i).gameObject);
            }
            _phone_chat_line = 0;

            _scene._sound.PlayUI("chat");

            GameObject newObj = Instantiate(_Phone._Msg_Char_Node[0]);
            newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _phone_chat_line++;
            newObj.GetComponent<LMChatNode>()._desc.text = _db.GetSytemStr("game_33");

            _Phone._Msg_Char_Data = _db.GetGMMsg(_Phone._Msg_Char_ID1);
            if (_Phone._Msg_Char_Data.line == 0)
            {
                OnInsertChat();
            }
            else
            {
                int iLine = _Phone._Msg_Char_Data.line;
                _Phone._Msg_Char_Data.line = 0;
                for (int i = 0; i < iLine; i++)
                {
                    OnInsertChat();
                }
                _Phone._Msg_Char_Scroll.value = 0;
                StartCoroutine(OnSetPhoneMsgChatScroll());
            }
        }

        // Same as Phone_Char_1 for character 2, with header game_34.
        if (strTrigger == "Phone_Char_2")
        {
            if (_Phone._Msg_Char_ID2 == 0) return;

            _scene.OnGameAchieve(10);
            _Phone._Msg_Select.SetActive(false);
            _Phone._Msg_Chat.SetActive(true);

            int tTotal = _Phone._Msg_Char_Content.transform.childCount;
            for (int i = 0; i < tTotal; i++)
            {
                Destroy(_Phone._Msg_Char_Content.transform.GetChild(tTotal - 1 - i).gameObject);
            }
            _phone_chat_line = 0;

            _scene._sound.PlayUI("chat");

            GameObject newObj = Instantiate(_Phone._Msg_Char_Node[0]);
            newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _phone_chat_line++;
            newObj.GetComponent<LMChatNode>()._desc.text = _db.GetSytemStr("game_34");

            _Phone._Msg_Char_Data = _db.GetGMMsg(_Phone._Msg_Char_ID2);
            if (_Phone._Msg_Char_Data.line == 0)
            {
                OnInsertChat();
            }
            else
            {
                int iLine = _Phone._Msg_Char_Data.line;
                _Phone._Msg_Char_Data.line = 0;
                for (int i = 0; i < iLine; i++)
                {
                    OnInsertChat();
                }
                _Phone._Msg_Char_Scroll.value = 0;
                StartCoroutine(OnSetPhoneMsgChatScroll());
            }
        }

        // Same as Phone_Char_1 for character 3, with header game_35.
        if (strTrigger == "Phone_Char_3")
        {
            if (_Phone._Msg_Char_ID3 == 0) return;

            _scene.OnGameAchieve(10);
            _Phone._Msg_Select.SetActive(false);
            _Phone._Msg_Chat.SetActive(true);

            int tTotal = _Phone._Msg_Char_Content.transform.childCount;
            for (int i = 0; i < tTotal; i++)
            {
                Destroy(_Phone._Msg_Char_Content.transform.GetChild(tTotal - 1 - i).gameObject);
            }
            _phone_chat_line = 0;

            _scene._sound.PlayUI("chat");

            GameObject newObj = Instantiate(_Phone._Msg_Char_Node[0]);
            newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            _phone_chat_line++;
            newObj.GetComponent<LMChatNode>()._desc.text = _db.GetSytemStr("game_35");

            _Phone._Msg_Char_Data = _db.GetGMMsg(_Phone._Msg_Char_ID3);
            if (_Phone._Msg_Char_Data.line == 0)
            {
                OnInsertChat();
            }
            else
            {
                int iLine = _Phone._Msg_Char_Data.line;
                _Phone._Msg_Char_Data.line = 0;
                for (int i = 0; i < iLine; i++)
                {
                    OnInsertChat();
                }
                _Phone._Msg_Char_Scroll.value = 0;
                StartCoroutine(OnSetPhoneMsgChatScroll());
            }
        }

        // Center and right taps advance the open thread by one line; they are ignored while the
        // thread picker is showing.
        if (strTrigger == "Phone_Msg_Chat_Center" || strTrigger == "Phone_Msg_Chat_Right")
        {
            if (_Phone._Msg_Chat.activeSelf)
            {
                OnInsertChat();
                _Phone._Msg_Char_Scroll.value = 0;
                StartCoroutine(OnSetPhoneMsgChatScroll());
            }
        }
    }

    /// <summary>
    /// Appends the next line of the open thread and advances its line counter. The $이름; token is
    /// replaced with the 주인공 speaker string and #t= is removed; the text is then split on ';' into
    /// speaker and payload. Type 0 is text, type 1 an image, and type 2 a present that only the 주인공
    /// speaker can send. A type and speaker pair with no matching bubble adds nothing and leaves
    /// line unchanged.
    /// </summary>
    public void OnInsertChat()
    {
        if (_Phone._Msg_Char_Data == null) return;
        // At or past the end of the thread, no node is added.
        if (_Phone._Msg_Char_Data.line >= _Phone._Msg_Char_Data.data.Count) return;

        int type = _Phone._Msg_Char_Data.data[_Phone._Msg_Char_Data.line].type;
        string[] strArr = _Phone._Msg_Char_Data.data[_Phone._Msg_Char_Data.line].text.Replace("$이름;", "주인공").Replace("#t=", "").Split(';');
        GameObject newObj = null;
        int itemID = 0;

        // Three short speaker strings are mapped to the full names that the checks below expect.
        if (strArr[0] == "수희") strArr[0] = "편수희";
        if (strArr[0] == "델라") strArr[0] = "아델라";
        if (strArr[0] == "예나") strArr[0] = "방예나";

        // Payloads under 16 characters use the short bubble and 16 or more the long one, so length
        // 15 is short and 16 is long. 주인공 lines use nodes 4 and 5, other speakers nodes 1 and 2.
        if (type == 0 && strArr[0] == "주인공" && strArr[1].Length < 16)
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[4]);
        }
        if (type == 0 && strArr[0] != "주인공" && strArr[1].Length < 16)
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[1]);
        }
        if (type == 0 && strArr[0] == "주인공" && strArr[1].Length > 15)
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[5]);
        }
        if (type == 0 && strArr[0] != "주인공" && strArr[1].Length > 15)
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[2]);
        }
        if (type == 1 && strArr[0] == "주인공")
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[6]);
        }
        if (type == 1 && strArr[0] != "주인공")
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[3]);
        }
        if (type == 2 && strArr[0] == "주인공")
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[7]);
        }

        if (newObj == null) return;

        LMChatNode tNode = newObj.GetComponent<LMChatNode>();
        // The three named speakers use icons 1 to 3, and any other speaker except 주인공 uses icon 0.
        // 주인공 bubbles get no portrait.
        if (strArr[0] == "편수희")
        {
            tNode._photo.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon1");
        }
        else if (strArr[0] == "아델라")
        {
            tNode._photo.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon2");
        }
        else if (strArr[0] == "방예나")
        {
            tNode._photo.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon3");
        }
        else if (strArr[0] != "주인공")
        {
            tNode._photo.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_icon0");
        }
        if (strArr[0] != "주인공" && tNode._name != null) tNode._name.text = strArr[0];

        // Languages 2 to 4 replace the displayed speaker name with fixed localized strings.
        if (_language == 2 && strArr[0] == "편수희" && tNode._name != null) tNode._name.text = "Soohee";
        if (_language == 2 && strArr[0] == "아델라" && tNode._name != null) tNode._name.text = "Adela";
        if (_language == 2 && strArr[0] == "방예나" && tNode._name != null) tNode._name.text = "Yena";

        if (_language == 3 && strArr[0] == "편수희" && tNode._name != null) tNode._name.text = "平秀熙";
        if (_language == 3 && strArr[0] == "아델라" && tNode._name != null) tNode._name.text = "艾德菈";
        if (_language == 3 && strArr[0] == "방예나" && tNode._name != null) tNode._name.text = "方藝娜";

        if (_language == 4 && strArr[0] == "편수희" && tNode._name != null) tNode._name.text = "平秀熙";
        if (_language == 4 && strArr[0] == "아델라" && tNode._name != null) tNode._name.text = "艾德菈";
        if (_language == 4 && strArr[0] == "방예나" && tNode._name != null) tNode._name.text = "方艺娜";

        // For a present line the payload is the present id. An unparsable id leaves itemID at 0,
        // so present 0's name is shown.
        if (strArr[0] == "주인공" && type == 2)
        {
            itemID = 0;
            int.TryParse(strArr[1], out itemID);
            tNode._name.text = "[" + _db.GetGMPresent(itemID).name + "]";
        }
        if (strArr[0] == "주인공" && type == 2)
        {
            tNode._text.text = _db.GetSytemStr("game_36");
        }
        if (type == 0 && tNode._text != null)
        {
            tNode._text.text = strArr[1];
        }
        // Language 2 also replaces the 주인공 string inside the text with the player's name.
        if (type == 0 && tNode._text != null && _language == 2)
        {
            tNode._text.text = strArr[1].Replace("주인공", _db.GetVar("$이름", _language));
        }

        // Image lines load a sprite named by a speaker prefix plus the payload.
        if (strArr[0] == "편수희" && type == 1 && tNode._img != null)
        {
            tNode._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "suhi_" + strArr[1]);
        }
        else if (strArr[0] == "아델라" && type == 1 && tNode._img != null)
        {
            tNode._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "adela_" + strArr[1]);
        }
        else if (strArr[0] == "방예나" && type == 1 && tNode._img != null)
        {
            tNode._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "yena_" + strArr[1]);
        }
        else if (type == 1 && tNode._img != null)
        {
            tNode._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "my_" + strArr[1]);
        }
        else if (type == 2 && tNode._img != null)
        {
            tNode._img.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "present_" + strArr[1]);
        }

        newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
        newObj.transform.localScale = new Vector3(1f, 1f, 1f);
        // line is advanced after the node is parented and is stored through SetGMMsgView, so the
        // replay in Phone_Char_N can rebuild the thread later.
        _Phone._Msg_Char_Data.line++;

        // When the thread ends, a footer is added. Threads with ids above 100, the ones
        // UpdateMsgPresentChat picks from 101 on, also show that character's 호감도 variable. The
        // last SetGMMsgView argument is 1 here and 0 while lines remain.
        if (_Phone._Msg_Char_Data.line == _Phone._Msg_Char_Data.data.Count)
        {
            newObj = Instantiate(_Phone._Msg_Char_Node[0]);
            newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
            newObj.transform.localScale = new Vector3(1f, 1f, 1f);
            tNode = newObj.GetComponent<LMChatNode>();
            tNode._desc.text = _db.GetSytemStr("game_37");

            if (_Phone._Msg_Char_Data.id > 100)
            {
                newObj = Instantiate(_Phone._Msg_Char_Node[8]);
                newObj.transform.SetParent(_Phone._Msg_Char_Content.transform);
                newObj.transform.localScale = new Vector3(1f, 1f, 1f);
                tNode = newObj.GetComponent<LMChatNode>();
                if (_Phone._Msg_Char_Data.charater == 1)
                {
                    tNode._desc.text = _db.GetSytemStr("game_38_0") + _db.GetVarInt("$편수희호감도").ToString() + _db.GetSytemStr("game_38_1");
                }
                if (_Phone._Msg_Char_Data.charater == 2)
                {
                    tNode._desc.text = _db.GetSytemStr("game_39_0") + _db.GetVarInt("$아델라호감도").ToString() + _db.GetSytemStr("game_39_1");
                }
                if (_Phone._Msg_Char_Data.charater == 3)
                {
                    tNode._desc.text = _db.GetSytemStr("game_40_0") + _db.GetVarInt("$방예나호감도").ToString() + _db.GetSytemStr("game_40_1");
                }
            }

            _db.SetGMMsgView(_Phone._Msg_Char_Data.id, _day, _Phone._Msg_Char_Data.line, 1);
        }
        else
        {
            _db.SetGMMsgView(_Phone._Msg_Char_Data.id, _day, _Phone._Msg_Char_Data.line, 0);
        }
        _scene._sound.PlayUI("chat");
    }

    public void UpdateMsgPresentChat()
    {
        _Phone._Msg_Char_ID1 = 0;
        _Phone._Msg_Char_ID2 = 0;
        _Phone._Msg_Char_ID3 = 0;

        for (int ic = 101; ic < _db.GetGMMsgCount(); ic++)
        {
            tse_DataMgr.GMMsg tMsg = _db.GetGMMsg(ic);
            if (tMsg != null
                && tMsg.dlc == _dlc
                && !(tMsg.charater == 1 && _Phone._Msg_Char_ID1 > 0)
                && !(tMsg.charater == 2 && _Phone._Msg_Char_ID2 > 0)
                && !(tMsg.charater == 3 && _Phone._Msg_Char_ID3 > 0)
                && tMsg.clear == 0
                && _db.GMIf(tMsg.condition)
                )
            {
                if (tMsg.charater == 1)
                {
                    _Phone._Msg_Char_ID1 = tMsg.id;
                }
                if (tMsg.charater == 2)
                {
                    _Phone._Msg_Char_ID2 = tMsg.id;
                }
                if (tMsg.charater == 3)
                {
                    _Phone._Msg_Char_ID3 = tMsg.id;
                }

                if (tMsg.charater == 1 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID1 = tMsg.id;
                }
                if (tMsg.charater == 2 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID2 = tMsg.id;
                }
                if (tMsg.charater == 3 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID3 = tMsg.id;
                }

                _db.SetGMMsgView(tMsg.id, _day, 0, 0);
            }
        }
    }

    /// <summary>
    /// Picks the everyday thread for each character from ids 0 to 100, and the first match wins. A
    /// thread cleared earlier today still qualifies, so it stays visible for the rest of the day.
    /// Chat ids and new ids are reset first, and a thread counts as new while its select value is
    /// 0. Matched threads are stamped with today and keep their line and select.
    /// </summary>
    public void UpdateMsgNormalChat()
    {
        _Phone._Msg_New_ID1 = 0;
        _Phone._Msg_New_ID2 = 0;
        _Phone._Msg_New_ID3 = 0;

        _Phone._Msg_Char_ID1 = 0;
        _Phone._Msg_Char_ID2 = 0;
        _Phone._Msg_Char_ID3 = 0;

        for (int ic = 0; ic < 101; ic++)
        {
            tse_DataMgr.GMMsg tMsg = _db.GetGMMsg(ic);
            if (tMsg != null
                && tMsg.dlc == _dlc
                && !(tMsg.charater == 1 && _Phone._Msg_Char_ID1 > 0)
                && !(tMsg.charater == 2 && _Phone._Msg_Char_ID2 > 0)
                && !(tMsg.charater == 3 && _Phone._Msg_Char_ID3 > 0)
                && (tMsg.clear == 0 || tMsg.clear == _day)
                && _db.GMIf(tMsg.condition)
                )
            {
                _db.SetGMMsgView(tMsg.id, _day, tMsg.line, tMsg.select);
                if (tMsg.charater == 1)
                {
                    _Phone._Msg_Char_ID1 = tMsg.id;
                }
                if (tMsg.charater == 2)
                {
                    _Phone._Msg_Char_ID2 = tMsg.id;
                }
                if (tMsg.charater == 3)
                {
                    _Phone._Msg_Char_ID3 = tMsg.id;
                }

                if (tMsg.charater == 1 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID1 = tMsg.id;
                }
                if (tMsg.charater == 2 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID2 = tMsg.id;
                }
                if (tMsg.charater == 3 && tMsg.select == 0)
                {
                    _Phone._Msg_New_ID3 = tMsg.id;
                }
            }
        }
    }

    /// <summary>
    /// Shows at most one guide page: the first whose save item is not cleared and whose check
    /// condition holds. CheckItem marks that item so the page is not offered again. Nothing happens
    /// while a page is already open.
    /// </summary>
    public void UpdateGuide()
    {
        if (_Guide.activeSelf)
            return;

        for (int i = 0; i < _Guide_Page.Count; i++)
        {
            _Guide_Page[i].SetActive(false);
        }

        for (int i = 0; i < _Guide_Page.Count; i++)
        {
            // Guide page i is paired with save item i of the in list. A _data above 0 swaps the
            // text for the system string save_N.
            LMSave.LMItem tItem = _scene._save.GetItem("in", i);

            if (tItem._clear == 1)
            {
                continue;
            }

            if (_db.GMIf(tItem._check))
            {
                _scene._save.CheckItem("in", i);
                _Guide.SetActive(true);
                _Guide_Page[i].SetActive(true);
                _Guide_Text[i].text = tItem._name;
                if (tItem._data > 0)
                {
                    _Guide_Text[i].text = _db.GetSytemStr("save_" + tItem._data.ToString());
                }
                return;
            }
        }
    }

    /// <summary>
    /// Refreshes the phone home screen. Buttons 0 to 7 are enabled, then each dlc value locks
    /// buttons until its unlock event is cleared and shows only its own extra buttons: 3 and 4 for
    /// 0, and 5, 6 or 7 for 1, 2 or 3. Badge 1 then lights for new threads, and badge 2 for the
    /// first available action event.
    /// </summary>
    public void UpdateMainIcon()
    {
        _Phone._Main_Btn[0].interactable = true;
        _Phone._Main_Btn[1].interactable = true;
        _Phone._Main_Btn[2].interactable = true;
        _Phone._Main_Btn[3].interactable = true;
        _Phone._Main_Btn[4].interactable = true;
        _Phone._Main_Btn[5].interactable = true;
        _Phone._Main_Btn[6].interactable = true;
        _Phone._Main_Btn[7].interactable = true;

        _Fan.SetActive(false);
        _Sq.SetActive(false);

        if (_dlc == 0)
        {
            if (_db.GetGMEvent(7).clear == 0)
            {
                _Phone._Main_Btn[0].interactable = false;
            }

            if (_db.GetGMEvent(4).clear == 0)
            {
                _Phone._Main_Btn[1].interactable = false;
            }

            // For dlc 0, button 4 unlocks on day 29.
            if (_day < 29)
            {
                _Phone._Main_Btn[4].interactable = false;
            }

            _Phone._Main_Btn[3].gameObject.SetActive(true);
            _Phone._Main_Btn[4].gameObject.SetActive(true);
            _Phone._Main_Btn[5].gameObject.SetActive(false);
            _Phone._Main_Btn[6].gameObject.SetActive(false);
            _Phone._Main_Btn[7].gameObject.SetActive(false);
        }

        if (_dlc == 1)
        {
            if (_db.GetGMEvent(85).clear == 0)
            {
                _Phone._Main_Btn[5].interactable = false;
            }

            // For dlc 1 the fan panel shows once event 85 is cleared. For dlc 2 and 3, UpdataSq
            // decides whether its panel shows.
            if (_db.GetGMEvent(85).clear > 0)
            {
                _Fan.SetActive(true);
            }

            _Phone._Main_Btn[3].gameObject.SetActive(false);
            _Phone._Main_Btn[4].gameObject.SetActive(false);
            _Phone._Main_Btn[5].gameObject.SetActive(true);
            _Phone._Main_Btn[6].gameObject.SetActive(false);
            _Phone._Main_Btn[7].gameObject.SetActive(false);
        }

        if (_dlc == 2)
        {
            if (_db.GetGMEvent(124).clear == 0)
            {
                _Phone._Main_Btn[6].interactable = false;
            }

            UpdataSq();

            _Phone._Main_Btn[3].gameObject.SetActive(false);
            _Phone._Main_Btn[4].gameObject.SetActive(false);
            _Phone._Main_Btn[5].gameObject.SetActive(false);
            _Phone._Main_Btn[6].gameObject.SetActive(true);
            _Phone._Main_Btn[7].gameObject.SetActive(false);
        }

        if (_dlc == 3)
        {
            if (_db.GetGMEvent(163).clear == 0)
            {
                _Phone._Main_Btn[7].interactable = false;
            }

            UpdataSq();

            _Phone._Main_Btn[3].gameObject.SetActive(false);
            _Phone._Main_Btn[4].gameObject.SetActive(false);
            _Phone._Main_Btn[5].gameObject.SetActive(false);
            _Phone._Main_Btn[6].gameObject.SetActive(false);
            _Phone._Main_Btn[7].gameObject.SetActive(true);
        }

        _Phone._Main_New[1].SetActive(false);
        _Phone._Main_New[2].SetActive(false);
        _Phone._Main_New[3].SetActive(false);
        _Phone._Main_New[4].SetActive(false);
        _Phone._Main_New[5].SetActive(false);
        _Phone._Main_New[6].SetActive(false);
        _Phone._Main_New[7].SetActive(false);

        _Phone._Msg_Char_ID1 = 0;
        _Phone._Msg_Char_ID2 = 0;
        _Phone._Msg_Char_ID3 = 0;
        // UpdateMsgNormalChat also resets the phone's thread ids and new ids, so this call changes
        // the message page state as well.
        UpdateMsgNormalChat();

        if (_Phone._Msg_New_ID1 > 0 || _Phone._Msg_New_ID2 > 0 || _Phone._Msg_New_ID3 > 0)
        {
            _Phone._Main_New[1].SetActive(true);
        }

        int j;
        // Same filter as the Phone_Action list plus the condition test. It returns at the first
        // match, since one is enough for the badge, and disabled entries do not count.
        for (j = 0; j < _db.GetGMEventCount(); j++)
        {
            tse_DataMgr.GMEvent tEvent = _db.GetGMEvent(j);
            if (tEvent != null
                && tEvent.dlc == _dlc
                && (tEvent.clear == 0 || tEvent.play == 0)
                && (_dlc != 0 || _day != _base.end || tEvent.name.IndexOf(_db.GetSytemStr("lock_0")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_1")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_2")) == 0)
                && (_dlc != 1 || _day != _base.enddlc1 || tEvent.name.IndexOf(_db.GetSytemStr("lock_3")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_4")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_5")) == 0)
                && (_dlc != 2 || _day != _base.enddlc2 || tEvent.name.IndexOf(_db.GetSytemStr("lock_6")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_7")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_8")) == 0)
                && (_dlc != 3 || _day != _base.enddlc3 || tEvent.name.IndexOf(_db.GetSytemStr("lock_9")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_10")) == 0 || tEvent.name.IndexOf(_db.GetSytemStr("lock_11")) == 0)
                && (tEvent.charater1 != 1 || !_db.GetGMEventNowCharAction(2))
                && (tEvent.charater1 != 1 || !_db.GetGMEventNowCharAction(3))
                && (tEvent.charater1 != 2 || !_db.GetGMEventNowCharAction(1))
                && (tEvent.charater1 != 2 || !_db.GetGMEventNowCharAction(3))
                && (tEvent.charater1 != 3 || !_db.GetGMEventNowCharAction(1))
                && (tEvent.charater1 != 3 || !_db.GetGMEventNowCharAction(2))
                && _db.GMIf(tEvent.condition)
                )
            {
                _Phone._Main_New[2].SetActive(true);
                return;
            }
        }
    }

    /// <summary>
    /// Draws the point card panel from _sq_grade and _sq_point, and shows nothing while the points
    /// are 0. Grade 0 with points offers a new card; grades 1 to 6 offer an upgrade once the points
    /// reach limit[grade]; grade 7 shows the max text. Otherwise the slider shows progress: grade 2
    /// with 12 points shows 12 / 30 = 0.4.
    /// </summary>
    public void UpdataSq()
    {
        if (_sq_point == 0) return;

        _Sq.SetActive(true);
        if (_sq_grade == 0)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_81");
        }
        if (_sq_grade == 1)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_82");
        }
        if (_sq_grade == 2)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_83");
        }
        if (_sq_grade == 3)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_84");
        }
        if (_sq_grade == 4)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_85");
        }
        if (_sq_grade == 5)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_86");
        }
        if (_sq_grade == 6)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_87");
        }
        if (_sq_grade == 7)
        {
            _Sq_Grade.text = _db.GetSytemStr("game_88");
        }

        bool bNewCard = false;
        bool bUp = false;
        bool bMax = false;
        // Points needed to leave each grade, indexed by grade: grade 3 needs 100 and grade 6 needs
        // 3000.
        int[] limit = { 0, 10, 30, 100, 300, 1000, 3000 };
        if (_sq_grade == 0 && _sq_point > 0) bNewCard = true;
        if (_sq_grade == 1 && _sq_point >= limit[1]) bUp = true;
        if (_sq_grade == 2 && _sq_point >= limit[2]) bUp = true;
        if (_sq_grade == 3 && _sq_point >= limit[3]) bUp = true;
        if (_sq_grade == 4 && _sq_point >= limit[4]) bUp = true;
        if (_sq_grade == 5 && _sq_point >= limit[5]) bUp = true;
        if (_sq_grade == 6 && _sq_point >= limit[6]) bUp = true;
        if (_sq_grade == 7) bMax = true;

        _Sq_Fx.gameObject.SetActive(false);
        _Sq_New.gameObject.SetActive(false);
        _Sq_Up.gameObject.SetActive(false);
        _Sq_New.interactable = false;
        _Sq_Up.interactable = false;
        _Sq_Slider.interactable = false;

        if (bMax)
        {
            _Sq_Point.text = _db.GetSytemStr("game_89");
            return;
        }

        if (bNewCard)
        {
            _Sq_Point.text = _db.GetSytemStr("game_80");
            _Sq_New.gameObject.SetActive(true);
            _Sq_New.interactable = true;
            return;
        }

        if (bUp)
        {
            _Sq_Fx.gameObject.SetActive(true);
            _Sq_Up.gameObject.SetActive(true);
            _Sq_Up.interactable = true;
            _Sq_Slider.value = 1f;
            _Sq_Point.text = _db.GetSytemStr("game_90");
            return;
        }

        _Sq_Up.gameObject.SetActive(true);
        _Sq_Up.interactable = false;
        _Sq_Slider.value = _sq_point / (float)limit[_sq_grade];
        _Sq_Point.text = _db.GetSytemStr("game_79") + " : " + _sq_point.ToString();
    }

    /// <summary>
    /// Upgrade button. At grade 0 it only shows message 39. Otherwise the grade goes up and is
    /// saved, the home screen and shop redraw, and dialog 40 names a fixed store row for the new
    /// grade: 87, 92, 97, 114, 118 or 127.
    /// </summary>
    public void OnClickPoint()
    {
        if (_sq_grade == 0)
        {
            _scene._msg.setMsgText(39);
            return;
        }

        _sq_grade++;
        _db.SetVar("$포인트등급", _sq_grade);

        string strPlus = "";
        if (_sq_grade == 2)
        {
            strPlus = _db.GetGMStore(87).name;
        }
        if (_sq_grade == 3)
        {
            strPlus = _db.GetGMStore(92).name;
        }
        if (_sq_grade == 4)
        {
            strPlus = _db.GetGMStore(97).name;
        }
        if (_sq_grade == 5)
        {
            strPlus = _db.GetGMStore(114).name;
        }
        if (_sq_grade == 6)
        {
            strPlus = _db.GetGMStore(118).name;
        }
        if (_sq_grade == 7)
        {
            strPlus = _db.GetGMStore(127).name;
        }

        UpdateMainIcon();
        OnSetShop(0);

        _scene._msg.setMsgText(40, 0, null, "[ " + strPlus + " ]");
    }

    /// <summary>
    /// Raises the grade by one, saves it, closes the game panel and jumps to page 0 of scene
    /// dlc2_extra.
    /// </summary>
    public void OnConfirmPoint()
    {
        _sq_grade++;
        _db.SetVar("$포인트등급", _sq_grade);
        setGameTrigger("Close");
        _scene.setScenePage("dlc2_extra", 0);
    }

    /// <summary>
    /// Fills the present list for tab iSlot, which matches each present's charater field. Check
    /// marks light for tabs 1 to 3 and again for 6 to 8, so the three dlc 3 tabs share them.
    /// Headers, backgrounds and four labels are set per dlc value. Then up to eight matching
    /// presents are listed in table order: buyable when their condition holds, locked with their
    /// disable text otherwise.
    /// </summary>
    public void UpdatePhonePresent(int iSlot)
    {
        int j = 0;
        _Ani_Detail_Slot = iSlot;

        _Phone._Present_Node[0].gameObject.SetActive(false);
        _Phone._Present_Node[1].gameObject.SetActive(false);
        _Phone._Present_Node[2].gameObject.SetActive(false);
        _Phone._Present_Node[3].gameObject.SetActive(false);
        _Phone._Present_Node[4].gameObject.SetActive(false);
        _Phone._Present_Node[5].gameObject.SetActive(false);
        _Phone._Present_Node[6].gameObject.SetActive(false);
        _Phone._Present_Node[7].gameObject.SetActive(false);
        _Phone._Present_Check1.SetActive(false);
        _Phone._Present_Check2.SetActive(false);
        _Phone._Present_Check3.SetActive(false);
        if (iSlot == 1) _Phone._Present_Check1.SetActive(true);
        if (iSlot == 2) _Phone._Present_Check2.SetActive(true);
        if (iSlot == 3) _Phone._Present_Check3.SetActive(true);
        if (iSlot == 6) _Phone._Present_Check1.SetActive(true);
        if (iSlot == 7) _Phone._Present_Check2.SetActive(true);
        if (iSlot == 8) _Phone._Present_Check3.SetActive(true);

        if (_dlc == 0)
        {
            _Phone._Present_Back1.SetActive(true);
            _Phone._Present_Back2.SetActive(false);
            _Phone._Present_Back3.SetActive(false);
            _Phone._Present_Back4.SetActive(false);
            _Phone._Present_Head1.SetActive(true);
            _Phone._Present_Head2.SetActive(false);
            _Phone._Present_Head3.SetActive(false);
            _Phone._Present_Head4.SetActive(false);
            _Lang_Text[24].text = _db.GetSytemStr("game_41");
            _Lang_Text[25].text = _db.GetSytemStr("game_42");
            _Lang_Text[26].text = _db.GetSytemStr("game_43");
            _Lang_Text[27].text = _db.GetSytemStr("game_44");
        }

        if (_dlc == 1)
        {
            _Phone._Present_Head2.SetActive(true);
            _Phone._Present_Head1.SetActive(false);
            _Phone._Present_Head3.SetActive(false);
            _Phone._Present_Head4.SetActive(false);
            _Phone._Present_Back2.SetActive(true);
            _Phone._Present_Back1.SetActive(false);
            _Phone._Present_Back3.SetActive(false);
            _Phone._Present_Back4.SetActive(false);
            _Lang_Text[53].text = _db.GetSytemStr("system_49");
            _Lang_Text[24].text = _db.GetSytemStr("game_45");
            _Lang_Text[25].text = "";
            _Lang_Text[26].text = _db.GetSytemStr("game_46");
            _Lang_Text[27].text = "";
        }

        if (_dlc == 2)
        {
            _Phone._Present_Head2.SetActive(false);
            _Phone._Present_Head1.SetActive(false);
            _Phone._Present_Head3.SetActive(true);
            _Phone._Present_Head4.SetActive(false);
            _Phone._Present_Back2.SetActive(false);
            _Phone._Present_Back1.SetActive(false);
            _Phone._Present_Back3.SetActive(true);
            _Phone._Present_Back4.SetActive(false);
            _Lang_Text[53].text = _db.GetSytemStr("system_53");
            _Lang_Text[24].text = _db.GetSytemStr("game_74");
            _Lang_Text[25].text = "";
            _Lang_Text[26].text = _db.GetSytemStr("game_75");
            _Lang_Text[27].text = "";
        }

        if (_dlc == 3)
        {
            _Phone._Present_Back1.SetActive(false);
            _Phone._Present_Back2.SetActive(false);
            _Phone._Present_Back3.SetActive(false);
            _Phone._Present_Head4.SetActive(true);
            _Phone._Present_Head1.SetActive(false);
            _Phone._Present_Head2.SetActive(false);
            _Phone._Present_Head3.SetActive(false);
            _Phone._Present_Back4.SetActive(true);
            _Lang_Text[63].text = _db.GetSytemStr("system_63");
            _Lang_Text[24].text = _db.GetSytemStr("game_92");
            _Lang_Text[25].text = _db.GetSytemStr("game_93");
            _Lang_Text[26].text = _db.GetSytemStr("game_94");
            _Lang_Text[27].text = _db.GetSytemStr("game_95");
        }

        for (int i = 0; i < _db.GetGMPresentCount(); i++)
        {
            tse_DataMgr.GMPresent tPresent = _db.GetGMPresent(i);
            if (tPresent != null && tPresent.dlc == _dlc && tPresent.charater == iSlot)
            {
                if (_db.GMIf(tPresent.condition))
                {
                    _Phone._Present_ID[j] = tPresent.id;
                    _Phone._Present_Title[j].text = tPresent.name;
                    _Phone._Present_Money[j].text = getMoney(tPresent.money);
                    _Phone._Present_Disable[j].text = "";
                    _Phone._Present_Img[j].gameObject.SetActive(true);
                    // Every buyable present is reset to opaque, because a node reused from an
                    // earlier draw may still carry the half alpha set below.
                    _Phone._Present_Img[j].color = new Color(1f, 1f, 1f, 1f);
                    _Phone._Present_Img[j].overrideSprite = _scene.getSpriteINResource("game", "present_" + tPresent.id.ToString(), tPresent.dlc);

                    // Present images for dlc 1 to 3 are scaled by 1.3733333 on both axes; dlc 0
                    // uses 1.
                    if (tPresent.dlc == 0)
                    {
                        _Phone._Present_Img[j].rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    if (tPresent.dlc == 1)
                    {
                        _Phone._Present_Img[j].rectTransform.localScale = new Vector3(1.3733333f * 1f, 1.3733333f * 1f, 1f);
                    }
                    if (tPresent.dlc == 2)
                    {
                        _Phone._Present_Img[j].rectTransform.localScale = new Vector3(1.3733333f * 1f, 1.3733333f * 1f, 1f);
                    }
                    if (tPresent.dlc == 3)
                    {
                        _Phone._Present_Img[j].rectTransform.localScale = new Vector3(1.3733333f * 1f, 1.3733333f * 1f, 1f);
                    }

                    _Phone._Present_Node[j].gameObject.SetActive(true);
                    _Phone._Present_Node[j].interactable = true;
                    // Used dlc 3 presents are dimmed to half alpha and made unclickable. For 45,
                    // 51 and 57 this also needs their background, _Shop_Back 1 to 3, to be active;
                    // UpdateShop turns it on once the present is used.
                    if (tPresent.dlc == 3
                        && (tPresent.id != 45 || _Shop_Back[1].activeSelf)
                        && (tPresent.id != 51 || _Shop_Back[2].activeSelf)
                        && (tPresent.id != 57 || _Shop_Back[3].activeSelf))
                    {
                        if (tPresent.use > 0)
                        {
                            _Phone._Present_Img[j].color = new Color(1f, 1f, 1f, 0.5f);
                        }
                        if (tPresent.use > 0)
                        {
                            _Phone._Present_Node[j].interactable = false;
                        }
                    }
                    j++;

                    if (j == 8) break;
                }
                else
                {
                    _Phone._Present_ID[j] = tPresent.id;
                    _Phone._Present_Title[j].text = "???";
                    _Phone._Present_Money[j].text = getMoney(tPresent.money);
                    _Phone._Present_Disable[j].text = tPresent.disable;
                    _Phone._Present_Img[j].gameObject.SetActive(false);
                    _Phone._Present_Node[j].gameObject.SetActive(true);
                    _Phone._Present_Node[j].interactable = false;
                    j++;

                    if (j == 8) break;
                }
            }
        }
    }

    /// <summary>
    /// Waits two end-of-frame points, then sets the scroll value again. This applies it once more
    /// after the nodes added this frame have been laid out.
    /// </summary>
    private System.Collections.IEnumerator OnSetPhoneMsgChatScroll()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _Phone._Msg_Char_Scroll.value = 0;
    }

    /// <summary>
    /// Tab clicks act only on the present page. dlc 0 uses tabs 1 to 3 as they are, and dlc 3 maps
    /// them to 6 to 8. Other dlc values only play the click sound.
    /// </summary>
    public void OnClickCaterogy(int _id)
    {
        if (_Ani_Phone_State == "Phone_Present")
        {
            _scene._sound.PlayUI("click");

            if (_dlc == 0)
            {
                UpdatePhonePresent(_id);
            }

            if (_dlc == 3 && _id == 1)
            {
                UpdatePhonePresent(_id + 5);
            }

            if (_dlc == 3 && _id == 2)
            {
                UpdatePhonePresent(_id + 5);
            }

            if (_dlc == 3 && _id == 3)
            {
                UpdatePhonePresent(_id + 5);
            }
        }
    }

    /// <summary>
    /// First step of a purchase: checks the purchase and opens a confirm dialog that carries the
    /// slot index on to OnConfirmShop. In mode 1 an unviewed store is marked viewed and its
    /// category and menu badges refresh, even if the purchase stops afterwards. A store already in
    /// use stops silently, and short funds show message 13.
    /// </summary>
    public void OnClickShop(int _id)
    {
        if (_Shop_Mode == 1)
        {
            tse_DataMgr.GMStore tStore = _db.GetGMStore(_Shop_Slot_ID[_id]);
            if (tStore.view == 0)
            {
                _db.SetGMStoreView(tStore.id);

                if (_db.GetGMStoreView(tStore.locate))
                {
                    _Shop_Edit_new[tStore.locate - 1].SetActive(true);
                }
                else
                {
                    _Shop_Edit_new[tStore.locate - 1].SetActive(false);
                }

                if (_db.GetGMStoreView(0))
                {
                    _Shop_Menu_new[2].gameObject.SetActive(true);
                }
                else
                {
                    _Shop_Menu_new[2].gameObject.SetActive(false);
                }
            }

            if (tStore.use > 0)
            {
                return;
            }

            // UpdateShop(1) redraws the shelves and slot list without rolling new customers.
            UpdateShop(1);

            if (_store < tStore.money)
            {
                _scene._msg.setMsgText(13);
                return;
            }

            _scene._msg.setMsgText(14, _id, tStore.name, null, tStore.desc + "\n" + _db.GetSytemStr("game_47_0") + getMoney(tStore.money) + _db.GetSytemStr("game_47_1") + getMoney(tStore.sale) + _db.GetSytemStr("game_47_2"));
        }
        // Mode 2: id 999 is the buy-all slot and opens dialog 35. For a single promotion, one
        // already run today shows message 16, short funds show 13, and otherwise dialog 15 opens.
        if (_Shop_Mode == 2)
        {
            if (_id == 999)
            {
                UpdateShop(1);

                _scene._msg.setMsgText(35, _id);
            }
            else
            {
                tse_DataMgr.GMPromotion tPromotion = _db.GetGMPromotion(_Shop_Slot_ID[_id]);

                _db.SetGMPromotionView(tPromotion.id);

                UpdateShop(1);

                if (tPromotion.use == _day)
                {
                    _scene._msg.setMsgText(16);
                    return;
                }

                if (_store < tPromotion.money)
                {
                    _scene._msg.setMsgText(13);
                    return;
                }

                _scene._msg.setMsgText(15, _id, tPromotion.desc, null, _db.GetSytemStr("game_48_0") + getMoney(tPromotion.money) + _db.GetSytemStr("game_48_1") + tPromotion.customer.ToString() + _db.GetSytemStr("game_48_2"));
            }
        }
    }

    /// <summary>
    /// Applies a confirmed purchase and saves. Mode 1 releases the location's old store, marks the
    /// new one, pays from the funds and runs the store's func script. Mode 2 marks each promotion
    /// used, pays, runs its script and adds its customers to this week's delta, which the next
    /// paper settles.
    /// </summary>
    public void OnConfirmShop(int _id)
    {
        if (_Shop_Mode == 1)
        {
            tse_DataMgr.GMStore tStore = _db.GetGMStore(_Shop_Slot_ID[_id]);

            // The old store of the location is released before the new one is marked, so
            // UpdateShop finds the new one through GetGMStoreUse.
            _db.SetGMStoreUnuse(tStore.locate);
            _db.SetGMStoreUse(tStore.id);

            _store -= tStore.money;
            _db.SetVar("$편의점자금", _store);
            _db.GMFunc(tStore.func);

            // UpdateShop(1) refreshes _object first, so UpdateData includes the new store's sale
            // in _wallet_delta.
            UpdateShop(1);

            UpdateData();
            UpdateUI();

            _scene._sound.PlayUI("store");

            UpdateGuide();
            _scene.OnGameAchieve(6);
            if (_db.GetGMStoreClearCount(0))
            {
                _scene.OnGameAchieve(15);
            }
        }
        if (_Shop_Mode == 2)
        {
            if (_id == 999)
            {
                // Buy-all walks slots 0 to 8. OnSetShopAdv offers it only when all nine slots hold
                // promotions, so every id here is a promotion id. The funds are not checked again
                // inside the loop, because OnSetShopAdv already checked the total.
                for (int i = 0; i < 9; i++)
                {
                    tse_DataMgr.GMPromotion tPromotion = _db.GetGMPromotion(_Shop_Slot_ID[i]);

                    _db.SetGMPromotionUse(tPromotion.id);

                    _store -= tPromotion.money;
                    _db.SetVar("$편의점자금", _store);
                    _db.GMFunc(tPromotion.func);

                    _costomer_delta += tPromotion.customer;
                    _db.SetVar("$손님변화", _costomer_delta);
                }

                UpdateShop(1);

                UpdateData();
                UpdateUI();

                // The phone quest list is rebuilt after the promotion scripts have run.
                OnSetPhone("Phone_Quest");

                _scene._sound.PlayUI("store");

                if (_db.GetGMPromotionClearCount(0))
                {
                    _scene.OnGameAchieve(16);
                }
            }
            else
            {
                tse_DataMgr.GMPromotion tPromotion = _db.GetGMPromotion(_Shop_Slot_ID[_id]);
                _db.SetGMPromotionUse(tPromotion.id);

                _store -= tPromotion.money;
                _db.SetVar("$편의점자금", _store);
                _db.GMFunc(tPromotion.func);

                _costomer_delta += tPromotion.customer;
                _db.SetVar("$손님변화", _costomer_delta);

                UpdateShop(1);

                UpdateData();
                UpdateUI();

                OnSetPhone("Phone_Quest");

                _scene._sound.PlayUI("store");

                UpdateGuide();
                _scene.OnGameAchieve(7);
                if (_db.GetGMPromotionClearCount(0))
                {
                    _scene.OnGameAchieve(16);
                }
            }
        }
        // Every confirmation saves to slot 999 with the current language.
        _scene._save.Savenode(999, _language);
    }

    /// <summary>
    /// Handles a tap on a phone list entry for the current page. Most branches open a confirm
    /// dialog that carries the entry index back to OnConfirmPhone.
    /// </summary>
    public void OnClickPhone(int _id)
    {
        if (_Ani_Phone_State == "Phone_Action")
        {
            tse_DataMgr.GMEvent tEvent = _db.GetGMEvent(_Phone._Act_ID[_id]);
            // Events 79, 116, 155 and 184 skip the money check. Every other event needs pocket
            // money of at least its cost; message 12 is the shortage notice.
            if (tEvent.id != 79 && tEvent.id != 116 && tEvent.id != 155 && tEvent.id != 184 && _money < tEvent.money)
            {
                _scene._msg.setMsgText(12);
                return;
            }

            _scene._msg.setMsgText(11, _id, tEvent.name);
        }

        // Character view for ids 1 to 3: shows a portrait, the character's 호감도 value and a text
        // from GetGMLoveText. The value is padded with spaces by digit count: 5 gets six spaces
        // and 50 gets five. 100 or more is always shown as 100%.
        if (_Ani_Phone_State == "Phone_Some")
        {
            int love;
            string strCharacter = "";

            _Phone._Some_Check1.SetActive(false);
            _Phone._Some_Check2.SetActive(false);
            _Phone._Some_Check3.SetActive(false);
            if (_id == 1) _Phone._Some_Check1.SetActive(true);
            if (_id == 2) _Phone._Some_Check2.SetActive(true);
            if (_id == 3) _Phone._Some_Check3.SetActive(true);

            if (_id == 1) strCharacter = "편수희";
            if (_id == 2) strCharacter = "아델라";
            if (_id == 3) strCharacter = "방예나";
            if (strCharacter != "")
            {
                _scene._sound.PlayUI("click");
                love = _db.GetVarInt("$" + strCharacter + "호감도");

                _Phone._Some_Phone.overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "heroine_portrait_" + _id.ToString());

                if (love < 10)
                {
                    _Phone._Some_Love.text = _db.GetSytemStr("game_49") + " :      " + love.ToString() + "%";
                }
                else if (love < 100)
                {
                    _Phone._Some_Love.text = _db.GetSytemStr("game_49") + " :     " + love.ToString() + "%";
                }
                else
                {
                    _Phone._Some_Love.text = _db.GetSytemStr("game_49") + " :    100%";
                }

                // The stored text uses a literal backslash-n, which is turned into a newline here.
                _Phone._Some_Text.text = _db.GetGMLoveText(_id, love).Replace("\\n", "\n");
            }
        }

        // Present purchase. When GetGMPresentActive is true for today and the present's charater
        // value, a notice for types up to 5 shows. Otherwise short pocket money shows message 12,
        // and anything else opens the confirm dialog for the present's type or id. Ids 40 to 57
        // form three groups of six that use the game_97, game_98 and game_99 texts. UpdateShop(0)
        // afterwards rolls new customers.
        if (_Ani_Phone_State == "Phone_Present")
        {
            tse_DataMgr.GMPresent tPresent = _db.GetGMPresent(_Phone._Present_ID[_id]);
            if (_db.GetGMPresentActive(_day, tPresent.charater) && tPresent.charater < 4)
            {
                _scene._msg.setMsgText(23);
            }
            else if (_db.GetGMPresentActive(_day, tPresent.charater) && tPresent.charater == 4)
            {
                _scene._msg.setMsgText(31);
            }
            else if (_db.GetGMPresentActive(_day, tPresent.charater) && tPresent.charater == 5)
            {
                _scene._msg.setMsgText(37);
            }
            else if (_money < tPresent.money)
            {
                _scene._msg.setMsgText(12);
            }
            else if (tPresent.charater == 1)
            {
                _scene._msg.setMsgText(17, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_50_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_50_1"));
            }
            else if (tPresent.charater == 2)
            {
                _scene._msg.setMsgText(17, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_51_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_51_1"));
            }
            else if (tPresent.charater == 3)
            {
                _scene._msg.setMsgText(17, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_52_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_52_1"));
            }
            else if (tPresent.charater == 4)
            {
                _scene._msg.setMsgText(30, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_53_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_53_1") + tPresent.love.ToString() + _db.GetSytemStr("game_53_2"));
            }
            else if (tPresent.charater == 5)
            {
                _scene._msg.setMsgText(38, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_76_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_76_1") + tPresent.love.ToString() + _db.GetSytemStr("game_76_2"));
            }
            else if (tPresent.id == 40 || tPresent.id == 41)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_97_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_97_1"));
            }
            else if (tPresent.id == 42 || tPresent.id == 43 || tPresent.id == 44)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_98_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_98_1") + getMoney(tPresent.love) + _db.GetSytemStr("game_98_2"));
            }
            else if (tPresent.id == 45)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_99_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_99_1"));
            }
            else if (tPresent.id == 46 || tPresent.id == 47)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_97_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_97_1"));
            }
            else if (tPresent.id == 48 || tPresent.id == 49 || tPresent.id == 50)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_98_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_98_1") + getMoney(tPresent.love) + _db.GetSytemStr("game_98_2"));
            }
            else if (tPresent.id == 51)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_99_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_99_1"));
            }
            else if (tPresent.id == 52 || tPresent.id == 53)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_97_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_97_1"));
            }
            else if (tPresent.id == 54 || tPresent.id == 55 || tPresent.id == 56)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_98_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_98_1") + getMoney(tPresent.love) + _db.GetSytemStr("game_98_2"));
            }
            else if (tPresent.id == 57)
            {
                _scene._msg.setMsgText(44, _id, tPresent.name, null, tPresent.desc + "\n" + _db.GetSytemStr("game_99_0") + getMoney(tPresent.money) + _db.GetSytemStr("game_99_1"));
            }
            UpdateShop(0);
        }

        // Tapping an unfinished quest shows hint 19, and for quest ids below 33 also opens the
        // promotion panel. A finished quest opens completion dialog 20.
        if (_Ani_Phone_State == "Phone_Quest")
        {
            if (!_Phone._Quest_Obj[_id]._state.gameObject.activeSelf)
            {
                _scene._msg.setMsgText(19);

                if (_Phone._Quest_ID[_id] < 33)
                {
                    OnSetShop(2);
                }

                return;
            }

            _scene._msg.setMsgText(20, _id, _Phone._Quest_Obj[_id]._name.text);
        }
    }

    /// <summary>
    /// Opening needs at least one stocked shelf. Any non-null entry in _object shows message 10,
    /// and none shows 26; _object is as fresh as the last UpdateShop.
    /// </summary>
    public void OnOpen()
    {
        bool bStocked = false;
        for (int i = 0; i < _object.Length; i++)
        {
            if (_object[i] != null)
            {
                bStocked = true;
                break;
            }
        }

        if (bStocked)
        {
            _scene.setMsg(10);
            return;
        }

        _scene.setMsg(26);
    }

    /// <summary>
    /// Applies a confirmed phone entry and saves. An action event is marked cleared, paid or
    /// charged, has its script run and jumps to its scene page; page numbers in the data start at
    /// 1. A present is charged, raises its counter and shows a follow-up. A quest is cleared, its
    /// reward script runs and the screens redraw.
    /// </summary>
    public void OnConfirmPhone(int _id)
    {
        if (_Ani_Phone_State == "Phone_Action")
        {
            tse_DataMgr.GMEvent tEvent = _db.GetGMEvent(_Phone._Act_ID[_id]);
            _db.SetGMEventClear(tEvent.id);

            if (tEvent.id == 79)
            {
                _money += tEvent.money;
            }
            else if (tEvent.id == 116)
            {
                _money += tEvent.money;
            }
            else if (tEvent.id == 155)
            {
                _money += tEvent.money;
            }
            else if (tEvent.id == 184)
            {
                _money += tEvent.money;
            }
            else
            {
                _money -= tEvent.money;
            }
            _db.SetVar("$소지금", _money);
            _db.GMFunc(tEvent.func);

            UpdateData();

            setGameTrigger("Close");
            _scene.setScenePage(tEvent.scene, tEvent.page - 1);
        }
        if (_Ani_Phone_State == "Phone_Present")
        {
            tse_DataMgr.GMPresent tPresent = _db.GetGMPresent(_Phone._Present_ID[_id]);
            _db.SetGMPresentUse(tPresent.id);

            _money -= tPresent.money;
            _db.SetVar("$소지금", _money);

            // Counter by present type: 1 to 3 raise the character's 호감도 value, 4 raises $팬클럽보너스,
            // and 5 raises $포인트 plus the $DLC2보너스 percent. Example for type 5 with love 10 and
            // bonus 20: 10 + 10 * 20 / 100 = 12 points. Only types 1 to 3 are capped at 100, and
            // types above 5 change no counter.
            int tChar = 0;
            int tAdd = 0;
            string strCharacter = "";
            if (tPresent.charater == 1) strCharacter = "편수희";
            if (tPresent.charater == 2) strCharacter = "아델라";
            if (tPresent.charater == 3) strCharacter = "방예나";
            if (tPresent.charater == 1) tChar = _db.GetVarInt("$편수희호감도");
            if (tPresent.charater == 2) tChar = _db.GetVarInt("$아델라호감도");
            if (tPresent.charater == 3) tChar = _db.GetVarInt("$방예나호감도");
            if (tPresent.charater == 4) tChar = _db.GetVarInt("$팬클럽보너스");
            if (tPresent.charater == 5) tChar = _db.GetVarInt("$포인트");
            if (tPresent.charater == 5) tAdd = _db.GetVarInt("$DLC2보너스");
            tChar += tPresent.love;
            if (tPresent.charater == 5) tChar += tPresent.love * tAdd / 100;
            if (tPresent.charater < 4 && tChar > 100) tChar = 100;
            if (tPresent.charater == 1) _db.SetVar("$편수희호감도", tChar);
            if (tPresent.charater == 2) _db.SetVar("$아델라호감도", tChar);
            if (tPresent.charater == 3) _db.SetVar("$방예나호감도", tChar);
            if (tPresent.charater == 4) _db.SetVar("$팬클럽보너스", tChar);
            if (tPresent.charater == 5) _db.SetVar("$포인트", tChar);
            _db.GMFunc(tPresent.func);

            UpdateData();
            UpdateUI();

            // For types 1 to 3 a present can unlock a reply thread. If any character has one, the
            // phone state and trigger are set directly, without OnSetPhone's Phone_Msg setup, so
            // UpdateMsgNormalChat does not overwrite the ids just picked. Then the thread of the
            // present's own character opens, which does nothing if only another character has one.
            // With no thread, a dialog shows the new value.
            if (tPresent.charater < 4)
            {
                UpdateMsgPresentChat();
                if (_Phone._Msg_Char_ID1 > 0 || _Phone._Msg_Char_ID2 > 0 || _Phone._Msg_Char_ID3 > 0)
                {
                    _Ani_Phone_State = "Phone_Msg";
                    _Ani_Phone.SetTrigger("Phone_Msg");
                    OnSetPhone("Phone_Char_" + tPresent.charater.ToString());
                }
                else
                {
                    if (tPresent.charater == 1)
                    {
                        _scene._msg.setMsgText(24, tPresent.id, tPresent.name, _db.GetSytemStr("game_54_0") + tChar.ToString() + _db.GetSytemStr("game_54_1"));
                    }
                    if (tPresent.charater == 2)
                    {
                        _scene._msg.setMsgText(24, tPresent.id, tPresent.name, _db.GetSytemStr("game_55_0") + tChar.ToString() + _db.GetSytemStr("game_55_1"));
                    }
                    if (tPresent.charater == 3)
                    {
                        _scene._msg.setMsgText(24, tPresent.id, tPresent.name, _db.GetSytemStr("game_56_0") + tChar.ToString() + _db.GetSytemStr("game_56_1"));
                    }
                }
            }
            else if (tPresent.charater == 4)
            {
                // use_count below 2 closes the panel and plays the present's scene. From 2 on,
                // only the fan increase label animates.
                if (tPresent.use_count < 2)
                {
                    setGameTrigger("Close");
                    _scene.setScenePage(tPresent.scene, tPresent.page - 1);
                }
                else
                {
                    _scene._sound.PlayUI("complete");
                    coFanincrease = runFanincrease();
                    StartCoroutine(coFanincrease);
                }
            }
            else if (tPresent.charater == 5)
            {
                if (tPresent.use_count < 2)
                {
                    setGameTrigger("Close");
                    _scene.setScenePage(tPresent.scene, tPresent.page - 1);
                }
                else
                {
                    _scene._msg.setMsgText(41, tPresent.id, tPresent.name, _db.GetSytemStr("game_78_0") + tPresent.love.ToString() + _db.GetSytemStr("game_78_1"));
                    UpdataSq();

                    UpdateShop(1);
                    UpdateData();
                    UpdateUI();
                }
            }
            else if (tPresent.charater > 5)
            {
                // Presents 45, 51 and 57 exclude each other: buying one calls SetGMPresentClear on
                // the other two.
                if (tPresent.id == 45)
                {
                    _db.SetGMPresentClear(51);
                    _db.SetGMPresentClear(57);
                }
                if (tPresent.id == 51)
                {
                    _db.SetGMPresentClear(45);
                    _db.SetGMPresentClear(57);
                }
                if (tPresent.id == 57)
                {
                    _db.SetGMPresentClear(45);
                    _db.SetGMPresentClear(51);
                }

                setGameTrigger("Close");
                _scene.setScenePage(tPresent.scene, tPresent.page - 1);
            }
        }

        // Quest completion: the quest is cleared, its reward script runs, the shop and header
        // redraw, and both shop menu badges light while GetGMStoreView(0) is true.
        if (_Ani_Phone_State == "Phone_Quest")
        {
            tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(_Phone._Quest_ID[_id]);
            _db.SetGMQuestClear(tQuest.id);

            _db.GMFunc(tQuest.reward);

            UpdateShop(1);

            UpdateData();
            UpdateUI();

            if (_db.GetGMStoreView(0))
            {
                _Shop_Menu_new[2].gameObject.SetActive(true);
                _Shop_Menu_new[3].gameObject.SetActive(true);
            }

            OnSetPhone("Phone_Quest");

            _scene._sound.PlayUI("complete");
        }
        _scene._save.Savenode(999, _language);
    }

    private System.Collections.IEnumerator coFanincrease;
    /// <summary>
    /// Flashes the fan increase label for 0.5 seconds from white toward (1, 0.8, 0). Green falls by
    /// 0.2 and blue by 1 as progress goes from 0 to 1. The clock restarts after the first frame, so
    /// a slow first frame does not shorten the fade. The loop then sets the exact final color.
    /// </summary>
    public System.Collections.IEnumerator runFanincrease()
    {
        bool first = true;
        float time = Time.time;
        float fullTime = 0.5f;
        float tPosWay;

        float fR = _Fan_Increase.color.r;
        float fG = _Fan_Increase.color.g;
        float fB = _Fan_Increase.color.b;

        while (Time.time - time < fullTime)
        {
            tPosWay = (Time.time - time) / fullTime;
            fR = 1;
            fG = 1 - (tPosWay * 0.2f);
            fB = 1 - (tPosWay * 1f);
            _Fan_Increase.color = new Color(fR, fG, fB, 1f);

            yield return null;

            if (first)
            {
                time = Time.time;
            }
            if (first)
            {
                first = false;
            }
        }

        _Fan_Increase.color = new Color(1f, 0.8f, 0f, 1f);
    }

    private System.Collections.IEnumerator coOutside;
    /// <summary>
    /// Reveals an item after a return from a dlc 3 scene. The previous scene name picks a request
    /// image 0 to 8, or a background 11 to 13 that is used as _Shop_Back_Image 1 to 3. Any other
    /// scene ends the coroutine at once. The item is hidden, then after 1.5 seconds fades from
    /// alpha 0 at scale 2 to alpha 1 at scale 1 over 0.5 seconds; halfway it is at alpha 0.5 and
    /// scale 1.5.
    /// </summary>
    public System.Collections.IEnumerator runOutside()
    {
        int iItem = -1;
        if (_scene.getScenePrev() == "dlc3_33") iItem = 0;
        if (_scene.getScenePrev() == "dlc3_34") iItem = 1;
        if (_scene.getScenePrev() == "dlc3_35") iItem = 2;
        if (_scene.getScenePrev() == "dlc3_39") iItem = 3;
        if (_scene.getScenePrev() == "dlc3_40") iItem = 4;
        if (_scene.getScenePrev() == "dlc3_41") iItem = 5;
        if (_scene.getScenePrev() == "dlc3_45") iItem = 6;
        if (_scene.getScenePrev() == "dlc3_46") iItem = 7;
        if (_scene.getScenePrev() == "dlc3_47") iItem = 8;

        if (_scene.getScenePrev() == "dlc3_36") iItem = 11;
        if (_scene.getScenePrev() == "dlc3_42") iItem = 12;
        if (_scene.getScenePrev() == "dlc3_48") iItem = 13;

        if (iItem == -1)
        {
            yield break;
        }

        if (iItem < 10)
        {
            _Shop_Request_Image[iItem].color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            _Shop_Back_Image[iItem - 10].color = new Color(1f, 1f, 1f, 0f);
        }

        yield return new WaitForSeconds(1.5f);
        bool first = true;
        float time = Time.time;
        float fullTime = 0.5f;
        float tPosWay;

        float tAlpha = 0f;
        float tScale = 2f;

        while (Time.time - time < fullTime)
        {
            tPosWay = (Time.time - time) / fullTime;
            tAlpha = tPosWay;
            tScale = 2 - (tPosWay * 1f);

            if (iItem < 10)
            {
                _Shop_Request_Image[iItem].color = new Color(1f, 1f, 1f, tAlpha);
                _Shop_Request_Image[iItem].rectTransform.localScale = new Vector3(tScale, tScale, 1f);
            }
            else
            {
                _Shop_Back_Image[iItem - 10].color = new Color(1f, 1f, 1f, tAlpha);
                _Shop_Back_Image[iItem - 10].rectTransform.localScale = new Vector3(tScale, tScale, 1f);
            }

            yield return null;

            if (first)
            {
                time = Time.time;
            }
            if (first)
            {
                first = false;
            }
        }

        _scene._sound.PlayUI("gold_no");
        if (iItem < 10)
        {
            _Shop_Request_Image[iItem].color = new Color(1f, 1f, 1f, 1f);
            _Shop_Request_Image[iItem].rectTransform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            _Shop_Back_Image[iItem - 10].color = new Color(1f, 1f, 1f, 1f);
            _Shop_Back_Image[iItem - 10].rectTransform.localScale = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Skip is accepted only while a week is running, so a stray tap cannot carry into the next
    /// run.
    /// </summary>
    public void SetShopskip()
    {
        if (_Shopopen)
        {
            _Shopskip = true;
        }
    }

    /// <summary>
    /// Plays the week as seven one-second days that count customers, funds and sales up on screen.
    /// Each day adds customers = _costomer_day + _costomer_delta, sales = wallet * customers, and
    /// funds = sales / 100 * profit. These funds are display only; the paper that follows writes
    /// the real ones. At the end the new day is saved, the flags are cleared, and Paper_b shows on
    /// paydays and Paper_s otherwise.
    /// </summary>
    private System.Collections.IEnumerator Shopopen()
    {
        float time = Time.time;
        float secondsPerDay = 1f;

        UpdateData();

        // Fans grow only after event 85 is cleared: members + members * rate / 100 + bonus, so 200
        // members with rate 10 and bonus 5 give 225. Each grade then caps members at 10 to the
        // power grade + 1, so grade 1 caps at 100. Grade 6 and higher have no cap here.
        if (_db.GetGMEvent(85).clear > 0)
        {
            _fan_member = _fan_member + _fan_member * _fan_delta / 100 + _fan_bonus;
        }

        if (_fan_grade == 0 && _fan_member > 10)
        {
            _fan_member = 10;
        }
        if (_fan_grade == 1 && _fan_member > 100)
        {
            _fan_member = 100;
        }
        if (_fan_grade == 2 && _fan_member > 1000)
        {
            _fan_member = 1000;
        }
        if (_fan_grade == 3 && _fan_member > 10000)
        {
            _fan_member = 10000;
        }
        if (_fan_grade == 4 && _fan_member > 100000)
        {
            _fan_member = 100000;
        }
        if (_fan_grade == 5 && _fan_member > 1000000)
        {
            _fan_member = 1000000;
        }

        _db.SetVar("$팬클럽멤버", _fan_member);
        // _day moves forward inside the loop, so the last day is fixed here first.
        int tDay = _day + 7;
        _Open_Name.text = _db.GetVar("$이름", _language);
        if (_language == 1)
        {
            _Open_Day.text = _day + "일";
        }
        else
        {
            _Open_Day.text = _day + "";
        }
        if (_language == 1)
        {
            _Open_Costomer.text = "0명";
        }
        else
        {
            _Open_Costomer.text = "0";
        }
        _Open_Cash.text = _store + "\\";
        _Open_Week.text = "0\\";

        int iCostomer = 0;
        int iStore = _store;
        int iWeek = 0;
        int tCostomer = _costomer_day + _costomer_delta;
        int tWeek = (_wallet_base + _wallet_delta) * tCostomer;
        int tStore = tWeek / 100 * _profit;

        while (_day < tDay)
        {
            time = Time.time;
            _scene._sound.PlayUI("shop_open");
            while (Time.time - time < secondsPerDay)
            {
                // Linear count-up within the day: halfway through, half a day's worth shows on top
                // of the earlier days.
                int tPosCostomer = (int)((tCostomer * (Time.time - time)) / secondsPerDay);
                int tPosStore = (int)((tStore * (Time.time - time)) / secondsPerDay);
                int tPosWeek = (int)((tWeek * (Time.time - time)) / secondsPerDay);

                if (_language == 1)
                {
                    _Open_Day.text = _day + "일";
                }
                else
                {
                    _Open_Day.text = _day + "";
                }
                if (_language == 1)
                {
                    _Open_Costomer.text = (iCostomer + tPosCostomer).ToString() + "명";
                }
                else
                {
                    _Open_Costomer.text = (iCostomer + tPosCostomer).ToString() + "";
                }
                _Open_Cash.text = getMoney(iStore + tPosStore);
                _Open_Week.text = getMoney(iWeek + tPosWeek);

                // Skip stays set until the week ends, so this and every later day stop after
                // one pass without waiting. The outer loop still adds every day, so totals stay
                // the same.
                if (_Shopskip) break;

                yield return null;
            }

            iCostomer += tCostomer;
            iStore += tStore;
            iWeek += tWeek;
            _day++;
        }

        _db.SetVar("$영업일", _day);
        _Shopopen = false;
        _Shopskip = false;

        // Same payday test as Paper_b: the advanced day 29 gives (28 / 7) mod 4 = 0, which selects
        // Paper_b.
        if ((((_day - 1) / 7) % 4) == 0)
        {
            setGameTrigger("Paper_b");
        }
        else
        {
            setGameTrigger("Paper_s");
        }
        _scene._save.Savenode(999, _language);

        yield return null;
    }

    /// <summary>
    /// Reloads the cached fields from game variables and recomputes the wallet bonus. The bonus is
    /// the sale value of every store in _object plus, for dlc 3, the love value of every used
    /// present 40 to 57. _object comes from UpdateShop, so run UpdateShop first when the shelves
    /// changed. Two stocked shelves with sale 300 and 200 give _wallet_delta 500.
    /// </summary>
    public void UpdateData()
    {
        _day = _db.GetVarInt("$영업일");
        _costomer_day = _db.GetVarInt("$손님수");
        _profit = _base.profit;
        _costomer_delta = _db.GetVarInt("$손님변화");
        _store = _db.GetVarInt("$편의점자금");
        _wallet_base = _db.GetVarInt("$손님지갑");
        _money = _db.GetVarInt("$소지금");
        _salary = _db.GetVarInt("$시급");
        _fan_grade = _db.GetVarInt("$팬클럽등급");
        _fan_member = _db.GetVarInt("$팬클럽멤버");
        _fan_delta = _db.GetVarInt("$팬클럽증가율");
        _fan_bonus = _db.GetVarInt("$팬클럽보너스");
        _sq_grade = _db.GetVarInt("$포인트등급");
        _sq_point = _db.GetVarInt("$포인트");
        _sq_bonus = _db.GetVarInt("$포인트보너스");
        _wallet_delta = 0;
        for (int i = 0; i < 9; i++)
        {
            if (_object[i] != null)
            {
                _wallet_delta += _object[i].sale;
            }
        }

        if (_dlc == 3)
        {
            for (int i = 40; i < 58; i++)
            {
                tse_DataMgr.GMPresent tPresent = _db.GetGMPresent(i);
                if (tPresent != null && tPresent.use > 0)
                {
                    _wallet_delta += tPresent.love;
                }
            }
        }
    }

    /// <summary>
    /// Redraws the shop from the data: _object for locations 1 to 9, shelf sprites, backgrounds,
    /// scenery for the current dlc value and the open slot list. With iMode 1 it stops there.
    /// Otherwise it shuffles the deck, rolls every customer and restarts the chat bubble machine.
    /// </summary>
    public void UpdateShop(int iMode)
    {
        _object[0] = _db.GetGMStoreUse(1);
        _object[1] = _db.GetGMStoreUse(2);
        _object[2] = _db.GetGMStoreUse(3);
        _object[3] = _db.GetGMStoreUse(4);
        _object[4] = _db.GetGMStoreUse(5);
        _object[5] = _db.GetGMStoreUse(6);
        _object[6] = _db.GetGMStoreUse(7);
        _object[7] = _db.GetGMStoreUse(8);
        _object[8] = _db.GetGMStoreUse(9);

        // Sprite prefixes by location; shelf i shows files[i] plus sid - 1.
        string[] files = new string[9]
        {
            "mart_01_snack_setting_0",
            "mart_02_ramen_setting_0",
            "mart_03_drink_setting_0",
            "mart_04_alcohol_setting_0",
            "mart_05_frozen_setting_0",
            "mart_06_Instant_setting_0",
            "mart_07_stationery_setting_0",
            "mart_08_etc01_0",
            "mart_09_etc02_0"
        };
        int i = 0;

        _Shop_Back[0].gameObject.SetActive(true);
        for (i = 1; i < _Shop_Back.Count; i++)
        {
            _Shop_Back[i].SetActive(false);
        }

        for (i = 0; i < _Shop_Sq.Count; i++)
        {
            _Shop_Sq[i].gameObject.SetActive(false);
        }

        for (i = 0; i < _Shop_Request.Count; i++)
        {
            _Shop_Request[i].SetActive(false);
        }

        for (i = 0; i < 9; i++)
        {
            if (_object[i] != null)
            {
                _Shop_Object[i].gameObject.SetActive(true);
            }
            else
            {
                _Shop_Object[i].gameObject.SetActive(false);
            }

            if(_object[i] != null)
            {
                _Shop_Object[i].overrideSprite = _scene.getSpriteINResource("game", files[i] + (_object[i].sid - 1).ToString(), _object[i].dlc);
            }
        }

        _Shop_Static[0].gameObject.SetActive(false);
        _Shop_Static[1].gameObject.SetActive(false);
        if (_dlc == 1)
        {
            _Shop_Static[0].gameObject.SetActive(true);

            if (_db.GetGMEvent(111).clear == 0)
            {
                _Shop_Static[1].gameObject.SetActive(false);
            }
            else
            {
                _Shop_Static[1].gameObject.SetActive(true);
            }
        }
        if (_dlc == 2)
        {
            // dlc 2: presents 32 to 39 each own four stamps, lit by use count. Present 34 with
            // use_count 3 lights stamps 8, 9 and 10.
            for (i = 32; i < 40; i++)
            {
                int iUseCount = _db.GetGMPresent(i).use_count;

                if (iUseCount > 0) _Shop_Sq[(i - 32) * 4].gameObject.SetActive(true);
                if (iUseCount > 1) _Shop_Sq[(i - 32) * 4 + 1].gameObject.SetActive(true);
                if (iUseCount > 2) _Shop_Sq[(i - 32) * 4 + 2].gameObject.SetActive(true);
                if (iUseCount > 3) _Shop_Sq[(i - 32) * 4 + 3].gameObject.SetActive(true);
            }
        }

        if (_dlc == 3)
        {
            // dlc 3: used presents light request items or swap the background. 45, 51 and 57 each
            // hide background 0 and show background 1, 2 or 3.
            for (i = 40; i < 58; i++)
            {
                if (_db.GetGMPresent(i).use != 0)
                {
                    if (i == 42) _Shop_Request[0].SetActive(true);
                    if (i == 43) _Shop_Request[1].SetActive(true);
                    if (i == 44) _Shop_Request[2].SetActive(true);
                    if (i == 48) _Shop_Request[3].SetActive(true);
                    if (i == 49) _Shop_Request[4].SetActive(true);
                    if (i == 50) _Shop_Request[5].SetActive(true);
                    if (i == 54) _Shop_Request[6].SetActive(true);
                    if (i == 55) _Shop_Request[7].SetActive(true);
                    if (i == 56) _Shop_Request[8].SetActive(true);
                    if (i == 45) _Shop_Back[0].SetActive(false);
                    if (i == 51) _Shop_Back[0].SetActive(false);
                    if (i == 57) _Shop_Back[0].SetActive(false);
                    if (i == 45) _Shop_Back[1].SetActive(true);
                    if (i == 51) _Shop_Back[2].SetActive(true);
                    if (i == 57) _Shop_Back[3].SetActive(true);
                }
            }
        }

        // Redraws whichever slot list is open so it shows the new shelves.
        if (_Shop_Mode == 1) OnSetShopSlot(_Shop_Slot);
        if (_Shop_Mode == 2) OnSetShopAdv();

        if (iMode == 1)
        {
            return;
        }

        RandomCharSeed();

        int iCount = 0;
        int iApple = 0;
        int iChange = 0;

        // Node 0's sprite follows event progress. Some choices set iApple, which keeps seed 2 off
        // other nodes and drops quest 9, or iChange, which keeps seed 3 off other nodes. Each
        // random branch makes a fresh Range call, so three options come out at 34%, 66% * 51% ≈
        // 33.7% and 66% * 49% ≈ 32.3%.
        _Shop_Char_Node[0].SetActive(true);
        _Shop_Char_Quest[0].gameObject.SetActive(false);
        if (_dlc == 0 && _db.GetGMEvent(3).clear == 0)
        {
            _Shop_Char_Node[0].SetActive(false);
        }
        else if (_dlc == 0 && _db.GetGMEvent(42).clear > 0 && _db.GetGMEvent(48).clear == 0)
        {
            _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_06");
            iApple = 1;
        }
        else if (_dlc == 2 && _db.GetGMEvent(125).clear > 0 && _db.GetGMEvent(131).clear == 0)
        {
            _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_09");
            iChange = 1;
        }
        else if (_dlc == 2 && _db.GetGMEvent(135).clear > 0 && _db.GetGMEvent(140).clear == 0)
        {
            _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_10");
        }
        else if (_dlc == 3 && _db.GetGMEvent(162).clear == 0)
        {
            _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_02");
        }
        else if (_dlc == 3 && _db.GetGMEvent(162).clear > 0 && _db.GetGMEvent(173).clear == 0)
        {
            if (UnityEngine.Random.Range(0, 100) < 34)
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_02");
            }
            else if (UnityEngine.Random.Range(0, 100) < 51)
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_06");
                iApple = 1;
            }
            else
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_09");
                iChange = 1;
            }
        }
        else if (_dlc == 3 && _db.GetGMEvent(173).clear > 0 && _db.GetGMEvent(177).clear == 0)
        {
            if (UnityEngine.Random.Range(0, 100) < 51)
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_06");
                iApple = 1;
            }
            else
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_09");
                iChange = 1;
            }
        }
        else if (_dlc == 3 && _db.GetGMEvent(177).clear > 0)
        {
            if (UnityEngine.Random.Range(0, 100) < 34)
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_02");
            }
            else if (UnityEngine.Random.Range(0, 100) < 51)
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_06");
                iApple = 1;
            }
            else
            {
                _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_09");
                iChange = 1;
            }
        }
        else
        {
            _Shop_Char_Img[0].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ss_02");
        }
        _Shop_Char_ID[0] = 0;

        _Shop_Char_Node[1].SetActive(true);
        // Node 1 shows the quest from CheckQuest with its giver and a quest marker. Without a
        // quest, dlc 0 after event 3 and dlc 1 show a walk-in: 30% a seed customer and 70% a
        // generic id from 37 to 46, because Range excludes its upper bound. Other dlc values hide
        // node 1.
        tse_DataMgr.GMQuest tQuest = CheckQuest();
        if (tQuest != null && iApple == 1 && tQuest.id == 9) tQuest = null;
        if (tQuest == null)
        {
            if (_dlc == 0 && _db.GetGMEvent(3).clear > 0)
            {
                _Shop_Char_ID[1] = 0;
                if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    _Shop_Char_ID[1] = _Shop_Char_Seed[iCount];
                    iCount++;
                }
                else
                {
                    _Shop_Char_ID[1] = UnityEngine.Random.Range(37, 47);
                }
                _Shop_Char_Quest[1].gameObject.SetActive(false);
            }
            else if (_dlc == 1)
            {
                _Shop_Char_ID[1] = 0;
                if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    _Shop_Char_ID[1] = _Shop_Char_Seed[iCount];
                    iCount++;
                }
                else
                {
                    _Shop_Char_ID[1] = UnityEngine.Random.Range(37, 47);
                }
                _Shop_Char_Quest[1].gameObject.SetActive(false);
            }
            else
            {
                _Shop_Char_ID[1] = 0;
                _Shop_Char_Node[1].SetActive(false);
            }
        }
        else
        {
            _Shop_Char_ID[1] = tQuest.vip;
            _Shop_Char_Quest[1].gameObject.SetActive(true);
        }
        // Sprite choice by id: 40 loads nb_4 and 44 loads ng_3.
        if (_Shop_Char_ID[1] != 0)
        {
            if (_Shop_Char_ID[1] < 37)
            {
                _Shop_Char_Img[1].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + _db.GetGMVipFile(_Shop_Char_ID[1]));
            }
            else if (_Shop_Char_ID[1] < 42)
            {
                _Shop_Char_Img[1].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "nb_" + (_Shop_Char_ID[1] - 36).ToString());
            }
            else
            {
                _Shop_Char_Img[1].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ng_" + (_Shop_Char_ID[1] - 41).ToString());
            }
        }

        // Nodes 2 to 10 stand at shelves 0 to 8, and a stocked shelf shows a customer half the
        // time. A seed that hits the iApple or iChange id takes the next seed. One that equals the
        // quest giver is swapped for a generic id, which keeps the giver on node 1 only.
        for (i = 2; i < 11; i++)
        {
            _Shop_Char_ID[i] = 0;
            _Shop_Char_Node[i].SetActive(false);
            _Shop_Char_Chat[i - 2].SetActive(false);
            if (_object[i - 2] != null && UnityEngine.Random.Range(0, 100) >= 50)
            {
                _Shop_Char_Node[i].SetActive(true);
                if (UnityEngine.Random.Range(0, 100) < 30)
                {
                    _Shop_Char_ID[i] = _Shop_Char_Seed[iCount];
                    iCount++;
                    if (iApple == 1 && _Shop_Char_ID[i] == 2)
                    {
                        _Shop_Char_ID[i] = _Shop_Char_Seed[iCount];
                        iCount++;
                    }
                    if (iChange == 1 && _Shop_Char_ID[i] == 3)
                    {
                        _Shop_Char_ID[i] = _Shop_Char_Seed[iCount];
                        iCount++;
                    }
                }
                else
                {
                    _Shop_Char_ID[i] = UnityEngine.Random.Range(37, 47);
                }

                if (tQuest != null && _Shop_Char_ID[i] == tQuest.vip)
                {
                    _Shop_Char_ID[i] = UnityEngine.Random.Range(37, 47);
                }

                if (_Shop_Char_ID[i] < 37)
                {
                    _Shop_Char_Img[i].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + _db.GetGMVipFile(_Shop_Char_ID[i]));
                }
                else if (_Shop_Char_ID[i] < 42)
                {
                    _Shop_Char_Img[i].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "nb_" + (_Shop_Char_ID[i] - 36).ToString());
                }
                else
                {
                    _Shop_Char_Img[i].overrideSprite = Resources.Load<Sprite>(LMUtil.LoadGameFilePath + "ng_" + (_Shop_Char_ID[i] - 41).ToString());
                }
            }
        }

        // Restarts the chat bubble machine with no shelf picked.
        _Shop_Char_Time = Time.time;
        _Shop_Char_State = 0;
        _Shop_Char_Active = -1;
    }

    /// <summary>
    /// Shuffles the deck with 100 random swaps of two positions. A pair with the same position is
    /// skipped, so fewer swaps may happen.
    /// </summary>
    public void RandomCharSeed()
    {
        int a;
        int b;
        int c;
        for (int i = 0; i < 100; i++)
        {
            a = UnityEngine.Random.Range(0, _Shop_Char_Seed.Length);
            b = UnityEngine.Random.Range(0, _Shop_Char_Seed.Length);
            if (a != b)
            {
                c = _Shop_Char_Seed[a];
                _Shop_Char_Seed[a] = _Shop_Char_Seed[b];
                _Shop_Char_Seed[b] = c;
            }
        }
    }

    /// <summary>
    /// Each call advances the bubble animation by one step at most, so it only moves when called
    /// again and again. Nothing happens while the game is closed, opening or showing a paper. State
    /// 0 picks a shelf and text, 1 opens the bubble over 0.25 seconds, 2 holds for 5 seconds, 3
    /// closes over 0.25 seconds, and 4 waits 2 seconds. A shelf with a hidden node goes straight to
    /// the 2-second wait.
    /// </summary>
    public void UpdateCharChat()
    {
        if (_Ani_Game_State == "Close") return;
        if (_Ani_Game_State == "Paper_b") return;
        if (_Ani_Game_State == "Paper_s") return;
        if (_Ani_Game_State == "Open") return;

        if (_Shop_Char_State == 0)
        {
            _Shop_Char_Active = UnityEngine.Random.Range(0, 9);
            _Shop_Char_State = 1;
            _Shop_Char_Time = Time.time;

            if (!_Shop_Char_Node[_Shop_Char_Active + 2].activeSelf)
            {
                _Shop_Char_State = 4;
                return;
            }

            // Seed customers, ids below 37, say text2 when SetGMQuestClearVip returns true and
            // text1 otherwise. Generic customers say a comment for the store on their shelf.
            if (_Shop_Char_ID[_Shop_Char_Active + 2] < 37)
            {
                if (_db.SetGMQuestClearVip(_Shop_Char_ID[_Shop_Char_Active + 2]))
                {
                    _Shop_Char_Chat_Text[_Shop_Char_Active].text = _db.GetGMVip(_Shop_Char_ID[_Shop_Char_Active + 2]).text2;
                }
                else
                {
                    _Shop_Char_Chat_Text[_Shop_Char_Active].text = _db.GetGMVip(_Shop_Char_ID[_Shop_Char_Active + 2]).text1;
                }
            }
            else
            {
                _Shop_Char_Chat_Text[_Shop_Char_Active].text = _db.GetGMCommentOne(_object[_Shop_Char_Active].id);
            }

            return;
        }

        if (_Shop_Char_State == 1 && Time.time - _Shop_Char_Time < 0.25f)
        {
            _Shop_Char_Chat[_Shop_Char_Active].SetActive(true);
            // Width grows as elapsed time * 4: 0.1 seconds in gives 0.4, and the bubble is full at
            // 0.25 seconds.
            _Shop_Char_Chat[_Shop_Char_Active].transform.localScale = new Vector3((Time.time - _Shop_Char_Time) * 4f, 1f, 1f);
            return;
        }

        if (_Shop_Char_State == 1)
        {
            _Shop_Char_Chat[_Shop_Char_Active].transform.localScale = new Vector3(1, 1f, 1f);
            _Shop_Char_Chat[_Shop_Char_Active].SetActive(true);
            _Shop_Char_State = 2;
            _Shop_Char_Time = Time.time;
            return;
        }

        if (_Shop_Char_State == 2 && Time.time - _Shop_Char_Time < 5f)
        {
            return;
        }

        if (_Shop_Char_State == 2)
        {
            _Shop_Char_State = 3;
            _Shop_Char_Time = Time.time;
            return;
        }

        if (_Shop_Char_State == 3 && Time.time - _Shop_Char_Time < 0.25f)
        {
            // Closing mirrors opening: 0.1 seconds in gives (0.25 - 0.1) * 4 = 0.6.
            _Shop_Char_Chat[_Shop_Char_Active].transform.localScale = new Vector3((0.25f - Time.time + _Shop_Char_Time) * 4f, 1f, 1f);
            return;
        }

        if (_Shop_Char_State == 3)
        {
            _Shop_Char_State = 4;
            _Shop_Char_Time = Time.time;
            _Shop_Char_Chat[_Shop_Char_Active].SetActive(false);
            _Shop_Char_Chat[_Shop_Char_Active].transform.localScale = new Vector3(1, 1f, 1f);
            return;
        }

        if (_Shop_Char_State == 4 && Time.time - _Shop_Char_Time < 2f)
        {
            return;
        }

        if (_Shop_Char_State == 4)
        {
            _Shop_Char_State = 0;
            _Shop_Char_Time = Time.time;
        }
    }

    /// <summary>
    /// Chooses the quest for node 1 and stores its id in _Shop_Char_Quest_ID. Returns null if an
    /// open quest with this dlc was accepted today, or if five or more are open, which matches the
    /// phone's five quest slots. Otherwise returns the first unaccepted quest in table order whose
    /// start condition holds.
    /// </summary>
    public tse_DataMgr.GMQuest CheckQuest()
    {
        int i;
        int j = 0;

        _Shop_Char_Quest_ID = 0;

        for (i = 0; i < _db.GetGMQuestCount(); i++)
        {
            tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(i);
            if (tQuest != null
                && tQuest.dlc == _dlc
                && tQuest.accept > 0 
                && tQuest.clear == 0)
            {
                j++;
            }

            if (tQuest != null
                && tQuest.dlc == _dlc
                && tQuest.accept == _day
                && tQuest.clear == 0)
            {
                return null;
            }
        }

        if (j > 4) return null;

        for (i = 0; i < _db.GetGMQuestCount(); i++)
        {
            tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(i);
            if (tQuest != null
                && tQuest.dlc == _dlc
                && tQuest.accept == 0
                && _db.GMIf(tQuest.condition_start)
                )
            {
                _Shop_Char_Quest_ID = tQuest.id;
                return tQuest;
            }
        }
        return null;
    }

    /// <summary>
    /// Accepts the quest stored by the last CheckQuest, hides its marker, saves and opens the phone
    /// quest page.
    /// </summary>
    public void AcceptQuest(int _ID)
    {
        _db.SetGMQuestAccept(_Shop_Char_Quest_ID);
        _Shop_Char_Quest[1].gameObject.SetActive(false);

        _scene._save.Savenode(999, _language);

        setPhoneTrigger("Phone_Quest");
        _scene._sound.PlayUI("ui_on");

        UpdateGuide();
    }

    public void ConfirmQuest(int _ID)
    {
    }

    /// <summary>
    /// Redraws the header and fan panel. The week counter shows weeks left to payday using the same
    /// 4-week cycle as the papers.
    /// </summary>
    public void UpdateUI()
    {
        // Example: day 8 gives (7 / 7) mod 4 = 1, so 4 - 1 = 3 weeks are shown.
        int iWeek = (_day - 1) / 7;
        iWeek %= 4;
        iWeek = 4 - iWeek;
        _Main_Title.text = _db.GetSytemStr("game_57_0") + _day.ToString() + _db.GetSytemStr("game_57_1");
        _Main_Week.text = _db.GetSytemStr("game_58_0") + iWeek.ToString() + _db.GetSytemStr("game_58_1");
        _Main_Store.text = _db.GetSytemStr("game_59") + " <color='#0000ff'>" + getMoney(_store) + "</color>";
        _Main_Money.text = _db.GetSytemStr("game_60") + " <color='#ff0000'>" + getMoney(_money) + "</color>";

        if (_fan_grade == 0)
            _Fan_Grade.text = "";
        if (_fan_grade == 1)
            _Fan_Grade.text = _db.GetSytemStr("game_61");
        if (_fan_grade == 2)
            _Fan_Grade.text = _db.GetSytemStr("game_62");
        if (_fan_grade == 3)
            _Fan_Grade.text = _db.GetSytemStr("game_63");
        if (_fan_grade == 4)
            _Fan_Grade.text = _db.GetSytemStr("game_64");
        if (_fan_grade == 5)
            _Fan_Grade.text = _db.GetSytemStr("game_65");
        if (_fan_grade == 6)
            _Fan_Grade.text = _db.GetSytemStr("game_66");

        // Members still needed for the next grade: grade 2 with 640 members shows 360. At or above
        // the threshold, game_68 shows instead.
        if (_fan_grade == 1 && _fan_member < 100)
            _Fan_Desc.text = _db.GetSytemStr("game_67_0") + (100 - _fan_member).ToString() + _db.GetSytemStr("game_67_1");
        if (_fan_grade == 1 && _fan_member >= 100)
            _Fan_Desc.text = _db.GetSytemStr("game_68");
        if (_fan_grade == 2 && _fan_member < 1000)
            _Fan_Desc.text = _db.GetSytemStr("game_67_0") + (1000 - _fan_member).ToString() + _db.GetSytemStr("game_67_1");
        if (_fan_grade == 2 && _fan_member >= 1000)
            _Fan_Desc.text = _db.GetSytemStr("game_68");
        if (_fan_grade == 3 && _fan_member < 10000)
            _Fan_Desc.text = _db.GetSytemStr("game_67_0") + (10000 - _fan_member).ToString() + _db.GetSytemStr("game_67_1");
        if (_fan_grade == 3 && _fan_member >= 10000)
            _Fan_Desc.text = _db.GetSytemStr("game_68");
        if (_fan_grade == 4 && _fan_member < 100000)
            _Fan_Desc.text = _db.GetSytemStr("game_67_0") + (100000 - _fan_member).ToString() + _db.GetSytemStr("game_67_1");
        if (_fan_grade == 4 && _fan_member >= 100000)
            _Fan_Desc.text = _db.GetSytemStr("game_68");
        if (_fan_grade == 5 && _fan_member < 1000000)
            _Fan_Desc.text = _db.GetSytemStr("game_67_0") + (1000000 - _fan_member).ToString() + _db.GetSytemStr("game_67_1");
        if (_fan_grade == 5 && _fan_member >= 1000000)
            _Fan_Desc.text = _db.GetSytemStr("game_68");
        if (_fan_grade == 6)
            _Fan_Desc.text = _db.GetSytemStr("game_69");
        _Fan_Member.text = _db.GetSytemStr("game_70_0") + _fan_member.ToString() + _db.GetSytemStr("game_70_1");
        // Predicted gain per week, using the same formula Shopopen applies.
        _Fan_Increase.text = _db.GetSytemStr("game_71_0") + (_fan_member * _fan_delta / 100 + _fan_bonus).ToString() + _db.GetSytemStr("game_71_1");

        // Language 1 replaces the fan text with a fixed line while there is no fan bonus.
        if (_language == 1)
        {
            _Main_Week.fontSize = 22;
            if (_fan_bonus == 0)
            {
                _Fan_Desc.text = "[팬클럽]에 후원을하세요.";
            }
        }
        if (_language == 2)
        {
            _Main_Week.fontSize = 16;
        }

        // Opening is disabled from the chapter's last day on.
        if (_day >= (_dlc == 1 ? _base.enddlc1 : _dlc == 2 ? _base.enddlc2 : _dlc == 3 ? _base.enddlc3 : _base.end))
        {
            _Main_Open.gameObject.SetActive(false);
        }
        else
        {
            _Main_Open.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the offer dialog for the quest CheckQuest picked, with its start text, goal in blue
    /// and reward in red.
    /// </summary>
    public void OnSetQuest(int _id)
    {
        tse_DataMgr.GMQuest tQuest = _db.GetGMQuest(_Shop_Char_Quest_ID);

        _scene._msg.setMsgText(18, tQuest.id, tQuest.name, tQuest.text_start + "\n" + "<color='#0000ff'>" + tQuest.desc_m + "</color>" + "\n" + "<color='#ff0000'>Reward:" + tQuest.desc_r + "</color>");
    }
}
