using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Util;

public class TSMGMDataParser : ITSMDataParser
{
    tse_DataMgr _db;

    /// <summary>
    /// Loads every section of one XML design file into the data manager. A file beside the game
    /// folder (dataPath\..) takes priority over the built-in resource of the same name. Sections
    /// are read in a fixed order and each is given the result of SelectSingleNode as it comes; a
    /// missing section gives null, and the loader then throws on xmlRoot.SelectNodes.
    /// </summary>
    public void LoadXMLData(string xmlFile)
    {
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
        string strFile = Application.dataPath + "\\..\\" + xmlFile + ".xml";

        XmlDocument doc = new XmlDocument();
        string str;
        TextAsset textAsset;
        if (System.IO.File.Exists(strFile))
        {
            // Wrapping the file text in a TextAsset lets both sources share the one text-reading
            // path below.
            textAsset = new TextAsset(System.IO.File.ReadAllText(strFile));
        } else
        {
            // If neither the file nor the resource exists, the cast gives null and reading .text
            // throws.
            textAsset = Resources.Load(LMUtil.strLMFolder + "/" + xmlFile) as TextAsset;
        }
        str = textAsset.text;
        // Every && is rewritten to ## before parsing, because a bare & is not valid in XML text
        // and LoadXml would fail on it. Content that uses && gets ## instead, and the CSV paths
        // make the same swap so both formats match.
        str = str.Replace("&&", "##");
        doc.LoadXml(str);

        XmlNode root = doc.SelectSingleNode("tsscript/set");
        LoadXmlSet(root);

        root = doc.SelectSingleNode("tsscript/love");
        LoadXmlLove(root);

        root = doc.SelectSingleNode("tsscript/name");
        LoadXmlName(root);

        root = doc.SelectSingleNode("tsscript/reserved");
        LoadXmlReserved(root);

        root = doc.SelectSingleNode("tsscript/event");
        LoadXmlEvent(root);

        root = doc.SelectSingleNode("tsscript/store");
        LoadXmlStore(root);

        root = doc.SelectSingleNode("tsscript/promotion");
        LoadXmlPromotion(root);

        root = doc.SelectSingleNode("tsscript/msg");
        LoadXmlMsg(root);

        root = doc.SelectSingleNode("tsscript/present");
        LoadXmlPresent(root);

        root = doc.SelectSingleNode("tsscript/quest");
        LoadXmlQuest(root);

        root = doc.SelectSingleNode("tsscript/vip");
        LoadXmlVip(root);

        root = doc.SelectSingleNode("tsscript/comment");
        LoadXmlComment(root);
    }

    public void WriteXMLData(string xmlFile)
    {

    }

    /// <summary>
    /// Overlays one language on data already loaded by LoadXMLData: 1 picks game_kr, any other
    /// value game_en. The set and name sections are not read here. The other loaders rebuild their
    /// records from scratch, so each record is replaced whole by the language file's version rather
    /// than only its texts changing.
    /// </summary>
    public void LoadXMLLanguage(int iLang)
    {
        string strFile;
        if (iLang == 1)
        {
            strFile = "game_kr";
        } else
        {
            strFile = "game_en";
        }
        string strPath = Application.dataPath + "\\..\\" + strFile + ".xml";

        XmlDocument doc = new XmlDocument();
        string str;
        TextAsset textAsset;
        if (System.IO.File.Exists(strPath))
        {
            textAsset = new TextAsset(System.IO.File.ReadAllText(strPath));
        }
        else
        {
            textAsset = Resources.Load(LMUtil.strLMFolder + "/" + strFile) as TextAsset;
        }
        str = textAsset.text;
        str = str.Replace("&&", "##");
        doc.LoadXml(str);

        XmlNode root = doc.SelectSingleNode("tsscript/love");
        LoadXmlLove(root);

        root = doc.SelectSingleNode("tsscript/reserved");
        LoadXmlReserved(root);

        root = doc.SelectSingleNode("tsscript/event");
        LoadXmlEvent(root);

        root = doc.SelectSingleNode("tsscript/store");
        LoadXmlStore(root);

        root = doc.SelectSingleNode("tsscript/promotion");
        LoadXmlPromotion(root);

        root = doc.SelectSingleNode("tsscript/msg");
        LoadXmlMsg(root);

        root = doc.SelectSingleNode("tsscript/present");
        LoadXmlPresent(root);

        root = doc.SelectSingleNode("tsscript/quest");
        LoadXmlQuest(root);

        root = doc.SelectSingleNode("tsscript/vip");
        LoadXmlVip(root);

        root = doc.SelectSingleNode("tsscript/comment");
        LoadXmlComment(root);
    }


    /// <summary>
    /// Returns true when a header names a language column other than language i (1 korean, 2
    /// english, 3 zh-tw, 4 zh-cn); callers skip such columns. A header that is not a language name
    /// always returns false, so ordinary columns are read for every language. The base load passes
    /// 1, so its values come from the korean column.
    /// </summary>
    private bool CheckLanguage(string str, int i)
    {
        if (str == "korean" && i != 1) { return true; }
        if (str == "english" && i != 2) { return true; }
        if (str == "zh-tw" && i != 3) { return true; }
        if (str == "zh-cn" && i != 4) { return true; }
        return false;
    }

    /// <summary>
    /// True for any of the four language column headers. Loaders use it to take the row's value
    /// from whichever language column survived CheckLanguage.
    /// </summary>
    private bool CheckGet(string str)
    {
        if (str == "korean") { return true; }
        if (str == "english") { return true; }
        if (str == "zh-tw") { return true; }
        if (str == "zh-cn") { return true; }
        return false;
    }

    /// <summary>
    /// Builds a new GMBase from name/data pairs and replaces the stored one. Any key missing from
    /// the file stays 0 and unknown keys are ignored. A non-numeric data value gives 0 because
    /// TryParse's result is not checked.
    /// </summary>
    private void LoadXmlSet(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        tse_DataMgr.GMBase gm = new tse_DataMgr.GMBase();

        // The tax tables have fixed room for 7 pairs. A 소득세 value is read as a|b|a|b…, e.g.
        // "100|6|500|15" gives tax_1 {100,500} and tax_2 {6,15}. An odd trailing item is dropped,
        // and more than 7 pairs would index past the array.
        gm.tax_1 = new int[7];
        gm.tax_2 = new int[7];

        for (int i = 0; i < NodeList.Count; i++)
        {
            XmlElement el = (XmlElement)NodeList[i];
            string str = el.GetAttribute("name");
            string str2 = el.GetAttribute("data");

            int num = 0;
            int.TryParse(str2, out num);

            if (str == "영업일") { gm.day = num; }
            if (str == "종료일") { gm.end = num; }
            if (str == "종료일DLC1") { gm.enddlc1 = num; }
            if (str == "종료일DLC2") { gm.enddlc2 = num; }
            if (str == "종료일DLC3") { gm.enddlc3 = num; }
            if (str == "소지금") { gm.money = num; }
            if (str == "편의점자금") { gm.store = num; }
            if (str == "수익율") { gm.profit = num; }
            if (str == "손님수") { gm.costomer = num; }
            if (str == "손님유입") { gm.costomer_In = num; }
            if (str == "손님지갑") { gm.wallet = num; }
            if (str == "시급계산1") { gm.Salary1 = num; }
            if (str == "시급계산2") { gm.Salary2 = num; }
            if (str == "시급최소") { gm.Salary_min = num; }
            if (str == "시급최대") { gm.Salary_max = num; }
            if (str == "4대보험") { gm.tax_i = num; }
            if (str == "집세") { gm.house = num; }
            if (str == "통신비") { gm.phone = num; }
            if (str == "광열비") { gm.electric = num; }
            if (str == "교통비") { gm.trans = num; }
            if (str == "생활비") { gm.etc = num; }
            if (str == "편수희호감도") { gm.love1 = num; }
            if (str == "아델라호감도") { gm.love2 = num; }
            if (str == "방예나호감도") { gm.love3 = num; }
            if (str == "솔로엔딩보너스") { gm.end_s_bonus = num; }
            if (str == "편수희엔딩보너스") { gm.end_p_bonus = num; }
            if (str == "아델라엔딩보너스") { gm.end_a_bonus = num; }
            if (str == "방예나엔딩보너스") { gm.end_b_bonus = num; }
            if (str == "팬클럽등급") { gm.fan_grade = num; }
            if (str == "팬클럽멤버") { gm.fan_member = num; }
            if (str == "팬클럽증가율") { gm.fan_inc = num; }
            if (str == "팬클럽보너스") { gm.fan_bonus = num; }
            if (str == "DLC1엔딩보너스") { gm.end_dlc1_bonus = num; }
            if (str == "포인트등급") { gm.sq_grade = num; }
            if (str == "포인트") { gm.sq_point = num; }
            if (str == "포인트보너스") { gm.sq_bonus = num; }
            if (str == "DLC2엔딩보너스") { gm.end_dlc2_bonus = num; }
            if (str == "DLC3엔딩보너스") { gm.end_dlc3_bonus = num; }

            if (str == "소득세")
            {
                string[] arr = str2.Split('|');
                for (int j = 0; j < arr.Length / 2; j++)
                {
                    int.TryParse(arr[j * 2], out gm.tax_1[j]);
                    int.TryParse(arr[j * 2 + 1], out gm.tax_2[j]);
                }
            }
        }

        _db.SetGmbase(gm);
    }

    /// <summary>
    /// Each love node replaces the record stored under its id. Missing numeric attributes parse to
    /// 0; missing text attributes come back as empty strings.
    /// </summary>
    private void LoadXmlLove(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");

        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMLove gm = new tse_DataMgr.GMLove();

            XmlElement el = (XmlElement)NodeList[i];
            int.TryParse(el.GetAttribute("id"), out gm.id);
            int.TryParse(el.GetAttribute("char"), out gm.charater);
            int.TryParse(el.GetAttribute("level"), out gm.level);
            int.TryParse(el.GetAttribute("max"), out gm.max);
            gm.name = el.GetAttribute("name");
            gm.text = el.GetAttribute("text");

            _db.SetGMLove(gm.id, gm);
        }
    }

    /// <summary>
    /// Clears the name colours first, so the list holds only this file's entries after loading.
    /// </summary>
    private void LoadXmlName(XmlNode xmlRoot)
    {
        _db.ClearNameColor();
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");

        for (int i = 0; i < NodeList.Count; i++)
        {
            XmlElement el = (XmlElement)NodeList[i];
            string name = el.GetAttribute("name");
            string color = el.GetAttribute("color");

            _db.AddNameColor(name, color);
        }
    }

    /// <summary>
    /// Reserved strings keep file order and are cleared first, so a reload never adds duplicates.
    /// </summary>
    private void LoadXmlReserved(XmlNode xmlRoot)
    {
        _db.GetReservedString().Clear();
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            _db.GetReservedString().Add(((XmlElement)NodeList[i]).GetAttribute("name"));
        }
    }

    /// <summary>
    /// Each event is rebuilt from its attributes and name/data child nodes and then stored under
    /// its id, replacing any earlier one. now is reset to 0 on every load.
    /// </summary>
    private void LoadXmlEvent(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMEvent gm = new tse_DataMgr.GMEvent();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            gm.name = eleRoot.GetAttribute("name");
            int.TryParse(eleRoot.GetAttribute("clear"), out gm.clear);
            int.TryParse(eleRoot.GetAttribute("money"), out gm.money);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("char1"), out gm.charater1);
            int.TryParse(eleRoot.GetAttribute("char2"), out gm.charater2);
            int.TryParse(eleRoot.GetAttribute("char3"), out gm.charater3);
            int.TryParse(eleRoot.GetAttribute("oneplay"), out gm.play);
            gm.now = 0;

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                // A literal backslash-n written in the XML is turned into a real line break, but
                // only for these three description texts; other events fields keep it as it is.
                if (name == "사전조건") { gm.disable_condition = value.Replace("\\n", "\n"); }
                if (name == "사전설명") { gm.disable_desc = value.Replace("\\n", "\n"); }
                if (name == "설명") { gm.desc = value.Replace("\\n", "\n"); }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }
                if (name == "이동장면") { gm.scene = value; }
                if (name == "이동페이지") { int.TryParse(value, out gm.page); }
            }
            _db.SetGMEvent(gm.id, gm);
        }
    }

    private void LoadXmlStore(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMStore gm = new tse_DataMgr.GMStore();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            int.TryParse(eleRoot.GetAttribute("locate"), out gm.locate);
            int.TryParse(eleRoot.GetAttribute("sid"), out gm.sid);
            gm.name = eleRoot.GetAttribute("name");
            int.TryParse(eleRoot.GetAttribute("money"), out gm.money);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("sale"), out gm.sale);
            int.TryParse(eleRoot.GetAttribute("view"), out gm.view);
            gm.use = 0;
            gm.use_count = 0;

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                if (name == "설명") { gm.desc = value; }
                if (name == "사전설명") { gm.disable = value; }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }
            }
            _db.SetGMStore(gm.id, gm);
        }
    }

    private void LoadXmlPromotion(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMPromotion gm = new tse_DataMgr.GMPromotion();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            int.TryParse(eleRoot.GetAttribute("store"), out gm.store);
            gm.name = eleRoot.GetAttribute("name");
            int.TryParse(eleRoot.GetAttribute("money"), out gm.money);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("customer"), out gm.customer);
            int.TryParse(eleRoot.GetAttribute("view"), out gm.view);
            gm.use = 0;
            gm.use_count = 0;

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                if (name == "설명") { gm.desc = value; }
                if (name == "연관퀘스트") { int.TryParse(value, out gm.quest); }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }
            }
            _db.SetGMPromotion(gm.id, gm);
        }
    }

    private void LoadXmlPresent(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMPresent gm = new tse_DataMgr.GMPresent();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            int.TryParse(eleRoot.GetAttribute("char"), out gm.charater);
            int.TryParse(eleRoot.GetAttribute("money"), out gm.money);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("love"), out gm.love);
            gm.name = eleRoot.GetAttribute("name");

            gm.use = 0;
            gm.use_count = 0;

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                if (name == "설명") { gm.desc = value; }
                if (name == "사전설명") { gm.disable = value; }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }
                if (name == "이동장면") { gm.scene = value; }
                if (name == "이동페이지") { int.TryParse(value, out gm.page); }
            }
            _db.SetGMPresent(gm.id, gm);
        }
    }
    /// <summary>
    /// Message content is kept in document order as text, img or present items (type 0, 1, 2); the
    /// CSV overlay relies on that order. Type is 1 only for "alert" and 0 for anything else,
    /// including a missing attribute.
    /// </summary>
    private void LoadXmlMsg(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMMsg gm = new tse_DataMgr.GMMsg();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            int.TryParse(eleRoot.GetAttribute("char"), out gm.charater);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("clear"), out gm.clear);
            int.TryParse(eleRoot.GetAttribute("line"), out gm.line);
            int.TryParse(eleRoot.GetAttribute("select"), out gm.select);

            string type = eleRoot.GetAttribute("type");
            gm.type = 0;
            if (type == "alert") { gm.type = 1; }

            gm.data = new List<tse_DataMgr.GMMsgNode>();

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                if (name == "설명") { gm.desc = value; }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }

                if (name == "text")
                {
                    tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                    node.type = 0;
                    node.text = value;
                    gm.data.Add(node);
                }
                if (name == "img")
                {
                    tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                    node.type = 1;
                    node.text = value;
                    gm.data.Add(node);
                }
                if (name == "present")
                {
                    tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                    node.type = 2;
                    node.text = value;
                    gm.data.Add(node);
                }
            }
            _db.SetGMMsg(gm.id, gm);
        }
    }

    private void LoadXmlQuest(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMQuest gm = new tse_DataMgr.GMQuest();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            int.TryParse(eleRoot.GetAttribute("vip"), out gm.vip);
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("accept"), out gm.accept);
            int.TryParse(eleRoot.GetAttribute("clear"), out gm.clear);
            gm.name = eleRoot.GetAttribute("name");

            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                if (name == "미션설명") { gm.desc_m = value; }
                if (name == "보상설명") { gm.desc_r = value; }
                if (name == "출현조건") { gm.condition_start = value; }
                if (name == "완료조건") { gm.condition_end = value; }
                if (name == "보상") { gm.reward = value; }
                if (name == "출현대사") { gm.text_start = value; }
                if (name == "완료대사") { gm.text_end = value; }
            }
            _db.SetGMQuest(gm.id, gm);
        }
    }

    private void LoadXmlVip(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMVip gm = new tse_DataMgr.GMVip();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            int.TryParse(eleRoot.GetAttribute("id"), out gm.id);
            gm.name = eleRoot.GetAttribute("name");
            gm.file = eleRoot.GetAttribute("file");
            gm.text1 = eleRoot.GetAttribute("text1");
            gm.text2 = eleRoot.GetAttribute("text2");

            _db.SetGMVip(gm.id, gm);
        }
    }

    /// <summary>
    /// Comment ids are the node positions, starting at 0, not an id attribute. commentCount is set
    /// from the first comment with a store value above 0: it becomes that index minus one. Example:
    /// if the first store comment sits at index 5, commentCount becomes 4. If that comment is at
    /// index 0, the value is -1, and a later store comment would then not pass the == 0 test.
    /// </summary>
    private void LoadXmlComment(XmlNode xmlRoot)
    {
        _db.commentCount = 0;
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMComment gm = new tse_DataMgr.GMComment();

            XmlElement eleRoot = (XmlElement)NodeList[i];
            gm.id = i;
            int.TryParse(eleRoot.GetAttribute("dlc"), out gm.dlc);
            int.TryParse(eleRoot.GetAttribute("store"), out gm.store);
            int.TryParse(eleRoot.GetAttribute("promotion"), out gm.promotion);
            gm.text = eleRoot.GetAttribute("text");
            gm.desc = eleRoot.GetAttribute("desc");

            _db.SetGMComment(gm.id, gm);

            if (gm.store > 0 && _db.commentCount == 0)
            {
                _db.commentCount = i - 1;
            }
        }
    }

    /// <summary>
    /// Loads the base data from a CSV file. The file beside the game wins; if reading it throws,
    /// the built-in resource is used and false is returned even though data was loaded. False is
    /// also returned, with nothing loaded, when no resource exists or the text has only one line.
    /// </summary>
    public bool LoadCsvData(string csvFile)
    {
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
        bool bNormal = true;
        string strFile = Application.dataPath + "\\..\\" + csvFile + ".csv";
        string str = null;

        if (System.IO.File.Exists(strFile))
        {
            try {
                // FileShare.ReadWrite lets the file be read while another program still has it
                // open for writing.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.File.Open(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))) { str = sr.ReadToEnd(); }
            } catch (Exception e) {
                bNormal = false;
                Debug.Log(e.ToString());

                TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
                if (_textAsset == null) { return false; }

                str = _textAsset.text;
            }
        } else
        {
            TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
            if (_textAsset == null) { return false; }

            str = _textAsset.text;
        }

        str = str.Replace("&&", "##");
        // Only CRLF counts as a line break. A file saved with plain LF line breaks becomes a
        // single line and is rejected just below.
        string[] lineArray = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);

        if (lineArray.Length <= 1) { return false; };

        // Line 0 is the header row. Its field count is the exact number of fields every data row
        // must have in GetCsvLine, and its names choose which columns are read.
        string[] header = lineArray[0].Split(',');

        int row = 1;
        // Skips comment lines starting with #. A file that has only a header and comment lines
        // would index past the end here.
        while (lineArray[row].IndexOf("#") == 0)
        {
            row++;
        }

        // Sections must come in this fixed order. Each loader returns the first row that does not
        // belong to it, and that row is tested against the next prefix. A section out of order, or
        // a bad row that stops a loader early, skips every section after it. Matching is by
        // prefix, so a section named here can also be entered by any row that starts with the same
        // letters. The base load always reads language 1.
        if (lineArray[row].IndexOf("set") == 0) { row = LoadCsvSet(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("love") == 0) { row = LoadCsvLove(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("color") == 0) { row = LoadCsvName(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("messagebox") == 0) { row = LoadCsvReserved(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("event") == 0) { row = LoadCsvEvent(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("store") == 0) { row = LoadCsvStore(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("promotion") == 0) { row = LoadCsvPromotion(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("present") == 0) { row = LoadCsvPresent(1, header, lineArray, row, 0); }
        // The base load builds messages with SetCsvMsg; the language pass uses LoadCsvMsg, which
        // only rewrites texts in records that already exist.
        if (lineArray[row].IndexOf("msg") == 0) { row = SetCsvMsg(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("quest") == 0) { row = LoadCsvQuest(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("vip") == 0) { row = LoadCsvVip(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("comment") == 0) { row = LoadCsvComment(1, header, lineArray, row); }


        return bNormal;
    }

    /// <summary>
    /// Overlays the iLang language column onto data that was already loaded from CSV, using mode 1
    /// so only display texts change. Set is not read. The file and error handling work like
    /// LoadCsvData.
    /// </summary>
    public bool LoadCsvLanguage(string csvFile, int iLang)
    {
        bool bNormal = true;
        string strFile = Application.dataPath + "\\..\\" + csvFile + ".csv";
        string str = null;

        if (System.IO.File.Exists(strFile))
        {
            try
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.File.Open(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))) { str = sr.ReadToEnd(); }

            } catch (Exception e)
            {
                bNormal = false;
                Debug.Log(e.ToString());

                TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
                if (_textAsset == null) { return false; }

                str = _textAsset.text;
            }
        } else
        {
            TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
            if (_textAsset == null) { return false; }

            str = _textAsset.text;
        }

        str = str.Replace("&&", "##");
        string[] lineArray = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);

        if (lineArray.Length <= 1) { return false; };

        string[] header = lineArray[0].Split(',');

        int row = 1;
        while (lineArray[row].IndexOf("#") == 0)
        {
            row++;
        }

        if (lineArray[row].IndexOf("love") == 0) { row = LoadCsvLove(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("color") == 0) { row = LoadCsvName(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("messagebox") == 0) { row = LoadCsvReserved(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("event") == 0) { row = LoadCsvEvent(iLang, header, lineArray, row, 1); }
        if (lineArray[row].IndexOf("store") == 0) { row = LoadCsvStore(iLang, header, lineArray, row, 1); }
        if (lineArray[row].IndexOf("promotion") == 0) { row = LoadCsvPromotion(iLang, header, lineArray, row, 1); }
        if (lineArray[row].IndexOf("present") == 0) { row = LoadCsvPresent(iLang, header, lineArray, row, 1); }
        if (lineArray[row].IndexOf("msg") == 0) { row = LoadCsvMsg(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("quest") == 0) { row = LoadCsvQuest(iLang, header, lineArray, row, 1); }
        if (lineArray[row].IndexOf("vip") == 0) { row = LoadCsvVip(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("comment") == 0) { row = LoadCsvComment(iLang, header, lineArray, row); }

        return bNormal;
    }

    /// <summary>
    /// Splits one CSV line into exactly _header fields, or returns null. Null comes back for an
    /// empty line, a line whose first field is empty, or a line that still has the wrong field
    /// count after quote handling; every CSV loader stops its section at null. A plain split is
    /// kept when the count already matches, so quoting is only undone when a quoted field holds a
    /// comma.
    /// </summary>
    private string[] GetCsvLine(int _header, string _line)
    {
        string[] values = _line.Split(',');

        // String.Split never returns an empty array, so this check in practice catches an empty
        // first field, which includes a blank line.
        if (values.Length == 0 || values[0] == "") { return null; }
        if (values.Length != _header)
        {
            //,안에 "가 있을경우 처리
            string strLine = _line;
            bool bInQuote = false;
            int iPos = 0, iComma, iQuote;
            // bInQuote is true while the scan is inside a quoted field. Outside quotes it jumps to
            // the next double quote; inside, it compares the next comma with the next quote to
            // decide whether a comma is inside the field or the quote closes it.
            while (iPos < strLine.Length)
            {
                if (!bInQuote)
                {
                    iPos = strLine.IndexOf('"', iPos);
                    if (iPos > -1 && !bInQuote) { bInQuote = true; }
                    if (iPos == -1) { break; }
                    iPos++;
                } else
                {
                    iComma = strLine.IndexOf(',', iPos);
                    iQuote = strLine.IndexOf('"', iPos);
                    // Once no commas are left, nothing remains to protect, so the scan ends even
                    // if a quote is still open.
                    if (iComma == -1) { break; }
                    // With no closing quote (iQuote is -1) the quoted field runs to the end of the line.
                    if (iComma < iQuote || iQuote == -1)
                    {
                        // Swaps the embedded comma for a three-backtick marker. The string keeps
                        // growing by two characters per swap, and iPos moves past the marker's
                        // first character so the same comma is never seen twice.
                        strLine = strLine.Substring(0, iComma) + "```" + strLine.Substring(iComma + 1, strLine.Length - iComma - 1);
                        iPos = iComma + 1;
                    } else
                    {
                        bInQuote = false;
                        iPos = iQuote + 1;
                    }
                }
            }

            values = strLine.Split(',');
            for (int n = 0; n < values.Length; n++)
            {
                // Only pieces longer than three characters are restored, so a piece that is
                // nothing but the marker keeps its backticks. The event and present loaders later
                // strip leading backticks from scene names.
                if (values[n].Length > 3 && values[n].IndexOf("```") > -1)
                {
                    values[n] = values[n].Replace("```", ",");
                }
                // Removes the outer quotes and turns doubled quotes back into single ones, e.g.
                // "say ""hi""" becomes say "hi". This assumes the piece also ends with a quote:
                // the last character is dropped whatever it is.
                if (values[n].Length > 1 && values[n].IndexOf('"') == 0)
                {
                    values[n] = values[n].Substring(1);
                    values[n] = values[n].Substring(0, values[n].Length - 1);
                    values[n] = values[n].Replace("\"\"", "\"");
                }
            }
            // If the count is still wrong, the line is logged and null is returned, which ends the
            // calling section.
            if (values.Length != _header) { Debug.Log("in coreccect : " + _line); return null; }
        }
        return values;
    }

    /// <summary>
    /// Reads the set rows until the prefix changes, then replaces GMBase with the result. str and
    /// str2 are not cleared between rows, so a row whose name or language cell is missing reuses
    /// the previous row's value.
    /// </summary>
    private int LoadCsvSet(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, num = 0, num2 = 0;
        string str = "", str2 = "";
        tse_DataMgr.GMBase gm = new tse_DataMgr.GMBase();

        gm.tax_1 = new int[7];
        gm.tax_2 = new int[7];

        for (row = _row; row < _line.Length; row++)
        {
            // A line that starts with # is skipped without ending the section, so comments can sit
            // between rows.
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("set") != 0) { break; }

            string[] values = GetCsvLine(_header.Length, _line[row]);
            if (values == null) { break; }

            for (int i = 0; i < _header.Length && i < values.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(values[i], out num); }
                    if (_header[i] == "name") { str = values[i]; }
                    if (CheckGet(_header[i])) { str2 = values[i]; }
                }
            }

            num2 = 0;
            int.TryParse(str2, out num2);

            if (str == "영업일") { gm.day = num2; }
            if (str == "종료일") { gm.end = num2; }
            if (str == "종료일DLC1") { gm.enddlc1 = num2; }
            if (str == "종료일DLC2") { gm.enddlc2 = num2; }
            if (str == "종료일DLC3") { gm.enddlc3 = num2; }
            if (str == "소지금") { gm.money = num2; }
            if (str == "편의점자금") { gm.store = num2; }
            if (str == "수익율") { gm.profit = num2; }
            if (str == "손님수") { gm.costomer = num2; }
            if (str == "손님유입") { gm.costomer_In = num2; }
            if (str == "손님지갑") { gm.wallet = num2; }
            if (str == "시급계산1") { gm.Salary1 = num2; }
            if (str == "시급계산2") { gm.Salary2 = num2; }
            if (str == "시급최소") { gm.Salary_min = num2; }
            if (str == "시급최대") { gm.Salary_max = num2; }
            if (str == "4대보험") { gm.tax_i = num2; }
            if (str == "집세") { gm.house = num2; }
            if (str == "통신비") { gm.phone = num2; }
            if (str == "광열비") { gm.electric = num2; }
            if (str == "교통비") { gm.trans = num2; }
            if (str == "생활비") { gm.etc = num2; }
            if (str == "편수희호감도") { gm.love1 = num2; }
            if (str == "아델라호감도") { gm.love2 = num2; }
            if (str == "방예나호감도") { gm.love3 = num2; }
            if (str == "솔로엔딩보너스") { gm.end_s_bonus = num2; }
            if (str == "편수희엔딩보너스") { gm.end_p_bonus = num2; }
            if (str == "아델라엔딩보너스") { gm.end_a_bonus = num2; }
            if (str == "방예나엔딩보너스") { gm.end_b_bonus = num2; }
            if (str == "팬클럽등급") { gm.fan_grade = num2; }
            if (str == "팬클럽멤버") { gm.fan_member = num2; }
            if (str == "팬클럽증가율") { gm.fan_inc = num2; }
            if (str == "팬클럽보너스") { gm.fan_bonus = num2; }
            if (str == "DLC1엔딩보너스") { gm.end_dlc1_bonus = num2; }
            if (str == "포인트등급") { gm.sq_grade = num2; }
            if (str == "포인트") { gm.sq_point = num2; }
            if (str == "포인트보너스") { gm.sq_bonus = num2; }
            if (str == "DLC2엔딩보너스") { gm.end_dlc2_bonus = num2; }
            if (str == "DLC3엔딩보너스") { gm.end_dlc3_bonus = num2; }

            if (str == "소득세")
            {
                string[] arr = str2.Split('|');
                for (int j = 0; j < arr.Length / 2; j++)
                {
                    int.TryParse(arr[j * 2], out gm.tax_1[j]);
                    int.TryParse(arr[j * 2 + 1], out gm.tax_2[j]);
                }
            }
        }

        _db.SetGmbase(gm);

        return row;
    }

    /// <summary>
    /// CSV records are stored as one row per field, keyed by id. The last record fetched is kept so
    /// consecutive rows with the same id update it without another lookup. An id not seen before
    /// creates and stores an empty record, so rows can both fill and add records.
    /// </summary>
    private int LoadCsvLove(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, num = 0;
        string str = "", str2 = "";
        tse_DataMgr.GMLove gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("love") != 0) { break; }

            string[] values = GetCsvLine(_header.Length, _line[row]);
            if (values == null) { break; }

            for (int i = 0; i < _header.Length && i < values.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(values[i], out num); }
                    if (_header[i] == "name") { str2 = values[i]; }
                    if (CheckGet(_header[i])) { str = values[i]; }
                }
            }

            // A missing or non-numeric id parses to 0, so such rows all update record 0.
            if (gm == null || gm.id != num) { gm = _db.GetGMLove(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMLove();
                gm.id = num;
                _db.SetGMLove(gm.id, gm);
            }

            if (str2 == "name") { gm.name = str; }
            if (str2 == "char") { int.TryParse(str, out gm.charater); }
            if (str2 == "level") { int.TryParse(str, out gm.level); }
            if (str2 == "max") { int.TryParse(str, out gm.max); }
            if (str2 == "text") { gm.text = str; }
        }

        return row;
    }

    private int LoadCsvName(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        string str1 = "", str2 = "";

        _db.ClearNameColor();

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("color") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "name") { str2 = words[i]; }
                    if (CheckGet(_header[i])) { str1 = words[i]; }
                }
            }

            // Rows with an empty language cell are skipped, so no blank colour keys are added.
            if (str1 == "") { continue; }

            _db.AddNameColor(str1, str2);
        }

        return row;
    }

    private int LoadCsvReserved(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        string str1 = "";

        _db.GetReservedString().Clear();

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("messagebox") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (CheckGet(_header[i])) { str1 = words[i]; }
                }
            }

            // Unlike colours, an empty or missing cell is still added, with the last non-empty
            // value carried over from the row before.
            _db.GetReservedString().Add(str1);
        }

        return row;
    }
    
    /// <summary>
    /// Mode 0 (base load) sets every field. Mode 1 (language pass) changes only the translated name
    /// (이름), description and pre-description, leaving ids, conditions and functions as the base
    /// load set them.
    /// </summary>
    private int LoadCsvEvent(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, num = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMEvent gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("event") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMEvent(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMEvent();
                gm.id = num;
                _db.SetGMEvent(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (str1 == "name") { gm.name = str2; }
                if (str1 == "clear") { int.TryParse(str2, out gm.clear); }
                if (str1 == "money") { int.TryParse(str2, out gm.money); }
                if (str1 == "dlc") { int.TryParse(str2, out gm.dlc); }
                if (str1 == "char1") { int.TryParse(str2, out gm.charater1); }
                if (str1 == "char2") { int.TryParse(str2, out gm.charater2); }
                if (str1 == "char3") { int.TryParse(str2, out gm.charater3); }
                if (str1 == "oneplay") { int.TryParse(str2, out gm.play); }
                // Runs for each row of the event, not once per event, so now is reset to 0 every
                // time.
                gm.now = 0;

                if (str1 == "사전조건") { gm.disable_condition = str2; }
                if (str1 == "사전설명") { gm.disable_desc = str2; }
                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "출현조건") { gm.condition = str2; }
                if (str1 == "실행함수") { gm.func = str2; }
                // Leading backticks are removed from the scene name: a field that was only the
                // comma marker is left as ``` by GetCsvLine and is stripped here.
                if (str1 == "이동장면") { gm.scene = str2.TrimStart('`'); }
                if (str1 == "이동페이지") { int.TryParse(str2, out gm.page); }
            } else
            {
                if (str1 == "이름") { gm.name = str2; }
                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "사전설명") { gm.disable_desc = str2; }
            }
        }

        return row;
    }
    
    private int LoadCsvStore(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, num = 0, num2 = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMStore gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("store") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out num2); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            // sid is only applied when the store record is first created; later rows with a
            // different sid do not change it.
            if (gm == null || gm.id != num) { gm = _db.GetGMStore(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMStore();
                gm.id = num;
                gm.sid = num2;
                _db.SetGMStore(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (str1 == "locate") { int.TryParse(str2, out gm.locate); }
                if (str1 == "name") { gm.name = str2; }
                if (str1 == "money") { int.TryParse(str2, out gm.money); }
                if (str1 == "dlc") { int.TryParse(str2, out gm.dlc); }
                if (str1 == "sale") { int.TryParse(str2, out gm.sale); }
                if (str1 == "view") { int.TryParse(str2, out gm.view); }
                gm.use = 0;
                gm.use_count = 0;

                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "사전설명") { gm.disable = str2; }
                if (str1 == "출현조건") { gm.condition = str2; }
                if (str1 == "실행함수") { gm.func = str2; }
            } else
            {
                if (str1 == "이름") { gm.name = str2; }
                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "사전설명") { gm.disable = str2; }
            }
        }

        return row;
    }

    private int LoadCsvPromotion(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, num = 0, num2 = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMPromotion gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("promotion") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out num2); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMPromotion(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMPromotion();
                gm.id = num;
                // The store comes from the sid column, as the XML's store attribute, and is only
                // applied when the record is first created.
                gm.store = num2;
                _db.SetGMPromotion(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (str1 == "name") { gm.name = str2; }
                if (str1 == "money") { int.TryParse(str2, out gm.money); }
                if (str1 == "dlc") { int.TryParse(str2, out gm.dlc); }
                if (str1 == "customer") { int.TryParse(str2, out gm.customer); }
                if (str1 == "view") { int.TryParse(str2, out gm.view); }
                gm.use = 0;
                gm.use_count = 0;

                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "연관퀘스트") { int.TryParse(str2, out gm.quest); }
                if (str1 == "출현조건") { gm.condition = str2; }
                if (str1 == "실행함수") { gm.func = str2; }
            } else
            {
                if (str1 == "이름") { gm.name = str2; }
                if (str1 == "설명") { gm.desc = str2; }
            }
        }

        return row;
    }

    private int LoadCsvPresent(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, num = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMPresent gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("present") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMPresent(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMPresent();
                gm.id = num;
                _db.SetGMPresent(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (str1 == "name") { gm.name = str2; }
                if (str1 == "char") { int.TryParse(str2, out gm.charater); }
                if (str1 == "money") { int.TryParse(str2, out gm.money); }
                if (str1 == "dlc") { int.TryParse(str2, out gm.dlc); }
                if (str1 == "love") { int.TryParse(str2, out gm.love); }

                gm.use = 0;
                gm.use_count = 0;

                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "사전설명") { gm.disable = str2; }
                if (str1 == "출현조건") { gm.condition = str2; }
                if (str1 == "실행함수") { gm.func = str2; }
                if (str1 == "이동장면") { gm.scene = str2.TrimStart('`'); }
                if (str1 == "이동페이지") { int.TryParse(str2, out gm.page); }
            } else
            {
                if (str1 == "이름") { gm.name = str2; }
                if (str1 == "설명") { gm.desc = str2; }
                if (str1 == "사전설명") { gm.disable = str2; }
            }
        }

        return row;
    }

    /// <summary>
    /// Base message loader. Rows with an empty sid set the message's own fields from name/value.
    /// Rows whose sid is text, img or present add a content item, and a non-empty name is put in
    /// front as "#t=name;". Example: sid text, name 편수희, value hello gives "#t=편수희;hello".
    /// </summary>
    private int SetCsvMsg(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, num = 0;
        string str1 = "", str2 = "", str3 = "";

        tse_DataMgr.GMMsg gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("msg") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "sid") { str1 = words[i]; }
                    if (_header[i] == "name") { str2 = words[i]; }
                    if (CheckGet(_header[i])) { str3 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMMsg(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMMsg();
                gm.id = num;
                gm.data = new List<tse_DataMgr.GMMsgNode>();
                _db.SetGMMsg(gm.id, gm);
            }

            if (str2 == "char" && str1 == "") { int.TryParse(str3, out gm.charater); }
            if (str2 == "dlc" && str1 == "") { int.TryParse(str3, out gm.dlc); }
            if (str2 == "clear" && str1 == "") { int.TryParse(str3, out gm.clear); }
            if (str2 == "line" && str1 == "") { int.TryParse(str3, out gm.line); }
            if (str2 == "select" && str1 == "") { int.TryParse(str3, out gm.select); }

            // Only a type row sets the type: 1 for "alert", 0 for anything else.
            if (str2 == "type" && str1 == "") { gm.type = 0; }
            if (str2 == "type" && str1 == "" && str3 == "alert") { gm.type = 1; }

            if (str2 == "설명" && str1 == "") { gm.desc = str3; }
            if (str2 == "출현조건" && str1 == "") { gm.condition = str3; }
            if (str2 == "실행함수" && str1 == "") { gm.func = str3; }

            if (str1 == "text")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 0;
                if (str2 != "") { node.text = "#t=" + str2 + ";" + str3; } else { node.text = str3; }
                gm.data.Add(node);
            }
            if (str1 == "img")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 1;
                if (str2 != "") { node.text = "#t=" + str2 + ";" + str3; } else { node.text = str3; }
                gm.data.Add(node);
            }
            if (str1 == "present")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 2;
                if (str2 != "") { node.text = "#t=" + str2 + ";" + str3; } else { node.text = str3; }
                gm.data.Add(node);
            }
        }
        return row;
    }

    /// <summary>
    /// Language pass for messages: it changes the texts of existing items, never adds items or
    /// records. A row whose name column is "id" starts the message again at item 0. Every other row
    /// writes into the next text item (type 0), skipping img and present items. Example: items
    /// text, img, text — the first two language rows fill items 0 and 2.
    /// </summary>
    private int LoadCsvMsg(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        int num = 0, num2 = 0, num3 = 0;
        string str1 = "", str3 = "";

        tse_DataMgr.GMMsg gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("msg") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out num2); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str3 = words[i]; }
                }
            }

            // The row that opens a message (name "id") sets the cursor and writes nothing. An id
            // with no stored message leaves gm null, and the next content row then ends the
            // section.
            if (gm == null || str1 == "id") {
                gm = _db.GetGMMsg(num);
                num3 = 0;
            } else
            {
                if (gm != null) { if (gm.id != num) { gm = _db.GetGMMsg(num); num3 = 0; } }
                if (gm == null) { break; }

                // Skips img and present items; a message with no text item left stops at the end.
                while (gm.data.Count != num3 && gm.data[num3].type > 0)
                {
                    num3++;
                }
                // When no text item is left, the row is dropped and nothing is written.
                if (gm.data.Count != num3)
                {

                    if (str1 != "" ) { gm.data[num3].text = "#t=" + str1 + ";" + str3; } else { gm.data[num3].text = str3; }
                    num3++;
                }
            }
        }

        return row;
    }

    private int LoadCsvQuest(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, num = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMQuest gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("quest") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMQuest(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMQuest();
                gm.id = num;
                _db.SetGMQuest(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (str1 == "vip") { int.TryParse(str2, out gm.vip); }
                if (str1 == "dlc") { int.TryParse(str2, out gm.dlc); }
                if (str1 == "accept") { int.TryParse(str2, out gm.accept); }
                if (str1 == "clear") { int.TryParse(str2, out gm.clear); }
                if (str1 == "name") { gm.name = str2; }

                if (str1 == "미션설명") { gm.desc_m = str2; }
                if (str1 == "보상설명") { gm.desc_r = str2; }
                if (str1 == "출현조건") { gm.condition_start = str2; }
                if (str1 == "완료조건") { gm.condition_end = str2; }
                if (str1 == "보상") { gm.reward = str2; }
                if (str1 == "출현대사") { gm.text_start = str2; }
                if (str1 == "완료대사") { gm.text_end = str2; }
            } else
            {
                if (str1 == "이름") { gm.name = str2; }
                if (str1 == "미션설명") { gm.desc_m = str2; }
                if (str1 == "보상설명") { gm.desc_r = str2; }
                if (str1 == "출현대사") { gm.text_start = str2; }
                if (str1 == "완료대사") { gm.text_end = str2; }
            }
        }

        return row;
    }
    /// <summary>
    /// A vip text can be given either by name (text1/text2) or by sid 1 or 2. With sid set, the
    /// language value goes to that text slot whatever the name column says.
    /// </summary>
    private int LoadCsvVip(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, num = 0, num2 = 0;
        string str1 = "", str2 = "";

        tse_DataMgr.GMVip gm = null;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("vip") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out num2); }
                    if (_header[i] == "name") { str1 = words[i]; }
                    if (CheckGet(_header[i])) { str2 = words[i]; }
                }
            }

            if (gm == null || gm.id != num) { gm = _db.GetGMVip(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMVip();
                gm.id = num;
                _db.SetGMVip(gm.id, gm);
            }

            if (str1 == "name") { gm.name = str2; }
            if (str1 == "file") { gm.file = str2; }
            if (str1 == "text1") { gm.text1 = str2; }
            if (str1 == "text2") { gm.text2 = str2; }

            if (num2 == 1) { gm.text1 = str2; }
            if (num2 == 2) { gm.text2 = str2; }
        }

        return row;
    }

    /// <summary>
    /// Comment ids come from a counter that goes up by one per row, starting at 0, not from the id
    /// column. The id column holds the store value and sid holds the promotion value. Each row sets
    /// store, promotion and text on the comment in that position. commentCount works as in
    /// LoadXmlComment: it becomes the index of the first comment with a store value, minus one.
    /// </summary>
    private int LoadCsvComment(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        int num = 0, num2 = 0, num3 = 0;
        string str1 = "";

        tse_DataMgr.GMComment gm = null;
        _db.commentCount = 0;

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("comment") != 0) { break; }

            string[] words = GetCsvLine(_header.Length, _line[row]);
            if (words == null) { break; }

            for (int i = 0; i < _header.Length && i < words.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(words[i], out num2); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out num3); }
                    if (CheckGet(_header[i])) { str1 = words[i]; }
                }
            }

            // Because num goes up on every row, this lookup runs once per row. Records are matched
            // by position, so in the language pass the rows must be in the same order as in the
            // base file.
            if (gm == null || gm.id != num) { gm = _db.GetGMComment(num); }
            if (gm == null) {
                gm = new tse_DataMgr.GMComment();
                gm.id = num;
                _db.SetGMComment(gm.id, gm);
            }

            gm.store = num2;
            gm.promotion = num3;
            gm.text = str1;

            if (gm.store > 0 && _db.commentCount == 0)
            {
                _db.commentCount = num - 1;
            }

            num++;
        }

        return row;
    }
}
