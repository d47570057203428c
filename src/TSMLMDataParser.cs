/*
 * Builds the shared tse_DataMgr from an XML scene script, then lets translation tables overwrite
 * page text and choice titles inside it. LoadXMLData gets _db from the tse_GameMgr singleton and
 * reads the script from a file one folder above Application.dataPath, or from Resources if that
 * file is absent. It fills globals, then resource objects, then scenes, and each scene gets its
 * layers and pages. LoadXMLLanguage and LoadCSVLanguage only use _db and the scene list built by
 * LoadXMLData, so that call must come first. The two loaders find each translated row's page by
 * scene name and page id. They then rewrite that page's content text or its switch case titles.
 */
using System.IO;
using System.Xml;
using UnityEngine;

public class TSMLMDataParser : ITSMDataParser
{
    /// <summary>
    /// Assigned only in LoadXMLData. Every other method reads it without a null check, so they fail
    /// if called before that load.
    /// </summary>
    private tse_DataMgr _db;

	public void LoadXMLData(string xmlFile)
	{
        // The data manager is fetched again on every load, so the scene, object, variable,
        // function and if tables filled below all go into the singleton's current manager.
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();

        // "\..\" climbs one folder above Application.dataPath. For xmlFile "script" the path ends
        // in "<data folder>\..\script.xml", which lets a loose file next to the build override the
        // packaged one.
        string strProjectPath = Application.dataPath + @"\..\" + xmlFile + ".xml";

        XmlDocument doc = new XmlDocument();

        TextAsset ta;

        // A disk file takes priority. Only when it is absent is the TextAsset loaded from the
        // Resources folder named by Util.LMUtil.strLMFolder, under the same name without
        // extension.
        if (File.Exists(strProjectPath))
        {
            ta = new TextAsset(File.ReadAllText(strProjectPath));
        }
        else
        {
            ta = (TextAsset)Resources.Load(Util.LMUtil.strLMFolder + "/" + xmlFile);
        }

        doc.LoadXml(ta.text);
        
        // The three sections are read in a fixed order: global variables, functions and ifs, then
        // resource objects, then scenes. Scene nodes go into the scene list that both language
        // loaders later search by name.
        XmlNode nodeGlobal = doc.SelectSingleNode("ucscript/global");
        LoadXmlGlobal(nodeGlobal);

        XmlNode nodeObj = doc.SelectSingleNode("ucscript/object");
        LoadXmlObjects(nodeObj);

        XmlNode nodeScene = doc.SelectSingleNode("ucscript/scene");
        LoadXmlNodeScenes(nodeScene);
    }


	public void WriteXMLData(string xmlFile)
	{
	}


    /// <summary>
    /// Picks the translation file from iLang: 1 loads script_kr, and any other value, including 2
    /// to 4, loads script_en. The file is resolved the same way as in LoadXMLData, disk first and
    /// then Resources.
    /// </summary>
    public void LoadXMLLanguage(int iLang)
    {
        string sLangFile;

        if (iLang == 1)
        {
            sLangFile = "script_kr";
        }
        else
        {
            sLangFile = "script_en";
        }

        string strProjectPath = Application.dataPath + @"\..\" + sLangFile + ".xml";

        XmlDocument doc = new XmlDocument();

        TextAsset ta;

        if (File.Exists(strProjectPath))
        {
            ta = new TextAsset(File.ReadAllText(strProjectPath));
        }
        else
        {
            ta = (TextAsset)Resources.Load(Util.LMUtil.strLMFolder + "/" + sLangFile);
        }

        doc.LoadXml(ta.text);
        
        // Each tlscript/node element is one translated row, with scene, page, head and text
        // attributes.
        XmlNodeList list = doc.SelectNodes("tlscript/node");

        // The first row only seeds the cached scene, so the loop below compares against a real
        // scene name. The loop then processes row 0 again as a normal row.
        XmlElement node = (XmlElement)list[0];
        string sScene = node.GetAttribute("scene");
        int iPage = int.Parse(node.GetAttribute("page"));
        string sHead = node.GetAttribute("head");
        string sText = node.GetAttribute("text");

        // A row's page attribute must parse as an integer. int.Parse throws on an empty or
        // non-numeric value and stops the whole load.
        tse_DataMgr.SceneNode scene = _db.GetSceneList().GetData(sScene);
        tse_DataMgr.Page page;
        int iStart = 0;

        for (int i = 0; i < list.Count; i++)
        {
            node = (XmlElement)list[i];
            sScene = node.GetAttribute("scene");
            iPage = int.Parse(node.GetAttribute("page"));
            sHead = node.GetAttribute("head");
            sText = node.GetAttribute("text");

            // A scene is looked up only when a row's scene name differs from the cached one. Rows
            // grouped by scene therefore cost one lookup per group.
            if (scene.name != sScene)
            {
                scene = _db.GetSceneList().GetData(sScene);
                iStart = 0;
            }

            // iStart stays 0 for the whole method, so every row searches its scene's page list
            // from the first page. Row order within a scene does not matter here.
            for (int j = iStart; j < scene.pageList.GetCount(); j++)
            {
                page = scene.pageList.GetList(j);

                if (page.id == iPage)
                {
                    // Rows whose head equals this literal are treated as choice rows. Any other
                    // head targets the page's content text.
                    if (sHead != "선택")
                    {
                        // Pages without a content block are left untouched. An empty head writes
                        // the translated text as is.
                        if (page.content != null && sHead == "")
                        {
                            page.content.text = sText;
                        }

                        if (page.content != null && sHead != "")
                        {
                            // A non-empty head is prefixed in a tag form. Head "Ann" and text
                            // "Hello" give "#t=Ann;Hello".
                            page.content.text = "#t=" + sHead + ";" + sText;
                        }
                    }

                    if (sHead == "선택")
                    {
                        // The choice text is split on '/', and piece k becomes the title of the
                        // k-th case in the page's caseList.
                        string[] sSelection = sText.Split('/');
                        if (page.lmSwitch != null)
                        {                            
                            tse_DataMgr.LMCaseData data = page.lmSwitch.caseList.GetList(0);

                            for (int k = 0; k < sSelection.Length; k++)
                            {
                                // Extra pieces are dropped once the case list runs out.
                                // "Yes/No/Later" against two cases sets titles "Yes" and "No" and
                                // ignores "Later". With fewer pieces than cases, the remaining
                                // titles keep their script values.
                                if (page.lmSwitch.caseList.GetCount() == k)
                                {
                                    break;
                                }

                                data = page.lmSwitch.caseList.GetList(k);
                                data.title = sSelection[k];
                            }
                        }
                    }

                    // Only the first page whose id matches is updated. Later pages in the same
                    // scene with a duplicate id are not reached.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns true when str names a language column other than the selected one. The numbers are
    /// korean 1, english 2, zh-tw 3 and zh-cn 4. With iLang 2, "korean" gives true and the column
    /// is skipped, while "english", "scene" or "page" give false.
    /// </summary>
    private bool CheckLanguage(string str, int i)
    {
        if (str == "korean" && i != 1)
        {
            return true;
        }

        if (str == "english" && i != 2)
        {
            return true;
        }

        if (str == "zh-tw" && i != 3)
        {
            return true;
        }

        if (str == "zh-cn" && i != 4)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Same test as CheckLanguage for the head columns, with head_kr 1, head_en 2, head_tw 3 and
    /// head_cn 4. Only the selected language's head column survives.
    /// </summary>
    private bool CheckHeader(string str, int i)
    {
        if (str == "head_kr" && i != 1)
        {
            return true;
        }

        if (str == "head_en" && i != 2)
        {
            return true;
        }

        if (str == "head_tw" && i != 3)
        {
            return true;
        }

        if (str == "head_cn" && i != 4)
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns true for any of the four language column names, whatever language is selected.
    /// </summary>
    private bool CheckGet(string str)
    {
        if (str == "korean")
        {
            return true;
        }

        if (str == "english")
        {
            return true;
        }

        if (str == "zh-tw")
        {
            return true;
        }

        if (str == "zh-cn")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Applies one language column of a CSV table to the loaded scenes. It returns false when no
    /// text is available or the table has no data rows, and also when the disk file failed to read.
    /// A row is skipped when its first column is empty.
    /// </summary>
    public bool LoadCSVLanguage(string csvFile, int iLang)
    {
        // Stays true unless reading the disk file threw; then the packaged resource is used in its
        // place and false is returned, so the caller can tell the two apart.
        bool bNormal = true;

        string strPath = Application.dataPath + @"\..\" + csvFile + ".csv";
        TextAsset ta = null;

        string sCsvText = null;

        if (File.Exists(strPath))
        {
            try
            {
                // FileShare.ReadWrite lets the read open the file even when other handles already
                // have it open for reading or writing.
                using (StreamReader sr = new StreamReader(File.Open(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    sCsvText = sr.ReadToEnd();
                }
            }
            catch (System.Exception err)
            {
                bNormal = false;
     
                Debug.Log(err.ToString());
                // After a failed disk read, the packaged resource with the same name is used
                // instead. Its rows are still applied, but the method reports false.
                ta = (TextAsset)Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile);

                if (ta == null)
                {
                    return false;
                }

                sCsvText = ta.text;
            }                     
        }
        else
        {
            ta = (TextAsset)Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile);

            if (ta == null)
            {
                return false;
            }

            sCsvText = ta.text;            
        }

        // The cached scene starts as "intro". Rows for that scene need no lookup until a different
        // scene name appears.
        tse_DataMgr.SceneNode scene = _db.GetSceneList().GetData("intro");
        tse_DataMgr.Page page;
        int iCount = 0;

        // Rows are split only on "\r\n". A file saved with bare "\n" endings becomes a single
        // line, and the method returns false below.
        string[] lines = sCsvText.Split(new[] { "\r\n" }, System.StringSplitOptions.None);

        // With one line there is only a header and no data rows.
        if (lines.Length <= 1)
        {
            return false;
        }

        // The header row gives each column's name. Values are matched to it by position.
        string[] header = lines[0].Split(','); // column
        
        for (int j = 1; j < lines.Length; j++)
        {
            string[] values = lines[j].Split(',');  
        
            if (values.Length == 0)
                continue;

            // Rows with an empty first column are skipped. This includes the empty string after a
            // final "\r\n".
            if (values[0] == "")
                continue;

            // A different column count is taken to mean commas inside quoted fields. Such commas
            // are masked as "```" so that a second split keeps each quoted field whole.
            if (values.Length != header.Length)
            {
                string strLine = lines[j];

                bool bInQuote = false;
                int iComma = 0, iQuote = 0;

                // iPos moves forward through the line. Outside a quote it only looks for the next
                // '"', and inside a quote it decides, comma by comma, whether each comma comes
                // before the closing quote.
                for (int iPos = 0; iPos < strLine.Length;)
                {
                    if (bInQuote == false)
                    {
                        iPos = strLine.IndexOf('"', iPos);
                        if (iPos > -1 && bInQuote == false)
                            bInQuote = true;

                        if (iPos == -1)
                            break;

                        ++iPos;
                    }
                    else
                    {                        
                        // Doubled quotes work as a close followed by a reopen. For "a"",b", the
                        // quote at index 2 closes the field, the one at 3 reopens it, and the
                        // comma at 4 is then masked.
                        iComma = strLine.IndexOf(',', iPos);
                        iQuote = strLine.IndexOf('"', iPos);

                        // With no comma left there is nothing more to mask, so the walk ends even
                        // if a quote is still open.
                        if (iComma == -1)
                            break;

                        // IndexOf returns -1 when no quote remains, so iQuote can be -1 here; the
                        // quote then runs to the end of the line and every comma left is inside it.
                        if (iComma < iQuote || iQuote == -1)
                        {
                            // The comma becomes three backticks, so the line grows by two
                            // characters. iPos restarts just past the old comma position, which is
                            // still inside the marker, and the next IndexOf calls find positions
                            // in the new string.
                            strLine = strLine.Substring(0, iComma) + "```" + strLine.Substring(iComma + 1, strLine.Length - iComma - 1);
                            iPos = iComma + 1;
                        }
                        else
                        {                                                      
                            bInQuote = false;
                            iPos = iQuote + 1;
                        }                       
                    }                    
                }

                // Splitting the masked line gives one entry per real column, as long as every
                // separating comma sits outside quotes.
                values = strLine.Split(',');
                                
                for (int i2 = 0; i2 < values.Length; i2++)
                {
                    // Any value holding the marker gets its commas back. Source text that itself
                    // contains three backticks in a value longer than three characters also
                    // becomes a comma.
                    if (values[i2].Length > 3 && values[i2].IndexOf("```") > -1)
                    {
                        values[i2] = values[i2].Replace("```", ",");
                    }
                }

                // If the count still differs, the row is only logged. The column loop below stops
                // at the shorter of header and values, so missing trailing columns are treated as
                // absent.
                if (values.Length != header.Length)
                {                  
                    Debug.Log("in coreccect");
                }
            }

            // Per-row results. A missing scene, head or text column leaves its variable null, and
            // a missing or non-numeric page leaves 0.
            string sScene = null;
            int iPage = 0;
            
            string sHead = null;
            string sText = null;

            for (int i = 0; i < header.Length && i < values.Length; i++)
            {
                // Only scene, page, the selected head column and the selected language column get
                // through. With an iLang outside 1 to 4, every language and head column is
                // skipped.
                if (CheckLanguage(header[i], iLang))
                    continue;

                if (CheckHeader(header[i], iLang))
                    continue;
                
                string getTxt = values[i];

                if (header[i] == "scene")
                {
                    // A leading backtick on the scene value is dropped, so "`intro" and "intro"
                    // name the same scene.
                    if (getTxt.Length > 0 && getTxt.IndexOf('`') == 0)
                    {
                        sScene = getTxt.Substring(1);
                    }
                    else
                    {
                        sScene = getTxt;
                    }
                }

                if (header[i] == "page")
                {
                    // TryParse writes 0 on failure, so an unparsable page value matches only a
                    // page whose id is 0.
                    int.TryParse(getTxt, out iPage);
                }

                if (header[i] == "head_kr")
                {
                    // Only one head column can get this far, so sHead simply takes that column's
                    // value.
                    if (sHead != getTxt) sHead = getTxt;
                }

                if (header[i] == "head_en")
                {
                    if (sHead != getTxt) sHead = getTxt;
                }

                if (header[i] == "head_tw")
                {
                    if (sHead != getTxt) sHead = getTxt;
                }

                if (header[i] == "head_cn")
                {
                    if (sHead != getTxt) sHead = getTxt;
                }

                if (header[i] == "korean")
                {
                    // A quoted value loses its first and last characters, and doubled quotes
                    // collapse. "\"He said \"\"hi\"\"\"" becomes He said "hi". The last character
                    // is removed whether or not it is a quote.
                    if (getTxt.Length > 1 && getTxt.IndexOf('"') == 0)
                    {
                        getTxt = getTxt.Substring(1);
                        getTxt = getTxt.Substring(0, getTxt.Length - 1);
                        getTxt = getTxt.Replace("\"\"", "\"");
                    }

                    sText = getTxt;
                }

                if (header[i] == "english")
                {
                    if (getTxt.Length > 1 && getTxt.IndexOf('"') == 0)
                    {
                        getTxt = getTxt.Substring(1);
                        getTxt = getTxt.Substring(0, getTxt.Length - 1);
                        getTxt = getTxt.Replace("\"\"", "\"");
                    }

                    sText = getTxt;
                }
                
                if (header[i] == "zh-tw")
                {
                    if (getTxt.Length > 1 && getTxt.IndexOf('"') == 0)
                    {
                        getTxt = getTxt.Substring(1);
                        getTxt = getTxt.Substring(0, getTxt.Length - 1);
                        getTxt = getTxt.Replace("\"\"", "\"");
                    }

                    sText = getTxt;
                }

                if (header[i] == "zh-cn")
                {
                    if (getTxt.Length > 1 && getTxt.IndexOf('"') == 0)
                    {
                        getTxt = getTxt.Substring(1);
                        getTxt = getTxt.Substring(0, getTxt.Length - 1);
                        getTxt = getTxt.Replace("\"\"", "\"");
                    }

                    sText = getTxt;
                }
            }


            // Same caching as the XML loader. A new scene name triggers a lookup and restarts the
            // page search at that scene's first page.
            if (sScene == null || scene.name != sScene)
            {
                scene = _db.GetSceneList().GetData(sScene);
                iCount = 0;
            }

            // The search starts at iCount, one past the last page matched in this scene. CSV rows
            // must follow the page list order. With page ids [1,2,3], a row for 2 sets iCount to
            // 2, and a following row for 1 is then never found.
            for (var k = iCount; k < scene.pageList.GetCount(); k++)
            {
                page = scene.pageList.GetList(k);

                if (page.id == iPage)
                {
                    if (sHead != "선택")
                    {
                        // When iLang leaves every head column skipped, sHead is null and falls
                        // into the tagged branch. Null concatenates as an empty string, so the
                        // content text becomes "#t=;".
                        if (page.content != null && sHead == "")
                        {
                            page.content.text = sText;
                        }

                        if (page.content != null && sHead != "")
                        {                           
                            page.content.text = "#t=" + sHead + ";" + sText;                           
                        }
                    }

                    if (sHead == "선택")
                    {
                        string[] sSelection = sText.Split('/');
                        if (page.lmSwitch != null)
                        {
                            tse_DataMgr.LMCaseData data = page.lmSwitch.caseList.GetList(0);
                                                                                   
                            for (int l = 0; l < sSelection.Length; l++)
                            {
                                if (page.lmSwitch.caseList.GetCount() == l)
                                {
                                    break;
                                }

                                data = page.lmSwitch.caseList.GetList(l);
                                data.title = sSelection[l];                                
                            }
                        }
                    }

                    // Advancing past the match lets the next row of the same scene skip the pages
                    // already handled.
                    iCount = k + 1;

                    break;
                }

                {
                    // This block runs only for pages that did not match, since a match breaks out
                    // first. It logs each skipped page's scene, list index and current text.
                    if (page.content != null)
                    {
                        Debug.Log(sScene + ":" + k.ToString() + ":" + page.content.text);
                    }
                }
            }
        }

        // True here means every row came from the disk file, or from the resource when no disk
        // file existed.
        return bNormal;
    }

    /// <summary>
    /// Adds the layer children of xmlNodeLayer to the scene's layer list. It always returns true.
    /// </summary>
    private bool LoadXmlLayer(tse_DataMgr.SceneNode sceneNode, XmlNode xmlNodeLayer)
    {
        XmlNodeList xmlLayers = xmlNodeLayer.SelectNodes("layer");
        for (int i = 0; i < xmlLayers.Count; i++)
        {
            tse_DataMgr.Layer layer = new tse_DataMgr.Layer();

            XmlElement xLayer = (XmlElement)xmlLayers[i];
            layer.name = xLayer.GetAttribute("name");

            // A layer named ID_FOLDER is not stored itself. Its own layer children are read
            // recursively into the same flat list, in place.
            if (layer.name == "ID_FOLDER")
            {
                LoadXmlLayer(sceneNode, xmlLayers[i]);
                continue;
            }

            layer.objectID = xLayer.GetAttribute("object");

            // index is the position in the flattened list. For A, ID_FOLDER[B,C], D the indices
            // come out A 0, B 1, C 2, D 3.
            layer.index = sceneNode.layerList.GetCount();

            sceneNode.layerList.AddListData(layer);
        }

        return true;
    }

    /// <summary>
    /// Turns each page element under the inst node into a tse_DataMgr.Page. Images, backgrounds,
    /// text content, switch and goto are attached to the page in order, and the page is appended to
    /// the scene's page list. It always returns true.
    /// </summary>
    private bool LoadXmlPage(tse_DataMgr.SceneNode sceneNode, XmlNode xmlNodeInst)
    {
        XmlNodeList xmlPages = xmlNodeInst.SelectNodes("page");
        for (int i = 0; i < xmlPages.Count; i++)
        {
            tse_DataMgr.Page page = new tse_DataMgr.Page();
            page.InitList();

            XmlElement xPage = (XmlElement)xmlPages[i];
            if (xPage != null)
            {
                // id comes from the script and is what both language loaders match against, not
                // the page's position in the list.
                page.id = Util.XMLConvert.ToInt(xPage.GetAttribute("id"));
                page.comment = xPage.GetAttribute("comment");
            }

            XmlElement xD = (XmlElement)xmlPages[i].SelectSingleNode("delay");
            if (xD != null)
            {
                // A click-mode delay is stored as -1. Any other mode uses the time attribute.
                // Without a delay element, delayTime keeps its default.
                if (xD.GetAttribute("mode") == "click")
                {
                    page.delayTime = -1;
                }
                else
                {
                    page.delayTime = Util.XMLConvert.ToInt(xD.GetAttribute("time"));
                }
            }

            XmlElement x = (XmlElement)xmlPages[i].SelectSingleNode("bgm");
            tse_DataMgr.SoundData soundDataB = new tse_DataMgr.SoundData();
            // A missing bgm or sound element still yields a SoundData, with an empty name and
            // count 0, so page.bgm and page.sound are always set.
            if (x != null)
            {
                soundDataB.name = x.GetAttribute("name");
                soundDataB.count = Util.XMLConvert.ToInt(x.GetAttribute("count"));
            }
            else
            {
                soundDataB.name = "";
                soundDataB.count = 0;
            }
            page.bgm = soundDataB;

            x = (XmlElement)xmlPages[i].SelectSingleNode("sound");
            tse_DataMgr.SoundData soundData = new tse_DataMgr.SoundData();
            if (x != null)
            {
                soundData.name = x.GetAttribute("name");
                soundData.count = Util.XMLConvert.ToInt(x.GetAttribute("count"));
            }
            else
            {
                soundData.name = "";
                soundData.count = 0;
            }
            page.sound = soundData;

            // Each image element becomes an ImageData. It is stored under the page's fade-in
            // and/or fade-out list, and always gets a check entry in the scene's checkList.
            XmlNodeList xml = xmlPages[i].SelectNodes("image");
            for (int l = 0; l < xml.Count; l++)
            {
                tse_DataMgr.ImageData imageData = new tse_DataMgr.ImageData();
                XmlElement xmlImage = (XmlElement)xml[l];
                if (xmlImage != null)
                {
                    imageData.name = xmlImage.GetAttribute("name");
                    imageData.x = Util.XMLConvert.ToInt(xmlImage.GetAttribute("x"));
                    imageData.y = Util.XMLConvert.ToInt(xmlImage.GetAttribute("y"));
                    imageData.width = Util.XMLConvert.ToInt(xmlImage.GetAttribute("width"));
                    imageData.height = Util.XMLConvert.ToInt(xmlImage.GetAttribute("height"));

                    // XmlElement.GetAttribute returns "" for a missing attribute. These flags are
                    // therefore false only for an explicit "0" and true when the attribute is
                    // absent.
                    if (xmlImage.GetAttribute("RatioFix") == "0")
                    {
                        imageData.RatioFix = false;
                    }
                    else
                    {
                        imageData.RatioFix = true;
                    }

                    if (xmlImage.GetAttribute("Active") == "0")
                    {
                        imageData.Active = false;
                    }
                    else
                    {
                        imageData.Active = true;
                    }

                    if (xmlImage.GetAttribute("multi") == "0")
                    {
                        imageData.multi = false;
                    }
                    else
                    {
                        imageData.multi = true;
                    }

                    imageData.time = Util.XMLConvert.ToInt(xmlImage.GetAttribute("time"));
                    imageData.move = Util.XMLConvert.ToInt(xmlImage.GetAttribute("move"));

                    imageData.colorFilter = new Color32();

                    // The colour channels are integer-converted and cast to byte, and alpha is
                    // fixed at 255.
                    imageData.colorFilter.r = (byte)Util.XMLConvert.ToInt(xmlImage.GetAttribute("r")); 
                    imageData.colorFilter.g = (byte)Util.XMLConvert.ToInt(xmlImage.GetAttribute("g"));
                    imageData.colorFilter.b = (byte)Util.XMLConvert.ToInt(xmlImage.GetAttribute("b"));
                    imageData.colorFilter.a = 0xff;

                    bool bFdin = false;
                    
                    // When both fadein and fadeout are present, fadeType ends up with the fadeout
                    // value, and both flags are true.
                    string sTemp = xmlImage.GetAttribute("fadein");
                    if (sTemp != "")
                    {
                        imageData.fadeType = sTemp;
                    }                    
                    if (sTemp != "")
                    {
                        bFdin = true;
                    }

                    bool bFdout = false;
                    sTemp = xmlImage.GetAttribute("fadeout");
                    if (sTemp != "")
                    {
                        imageData.fadeType = sTemp;
                    }                    
                    if (sTemp != "")
                    {
                        bFdout = true;
                    }

                    imageData.invert = xmlImage.GetAttribute("invert");

                    if (imageData.fadeType != null)
                    {
                        XmlElement xmlFade = null;

                        // The effect details come from a child element of the same name. When both
                        // fades are set, the fadeout child replaces the fadein one.
                        if (bFdin == true)
                        {
                            xmlFade = (XmlElement)xml[l].SelectSingleNode("fadein");
                        }

                        if (bFdout == true)
                        {
                            xmlFade = (XmlElement)xml[l].SelectSingleNode("fadeout");
                        }

                        if (xmlFade != null)
                        {
                            imageData.fadeEffect = new tse_DataMgr.ImageFadeEffectData();
                            imageData.fadeEffect.x = Util.XMLConvert.ToInt(xmlFade.GetAttribute("x"));
                            imageData.fadeEffect.y = Util.XMLConvert.ToInt(xmlFade.GetAttribute("y"));
                            // Width and height use the percent converter, unlike x, y and rotate.
                            imageData.fadeEffect.widthPercent = Util.XMLConvert.ToIntPercent(xmlFade.GetAttribute("width"));
                            imageData.fadeEffect.hegithPercent = Util.XMLConvert.ToIntPercent(xmlFade.GetAttribute("height"));
                            imageData.fadeEffect.rotate = Util.XMLConvert.ToInt(xmlFade.GetAttribute("rotate"));
                            imageData.fadeEffect.option = xmlFade.GetAttribute("option");
                            imageData.fadeEffect.alphaBlend = true;
                            imageData.fadeEffect.sync = true;
                        }
                    }

                    imageData.exType = xmlImage.GetAttribute("type");

                    // Only button, input and timer images get ButtonData. Other types leave
                    // buttonData unset.
                    if (imageData.exType == "button" || imageData.exType == "input" || imageData.exType=="timer")
                    {
                        imageData.buttonData = new tse_DataMgr.ImageButtonData();

                        XmlElement xmlButton = (XmlElement)xml[l].SelectSingleNode("button");
                        // The button is inactive only when a button child exists and says
                        // active="0". It is active when the child or attribute is missing.
                        if (xmlButton != null && xmlButton.GetAttribute("active") == "0")
                        {
                            imageData.buttonData.active = false;
                        }
                        else
                        {
                            imageData.buttonData.active = true;
                        }

                        xmlButton = (XmlElement)xml[l].SelectSingleNode("button/goto");
                        if (xmlButton != null)
                        {
                            imageData.buttonData._scene = xmlButton.GetAttribute("scene");
                            // An empty page attribute defaults to page 1. For an XmlElement,
                            // GetAttribute gives "" rather than null when the attribute is
                            // missing.
                            if (xmlButton.GetAttribute("page") == null || xmlButton.GetAttribute("page") == "")
                            {
                                imageData.buttonData._page = 1;
                            }
                            else
                            {
                                imageData.buttonData._page = Util.XMLConvert.ToInt(xmlButton.GetAttribute("page"));
                            }
                        }

                        xmlButton = (XmlElement)xml[l].SelectSingleNode("button/func");
                        if (xmlButton != null)
                        {
                            // The func, if, tag and var entries sit under the button element and
                            // each read their name attribute.
                            imageData.buttonData._func = xmlButton.GetAttribute("name");
                        }

                        xmlButton = (XmlElement)xml[l].SelectSingleNode("button/if");
                        if (xmlButton != null)
                        {
                            imageData.buttonData._if = xmlButton.GetAttribute("name");
                        }

                        xmlButton = (XmlElement)xml[l].SelectSingleNode("button/tag");
                        if (xmlButton != null)
                        {
                            imageData.buttonData._tag = xmlButton.GetAttribute("name");
                        }

                        xmlButton = (XmlElement)xml[l].SelectSingleNode("button/var");
                        if (xmlButton != null)
                        {
                            imageData.buttonData._var = xmlButton.GetAttribute("name");
                        }
                    }

                    // An image with both fades is added to both lists as the same object. An image
                    // with neither fade is in neither list and only shows up in checkList.
                    if (bFdin == true)
                    {
                        page.imageListIn.AddListData(imageData);
                    }
                    
                    if (bFdout == true)
                    {                       
                        page.imageListOut.AddListData(imageData);
                    }

                    tse_DataMgr.LMImageCheck check = new tse_DataMgr.LMImageCheck();
                    check.name = imageData.name;
                    // check.page is the page's zero-based position among this inst node's page
                    // elements, not its id attribute.
                    check.page = i;

                    if (bFdin == true)
                    {
                        check.type = 10;
                    }

                    // 10 marks a fade-in image and 11 a fade-out image. An image with both fades
                    // ends as 11.
                    if (bFdout)
                    {
                        check.type = 11;
                    }

                    sceneNode.checkList.AddListData(check);
                }
            }

            // Backgrounds are read like images, with byte colour conversion and no button data.
            // The page keeps one bgIn and one bgOut, so a later background with the same fade
            // replaces an earlier one.
            XmlNodeList xmlBG = xmlPages[i].SelectNodes("background");
            for (int j = 0; j < xmlBG.Count; j++)
            {
                tse_DataMgr.BGData bgData = new tse_DataMgr.BGData();
                XmlElement xmlBGList = (XmlElement)xmlBG[j];
                if (xmlBGList != null)
                {
                    bgData.name = xmlBGList.GetAttribute("name");
                    bgData.time = Util.XMLConvert.ToInt(xmlBGList.GetAttribute("time"));
                    bgData.move = Util.XMLConvert.ToInt(xmlBGList.GetAttribute("move"));
                        
                    if (xmlBGList.GetAttribute("multi") == "0")
                    {
                        bgData.multi = false;
                    }
                    else
                    {
                        bgData.multi = true;
                    }

                    bgData.colorFilter = new Color32();

                    bgData.colorFilter.r = Util.XMLConvert.ToColorByte(xmlBGList.GetAttribute("r"));
                    bgData.colorFilter.g = Util.XMLConvert.ToColorByte(xmlBGList.GetAttribute("g"));
                    bgData.colorFilter.b = Util.XMLConvert.ToColorByte(xmlBGList.GetAttribute("b"));
                    bgData.colorFilter.a = 0xff;

                    bool bFdin = false;
                    string sTemp = xmlBGList.GetAttribute("fadein");
                    if (sTemp != "")
                    {
                        bgData.fadeType = sTemp;
                    }

                    if (sTemp != "")
                    {
                        bFdin = true;
                    }

                    bool bFdout = false;
                    sTemp = xmlBGList.GetAttribute("fadeout");
                    if (sTemp != "")
                    {
                        bgData.fadeType = sTemp;
                    }

                    if (sTemp != "")
                    {
                        bFdout = true;
                    }

                    XmlElement xmlBGFade = null;
                    if (bFdin == true)
                    {
                        xmlBGFade = (XmlElement)xmlBG[j].SelectSingleNode("fadein");
                    }

                    if (bFdout == true)
                    {
                        xmlBGFade = (XmlElement)xmlBG[j].SelectSingleNode("fadeout");
                    }

                    if (xmlBGFade != null)
                    {
                        // Unlike images, the fade child's width and height are stored as plain
                        // integers, not percentages.
                        bgData.bgDetailData = new tse_DataMgr.BGDetailData();
                        bgData.bgDetailData.x = Util.XMLConvert.ToInt(xmlBGFade.GetAttribute("x"));
                        bgData.bgDetailData.y = Util.XMLConvert.ToInt(xmlBGFade.GetAttribute("y"));
                        bgData.bgDetailData.width = Util.XMLConvert.ToInt(xmlBGFade.GetAttribute("width"));
                        bgData.bgDetailData.height = Util.XMLConvert.ToInt(xmlBGFade.GetAttribute("height"));
                        bgData.bgDetailData.rotate = Util.XMLConvert.ToInt(xmlBGFade.GetAttribute("rotate"));
                        bgData.bgDetailData.option = xmlBGFade.GetAttribute("option");
                    }

                    if (bFdin == true)
                    {
                        page.bgIn = bgData;
                    }
                    if (bFdout == true)
                    {
                        page.bgOut = bgData;
                    }

                    tse_DataMgr.LMImageCheck check = new tse_DataMgr.LMImageCheck();
                    check.name = bgData.name;
                    check.page = i;
            
                    // Background check types are 0 for fade in, 1 for fade out, and 2 for fade out
                    // when fadeType is "reserved". When both fades are set, fadeType holds the
                    // fadeout value, so the outcome is 1 or 2.
                    if (bFdin == true)
                    {
                        check.type = 0;
                    }

                    if (bFdout)
                    {
                        if (bgData.fadeType != "reserved")
                        {
                            check.type = 1;        
                        }
                    }

                    if (bFdout && bgData.fadeType == "reserved")
                    {
                        check.type = 2;
                    }

                    sceneNode.checkList.AddListData(check);
                }
            }

            // Each content element overwrites page.content, so the last one wins. A page without
            // content keeps it null, which the language loaders check for.
            XmlNodeList xmlContent = xmlPages[i].SelectNodes("content");
            for (int k = 0; k < xmlContent.Count; k++)
            {
                tse_DataMgr.ContentData contentData = new tse_DataMgr.ContentData();
                XmlElement xmlContentList = (XmlElement)xmlContent[k];
                if (xmlContentList != null)
                {
                    contentData.x = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("x"));
                    contentData.y = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("y"));
                    contentData.width = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("width"));
                    contentData.height = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("height"));
                    contentData.line = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("line"));
                    contentData.alpha = Util.XMLConvert.ToByte(xmlContentList.GetAttribute("alpha"));
                    contentData.fontColor = Util.XMLConvert.hexToColor(xmlContentList.GetAttribute("color"));
                    contentData.bgColor = Util.XMLConvert.hexToColor(xmlContentList.GetAttribute("bgcolor"));
                    contentData.align = Util.XMLConvert.ToAlign(xmlContentList.GetAttribute("align"));

                    if (xmlContentList.GetAttribute("multi") == "0")
                    {
                        contentData.multi = false;
                    }
                    else
                    {
                        contentData.multi = true;
                    }

                    contentData.speed = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("speed"));
                    contentData.eventDeployment = Util.XMLConvert.ToInt(xmlContentList.GetAttribute("event"));

                    XmlElement xmlText = (XmlElement)xmlContent[k].SelectSingleNode("text");
                    if (xmlText != null)
                    {
                        // The page text lives in the data attribute of a text child. This is the
                        // value the language loaders replace.
                        contentData.text = xmlText.GetAttribute("data");
                    }

                    page.content = contentData;
                }
            }

            // The switch holds the page's choices. Its case list is what the loaders'
            // '/'-separated choice text is mapped onto.
            XmlNode xmlLMSwitch = xmlPages[i].SelectSingleNode("switch");
            if (xmlLMSwitch != null)
            {
                tse_DataMgr.LMSwitchData lmSwitchData = new tse_DataMgr.LMSwitchData();
                XmlElement xmlLMElement = (XmlElement)xmlLMSwitch;

                lmSwitchData.alpha = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("alpha"));
                lmSwitchData.x = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("x"));
                lmSwitchData.y = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("y"));
                lmSwitchData.width = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("width"));
                lmSwitchData.height = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("height"));
                // Here multi is kept as an integer, while images, backgrounds and content turn it
                // into a boolean.
                lmSwitchData.multi = Util.XMLConvert.ToInt(xmlLMElement.GetAttribute("multi"));
                lmSwitchData.fontColor = Util.XMLConvert.hexToColor(xmlLMElement.GetAttribute("color"));
                lmSwitchData.bgColor = Util.XMLConvert.hexToColor(xmlLMElement.GetAttribute("bgcolor"));
                lmSwitchData.title = xmlLMElement.GetAttribute("title");

                XmlNodeList xmlSwitchCase = xmlLMSwitch.SelectNodes("case");
                if (xmlSwitchCase != null)
                {
                    lmSwitchData.InitList();
                }

                for (int m = 0; m < xmlSwitchCase.Count; m++)
                {
                    tse_DataMgr.LMCaseData lmCaseData = new tse_DataMgr.LMCaseData();
                    XmlElement xmlSwitchCaseElement = (XmlElement)xmlSwitchCase[m];
                    lmCaseData.title = xmlSwitchCaseElement.GetAttribute("title");

                    // Cases without a title are not added. Translation pieces therefore map onto
                    // the remaining cases in order, not onto the case elements' positions in the
                    // script.
                    if (lmCaseData.title == "")
                    {
                        continue;
                    }

                    XmlElement xmlCaseGoTo = (XmlElement)xmlSwitchCase[m].SelectSingleNode("goto");
                    if (xmlCaseGoTo != null)
                    {
                        lmCaseData.goTo = new tse_DataMgr.LMGoToData();
                        lmCaseData.goTo.scene = xmlCaseGoTo.GetAttribute("scene");
                        if (xmlCaseGoTo.GetAttribute("page") == null || xmlCaseGoTo.GetAttribute("page") == "")
                        {
                            lmCaseData.goTo.page = 1;
                        }
                        else
                        {
                            lmCaseData.goTo.page = Util.XMLConvert.ToInt(xmlCaseGoTo.GetAttribute("page"));
                        }
                    }
                    else
                    {
                        // Every stored case has a goTo object, even without a goto child. That
                        // lets the func, if and tag lines below write onto it unconditionally.
                        lmCaseData.goTo = new tse_DataMgr.LMGoToData();
                    }

                    xmlCaseGoTo = (XmlElement)xmlSwitchCase[m].SelectSingleNode("func");
                    if (xmlCaseGoTo != null)
                    {
                        // func, if and tag are written onto goTo; a case without a goto child has
                        // an empty one, with no scene.
                        lmCaseData.goTo._func = xmlCaseGoTo.GetAttribute("name"); 
                    }

                    xmlCaseGoTo = (XmlElement)xmlSwitchCase[m].SelectSingleNode("if");
                    if (xmlCaseGoTo != null)
                    {
                        lmCaseData.goTo._if = xmlCaseGoTo.GetAttribute("name");
                    }

                    xmlCaseGoTo = (XmlElement)xmlSwitchCase[m].SelectSingleNode("tag");
                    if (xmlCaseGoTo != null)
                    {
                        // Tag reads its data attribute here, whereas an image button's tag reads
                        // name.
                        lmCaseData.goTo._tag = xmlCaseGoTo.GetAttribute("data");
                    }

                    lmSwitchData.caseList.AddListData(lmCaseData);
                }

                page.lmSwitch = lmSwitchData;
            }

            // The page-level goto is optional. lmGotoData stays unset when it is missing.
            XmlElement xmlGoTo = (XmlElement)xmlPages[i].SelectSingleNode("goto");

            if (xmlGoTo != null)
            {
                page.lmGotoData = new tse_DataMgr.LMGoToData();
                page.lmGotoData.scene = xmlGoTo.GetAttribute("scene");
                if (xmlGoTo.GetAttribute("page") == null || xmlGoTo.GetAttribute("page") == "")
                {
                    page.lmGotoData.page = 1;
                }
                else
                {
                    page.lmGotoData.page = Util.XMLConvert.ToInt(xmlGoTo.GetAttribute("page"));
                }

                // For a page goto, func, if and tag are children of the goto element. For switch
                // cases they are siblings of it.
                XmlElement x2 = (XmlElement)xmlGoTo.SelectSingleNode("func");
                if (x2 != null)
                {
                    page.lmGotoData._func = x2.GetAttribute("name");
                }

                 x2 = (XmlElement)xmlGoTo.SelectSingleNode("if");
                if (x2 != null)
                {
                    page.lmGotoData._if = x2.GetAttribute("name");
                }

                x2 = (XmlElement)xmlGoTo.SelectSingleNode("tag");
                if (x2 != null)
                {
                    page.lmGotoData._tag = x2.GetAttribute("data");
                }
            }

            // Pages are appended in document order. The CSV loader's forward search depends on
            // rows following this order.
            sceneNode.pageList.AddListData(page);
        }

        return true;
    }

	/// <summary>
	/// Builds one SceneNode per node element and registers it in the scene list under its name
	/// attribute. Layers are read from the node's layer child and pages from its inst child.
	/// </summary>
	public void LoadXmlNodeScenes(XmlNode xmlNode)
	{
        XmlNodeList xmlScenes = xmlNode.SelectNodes("node");
        for (int i = 0; i < xmlScenes.Count; i++)
        {
            tse_DataMgr.SceneNode scene = new tse_DataMgr.SceneNode();
            scene.InitList();

            XmlElement xScene = (XmlElement)xmlScenes[i];
            scene.name = xScene.GetAttribute("name");

            XmlNode nodeLayer = xmlScenes[i].SelectSingleNode("layer");
            LoadXmlLayer(scene, nodeLayer);

            XmlNode nodeInst = xmlScenes[i].SelectSingleNode("inst");
            LoadXmlPage(scene, nodeInst);

            // The language loaders find scenes by this key, so their scene column must equal the
            // node's name attribute.
            _db.GetSceneList().AddDicData(scene.name, scene);
        }
    }

	/// <summary>
	/// Registers each object node as a ResourceObject keyed by name, reading up to three frame file
	/// names.
	/// </summary>
	public void LoadXmlObjects(XmlNode xmlObject)
    {
        XmlNodeList xmlObjects = xmlObject.SelectNodes("node");

        for (int i = 0; i < xmlObjects.Count; i++)
        {
            tse_DataMgr.ResourceObject resourceObject1 = new tse_DataMgr.ResourceObject();

            XmlElement xElement = (XmlElement)xmlObjects[i];
            resourceObject1.name = xElement.GetAttribute("name");

            // Names for which _db.IsLMObject returns true are skipped entirely and not added to
            // the resource list.
            if (_db.IsLMObject(resourceObject1.name) == true)
            {
                continue;
            }

            resourceObject1.resourceType = xElement.GetAttribute("type");
            resourceObject1.category = xElement.GetAttribute("category");
            resourceObject1.width = Util.XMLConvert.ToInt(xElement.GetAttribute("width"));
            resourceObject1.height = Util.XMLConvert.ToInt(xElement.GetAttribute("height"));
            resourceObject1.frame = Util.XMLConvert.ToInt(xElement.GetAttribute("frame"));
            resourceObject1.ex = xElement.GetAttribute("ex");

            XmlNodeList xFrames = xmlObjects[i].SelectNodes("frame");
            
            // The frame attribute sets the loop count and must not exceed the number of frame
            // children, since a missing child comes back null and is dereferenced. Only frames 0,
            // 1 and 2 are kept, in file, file2 and file3. With frame="5", the last two are
            // ignored.
            for (int j = 0; j < resourceObject1.frame; j++)
            {
                XmlElement xFrame = (XmlElement)xFrames[j];
                if (j == 0)
                {
                    resourceObject1.file = xFrame.GetAttribute("load");
                }

                if (j == 1)
                {
                    resourceObject1.file2 = xFrame.GetAttribute("load");
                }

                if (j == 2)
                {
                    resourceObject1.file3 = xFrame.GetAttribute("load");
                }
            }

            _db.GetResourceObjList().AddDicData(resourceObject1.name, resourceObject1);
        }
    }

	/// <summary>
	/// Loads global variables, functions and ifs from the var, func and if sections into their
	/// three tables, each keyed by name.
	/// </summary>
	public void LoadXmlGlobal(XmlNode xmlGlobal)
    {
        XmlNodeList xmlVar = xmlGlobal.SelectNodes("var/node");

        for (int i = 0; i < xmlVar.Count; i++)
        {
            XmlElement xElement = (XmlElement)xmlVar[i];

            tse_DataMgr.GlobalVar var = new tse_DataMgr.GlobalVar();

            var.name = xElement.GetAttribute("name");

            // Only "number" and "string" set a type. Any other type value leaves var.type as
            // initialised, and only the matching branch below runs.
            if (xElement.GetAttribute("type") == "number")
                var.type = 0;

            if (xElement.GetAttribute("type") == "string")
                var.type = 1;

            // For numbers, the default and the current value are both parsed from data. A
            // non-numeric value gives 0 for both, and a variable starts with its current value
            // equal to its default.
            if (var.type == 0)
                int.TryParse(xElement.GetAttribute("data"), out var.def_int);

            if (var.type == 1)
                var.def_str = xElement.GetAttribute("data");

            if (var.type == 0)
                int.TryParse(xElement.GetAttribute("data"), out var.data_int);

            if (var.type == 1)
                var.data_str = xElement.GetAttribute("data");

            _db.GetVar().AddDicData(var.name, var);
        }

        xmlVar = xmlGlobal.SelectNodes("func/node");
        for (int i = 0; i < xmlVar.Count; i++)
        {
            XmlElement xElement = (XmlElement)xmlVar[i];
            tse_DataMgr.GlobalFunc varFunc = new tse_DataMgr.GlobalFunc();
            varFunc.name = xElement.GetAttribute("name");
            varFunc.data = xElement.GetAttribute("data");

            _db.GetFunc().AddDicData(varFunc.name, varFunc);
        }

        // Each if entry stores its condition plus the same goto, func, if and tag targets used by
        // pages. Here they are read from children of the node.
        xmlVar = xmlGlobal.SelectNodes("if/node");
        for (int i = 0; i < xmlVar.Count; i++)
        {
            XmlElement xElement = (XmlElement)xmlVar[i];

            tse_DataMgr.GlobalIf varIf = new tse_DataMgr.GlobalIf();
            varIf.name = xElement.GetAttribute("name");
            varIf.cond = xElement.GetAttribute("cond");

                XmlElement xCaseGoTo = (XmlElement)xElement.SelectSingleNode("goto");
                if (xCaseGoTo != null)
                {
                    varIf._scene = xCaseGoTo.GetAttribute("scene");
                    if (xCaseGoTo.GetAttribute("page") == null || xCaseGoTo.GetAttribute("page") == "")
                    {
                        varIf._page = 1;
                    }
                    else
                    {
                        // An explicit page value that does not parse leaves _page at 0. An empty
                        // one becomes 1 above.
                        int.TryParse(xCaseGoTo.GetAttribute("page"), out varIf._page);
                    }
                }

                xCaseGoTo = (XmlElement)xElement.SelectSingleNode("func");
                if (xCaseGoTo != null)
                {
                    varIf._func = xCaseGoTo.GetAttribute("name");
                }

                xCaseGoTo = (XmlElement)xElement.SelectSingleNode("if");
                if (xCaseGoTo != null)
                {
                    varIf._if = xCaseGoTo.GetAttribute("name");
                }

                xCaseGoTo = (XmlElement)xElement.SelectSingleNode("tag");
                if (xCaseGoTo != null)
                {
                    varIf._tag = xCaseGoTo.GetAttribute("data");
                }
        
            // Each if is registered under its name attribute. A goto, func or if child refers to
            // entries by these names.
            _db.GetIf().AddDicData(varIf.name, varIf);
        }
    }
}
