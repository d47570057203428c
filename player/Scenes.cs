// The host's part of the Unity player: it builds the game's scenes in code, as the scene files
// would (no scene file exists), and wires what the inspector would wire.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
	// Sizes of the inspector lists, as the code indexes them.
	static readonly Dictionary<string, int> ListSizes = new() {
		["LMGame._Guide_Page"] = 12, ["LMGame._Guide_Text"] = 12,
		["LMGame._Shop_Menu_btn"] = 6, ["LMGame._Shop_Menu_new"] = 6,
		["LMGame._Shop_Edit_btn"] = 9, ["LMGame._Shop_Edit_new"] = 9,
		["LMGame._Shop_Slot_btn"] = 9, ["LMGame._Shop_Slot_obj"] = 9,
		["LMGame._Shop_Back"] = 4, ["LMGame._Shop_Back_Image"] = 4, ["LMGame._Shop_Static"] = 2,
		["LMGame._Shop_Sq"] = 32, ["LMGame._Shop_Request"] = 9, ["LMGame._Shop_Request_Image"] = 9,
		["LMGame._Shop_Object"] = 9, ["LMGame._Shop_Char_Node"] = 11, ["LMGame._Shop_Char_Img"] = 11,
		["LMGame._Shop_Char_Quest"] = 2, ["LMGame._Shop_Char_Chat"] = 9, ["LMGame._Shop_Char_Chat_Text"] = 9,
		["LMGame._Lang_Text"] = 64,
		["LMPhone._Main_Btn"] = 8, ["LMPhone._Main_New"] = 8,
		["LMPhone._Act_Node"] = 6, ["LMPhone._Act_Title"] = 6, ["LMPhone._Act_Desc"] = 6,
		["LMPhone._Act_Char1"] = 6, ["LMPhone._Act_Char2"] = 6, ["LMPhone._Act_Char3"] = 6,
		["LMPhone._Present_Node"] = 8, ["LMPhone._Present_Title"] = 8, ["LMPhone._Present_Disable"] = 8,
		["LMPhone._Present_Money"] = 8, ["LMPhone._Present_Img"] = 8,
		["LMPhone._Quest_Node"] = 5, ["LMPhone._Quest_Obj"] = 5,
		["LMUI._save_default"] = 6, ["LMUI._save_img"] = 6, ["LMUI._save_title"] = 6, ["LMUI._save_date"] = 6, ["LMUI._save_btn"] = 6,
		["LMUI._load_default"] = 6, ["LMUI._load_img"] = 6, ["LMUI._load_title"] = 6, ["LMUI._load_date"] = 6, ["LMUI._load_btn"] = 6,
		["LMUI._setting"] = 16, ["LMUI._setting_slider"] = 7,
		["LMUI._log_name"] = 5, ["LMUI._log_text"] = 5, ["LMUI._log_btn"] = 5,
		["LMUI._extra_btn"] = 9, ["LMUI._extra_object"] = 10, ["LMUI._extra_voice"] = 10,
		["LMUI._extra_scene"] = 9, ["LMUI._extra_cg"] = 6, ["LMUI._extra_scene_dlc1"] = 9, ["LMUI._extra_cg_dlc1"] = 6,
		["LMUI._extra_scene_dlc2"] = 9, ["LMUI._extra_cg_dlc2"] = 6, ["LMUI._extra_scene_dlc3"] = 9, ["LMUI._extra_cg_dlc3"] = 6,
		["LMSelect._selectText"] = 10, ["LMSelect._selectButton"] = 10,
	};

	// The script's image buttons: one pooled LMButton for each, named after the script image.
	public static readonly string[] ButtonImages = { "btn_01", "btn_02" };

	// Components that sit beside another on the same object.
	static readonly Dictionary<Type, Type> Companions = new() {
		[typeof(LMBackground)] = typeof(SpriteRenderer), [typeof(LMImage)] = typeof(SpriteRenderer),
		[typeof(LMButton)] = typeof(Image), [typeof(LMCursor)] = typeof(Image),
		[typeof(LMIntro)] = typeof(Animator), [typeof(LMTitle)] = typeof(Animator), [typeof(LMUI)] = typeof(Animator),
		[typeof(Button)] = typeof(Image), [typeof(Slider)] = typeof(Image), [typeof(Scrollbar)] = typeof(Image),
	};

	// Objects that start hidden in the scene.
	static readonly HashSet<string> StartHidden = new() {
		"tse_SceneMgr._title", "tse_SceneMgr._movie", "tse_SceneMgr._black", "LMGame._Guide",
		"LMPhone._Msg_Chat", "LMGame._Open", "LMGame._Paper_b", "LMGame._Paper_s",
		"LMUI._extra_cg_full", "LMUI._extra_cg_full_dlc1", "LMUI._extra_cg_full_dlc2", "LMUI._extra_cg_full_dlc3",
	};

	// The call each button that the game shows, hides or greys makes when clicked, as the scene
	// file wires its click event; a phone entry counts only on its page of the phone.
	public record Click(string Call, object Arg, Animator Page = null, string State = null)
	{
		public bool OnPage => Page == null || Page.currentStateName == State;
	}

	public static readonly Dictionary<Button, Click> Clicks = new();

	public static void Register()
	{
		Clicks.Clear();
		EngineHost.RegisterScene("main", BuildMain, typeof(tse_GameMgr), typeof(LMBackground), typeof(LMText), typeof(LMCursor),
			typeof(tse_ui_Console), typeof(ResolutionManager), typeof(tse_SceneMgr));
		EngineHost.RegisterScene("scene_test", BuildTest);
		EngineHost.RegisterScene("scene_test2", () => new GameObject("tse_Test_Sceneload1").AddComponent<tse_Test_Sceneload1>());
	}

	static void BuildMain()
	{
		tse_GameMgr gm = new GameObject("tse_GameMgr").AddComponent<tse_GameMgr>();
		tse_SceneMgr sm = new GameObject("tse_SceneMgr").AddComponent<tse_SceneMgr>();
		Dictionary<Type, Component> single = new() { [typeof(tse_GameMgr)] = gm, [typeof(tse_SceneMgr)] = sm };
		GameObject templates = new GameObject("templates");
		templates.SetActive(false);

		// Prefab-like templates: cloned by the code, never woken themselves.
		GameObject image = new GameObject("_imageTemplate");
		image.transform.SetParent(templates.transform);
		image.AddComponent<SpriteRenderer>();
		image.AddComponent<LMImage>();
		sm._imageTemplate = image;
		sm._imageList = Child(sm.gameObject, "_imageList");
		sm._buttonPool = new List<LMButton>();
		foreach (string name in ButtonImages)
		{
			LMButton button = (LMButton)Make(sm.gameObject, name, typeof(LMButton), single, "");
			button.GetComponent<Image>().sprite = Resources.Load<Sprite>(Util.LMUtil.LoadImgFilePath + name);
			sm._buttonPool.Add(button);
		}
		Fill(sm, single);
		Fill(gm, single);

		LMPhone phone = sm._game._Phone;
		phone._Msg_Char_Node = new List<GameObject>();
		for (int k = 0; k < 9; k++)
		{
			LMChatNode node = (LMChatNode)Make(templates, "_Msg_Char_Node" + k, typeof(LMChatNode), single, "");
			phone._Msg_Char_Node.Add(node.gameObject);
		}
		sm._text._textCursor.gameObject.AddComponent<LMCursor>();

		// Animator controllers the game waits on or triggers.
		sm._intro.GetComponent<Animator>().controller = new AnimatorController("Intro start")
			.AddTimedTransition("Intro start", "Intro idle", 1f).AddTimedTransition("Intro idle", "Intro end", 3f)
			.AddTriggerTransition(AnimatorController.AnyState, "Intro end", "Intro end");
		sm._title.GetComponent<Animator>().controller = new AnimatorController("Title On")
			.AddTriggerTransition(AnimatorController.AnyState, "Off", "Title Off");
		sm._ui.GetComponent<Animator>().controller = Triggers("Close", "Open", "Save_Tab", "Load_Tab", "Log_Tab", "Setting_Tab", "Extra_Tab", "Help_Tab", "Save_Fast");
		sm._game._Ani_Game.controller = Triggers("Close", "Main", "First", "Open", "Paper_b", "Paper_s");
		sm._game._Ani_Phone.controller = Triggers("Phone_Main", "Phone_Info", "Phone_Some", "Phone_Action", "Phone_Present", "Phone_Msg",
			"Phone_Quest", "Phone_Char_1", "Phone_Char_2", "Phone_Char_3", "Phone_Msg_Chat_Left", "Phone_Msg_Chat_Center", "Phone_Msg_Chat_Right");
		sm._movie_ani.controller = Triggers("", "fadein");

		// What the inspector wires to the value-changed events of the settings and the log.
		for (int i = 0; i < sm._ui._setting_slider.Count; i++)
		{
			int id = i;
			sm._ui._setting_slider[i].onValueChanged = v => sm._ui.OnSettingSlider(id);
		}
		sm._ui._log_scroll.onValueChanged = v => sm._ui.OnLogScroll();

		tse_ui_Console console = new GameObject("tse_ui_Console").AddComponent<tse_ui_Console>();
		Fill(console, single);
		Hold(console._ui, console._ui_Text, console._ui_Scroll, console._ui_Input);
		console._ui_Input.onEndEdit = console.onInputText;
		new GameObject("ResolutionManager").AddComponent<ResolutionManager>();

		// The message box's texts sit in their layout, as in the scene file, so a hidden layout hides its texts.
		LMMessagebox msg = sm._msg;
		Hold(msg._notice, msg._notice_title, msg._notice_desc);
		Hold(msg._info, msg._info_title, msg._info_desc, msg._info_info);
		Hold(msg._photo, msg._photo_title, msg._photo_desc, msg._photo_info, msg._photo_Img);

		// The store's panels hold their parts, as in the scene file, so a hidden panel hides its
		// texts; each guide text sits on its page.
		foreach (string panel in new[] { "_Open", "_Paper_s", "_Paper_b", "_Fan", "_Sq", "_Guide" })
		{
			GameObject holder = (GameObject)typeof(LMGame).GetField(panel).GetValue(sm._game);
			foreach (FieldInfo f in typeof(LMGame).GetFields())
				if (f.Name.StartsWith(panel + "_") && f.Name != "_Guide_Text")
					foreach (object part in f.GetValue(sm._game) is IList list ? list : new[] { f.GetValue(sm._game) })
						(part as GameObject ?? ((Component)part).gameObject).transform.SetParent(holder.transform);
		}
		for (int i = 0; i < sm._game._Guide_Text.Count; i++)
			Hold(sm._game._Guide_Page[i], sm._game._Guide_Text[i]);

		// Each store visitor holds its picture and quest mark; visitors 2-10 hold a chat bubble
		// with its text.
		LMGame game = sm._game;
		for (int i = 0; i < game._Shop_Char_Node.Count; i++)
			Hold(game._Shop_Char_Node[i], game._Shop_Char_Img[i]);
		for (int i = 0; i < game._Shop_Char_Quest.Count; i++)
			Hold(game._Shop_Char_Node[i], game._Shop_Char_Quest[i]);
		for (int i = 0; i < game._Shop_Char_Chat.Count; i++)
		{
			game._Shop_Char_Chat[i].transform.SetParent(game._Shop_Char_Node[i + 2].transform);
			Hold(game._Shop_Char_Chat[i], game._Shop_Char_Chat_Text[i]);
		}

		// The "new" marks of the phone and the store menu: a badge image each.
		Sprite badge = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0, 0));
		badge.name = "new";
		foreach (GameObject mark in phone._Main_New.Concat(game._Shop_Menu_new).Concat(game._Shop_Edit_new)
			.Append(phone._Msg_Char_New1).Append(phone._Msg_Char_New2).Append(phone._Msg_Char_New3))
			mark.AddComponent<Image>().sprite = badge;

		// The buttons that the game shows, hides or greys, and the calls they make.
		Clicks[sm._title._btn_Art.AddComponent<Button>()] = new Click("LMTitle.onBtn", 0);
		Clicks[sm._title._btn_Dlc1.AddComponent<Button>()] = new Click("LMTitle.setBtn", 1);
		Clicks[sm._title._btn_Dlc2.AddComponent<Button>()] = new Click("LMTitle.setBtn", 2);
		Clicks[sm._title._btn_Dlc3.AddComponent<Button>()] = new Click("LMTitle.setBtn", 3);
		Clicks[msg._yes] = new Click("tse_SceneMgr.onMsgYes", null);
		Clicks[msg._ok] = new Click("tse_SceneMgr.onMsgNo", null);
		Clicks[msg._no] = new Click("tse_SceneMgr.onMsgNo", null);
		for (int i = 0; i < game._Shop_Slot_btn.Count; i++)
			Clicks[game._Shop_Slot_btn[i]] = new Click("LMGame.OnClickShop", i);
		Clicks[game._Shop_All_btn] = new Click("LMGame.OnClickShop", 999);
		foreach ((List<Button> entries, string page) in new[] { (phone._Act_Node, "Phone_Action"), (phone._Present_Node, "Phone_Present"), (phone._Quest_Node, "Phone_Quest") })
			for (int i = 0; i < entries.Count; i++)
				Clicks[entries[i]] = new Click("LMGame.OnClickPhone", i, game._Ani_Phone, page);
	}

	static void BuildTest()
	{
		new GameObject("tse_Test_Engine").AddComponent<tse_Test_Engine>();
		tse_Test_FPS fps = new GameObject("tse_Test_FPS").AddComponent<tse_Test_FPS>();
		Fill(fps, new Dictionary<Type, Component>());
		GameObject mask = new GameObject("tse_Test_Mask");
		mask.AddComponent<SpriteRenderer>();
		mask.AddComponent<AudioSource>();
		Fill(mask.AddComponent<tse_Test_Mask>(), new Dictionary<Type, Component>());
		new GameObject("tse_Test_Sceneload").AddComponent<tse_Test_Sceneload>();
	}

	// Parts that sit inside a holder in the scene file, so hiding the holder hides them.
	static void Hold(GameObject holder, params Component[] parts)
	{
		foreach (Component part in parts)
			part.transform.SetParent(holder.transform);
	}

	// A controller whose every state, the starting one too, is reached by the trigger of its name.
	static AnimatorController Triggers(string start, params string[] states)
	{
		AnimatorController controller = new AnimatorController(start);
		foreach (string state in states.Append(start).Where(x => x != ""))
			controller.AddTriggerTransition(AnimatorController.AnyState, state, state);
		return controller;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	// One inspector reference: a child object named after the field, carrying the field's type.
	static UnityEngine.Object Make(GameObject parent, string name, Type type, Dictionary<Type, Component> single, string key)
	{
		if (single.TryGetValue(type, out Component one))
			return one;
		GameObject go = Child(parent, name);
		if (StartHidden.Contains(key))
			go.SetActive(false);
		if (type == typeof(GameObject))
			return go;
		if (Companions.TryGetValue(type, out Type companion))
			go.AddComponent(companion);
		else if (typeof(Selectable).IsAssignableFrom(type))
			go.AddComponent<Image>();
		Component c = go.AddComponent(type);
		if (c is MonoBehaviour mb && type.Assembly == typeof(tse_SceneMgr).Assembly)
			Fill(mb, single);
		return c;
	}

	// Every empty serialized reference of a component becomes a child named after its field.
	static void Fill(MonoBehaviour owner, Dictionary<Type, Component> single)
	{
		for (Type t = owner.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					continue;
				string key = t.Name + "." + f.Name;
				Type ft = f.FieldType;
				if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
				{
					if ((UnityEngine.Object)f.GetValue(owner) == null)
						f.SetValue(owner, Make(owner.gameObject, f.Name, ft, single, key));
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)
					&& typeof(UnityEngine.Object).IsAssignableFrom(ft.GetGenericArguments()[0]) && f.GetValue(owner) == null)
				{
					IList list = (IList)Activator.CreateInstance(ft);
					ListSizes.TryGetValue(key, out int n);
					for (int i = 0; i < n; i++)
						list.Add(Make(owner.gameObject, f.Name + i, ft.GetGenericArguments()[0], single, key));
					f.SetValue(owner, list);
				}
				else if (ft.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(ft.GetElementType()) && f.GetValue(owner) == null)
				{
					ListSizes.TryGetValue(key, out int n);
					Array array = Array.CreateInstance(ft.GetElementType(), n);
					for (int i = 0; i < n; i++)
						array.SetValue(Make(owner.gameObject, f.Name + i, ft.GetElementType(), single, key), i);
					f.SetValue(owner, array);
				}
			}
		}
	}
}
