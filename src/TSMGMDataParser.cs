/*
 * Loads game settings and content tables from XML or CSV text into the data manager returned by
 * the game manager singleton. It reads a file one folder above Application.dataPath when that file
 * exists, and a bundled resource under LMUtil.strLMFolder otherwise. LoadXMLData and LoadCsvData
 * fetch that manager into _db and fill the sections they find. LoadXMLLanguage and LoadCsvLanguage
 * reuse _db without fetching it, so a base load must run first. Each format walks its sections in
 * a fixed order, one private loader per section. The CSV loaders take one field per row, keyed by
 * an id and a name column, with the value taken from the requested language's column.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Util;

public class TSMGMDataParser : ITSMDataParser
{
    /// <summary>
    /// Data manager that every loader writes into. Only LoadXMLData and LoadCsvData assign it;
    /// every other method uses whatever the last of those calls left here.
    /// </summary>
    tse_DataMgr _db;

    /// <summary>
    /// Reads the XML file named by xmlFile, without its extension, and loads all twelve sections
    /// into the data manager. Set, name and reserved replace their whole table. Every other section
    /// hands each record to the data manager keyed by its id attribute.
    /// </summary>
    public void LoadXMLData(string xmlFile)
    {
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
        // The path points to the parent of the data folder, so a loose file placed there takes
        // priority over the resource bundled with the build. For example, xmlFile "game" looks for
        // game.xml in that parent folder.
        string strFile = Application.dataPath + "\\..\\" + xmlFile + ".xml";

        XmlDocument doc = new XmlDocument();
        string str;
        TextAsset textAsset;
        // A file on disk is read whole and wrapped in a TextAsset, so both sources are read
        // through the same .text property below.
        if (System.IO.File.Exists(strFile))
        {
            textAsset = new TextAsset(System.IO.File.ReadAllText(strFile));
        } else
        {
            textAsset = Resources.Load(LMUtil.strLMFolder + "/" + xmlFile) as TextAsset;
        }
        // If neither the file nor the resource exists, textAsset is null here and reading .text
        // throws, so one of the two sources must be present.
        str = textAsset.text;
        // An unescaped & makes the text ill-formed XML, and LoadXml would throw on it. Every "&&"
        // is therefore rewritten to "##" before parsing, and the loaded strings hold "##" wherever
        // the source had "&&".
        str = str.Replace("&&", "##");
        doc.LoadXml(str);

        // Every one of these sections must exist. SelectSingleNode returns null for a missing
        // path, and each loader calls SelectNodes on the node it is given.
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
    /// Reloads ten of the sections, from game_kr.xml when iLang is 1 and from game_en.xml for any
    /// other value. It uses the same disk-then-resource lookup and "&amp;&amp;" rewrite as
    /// LoadXMLData. It never assigns _db, so LoadXMLData or LoadCsvData must have run first.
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

        // The set and name sections are not read, so the GMBase and the name/colour entries from
        // the base load stay as they were. Each record handed to the data manager below is a new
        // object built only from the language file: an omitted numeric attribute gives 0, and an
        // omitted child node leaves its field unset.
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
    /// Returns true when str names a language column other than language i (1 korean, 2 english, 3
    /// zh-tw, 4 zh-cn); the CSV loaders skip those columns. Any other header, such as "id" or
    /// "name", gives false and is read. Example: header "english" with i 1 gives true and is
    /// skipped, while with i 2 it gives false and is read. With i outside 1 to 4, every language
    /// column is skipped.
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
    /// True for each of the four language column names. The CSV loaders combine it with
    /// CheckLanguage, so among the language columns only the one matching the requested language
    /// reaches strValue.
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
    /// Builds a new GMBase from the set section's name/data nodes and hands it to SetGmbase, so a
    /// key the section lacks is left at its default rather than kept from an earlier load. Both tax
    /// arrays get seven slots before the loop, so the income-tax row can fill them by index.
    /// </summary>
    private void LoadXmlSet(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");
        tse_DataMgr.GMBase gm = new tse_DataMgr.GMBase();

        gm.tax_1 = new int[7];
        gm.tax_2 = new int[7];

        for (int i = 0; i < NodeList.Count; i++)
        {
            XmlElement el = (XmlElement)NodeList[i];
            string strName = el.GetAttribute("name");
            string strData = el.GetAttribute("data");

            // int.TryParse leaves iData at 0 when data is missing or not an integer, so a
            // malformed number loads as 0 without an error. The raw string stays in strData for
            // the income-tax row.
            int iData = 0;
            int.TryParse(strData, out iData);

            // The name comparisons are exact and independent. A node whose name matches no key is
            // ignored, and when a key appears twice the later node wins.
            if (strName == "영업일") { gm.day = iData; }
            if (strName == "종료일") { gm.end = iData; }
            if (strName == "종료일DLC1") { gm.enddlc1 = iData; }
            if (strName == "종료일DLC2") { gm.enddlc2 = iData; }
            if (strName == "종료일DLC3") { gm.enddlc3 = iData; }
            if (strName == "소지금") { gm.money = iData; }
            if (strName == "편의점자금") { gm.store = iData; }
            if (strName == "수익율") { gm.profit = iData; }
            if (strName == "손님수") { gm.costomer = iData; }
            if (strName == "손님유입") { gm.costomer_In = iData; }
            if (strName == "손님지갑") { gm.wallet = iData; }
            if (strName == "시급계산1") { gm.Salary1 = iData; }
            if (strName == "시급계산2") { gm.Salary2 = iData; }
            if (strName == "시급최소") { gm.Salary_min = iData; }
            if (strName == "시급최대") { gm.Salary_max = iData; }
            if (strName == "4대보험") { gm.tax_i = iData; }
            if (strName == "집세") { gm.house = iData; }
            if (strName == "통신비") { gm.phone = iData; }
            if (strName == "광열비") { gm.electric = iData; }
            if (strName == "교통비") { gm.trans = iData; }
            if (strName == "생활비") { gm.etc = iData; }
            if (strName == "편수희호감도") { gm.love1 = iData; }
            if (strName == "아델라호감도") { gm.love2 = iData; }
            if (strName == "방예나호감도") { gm.love3 = iData; }
            if (strName == "솔로엔딩보너스") { gm.end_s_bonus = iData; }
            if (strName == "편수희엔딩보너스") { gm.end_p_bonus = iData; }
            if (strName == "아델라엔딩보너스") { gm.end_a_bonus = iData; }
            if (strName == "방예나엔딩보너스") { gm.end_b_bonus = iData; }
            if (strName == "팬클럽등급") { gm.fan_grade = iData; }
            if (strName == "팬클럽멤버") { gm.fan_member = iData; }
            if (strName == "팬클럽증가율") { gm.fan_inc = iData; }
            if (strName == "팬클럽보너스") { gm.fan_bonus = iData; }
            if (strName == "DLC1엔딩보너스") { gm.end_dlc1_bonus = iData; }
            if (strName == "포인트등급") { gm.sq_grade = iData; }
            if (strName == "포인트") { gm.sq_point = iData; }
            if (strName == "포인트보너스") { gm.sq_bonus = iData; }
            if (strName == "DLC2엔딩보너스") { gm.end_dlc2_bonus = iData; }
            if (strName == "DLC3엔딩보너스") { gm.end_dlc3_bonus = iData; }

            // The income-tax data is a "|"-separated list read in pairs: even positions go to
            // tax_1 and odd positions to tax_2 at the same index. Example: "100|6|200|15" gives
            // tax_1 = {100, 200, 0, ...} and tax_2 = {6, 15, 0, ...}.
            if (strName == "소득세")
            {
                string[] arr = strData.Split('|');
                // Integer division by 2 drops an unpaired last element, so "100|6|200" fills only
                // index 0. The arrays have seven slots, so the list can carry at most seven pairs.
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
    /// Creates one GMLove per node from its attributes and hands it to SetGMLove keyed by the id
    /// attribute. Here every field sits on one element, whereas the CSV form spreads each field
    /// over its own row.
    /// </summary>
    private void LoadXmlLove(XmlNode xmlRoot)
    {
        XmlNodeList NodeList = xmlRoot.SelectNodes("node");

        for (int i = 0; i < NodeList.Count; i++)
        {
            tse_DataMgr.GMLove gm = new tse_DataMgr.GMLove();

            XmlElement el = (XmlElement)NodeList[i];
            // GetAttribute returns an empty string for a missing attribute, and TryParse turns
            // that into 0. A node without an id is therefore stored under id 0.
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
    /// Replaces all name/colour entries. The table is cleared first, so a reload keeps nothing from
    /// the previous file, and each node adds its name and color attributes in document order.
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
    /// Clears the reserved-string list and refills it with each node's name attribute, so positions
    /// in the list follow the node order in the file.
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
    /// Creates one GMEvent per node. Numeric settings and the name come from attributes. Texts come
    /// from child node elements, identified by their name attribute and holding the value in data.
    /// The finished event goes to SetGMEvent keyed by id.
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
            // now is reset to 0 on every load rather than read from the file.
            gm.now = 0;

            // The relative path "node" selects only direct children named node of this element,
            // not deeper descendants.
            XmlNodeList childList = NodeList[i].SelectNodes("node");
            for (int j = 0; j < childList.Count; j++)
            {
                eleRoot = (XmlElement)childList[j];
                string name = eleRoot.GetAttribute("name");
                string value = eleRoot.GetAttribute("data");

                // Where a line break is wanted, the data attribute holds a literal backslash
                // followed by n. These three text fields turn that pair into a real newline, while
                // the condition, function and scene strings are kept exactly as written.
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

    /// <summary>
    /// Creates one GMStore per node the same way as events: numbers and name from attributes, texts
    /// from named child nodes, then SetGMStore by id. Unlike events, no "\n" pairs are converted
    /// here.
    /// </summary>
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
            // use and use_count start at 0 on every load; they are not read from the file.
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

    /// <summary>
    /// Creates one GMPromotion per node, takes the owning store from the store attribute, and
    /// registers it with SetGMPromotion by id.
    /// </summary>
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
                // The related quest is kept as a number, so a value that does not parse leaves
                // quest at 0.
                if (name == "연관퀘스트") { int.TryParse(value, out gm.quest); }
                if (name == "출현조건") { gm.condition = value; }
                if (name == "실행함수") { gm.func = value; }
            }
            _db.SetGMPromotion(gm.id, gm);
        }
    }

    /// <summary>
    /// Creates one GMPresent per node from its char, money, dlc, love and name attributes. It reads
    /// the same kind of child-node texts as events, scene and page included, without "\n"
    /// conversion, and registers the present by id.
    /// </summary>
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
    /// Creates one GMMsg per node. Besides the message-level texts, its text, img and present
    /// children become an ordered item list whose order follows the child nodes.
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
            // Any type other than "alert", a missing attribute included, gives 0.
            gm.type = 0;
            if (type == "alert") { gm.type = 1; }

            // The list is created before the children are read, so a message with no text, img or
            // present children still gets an empty, non-null list.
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

                // Item kinds are stored as numbers (text 0, img 1, present 2), and each item keeps
                // the data string as its text. Other child names add nothing to the list.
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

    /// <summary>
    /// Creates one GMQuest per node. vip, dlc, accept, clear and name come from attributes, and
    /// desc_m, desc_r, condition_start, condition_end, reward, text_start and text_end come from
    /// named child nodes. Each quest is registered by id.
    /// </summary>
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

    /// <summary>
    /// Creates one GMVip per node from its id, name, file, text1 and text2 attributes; no child
    /// nodes are read.
    /// </summary>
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
    /// Loads the comments and derives commentCount from the first comment that names a store. Ids
    /// are not read from the file: the node's position becomes the id, so inserting a node shifts
    /// every later id.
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

            // commentCount becomes one less than the index of the first comment whose store is
            // above 0, and the check for 0 keeps later matches from changing it. Example: if
            // comments 0 to 4 have store 0 and comment 5 has store 2, commentCount becomes 4.
            if (gm.store > 0 && _db.commentCount == 0)
            {
                _db.commentCount = i - 1;
            }
        }
    }

    /// <summary>
    /// Loads csvFile plus ".csv" from disk, or else from the bundled resource, and feeds each
    /// section it finds to its loader with language 1 and mode 0. It returns false when no text is
    /// found or the text has fewer than two lines. It also returns false when the disk file existed
    /// but could not be read, after loading from the resource instead. Otherwise it returns true,
    /// even if a section stopped early.
    /// </summary>
    public bool LoadCsvData(string csvFile)
    {
        // Unlike LoadCsvLanguage, this method assigns _db, so it can be the first loader called.
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
        bool bNormal = true;
        string strFile = Application.dataPath + "\\..\\" + csvFile + ".csv";
        string str = null;

        if (System.IO.File.Exists(strFile))
        {
            try {
                // FileShare.ReadWrite lets this read-only open share the file with other handles
                // that already have it open for reading or writing.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.File.Open(strFile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))) { str = sr.ReadToEnd(); }
            } catch (Exception e) {
                bNormal = false;
                Debug.Log(e.ToString());

                // The failure is logged and bNormal turns false, but loading continues from the
                // resource; only a missing resource ends the call here.
                TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
                if (_textAsset == null) { return false; }

                str = _textAsset.text;
            }
        } else
        {
            // With no file on disk, the resource is the normal source and bNormal stays true.
            TextAsset _textAsset = Resources.Load(LMUtil.strLMFolder + "/" + csvFile) as TextAsset;
            if (_textAsset == null) { return false; }

            str = _textAsset.text;
        }

        // Applies the same "&&" to "##" rewrite as the XML path, so CSV text is stored the same
        // way.
        str = str.Replace("&&", "##");
        // Only "\r\n" ends a line. A file saved with bare "\n" endings stays a single element,
        // fails the length check and loads nothing; a lone "\n" inside a row stays part of that
        // row.
        string[] lineArray = str.Split(new string[] { "\r\n" }, StringSplitOptions.None);

        if (lineArray.Length <= 1) { return false; };

        // Line 0 is the header row. Its field count is the exact number of fields every data row
        // must have in GetCsvLine, and its names choose which columns are read.
        string[] header = lineArray[0].Split(',');

        int row = 1;
        // Skips comment lines after the header. The loop has no bound on row, so at least one line
        // not starting with "#" must follow.
        while (lineArray[row].IndexOf("#") == 0)
        {
            row++;
        }

        // Each call returns the first row it did not consume, and the next check fires only when
        // that row starts with the next prefix. Loading therefore ends at the first row whose
        // prefix is none of the sections still ahead in this list, so sections must appear in this
        // order. Every check indexes lineArray[row], so a trailing line break matters: it gives a
        // final empty line where the last section stops inside the array.
        if (lineArray[row].IndexOf("set") == 0) { row = LoadCsvSet(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("love") == 0) { row = LoadCsvLove(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("color") == 0) { row = LoadCsvName(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("messagebox") == 0) { row = LoadCsvReserved(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("event") == 0) { row = LoadCsvEvent(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("store") == 0) { row = LoadCsvStore(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("promotion") == 0) { row = LoadCsvPromotion(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("present") == 0) { row = LoadCsvPresent(1, header, lineArray, row, 0); }
        // The base pass builds message items with SetCsvMsg, which appends text, img and present
        // items. The language pass uses LoadCsvMsg instead, which only rewrites the text of items
        // already there.
        if (lineArray[row].IndexOf("msg") == 0) { row = SetCsvMsg(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("quest") == 0) { row = LoadCsvQuest(1, header, lineArray, row, 0); }
        if (lineArray[row].IndexOf("vip") == 0) { row = LoadCsvVip(1, header, lineArray, row); }
        if (lineArray[row].IndexOf("comment") == 0) { row = LoadCsvComment(1, header, lineArray, row); }


        // bNormal only tells how the text was obtained, not how many sections or rows were loaded.
        return bNormal;
    }

    /// <summary>
    /// Applies a language CSV on top of data already loaded. Values come from the column for iLang
    /// (1 korean, 2 english, 3 zh-tw, 4 zh-cn), and the loaders that take a mode get mode 1. _db is
    /// used without being assigned, so LoadCsvData or LoadXMLData must have been called first.
    /// Return values mean the same as in LoadCsvData.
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

        // There is no set check here, so a language file that begins its sections with set matches
        // none of these prefixes and loads nothing.
        if (lineArray[row].IndexOf("love") == 0) { row = LoadCsvLove(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("color") == 0) { row = LoadCsvName(iLang, header, lineArray, row); }
        if (lineArray[row].IndexOf("messagebox") == 0) { row = LoadCsvReserved(iLang, header, lineArray, row); }
        // With mode 1, these loaders change only their name and description fields and leave the
        // base pass's numbers and conditions alone. A record the lookup does not find is still
        // created, holding only those texts.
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
    /// Splits one CSV line into exactly _header fields, or returns null. If the plain comma split
    /// already gives _header fields, the line is returned as is, quotes included. Only a count
    /// mismatch starts the quote-aware pass, which keeps commas inside double-quoted fields.
    /// </summary>
    private string[] GetCsvLine(int _header, string _line)
    {
        string[] values = _line.Split(',');

        // An empty line or an empty first cell returns null, and each section loader treats null
        // as the end of its section. LoadCsvData then finds no prefix on that row either, so a
        // blank line between sections ends the whole load.
        if (values.Length == 0 || values[0] == "") { return null; }
        // Worked example with a three-column header: msg,"a, b",x splits into four pieces, so the
        // scan runs. The comma at index 6 lies between the quotes at 4 and 9 and becomes the
        // marker, while the comma after the closing quote is left alone. The final split then
        // yields three fields: msg, the text a, b without its quotes, and x.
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

            // After the scan, every comma left in strLine separates fields, so this split gives
            // the final field list.
            values = strLine.Split(',');
            for (int n = 0; n < values.Length; n++)
            {
                // Markers are turned back into commas only in fields longer than three characters,
                // so a field that is exactly the marker keeps it.
                if (values[n].Length > 3 && values[n].IndexOf("```") > -1)
                {
                    values[n] = values[n].Replace("```", ",");
                }
                // A field starting with a quote loses its first and last characters, and each
                // doubled quote inside becomes one. For example, "say ""hi""" becomes say "hi". A
                // field of one character is left as it is.
                if (values[n].Length > 1 && values[n].IndexOf('"') == 0)
                {
                    values[n] = values[n].Substring(1);
                    values[n] = values[n].Substring(0, values[n].Length - 1);
                    values[n] = values[n].Replace("\"\"", "\"");
                }
            }
            // If the count still differs after repair, the line is logged and null is returned,
            // which ends the section like an empty line. The rejected row still starts with its
            // section's prefix, so no later section in LoadCsvData matches either.
            if (values.Length != _header) { Debug.Log("in coreccect : " + _line); return null; }
        }
        return values;
    }

    /// <summary>
    /// Reads the set rows until the prefix changes, then replaces GMBase with the result. strName
    /// and strValue are not cleared between rows, so a row whose name or language cell is missing reuses
    /// the previous row's value.
    /// </summary>
    private int LoadCsvSet(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, iId = 0, iValue = 0;
        string strName = "", strValue = "";
        tse_DataMgr.GMBase gm = new tse_DataMgr.GMBase();

        gm.tax_1 = new int[7];
        gm.tax_2 = new int[7];

        for (row = _row; row < _line.Length; row++)
        {
            if (_line[row].IndexOf("#") == 0) { continue; }
            if (_line[row].IndexOf("set") != 0) { break; }

            string[] values = GetCsvLine(_header.Length, _line[row]);
            if (values == null) { break; }

            // Reads the row's cells by header name: id, name, and the one language column chosen
            // by _lang.
            for (int i = 0; i < _header.Length && i < values.Length; i++)
            {
                if (!CheckLanguage(_header[i], _lang))
                {
                    if (_header[i] == "id") { int.TryParse(values[i], out iId); }
                    if (_header[i] == "name") { strName = values[i]; }
                    if (CheckGet(_header[i])) { strValue = values[i]; }
                }
            }

            // A value that is not an integer, such as the income-tax list, loads as 0 here; that
            // row is parsed from strValue below.
            iValue = 0;
            int.TryParse(strValue, out iValue);

            if (strName == "영업일") { gm.day = iValue; }
            if (strName == "종료일") { gm.end = iValue; }
            if (strName == "종료일DLC1") { gm.enddlc1 = iValue; }
            if (strName == "종료일DLC2") { gm.enddlc2 = iValue; }
            if (strName == "종료일DLC3") { gm.enddlc3 = iValue; }
            if (strName == "소지금") { gm.money = iValue; }
            if (strName == "편의점자금") { gm.store = iValue; }
            if (strName == "수익율") { gm.profit = iValue; }
            if (strName == "손님수") { gm.costomer = iValue; }
            if (strName == "손님유입") { gm.costomer_In = iValue; }
            if (strName == "손님지갑") { gm.wallet = iValue; }
            if (strName == "시급계산1") { gm.Salary1 = iValue; }
            if (strName == "시급계산2") { gm.Salary2 = iValue; }
            if (strName == "시급최소") { gm.Salary_min = iValue; }
            if (strName == "시급최대") { gm.Salary_max = iValue; }
            if (strName == "4대보험") { gm.tax_i = iValue; }
            if (strName == "집세") { gm.house = iValue; }
            if (strName == "통신비") { gm.phone = iValue; }
            if (strName == "광열비") { gm.electric = iValue; }
            if (strName == "교통비") { gm.trans = iValue; }
            if (strName == "생활비") { gm.etc = iValue; }
            if (strName == "편수희호감도") { gm.love1 = iValue; }
            if (strName == "아델라호감도") { gm.love2 = iValue; }
            if (strName == "방예나호감도") { gm.love3 = iValue; }
            if (strName == "솔로엔딩보너스") { gm.end_s_bonus = iValue; }
            if (strName == "편수희엔딩보너스") { gm.end_p_bonus = iValue; }
            if (strName == "아델라엔딩보너스") { gm.end_a_bonus = iValue; }
            if (strName == "방예나엔딩보너스") { gm.end_b_bonus = iValue; }
            if (strName == "팬클럽등급") { gm.fan_grade = iValue; }
            if (strName == "팬클럽멤버") { gm.fan_member = iValue; }
            if (strName == "팬클럽증가율") { gm.fan_inc = iValue; }
            if (strName == "팬클럽보너스") { gm.fan_bonus = iValue; }
            if (strName == "DLC1엔딩보너스") { gm.end_dlc1_bonus = iValue; }
            if (strName == "포인트등급") { gm.sq_grade = iValue; }
            if (strName == "포인트") { gm.sq_point = iValue; }
            if (strName == "포인트보너스") { gm.sq_bonus = iValue; }
            if (strName == "DLC2엔딩보너스") { gm.end_dlc2_bonus = iValue; }
            if (strName == "DLC3엔딩보너스") { gm.end_dlc3_bonus = iValue; }

            // Same pairing rule and seven-pair limit as LoadXmlSet.
            if (strName == "소득세")
            {
                string[] arr = strValue.Split('|');
                for (int j = 0; j < arr.Length / 2; j++)
                {
                    int.TryParse(arr[j * 2], out gm.tax_1[j]);
                    int.TryParse(arr[j * 2 + 1], out gm.tax_2[j]);
                }
            }
        }

        // Each call builds a fresh GMBase, so any key no row supplied ends up at its default.
        _db.SetGmbase(gm);

        // row is the first row not consumed: the first row with another prefix, the row GetCsvLine
        // rejected, or _line.Length.
        return row;
    }

    /// <summary>
    /// Builds or updates GMLove records from rows that each carry one field: the id column picks
    /// the record, the name column picks the field, and the language column gives the value.
    /// Example: rows (id 3, name "level", value 2) and (id 3, name "text", value "Hi") set level
    /// and text on record 3. There is no mode, so the language pass may change any field, numeric
    /// ones included.
    /// </summary>
    private int LoadCsvLove(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, iId = 0;
        string strValue = "", strName = "";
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
                    if (_header[i] == "id") { int.TryParse(values[i], out iId); }
                    if (_header[i] == "name") { strName = values[i]; }
                    if (CheckGet(_header[i])) { strValue = values[i]; }
                }
            }

            // The record is looked up only when the id changes, so consecutive rows for one id
            // share a single lookup.
            if (gm == null || gm.id != iId) { gm = _db.GetGMLove(iId); }
            // When the lookup returns null, a new record is registered before any field is set,
            // and later rows for the same id keep writing to this same object.
            if (gm == null) {
                gm = new tse_DataMgr.GMLove();
                gm.id = iId;
                _db.SetGMLove(gm.id, gm);
            }

            // A name matching none of these keys is ignored.
            if (strName == "name") { gm.name = strValue; }
            if (strName == "char") { int.TryParse(strValue, out gm.charater); }
            if (strName == "level") { int.TryParse(strValue, out gm.level); }
            if (strName == "max") { int.TryParse(strValue, out gm.max); }
            if (strName == "text") { gm.text = strValue; }
        }

        return row;
    }

    /// <summary>
    /// Rebuilds the name/colour entries from the color rows after clearing them. In the language
    /// pass, the base entries are replaced by the ones read from the language column.
    /// </summary>
    private int LoadCsvName(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        string strValue = "", strName = "";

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
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            // A row whose language cell is empty adds nothing, so a language can leave out
            // entries.
            if (strValue == "") { continue; }

            // The language cell goes first and the name column second, the positions the XML
            // loader gives to the name and color attributes.
            _db.AddNameColor(strValue, strName);
        }

        return row;
    }

    /// <summary>
    /// Clears the reserved-string list and appends the language cell of each messagebox row in
    /// order.
    /// </summary>
    private int LoadCsvReserved(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        string strValue = "";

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
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            // Unlike the color rows, an empty cell is still added, so each row keeps its position
            // in the list.
            _db.GetReservedString().Add(strValue);
        }

        return row;
    }
    
    /// <summary>
    /// Builds or updates GMEvent records one field per row, in the same id/name/value layout as
    /// LoadCsvLove. Mode 0 reads the numbers by English keys and the texts by Korean keys. Mode 1
    /// accepts only the keys for name, desc and disable_desc, so conditions, functions and numbers
    /// stay as the base pass set them.
    /// </summary>
    private int LoadCsvEvent(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, iId = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMEvent(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMEvent();
                gm.id = iId;
                _db.SetGMEvent(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (strName == "name") { gm.name = strValue; }
                if (strName == "clear") { int.TryParse(strValue, out gm.clear); }
                if (strName == "money") { int.TryParse(strValue, out gm.money); }
                if (strName == "dlc") { int.TryParse(strValue, out gm.dlc); }
                if (strName == "char1") { int.TryParse(strValue, out gm.charater1); }
                if (strName == "char2") { int.TryParse(strValue, out gm.charater2); }
                if (strName == "char3") { int.TryParse(strValue, out gm.charater3); }
                if (strName == "oneplay") { int.TryParse(strValue, out gm.play); }
                // now is reset on every base-pass row, whatever field that row sets.
                gm.now = 0;

                // These texts are stored as written; unlike LoadXmlEvent, a literal "\n" in the
                // cell is not turned into a line break.
                if (strName == "사전조건") { gm.disable_condition = strValue; }
                if (strName == "사전설명") { gm.disable_desc = strValue; }
                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "출현조건") { gm.condition = strValue; }
                if (strName == "실행함수") { gm.func = strValue; }
                // Leading backticks are removed from the scene name: a field that was only the
                // comma marker is left as ``` by GetCsvLine and is stripped here.
                if (strName == "이동장면") { gm.scene = strValue.TrimStart('`'); }
                if (strName == "이동페이지") { int.TryParse(strValue, out gm.page); }
            } else
            {
                // In the language pass, the name comes from a Korean key rather than "name", so a
                // language file must use that key to rename an event.
                if (strName == "이름") { gm.name = strValue; }
                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "사전설명") { gm.disable_desc = strValue; }
            }
        }

        return row;
    }
    
    /// <summary>
    /// Builds or updates GMStore records one field per row, with the same two modes as
    /// LoadCsvEvent; the language pass changes only name, desc and disable.
    /// </summary>
    private int LoadCsvStore(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, iId = 0, iSid = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out iSid); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            // As in the other loaders, the lookup runs only when the id changes.
            if (gm == null || gm.id != iId) { gm = _db.GetGMStore(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMStore();
                gm.id = iId;
                // sid is applied only when the record is created here; a store the lookup already
                // found keeps its sid.
                gm.sid = iSid;
                _db.SetGMStore(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (strName == "locate") { int.TryParse(strValue, out gm.locate); }
                if (strName == "name") { gm.name = strValue; }
                if (strName == "money") { int.TryParse(strValue, out gm.money); }
                if (strName == "dlc") { int.TryParse(strValue, out gm.dlc); }
                if (strName == "sale") { int.TryParse(strValue, out gm.sale); }
                if (strName == "view") { int.TryParse(strValue, out gm.view); }
                // As with events, the use counters are reset on every base-pass row.
                gm.use = 0;
                gm.use_count = 0;

                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "사전설명") { gm.disable = strValue; }
                if (strName == "출현조건") { gm.condition = strValue; }
                if (strName == "실행함수") { gm.func = strValue; }
            } else
            {
                if (strName == "이름") { gm.name = strValue; }
                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "사전설명") { gm.disable = strValue; }
            }
        }

        return row;
    }

    /// <summary>
    /// Builds or updates GMPromotion records one field per row. The language pass changes only name
    /// and desc.
    /// </summary>
    private int LoadCsvPromotion(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, iId = 0, iSid = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out iSid); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMPromotion(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMPromotion();
                gm.id = iId;
                // The store comes from the sid column, as the XML's store attribute, and is only
                // applied when the record is first created.
                gm.store = iSid;
                _db.SetGMPromotion(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (strName == "name") { gm.name = strValue; }
                if (strName == "money") { int.TryParse(strValue, out gm.money); }
                if (strName == "dlc") { int.TryParse(strValue, out gm.dlc); }
                if (strName == "customer") { int.TryParse(strValue, out gm.customer); }
                if (strName == "view") { int.TryParse(strValue, out gm.view); }
                gm.use = 0;
                gm.use_count = 0;

                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "연관퀘스트") { int.TryParse(strValue, out gm.quest); }
                if (strName == "출현조건") { gm.condition = strValue; }
                if (strName == "실행함수") { gm.func = strValue; }
            } else
            {
                if (strName == "이름") { gm.name = strValue; }
                if (strName == "설명") { gm.desc = strValue; }
            }
        }

        return row;
    }

    /// <summary>
    /// Builds or updates GMPresent records one field per row, with the same modes as events. The
    /// scene name gets the same backtick trim, and the language pass changes only name, desc and
    /// disable.
    /// </summary>
    private int LoadCsvPresent(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, iId = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMPresent(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMPresent();
                gm.id = iId;
                _db.SetGMPresent(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (strName == "name") { gm.name = strValue; }
                if (strName == "char") { int.TryParse(strValue, out gm.charater); }
                if (strName == "money") { int.TryParse(strValue, out gm.money); }
                if (strName == "dlc") { int.TryParse(strValue, out gm.dlc); }
                if (strName == "love") { int.TryParse(strValue, out gm.love); }

                gm.use = 0;
                gm.use_count = 0;

                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "사전설명") { gm.disable = strValue; }
                if (strName == "출현조건") { gm.condition = strValue; }
                if (strName == "실행함수") { gm.func = strValue; }
                if (strName == "이동장면") { gm.scene = strValue.TrimStart('`'); }
                if (strName == "이동페이지") { int.TryParse(strValue, out gm.page); }
            } else
            {
                if (strName == "이름") { gm.name = strValue; }
                if (strName == "설명") { gm.desc = strValue; }
                if (strName == "사전설명") { gm.disable = strValue; }
            }
        }

        return row;
    }

    /// <summary>
    /// Base-pass loader for messages. Rows with an empty sid set message-level fields by name. Rows
    /// with sid text, img or present append one item each to the message's list, so the row order
    /// fixes the item order that LoadCsvMsg later matches against.
    /// </summary>
    private int SetCsvMsg(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, iId = 0;
        string strSid = "", strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    // sid is kept as a string here, since its values name item kinds.
                    if (_header[i] == "sid") { strSid = words[i]; }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMMsg(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMMsg();
                gm.id = iId;
                // A new message starts with an empty item list, so rows can append to it.
                gm.data = new List<tse_DataMgr.GMMsgNode>();
                _db.SetGMMsg(gm.id, gm);
            }

            // Rows with any other sid value, or with an unknown name and an empty sid, change
            // nothing.
            if (strName == "char" && strSid == "") { int.TryParse(strValue, out gm.charater); }
            if (strName == "dlc" && strSid == "") { int.TryParse(strValue, out gm.dlc); }
            if (strName == "clear" && strSid == "") { int.TryParse(strValue, out gm.clear); }
            if (strName == "line" && strSid == "") { int.TryParse(strValue, out gm.line); }
            if (strName == "select" && strSid == "") { int.TryParse(strValue, out gm.select); }

            // Only a type row sets the type: 1 for "alert", 0 for anything else.
            if (strName == "type" && strSid == "") { gm.type = 0; }
            if (strName == "type" && strSid == "" && strValue == "alert") { gm.type = 1; }

            if (strName == "설명" && strSid == "") { gm.desc = strValue; }
            if (strName == "출현조건" && strSid == "") { gm.condition = strValue; }
            if (strName == "실행함수" && strSid == "") { gm.func = strValue; }

            // A non-empty name column is packed into the item text as "#t=" + name + ";" + value.
            // Example: sid text, name 2 and value Hello give "#t=2;Hello"; with an empty name the
            // text is just Hello.
            if (strSid == "text")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 0;
                if (strName != "") { node.text = "#t=" + strName + ";" + strValue; } else { node.text = strValue; }
                gm.data.Add(node);
            }
            if (strSid == "img")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 1;
                if (strName != "") { node.text = "#t=" + strName + ";" + strValue; } else { node.text = strValue; }
                gm.data.Add(node);
            }
            if (strSid == "present")
            {
                tse_DataMgr.GMMsgNode node = new tse_DataMgr.GMMsgNode();
                node.type = 2;
                if (strName != "") { node.text = "#t=" + strName + ";" + strValue; } else { node.text = strValue; }
                gm.data.Add(node);
            }
        }
        return row;
    }

    /// <summary>
    /// Language-pass loader for messages. It never adds items; it rewrites the text of existing
    /// text items in order, stepping over img and present items. Example: if a message has items
    /// [text, img, text] and three of its rows write, the first two rows land on items 0 and 2 and
    /// the third is ignored.
    /// </summary>
    private int LoadCsvMsg(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        int iId = 0, iSid = 0, iItem = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out iSid); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            // The section's first row, and any row whose name column is "id", only select the
            // message and reset the item position. Their value is not written.
            if (gm == null || strName == "id") {
                gm = _db.GetGMMsg(iId);
                iItem = 0;
            } else
            {
                // For any other row, the message is fetched again only when the id changes, which
                // also restarts the item position at 0.
                if (gm != null) { if (gm.id != iId) { gm = _db.GetGMMsg(iId); iItem = 0; } }
                // A null lookup ends the msg section. That row still starts with "msg", so the
                // rest of the file's load ends too.
                if (gm == null) { break; }

                // Skips img and present items; a message with no text item left stops at the end.
                while (gm.data.Count != iItem && gm.data[iItem].type > 0)
                {
                    iItem++;
                }
                // Once every text item has been filled, further rows for the same message are
                // ignored.
                if (gm.data.Count != iItem)
                {

                    // Uses the same "#t=" packing as SetCsvMsg.
                    if (strName != "" ) { gm.data[iItem].text = "#t=" + strName + ";" + strValue; } else { gm.data[iItem].text = strValue; }
                    iItem++;
                }
            }
        }

        return row;
    }

    /// <summary>
    /// Builds or updates GMQuest records one field per row. The language pass changes only name,
    /// desc_m, desc_r, text_start and text_end, keeping conditions and reward from the base pass.
    /// </summary>
    private int LoadCsvQuest(int _lang, string[] _header, string[] _line, int _row, int _mode)
    {
        int row, iId = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMQuest(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMQuest();
                gm.id = iId;
                _db.SetGMQuest(gm.id, gm);
            }

            if (_mode == 0)
            {
                if (strName == "vip") { int.TryParse(strValue, out gm.vip); }
                if (strName == "dlc") { int.TryParse(strValue, out gm.dlc); }
                if (strName == "accept") { int.TryParse(strValue, out gm.accept); }
                if (strName == "clear") { int.TryParse(strValue, out gm.clear); }
                if (strName == "name") { gm.name = strValue; }

                if (strName == "미션설명") { gm.desc_m = strValue; }
                if (strName == "보상설명") { gm.desc_r = strValue; }
                if (strName == "출현조건") { gm.condition_start = strValue; }
                if (strName == "완료조건") { gm.condition_end = strValue; }
                if (strName == "보상") { gm.reward = strValue; }
                if (strName == "출현대사") { gm.text_start = strValue; }
                if (strName == "완료대사") { gm.text_end = strValue; }
            } else
            {
                if (strName == "이름") { gm.name = strValue; }
                if (strName == "미션설명") { gm.desc_m = strValue; }
                if (strName == "보상설명") { gm.desc_r = strValue; }
                if (strName == "출현대사") { gm.text_start = strValue; }
                if (strName == "완료대사") { gm.text_end = strValue; }
            }
        }

        return row;
    }
    /// <summary>
    /// Builds or updates GMVip records one field per row. There is no mode, so the language pass
    /// can change any field.
    /// </summary>
    private int LoadCsvVip(int _lang, string[] _header, string[] _line, int _row)
    {
        int row, iId = 0, iSid = 0;
        string strName = "", strValue = "";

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
                    if (_header[i] == "id") { int.TryParse(words[i], out iId); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out iSid); }
                    if (_header[i] == "name") { strName = words[i]; }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            if (gm == null || gm.id != iId) { gm = _db.GetGMVip(iId); }
            if (gm == null) {
                gm = new tse_DataMgr.GMVip();
                gm.id = iId;
                _db.SetGMVip(gm.id, gm);
            }

            if (strName == "name") { gm.name = strValue; }
            if (strName == "file") { gm.file = strValue; }
            if (strName == "text1") { gm.text1 = strValue; }
            if (strName == "text2") { gm.text2 = strValue; }

            // A sid of 1 or 2 also sends the value to text1 or text2, whatever the name column
            // says. An empty sid cell parses to 0 and touches neither, and if the header has no
            // sid column, iSid stays 0.
            if (iSid == 1) { gm.text1 = strValue; }
            if (iSid == 2) { gm.text2 = strValue; }
        }

        return row;
    }

    /// <summary>
    /// Loads comments one per row, numbering them by row order from 0. Unlike the XML form, store
    /// and promotion come from the id and sid columns, and desc and dlc are not read. commentCount
    /// is recomputed as in LoadXmlComment.
    /// </summary>
    private int LoadCsvComment(int _lang, string[] _header, string[] _line, int _row)
    {
        int row;
        int iRecord = 0, iStore = 0, iPromotion = 0;
        string strValue = "";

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
                    // The id column holds the store and the sid column holds the promotion; no
                    // column supplies a comment id.
                    if (_header[i] == "id") { int.TryParse(words[i], out iStore); }
                    if (_header[i] == "sid") { int.TryParse(words[i], out iPromotion); }
                    if (CheckGet(_header[i])) { strValue = words[i]; }
                }
            }

            // Because iRecord goes up on every row, this lookup runs once per row. Records are matched
            // by position, so in the language pass the rows must be in the same order as in the
            // base file.
            if (gm == null || gm.id != iRecord) { gm = _db.GetGMComment(iRecord); }
            if (gm == null) {
                gm = new tse_DataMgr.GMComment();
                gm.id = iRecord;
                _db.SetGMComment(gm.id, gm);
            }

            // store, promotion and text are replaced on every pass, so a language file's id and
            // sid columns must repeat the base values or the links change.
            gm.store = iStore;
            gm.promotion = iPromotion;
            gm.text = strValue;

            // Same rule as the XML loader. Example: if a store first appears on the fourth row
            // (iRecord 3), commentCount becomes 2.
            if (gm.store > 0 && _db.commentCount == 0)
            {
                _db.commentCount = iRecord - 1;
            }

            // iRecord goes up only for rows that reach this point; "#" lines are skipped before it
            // and do not take a number.
            iRecord++;
        }

        return row;
    }
}
