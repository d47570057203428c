/*
 * Keeps the game's persistent state on disk under LMUtil.LoadSaveFilePath. That state is a
 * key=value settings file (init.tss), a progress file of unlock flags (data.tss), and one text
 * file per save slot (slots 0–59 plus the separate slot 999), each slot with an optional PNG
 * thumbnail. Init must run first: it stores the scene and data managers, loads settings, builds
 * the fixed unlock catalogue and lays the saved flags over it, then creates the sixty slot objects
 * and reads every slot file. The catalogue is one flat list split into thirteen consecutive
 * sections whose end offsets are recorded while it is built. GetItemCount, GetType2ID, SaveItem
 * and LoadItem all depend on those offsets and on the order of the sections. Any flag change made
 * through CheckItem, ClearItem or ResetItem rewrites the whole progress file, and SetInit rewrites
 * the whole settings file.
 */
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Util;

/// <summary>
/// A plain class with no Unity base type, so its owner constructs it and must call Init before
/// anything else. Before Init every boundary field is 0, so GetItemCount returns 0 for every type,
/// and _savedata is empty, so Getnode with a numbered slot throws from the List indexer.
/// </summary>
public class LMSave
{
    /// <summary>
    /// Supplies the current scene name, the day and DLC numbers, the serialized game state and the
    /// achievement calls. Savenode and the scene/page overload of CheckItem dereference it, so both
    /// need Init to have stored it.
    /// </summary>
    private tse_SceneMgr _scene = null;
    /// <summary>
    /// Supplies localized names while InitItem builds the catalogue. It has to be set before
    /// LoadItem runs, which is why Init assigns it before calling LoadItem.
    /// </summary>
    private tse_DataMgr _db = null;

    /// <summary>
    /// One unlockable row of the catalogue, and which fields are filled depends on its section.
    /// Episode rows fill _data, _scene, _page and _check; voice rows fill _name and _source; CG
    /// rows fill _check and _source; hint rows fill _name and a condition list in _check. _clear is
    /// the only field changed at runtime and the only one written to data.tss.
    /// </summary>
    public class LMItem
    {
        /// <summary>
        /// Section tag compared as a string by ClearItem, ResetItem and GetItemClearCount; the
        /// position-based lookups never read it.
        /// </summary>
        public string _type;
        /// <summary>
        /// Ordinal inside the section, starting at 1 for episode, voice and CG rows and left at 0
        /// on hint rows. GetType2ID does not read this field; it works only from positions.
        /// </summary>
        public int _id;
        /// <summary>
        /// Event number passed to _db.GetGMEvent for episode rows, and the suffix of the
        /// system-string key for base hint rows. It is 0 on the two episode rows whose names are
        /// set without a lookup.
        /// </summary>
        public int _data;
        public string _name;
        public string _desc;
        /// <summary>
        /// Tokens wrapped in '#' that CheckItem finds by substring search, e.g. '#1-01#1#' for
        /// scene 1-01 page 1. On hint rows it holds a '##'-joined condition list instead, which
        /// CheckItem's patterns are not built for.
        /// </summary>
        public string _check;
        /// <summary>
        /// Scene name of an episode row; the matching token in _check is built from it and _page.
        /// </summary>
        public string _scene;
        public int _page;
        /// <summary>
        /// A single name on voice rows and several image names joined by '#' on CG rows; this class
        /// only stores it for callers.
        /// </summary>
        public string _source;
        /// <summary>
        /// 0 means locked; the CheckItem overloads and ClearItem set 1. Whatever integer LoadItem
        /// parses is kept as is, and GetItemClearCount counts any value above 0 as cleared.
        /// </summary>
        public int _clear;
    }
    /// <summary>
    /// In-memory view of one save slot: display label, timestamp text, the state string from the
    /// scene manager, and a thumbnail sprite. A slot whose file is missing or invalid has null
    /// fields, which is how an empty slot is represented.
    /// </summary>
    public class LMSavedata
    {
        /// <summary>
        /// Label built by Savenode; a null name marks an empty slot.
        /// </summary>
        public string name;
        /// <summary>
        /// Timestamp text exactly as written by Savenode; Loadnode returns whatever the file holds
        /// without parsing it.
        /// </summary>
        public string date;
        /// <summary>
        /// State string from _scene.makeSavedata, stored untouched; Loadnode recovers it as the
        /// third '####'-separated piece of the slot file.
        /// </summary>
        public string data;
        /// <summary>
        /// Set only by Loadnodepng, so it stays null for slot 999 and for slots without a
        /// '&lt;slot&gt;.png' file.
        /// </summary>
        public Sprite thumb;
    }

    /// <summary>
    /// Settings kept as raw strings keyed by name. LoadInit fills the defaults and the file
    /// overrides them; callers parse the values.
    /// </summary>
    private Dictionary<string, string> _init = new Dictionary<string, string>();
    /// <summary>
    /// Thirteen sections in fixed order: ep, vo, cg and in for the base game, then ep, cg and in
    /// for each of three DLCs. A row's position matters more than its _id, because every lookup is
    /// an offset from a section start.
    /// </summary>
    private List<LMItem> _item = new List<LMItem>();
    /// <summary>
    /// Sixty slot objects created by Init and indexed 0–59 directly by slot number. They are
    /// updated in place and never replaced, so references returned by Getnode stay live.
    /// </summary>
    private List<LMSavedata> _savedata = new List<LMSavedata>();
    /// <summary>
    /// Slot 999 lives outside the list; every slot method branches on iID == 999 to use this object
    /// instead of _savedata.
    /// </summary>
    private LMSavedata _savelast = new LMSavedata();

    /// <summary>
    /// Each *_count field is a cumulative end offset into _item, not a size: a type's section runs
    /// from the previous field's value up to, but not including, its own. With the catalogue
    /// InitItem builds, these four come to 75, 133, 152 and 164. The voice section is therefore
    /// indices 75–132, and GetItemCount("vo") is 133 − 75 = 58.
    /// </summary>
    private int _ep_count = 0;
    private int _vo_count = 0;
    private int _cg_count = 0;
    private int _in_count = 0;

    /// <summary>
    /// The DLC boundaries continue the same running total: 195, 201, 202 for DLC1's ep, cg and in;
    /// 239, 245, 246 for DLC2; 270, 276, 277 for DLC3. Adding a row shifts every later boundary.
    /// Because data.tss keeps each section on its own line, only entries after the insertion point
    /// in that same section are read back onto different rows.
    /// </summary>
    private int _ep_dlc1_count = 0;
    private int _cg_dlc1_count = 0;
    private int _in_dlc1_count = 0;
    private int _ep_dlc2_count = 0;
    private int _cg_dlc2_count = 0;
    private int _in_dlc2_count = 0;
    private int _ep_dlc3_count = 0;
    private int _cg_dlc3_count = 0;
    private int _in_dlc3_count = 0;

    /// <summary>
    /// The order of these calls is required. LoadItem needs _db for row names. The sixty slots must
    /// exist before Loadnode indexes _savedata[iID]. Slot 999 is loaded last through _savelast. A
    /// slot whose file is missing keeps its fresh null fields.
    /// </summary>
    public void Init(tse_SceneMgr scene, tse_DataMgr db)
    {
        _scene = scene;
        _db = db;

        LoadInit();
        LoadItem();
        // Sixty slot objects are created here. _savedata must hold an entry for every numbered
        // slot passed to Loadnode, Savenode, Deletenode or Getnode, or the List indexer throws.
        for (int i = 0; i < 60; i++)
        {
            _savedata.Add(new LMSavedata());
        }
        for (int i = 0; i < 60; i++)
        {
            Loadnode(i);
        }
        // 999 is outside the list range, and each slot method routes it to _savelast.
        Loadnode(999);
    }

    /// <summary>
    /// Rewrites init.tss from scratch, one 'key=value' line per entry in dictionary enumeration
    /// order. A value that itself contains '=' is written, but LoadInit skips it on the next load
    /// because that line splits into more than two parts.
    /// </summary>
    public void SaveInit()
    {
        using (StreamWriter outputFile = new StreamWriter(LMUtil.LoadSaveFilePath + "/init.tss"))
        {
            foreach (KeyValuePair<string, string> kv in _init)
            {
                outputFile.WriteLine(kv.Key + "=" + kv.Value);
            }
        }
    }

    /// <summary>
    /// Defaults go in first so any key missing from the file keeps its default. For example, a file
    /// holding only 'bgmvolume=0.8' yields bgmvolume 0.8 and textspeed 0.5. Keys that are not among
    /// the defaults are still kept, and SaveInit writes them back out.
    /// </summary>
    public void LoadInit()
    {
        _init["textspeed"] = "0.5";
        _init["textevent"] = "0";
        _init["bgmvolume"] = "0.33";
        _init["fxvolume"] = "1";
        _init["pshvolume"] = "1";
        _init["adrvolume"] = "1";
        _init["bynvolume"] = "1";
        _init["cyjvolume"] = "1";
        _init["fullscreen"] = "0";
        _init["screenwidth"] = "1920";
        _init["screenheight"] = "1080";
        _init["playtime"] = "0";
        _init["language"] = "0";

        // With no file only the defaults remain. LoadInit never creates the file; only SaveInit
        // does, through SetInit.
        if (File.Exists(LMUtil.LoadSaveFilePath + "/init.tss"))
        {
            using (StreamReader sr = new StreamReader(LMUtil.LoadSaveFilePath + "/init.tss"))
            {
                // ReadLine returns null at end of file, and that is the loop's only exit.
                while (true)
                {
                    String line = sr.ReadLine();
                    if (line == null) break;
                    string[] sdata = line.Split('=');
                    // Only lines with exactly one '=' are used; blank lines and lines like 'a=b=c'
                    // are ignored without error. Both sides are trimmed, so ' fxvolume = 0.5 '
                    // stores key 'fxvolume' with value '0.5', and a repeated key keeps its last
                    // value.
                    if (sdata.Length == 2)
                    {
                        sdata[0] = sdata[0].Trim();
                        sdata[1] = sdata[1].Trim();
                        _init[sdata[0]] = sdata[1];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stores the value, adding the key if it is new, then rewrites the whole settings file. Every
    /// call therefore costs one file write, and changing five settings means five rewrites.
    /// </summary>
    public void SetInit(string _id, string _value)
    {
        if (_init.ContainsKey(_id))
        {
            _init[_id] = _value;
        }
        else
        {
            _init[_id] = _value;
        }

        SaveInit();
    }

    /// <summary>
    /// Returns the raw string, or "0" for a key not present, so a misspelled key reads as zero
    /// instead of failing.
    /// </summary>
    public string GetInit(string _id)
    {
        if (_init.ContainsKey(_id))
        {
            return _init[_id];
        }
        return "0";
    }

    /// <summary>
    /// Writes raw bytes to any file name inside the save folder, creating it or truncating an
    /// existing one (FileMode.Create). Loadnodepng reads '&lt;slot&gt;.png' from the same folder,
    /// so a thumbnail written here under that name is what Savenode and Loadnode later pick up.
    /// </summary>
    public void Savefile(string name, byte[] buffer)
    {
        BinaryWriter writer = new BinaryWriter(File.Open(LMUtil.LoadSaveFilePath + "/" + name, FileMode.Create));
        writer.Write(buffer);
        writer.Close();
    }

    /// <summary>
    /// Removes a slot's text file and blanks the matching in-memory slot. If the file is absent it
    /// returns before touching memory. Only the .tss file is removed; a '&lt;slot&gt;.png' beside
    /// it stays on disk.
    /// </summary>
    public void Deletenode(int iID)
    {
        if (!File.Exists(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".tss"))
        {
            return;
        }
        // The file is deleted before memory is touched, so a File.Delete that throws leaves the
        // in-memory slot as it was.
        File.Delete(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".tss");

        // Slot 999 never gets a thumbnail, so only its text fields are reset; numbered slots also
        // drop their cached sprite.
        if (iID == 999)
        {
            _savelast.name = null;
            _savelast.date = null;
            _savelast.data = null;
        }
        else
        {
            _savedata[iID].name = null;
            _savedata[iID].date = null;
            _savedata[iID].data = null;
            _savedata[iID].thumb = null;
        }
    }

    /// <summary>
    /// Builds a label, a timestamp and the scene manager's state string, updates the in-memory
    /// slot, then writes all three to '&lt;iID&gt;.tss' as one line joined by '####'. Memory is
    /// updated before the file is written, so if the write throws, the slot list already shows the
    /// new save.
    /// </summary>
    public void Savenode(int iID, int iLang)
    {
        string ssname;
		
        // On the title scene the label is one fixed Korean word whatever iLang is; on any other
        // scene it is built from the current day.
        if (_scene.getScene() == "title")
        {
            ssname = "타이틀";
        }
        else
        {
            // iLang 1 gives a Korean day label and iLang 2 to 4 give 'DAY n', so day 12 with iLang
            // 2 becomes 'DAY 12'. Any other iLang leaves the day part empty. For DLC 1, 2 or 3 a '
            // / … After' suffix in the matching language is then appended, and DLC 0 or an unknown
            // language adds nothing.
            ssname = "";
            if (iLang == 1) ssname = "영업 " + _scene._game.getDay().ToString() + "일차";
            if (iLang == 2) ssname = "DAY " + _scene._game.getDay().ToString();
            if (iLang == 3) ssname = "DAY " + _scene._game.getDay().ToString();
            if (iLang == 4) ssname = "DAY " + _scene._game.getDay().ToString();
            if (_scene._game.getDLC() == 1 && iLang == 1) ssname += " / 아델라 After";
		    if (_scene._game.getDLC() == 1 && iLang == 2) ssname += " / Adela After";
            if (_scene._game.getDLC() == 1 && iLang == 3) ssname += " / 艾德菈 After";
            if (_scene._game.getDLC() == 1 && iLang == 4) ssname += " / 艾德菈 After";
			if (_scene._game.getDLC() == 2 && iLang == 1) ssname += " / 방예나 After";
		    if (_scene._game.getDLC() == 2 && iLang == 2) ssname += " / Yena After";
            if (_scene._game.getDLC() == 2 && iLang == 3) ssname += " / 藝娜 After";
            if (_scene._game.getDLC() == 2 && iLang == 4) ssname += " / 艺娜 After";
		    if (_scene._game.getDLC() == 3 && iLang == 1) ssname += " / 편수희 After";
		    if (_scene._game.getDLC() == 3 && iLang == 2) ssname += " / Soohee After";
            if (_scene._game.getDLC() == 3 && iLang == 3) ssname += " / 秀熙 After";
            if (_scene._game.getDLC() == 3 && iLang == 4) ssname += " / 秀熙 After";
        }
        // Format 'yyyy/MM/dd HH:mm:ss'. In .NET custom formats, '/' and ':' stand for the current
        // culture's date and time separators, so the stored text can differ between systems. This
        // class only stores and returns it as text.
        String time = "";
        try
        {
            time = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
        }
        catch (System.TimeZoneNotFoundException e)
        {
            Debug.Log(e.Message);
            time = "";
        }
        // An empty time means the local-time attempt threw TimeZoneNotFoundException. UTC is tried
        // next, and if that throws too a fixed zero timestamp is used, so the date field is never
        // empty.
        if (time == "")
        {
            try
            {
                time = DateTime.UtcNow.ToString("yyyy/MM/dd HH:mm:ss");
            }
            catch (System.TimeZoneNotFoundException e)
            {
                Debug.Log(e.Message);
                time = "0000/00/00 00:00:00";
            }
        }
        // The state string must contain no line break and no '####'. Loadnode reads only the first
        // line and keeps only the third '####' piece, so anything after either is lost on reload.
        string tssData = _scene.makeSavedata();

        // Savedata 처리
        if (iID == 999)
        {
            _savelast.name = ssname;
            _savelast.date = time;
            _savelast.data = tssData;
        }
        else
        {
            _savedata[iID].name = ssname;
            _savedata[iID].date = time;
            _savedata[iID].data = tssData;
            // The thumbnail is reloaded from '<iID>.png' at this moment, so the image must already
            // be on disk, for example written through Savefile, to appear with this save.
            _savedata[iID].thumb = Loadnodepng(iID);
        }

        // File 처리
        string outputData = ssname + "####" + time + "####" + tssData;
        // StreamWriter opened on a path overwrites the file and writes UTF-8 without a byte-order
        // mark, so the previous save for this slot is replaced.
        using (StreamWriter outputFile = new StreamWriter(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".tss"))
        {
            outputFile.WriteLine(outputData);
        }

    }

    /// <summary>
    /// Reloads one slot from '&lt;iID&gt;.tss'. A missing file returns early and leaves the
    /// in-memory slot unchanged, which is how Init keeps empty slots null.
    /// </summary>
    public void Loadnode(int iID)
    {
        if (!File.Exists(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".tss"))
        {
            return;
        }

        String line;
        // Only the first line is read, and the reader is closed before any parsing.
        using (StreamReader sr = new StreamReader(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".tss"))
        {
            line = sr.ReadLine();
        }
        // An empty file makes ReadLine return null. 'error' then splits into one piece and falls
        // into the invalid branch below.
        if (line == null) line = "error";

        // Splits on '####' and keeps empty pieces: 'A####B####C' gives three pieces, while
        // 'A####B' gives two and counts as invalid. Four or more pieces are accepted, but only the
        // first three are used.
        string[] sdata = line.Split(new string[] { "####" }, StringSplitOptions.None);
        if (iID == 999)
        {
            // An invalid file for slot 999 is also removed from disk through Deletenode. An
            // invalid numbered slot is only blanked in memory, and its file stays.
            if (sdata.Length > 2)
            {
                _savelast.name = sdata[0];
                _savelast.date = sdata[1];
                _savelast.data = sdata[2];
            }
            else
            {
                _savelast.name = null;
                _savelast.date = null;
                _savelast.data = null;
                Deletenode(999);
            }
        }
        else
        {
            // Three or more pieces make a valid slot, and its thumbnail is re-decoded from disk on
            // every load.
            if (sdata.Length > 2)
            {
                _savedata[iID].name = sdata[0];
                _savedata[iID].date = sdata[1];
                _savedata[iID].data = sdata[2];
                _savedata[iID].thumb = Loadnodepng(iID);
            }
            else
            {
                _savedata[iID].name = null;
                _savedata[iID].date = null;
                _savedata[iID].data = null;
                _savedata[iID].thumb = null;
            }
        }
    }

    /// <summary>
    /// Returns null when no '&lt;iID&gt;.png' exists, which callers store as "no thumbnail".
    /// Otherwise it decodes the PNG into a new 388x220 RGBA32 texture without mipmaps, names the
    /// texture after the file, and wraps a centre-pivot sprite over the rect from (0,0) to
    /// (388,220). Each call creates a new texture and sprite.
    /// </summary>
    public Sprite Loadnodepng(int iID)
    {
        if (!File.Exists(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".png"))
        {
            return null;
        }
        // The whole file is read into memory before decoding.
        var fileData = File.ReadAllBytes(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".png");
		Sprite sp;
        try
        {
            var tex = new Texture2D(388, 220, TextureFormat.RGBA32, false);
            tex.LoadImage(fileData);
            tex.name = Path.GetFileName(LMUtil.LoadSaveFilePath + "/" + iID.ToString() + ".png");
            sp = Sprite.Create(tex, new Rect(0, 0, 388, 220), new Vector2(0.5f, 0.5f));
        }
        catch (System.ArgumentException e)
        {
            Debug.Log(e.ToString());
            return Resources.Load<Sprite>(LMUtil.LoadExtraSceneFilePath + "0-00");
        }
        return sp;
    }

    /// <summary>
    /// Returns the shared slot object, not a copy. Later Savenode, Loadnode and Deletenode calls
    /// show through it, and edits by the caller change what this class holds. Valid arguments are
    /// 0–59 and 999; anything else throws from the List indexer.
    /// </summary>
    public LMSavedata Getnode(int iID)
    {
        if(iID == 999)
        { 
            return _savelast;
        }
        return _savedata[iID];
    }

    /// <summary>
    /// Writes every row's _clear to data.tss: one line per section in catalogue order, values
    /// joined by '/', sections joined by a newline. For example, a three-row section with the first
    /// two cleared becomes '1/1/0'. Each loop runs from the previous boundary up to its own, so the
    /// boundaries must ascend in catalogue order.
    /// </summary>
    public void SaveItem()
    {
        string tssdata = "";

        using (StreamWriter outputFile = new StreamWriter(LMUtil.LoadSaveFilePath + "/data.tss"))
        {
            for (int i = 0; i < _ep_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                // The separator is skipped after a section's last row, so n rows give n values and
                // n−1 slashes. An empty section gives an empty line, which keeps every later
                // section on its own line number.
                if (i < _ep_count - 1) tssdata += "/";
            }
            // Section separator. The last section gets none because WriteLine supplies the final
            // newline.
            tssdata += "\n";
            for (int i = _ep_count; i < _vo_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _vo_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _vo_count; i < _cg_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _cg_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _cg_count; i < _in_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _in_count - 1) tssdata += "/";
            }
            tssdata += "\n";

            for (int i = _in_count; i < _ep_dlc1_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _ep_dlc1_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _ep_dlc1_count; i < _cg_dlc1_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _cg_dlc1_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _cg_dlc1_count; i < _in_dlc1_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _in_dlc1_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _in_dlc1_count; i < _ep_dlc2_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _ep_dlc2_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _ep_dlc2_count; i < _cg_dlc2_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _cg_dlc2_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _cg_dlc2_count; i < _in_dlc2_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _in_dlc2_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _in_dlc2_count; i < _ep_dlc3_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _ep_dlc3_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _ep_dlc3_count; i < _cg_dlc3_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _cg_dlc3_count - 1) tssdata += "/";
            }
            tssdata += "\n";
            for (int i = _cg_dlc3_count; i < _in_dlc3_count; i++)
            {
                tssdata += _item[i]._clear.ToString();
                if (i < _in_dlc3_count - 1) tssdata += "/";
            }

            // The content is built in memory and written once, but the file was already truncated
            // when the StreamWriter opened above.
            outputFile.WriteLine(tssdata);
        }
    }

    /// <summary>
    /// Builds the catalogue if needed, then lays flags from data.tss over it line by line. Line k
    /// goes into the section that starts at the k-th boundary, so its values land on positions
    /// start, start+1, and so on. A line shorter than its section leaves the remaining rows
    /// unchanged.
    /// </summary>
    public void LoadItem()
    {
        // Builds only when the list is empty, so a later call re-reads the file onto the existing
        // rows instead of appending a second catalogue.
        if (_item.Count == 0)
        {
            InitItem();
        }

        // With no file the flags keep their current values, which are 0 for a freshly built
        // catalogue.
        if (File.Exists(LMUtil.LoadSaveFilePath + "/data.tss"))
        {
            using (StreamReader sr = new StreamReader(LMUtil.LoadSaveFilePath + "/data.tss"))
            {
                // The first line holds episode flags, written from position 0.
                String line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        // Int32.TryParse writes 0 to its out argument on failure, so a non-numeric
                        // value leaves the row locked. A value such as '2' is kept as 2 and still
                        // counts as cleared.
                        _item[i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[i]._clear);
                    }
                }
                // Each later ReadLine moves to the next section, in the same order SaveItem writes
                // them. Once one line is missing, every later ReadLine also returns null, so no
                // further sections are touched.
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_ep_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_ep_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_vo_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_vo_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_cg_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_cg_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_in_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_in_count + i]._clear);
                    }
                }

                // The DLC1 episode line starts at _in_count, which is 164 for the built catalogue.
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_ep_dlc1_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_ep_dlc1_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_cg_dlc1_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_cg_dlc1_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_in_dlc1_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_in_dlc1_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_ep_dlc2_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_ep_dlc2_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_cg_dlc2_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_cg_dlc2_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_in_dlc2_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_in_dlc2_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_ep_dlc3_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_ep_dlc3_count + i]._clear);
                    }
                }
                line = sr.ReadLine();
                if (line != null)
                {
                    string[] stmp = line.Split('/');
                    for (int i = 0; i < stmp.Length; i++)
                    {
                        _item[_cg_dlc3_count + i]._clear = 0;
                        Int32.TryParse(stmp[i], out _item[_cg_dlc3_count + i]._clear);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Appends the fixed catalogue in section order and records each section's end offset right
    /// after its last row; each offset is simply _item.Count at that moment, so it must be taken
    /// exactly there. Names come from _db.GetGMEvent(_data).name for episodes and from
    /// _db.GetSytemStr for voices and hints. They resolve in whatever language _db holds when this
    /// runs, and nothing in this class reassigns them later.
    /// </summary>
    public void InitItem()
    {
        LMItem tIItem;

        // In episode rows _id is a 1-based ordinal, _data is the event number for GetGMEvent, and
        // _check is the token '#scene#page#' built from _scene and _page. GetType2ID ignores both
        // numbers and works by position, so position 0 is this row with _id 1.
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 1; tIItem._data = 1; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-01"; tIItem._page = 1; tIItem._check = "#1-01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 2; tIItem._data = 2; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-02"; tIItem._page = 1; tIItem._check = "#1-02#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 3; tIItem._data = 3; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-03"; tIItem._page = 1; tIItem._check = "#1-03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 4; tIItem._data = 4; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-04"; tIItem._page = 1; tIItem._check = "#1-04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 5; tIItem._data = 5; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-05"; tIItem._page = 1; tIItem._check = "#1-05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 6; tIItem._data = 6; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-06"; tIItem._page = 1; tIItem._check = "#1-06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 7; tIItem._data = 7; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "1-07"; tIItem._page = 1; tIItem._check = "#1-07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 8; tIItem._data = 8; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-01"; tIItem._page = 1; tIItem._check = "#2-01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 9; tIItem._data = 9; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-03"; tIItem._page = 1; tIItem._check = "#2-03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 10; tIItem._data = 10; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-04"; tIItem._page = 1; tIItem._check = "#2-04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 11; tIItem._data = 11; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-05"; tIItem._page = 1; tIItem._check = "#2-05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 12; tIItem._data = 12; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-07"; tIItem._page = 1; tIItem._check = "#2-07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 13; tIItem._data = 13; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-08"; tIItem._page = 1; tIItem._check = "#2-08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 14; tIItem._data = 14; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-09"; tIItem._page = 1; tIItem._check = "#2-09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 15; tIItem._data = 15; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-10"; tIItem._page = 1; tIItem._check = "#2-10#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 16; tIItem._data = 16; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-11"; tIItem._page = 1; tIItem._check = "#2-11#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 17; tIItem._data = 17; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-12"; tIItem._page = 1; tIItem._check = "#2-12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 18; tIItem._data = 18; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-13"; tIItem._page = 1; tIItem._check = "#2-13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 19; tIItem._data = 19; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-14"; tIItem._page = 1; tIItem._check = "#2-14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 20; tIItem._data = 20; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-15"; tIItem._page = 1; tIItem._check = "#2-15#1#"; _item.Add(tIItem);
        // Scene names are free text and may carry extra dashes or letters: '2-18-2' gives the
        // token '#2-18-2#1#', and CheckItem must receive the same string to match.
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 21; tIItem._data = 21; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-18-2"; tIItem._page = 1; tIItem._check = "#2-18-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 22; tIItem._data = 22; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-19"; tIItem._page = 1; tIItem._check = "#2-19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 23; tIItem._data = 23; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-20"; tIItem._page = 1; tIItem._check = "#2-20#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 24; tIItem._data = 24; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-21"; tIItem._page = 1; tIItem._check = "#2-21#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 25; tIItem._data = 25; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-22"; tIItem._page = 1; tIItem._check = "#2-22#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 26; tIItem._data = 26; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-23"; tIItem._page = 1; tIItem._check = "#2-23#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 27; tIItem._data = 27; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-24"; tIItem._page = 1; tIItem._check = "#2-24#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 28; tIItem._data = 28; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-25"; tIItem._page = 1; tIItem._check = "#2-25#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 29; tIItem._data = 29; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "2-26E"; tIItem._page = 1; tIItem._check = "#2-26E#1#"; _item.Add(tIItem);
        // From here _data is _id + 1. It later becomes _id + 2 and finally _id + 3 (the row with
        // _id 75 uses 78) as further event numbers are skipped.
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 30; tIItem._data = 31; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-01"; tIItem._page = 1; tIItem._check = "#3-01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 31; tIItem._data = 32; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-02"; tIItem._page = 1; tIItem._check = "#3-02#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 32; tIItem._data = 33; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-03"; tIItem._page = 1; tIItem._check = "#3-03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 33; tIItem._data = 34; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-04"; tIItem._page = 1; tIItem._check = "#3-04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 34; tIItem._data = 35; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-05"; tIItem._page = 1; tIItem._check = "#3-05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 35; tIItem._data = 36; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-06"; tIItem._page = 1; tIItem._check = "#3-06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 36; tIItem._data = 37; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-07"; tIItem._page = 1; tIItem._check = "#3-07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 37; tIItem._data = 38; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-08"; tIItem._page = 1; tIItem._check = "#3-08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 38; tIItem._data = 39; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-09"; tIItem._page = 1; tIItem._check = "#3-09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 39; tIItem._data = 40; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-10"; tIItem._page = 1; tIItem._check = "#3-10#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 40; tIItem._data = 41; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-11"; tIItem._page = 1; tIItem._check = "#3-11#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 41; tIItem._data = 42; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-12"; tIItem._page = 1; tIItem._check = "#3-12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 42; tIItem._data = 43; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-13"; tIItem._page = 1; tIItem._check = "#3-13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 43; tIItem._data = 44; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-14"; tIItem._page = 1; tIItem._check = "#3-14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 44; tIItem._data = 45; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-15"; tIItem._page = 1; tIItem._check = "#3-15#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 45; tIItem._data = 46; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-16"; tIItem._page = 1; tIItem._check = "#3-16#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 46; tIItem._data = 47; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-17"; tIItem._page = 1; tIItem._check = "#3-17#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 47; tIItem._data = 48; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-18"; tIItem._page = 1; tIItem._check = "#3-18#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 48; tIItem._data = 49; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-19"; tIItem._page = 1; tIItem._check = "#3-19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 49; tIItem._data = 50; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-20"; tIItem._page = 1; tIItem._check = "#3-20#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 50; tIItem._data = 51; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-21"; tIItem._page = 1; tIItem._check = "#3-21#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 51; tIItem._data = 53; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-24"; tIItem._page = 1; tIItem._check = "#3-24#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 52; tIItem._data = 54; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-25"; tIItem._page = 1; tIItem._check = "#3-25#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 53; tIItem._data = 55; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-26"; tIItem._page = 1; tIItem._check = "#3-26#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 54; tIItem._data = 56; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-27"; tIItem._page = 1; tIItem._check = "#3-27#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 55; tIItem._data = 57; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "3-28E"; tIItem._page = 1; tIItem._check = "#3-28E#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 56; tIItem._data = 58; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-01"; tIItem._page = 1; tIItem._check = "#4-01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 57; tIItem._data = 59; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-02-1"; tIItem._page = 1; tIItem._check = "#4-02-1#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 58; tIItem._data = 60; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-02-2"; tIItem._page = 1; tIItem._check = "#4-02-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 59; tIItem._data = 61; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-03"; tIItem._page = 1; tIItem._check = "#4-03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 60; tIItem._data = 62; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-04"; tIItem._page = 1; tIItem._check = "#4-04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 61; tIItem._data = 63; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-05"; tIItem._page = 1; tIItem._check = "#4-05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 62; tIItem._data = 64; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-06"; tIItem._page = 1; tIItem._check = "#4-06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 63; tIItem._data = 65; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-07"; tIItem._page = 1; tIItem._check = "#4-07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 64; tIItem._data = 66; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-08"; tIItem._page = 1; tIItem._check = "#4-08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 65; tIItem._data = 67; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-09"; tIItem._page = 1; tIItem._check = "#4-09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 66; tIItem._data = 68; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-12"; tIItem._page = 1; tIItem._check = "#4-12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 67; tIItem._data = 69; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-13"; tIItem._page = 1; tIItem._check = "#4-13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 68; tIItem._data = 70; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-14"; tIItem._page = 1; tIItem._check = "#4-14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 69; tIItem._data = 71; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-15"; tIItem._page = 1; tIItem._check = "#4-15#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 70; tIItem._data = 72; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-16"; tIItem._page = 1; tIItem._check = "#4-16#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 71; tIItem._data = 73; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-17"; tIItem._page = 1; tIItem._check = "#4-17#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 72; tIItem._data = 74; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-18"; tIItem._page = 1; tIItem._check = "#4-18#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 73; tIItem._data = 75; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-19"; tIItem._page = 1; tIItem._check = "#4-19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 74; tIItem._data = 76; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "4-20"; tIItem._page = 1; tIItem._check = "#4-20#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep"; tIItem._id = 75; tIItem._data = 78; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "5-01"; tIItem._page = 1; tIItem._check = "#5-01#1#"; _item.Add(tIItem);
        // Boundary taken right after the last episode row: 75.
        _ep_count = _item.Count;
        // Voice rows have only a name and a _source string, and their _check stays null. Their
        // names use system strings 'save_1' to 'save_58', and the base hint rows use 'save_59' to
        // 'save_70', so each key is used once.
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 1; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Message1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 2; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Message2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 3; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Kakao1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 4; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Kakao2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 5; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Complete"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 6; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_LowBattery"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 7; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Introduce"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 8; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_WakeUp"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 9; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Night"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 10; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Service"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 11; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "p_Somesome"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 12; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Message1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 13; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Message2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 14; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_KakaoTalk1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 15; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_KakaoTalk2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 16; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Katalk1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 17; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Katalk2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 18; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Complete1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 19; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Complete2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 20; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_LowBattery1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 21; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_LowBattery2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 22; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Introduce1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 23; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Introduce2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 24; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_WakeUp1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 25; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_WakeUp2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 26; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Night1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 27; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Night2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 28; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Service1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 29; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Service2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 30; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Somesome1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 31; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "a_Somesome2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 32; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Message1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 33; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Message2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 34; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Message3"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 35; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Message4"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 36; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_KakaoTalk1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 37; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_KakaoTalk2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 38; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Katalk1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 39; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Katalk2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 40; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Complete1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 41; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Complete2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 42; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_LowBattery1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 43; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_LowBattery2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 44; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_LowBattery3"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 45; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Introduce1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 46; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Introduce2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 47; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_WakeUp1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 48; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_WakeUp2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 49; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_WakeUp3"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 50; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Night1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 51; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Night2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 52; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Night3"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 53; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Night4"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 54; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Service1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 55; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Service2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 56; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Service3"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 57; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Somesome1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "vo"; tIItem._id = 58; tIItem._name = _db.GetSytemStr("save_" + tIItem._id.ToString()); tIItem._source = "b_Somesome2"; _item.Add(tIItem);
        // Boundary 133 after the 58 voice rows.
        _vo_count = _item.Count;
        // In CG rows, _check lists every image name that unlocks the row, each wrapped in '#',
        // while _source joins names with '#' and has no outer ones. The row with _id 2 lists
        // sixteen variants, and seeing any one of them through CheckItem(type, source) unlocks the
        // whole row.
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 1; tIItem._check = "#ecg_01_01#ecg_01_emotion_02#"; tIItem._source = "ecg_01_01#ecg_01_emotion_02"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 2; tIItem._check = "#ecg_02_01#ecg_02_cloth_01_emotion_01_nocat#ecg_02_cloth_01_emotion_02_cat#ecg_02_cloth_01_emotion_02_nocat#ecg_02_cloth_01_emotion_03_cat#ecg_02_cloth_01_emotion_03_nocat#ecg_02_cloth_01_emotion_04_cat#ecg_02_cloth_01_emotion_04_nocat#ecg_02_cloth_02_emotion_01_cat#ecg_02_cloth_02_emotion_01_nocat#ecg_02_cloth_02_emotion_02_cat#ecg_02_cloth_02_emotion_02_nocat#ecg_02_cloth_02_emotion_03_cat#ecg_02_cloth_02_emotion_03_nocat#ecg_02_cloth_02_emotion_04_cat#ecg_02_cloth_02_emotion_04_nocat#"; tIItem._source = "ecg_02_01#ecg_02_cloth_01_emotion_01_nocat#ecg_02_cloth_01_emotion_02_cat#ecg_02_cloth_01_emotion_02_nocat#ecg_02_cloth_01_emotion_03_cat#ecg_02_cloth_01_emotion_03_nocat#ecg_02_cloth_01_emotion_04_cat#ecg_02_cloth_01_emotion_04_nocat#ecg_02_cloth_02_emotion_01_cat#ecg_02_cloth_02_emotion_01_nocat#ecg_02_cloth_02_emotion_02_cat#ecg_02_cloth_02_emotion_02_nocat#ecg_02_cloth_02_emotion_03_cat#ecg_02_cloth_02_emotion_03_nocat#ecg_02_cloth_02_emotion_04_cat#ecg_02_cloth_02_emotion_04_nocat"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 3; tIItem._check = "#ecg_03_01#ecg_03_emotion_02#ecg_03_emotion_03#ecg_03_emotion_04#"; tIItem._source = "ecg_03_01#ecg_03_emotion_02#ecg_03_emotion_03#ecg_03_emotion_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 4; tIItem._check = "#ecg_04_01#"; tIItem._source = "ecg_04_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 5; tIItem._check = "#ecg_05_01#ecg_05_emotion_02#ecg_05_emotion_03#ecg_05_emotion_04#"; tIItem._source = "ecg_05_01#ecg_05_emotion_02#ecg_05_emotion_03#ecg_05_emotion_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 6; tIItem._check = "#ecg_06_01#"; tIItem._source = "ecg_06_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 7; tIItem._check = "#ecg_08_01#"; tIItem._source = "ecg_08_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 8; tIItem._check = "#ecg_09_01#ecg_16_emotion_02#"; tIItem._source = "ecg_09_01#ecg_16_emotion_02"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 9; tIItem._check = "#ecg_10_01#"; tIItem._source = "ecg_10_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 10; tIItem._check = "#ecg_13#"; tIItem._source = "ecg_13"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 11; tIItem._check = "#ecg_17#"; tIItem._source = "ecg_17"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 12; tIItem._check = "#ecg_18_man#ecg_18_noman#"; tIItem._source = "ecg_18_man#ecg_18_noman"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 13; tIItem._check = "#ecg_07#ecg_13_01#"; tIItem._source = "ecg_07"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 14; tIItem._check = "#ecg_14_01#ecg_08_emotion_02#ecg_08_emotion_03#"; tIItem._source = "ecg_14_01#ecg_08_emotion_02#ecg_08_emotion_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 15; tIItem._check = "#ecg_16_01#ecg_09_emotion_02#ecg_09_emotion_03#ecg_09_emotion_04#"; tIItem._source = "ecg_16_01#ecg_09_emotion_02#ecg_09_emotion_03#ecg_09_emotion_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 16; tIItem._check = "#ecg_15_01#ecg_10_cloth_01_emotion_02#ecg_10_cloth_01_emotion_03#ecg_10_cloth_02_emotion_01#ecg_10_cloth_02_emotion_02#ecg_10_cloth_02_emotion_03#"; tIItem._source = "ecg_15_01#ecg_10_cloth_01_emotion_02#ecg_10_cloth_01_emotion_03#ecg_10_cloth_02_emotion_01#ecg_10_cloth_02_emotion_02#ecg_10_cloth_02_emotion_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 17; tIItem._check = "#ecg_12#"; tIItem._source = "ecg_12"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 18; tIItem._check = "#ecg_17_01#"; tIItem._source = "ecg_17_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg"; tIItem._id = 19; tIItem._check = "#ecg_19_01#"; tIItem._source = "ecg_19_02"; _item.Add(tIItem);
        // Boundary 152 after the 19 CG rows.
        _cg_count = _item.Count;
        // In hint rows, _check is a condition list joined by '##', such as
        // '$dlc==0##$day==8##$promotion==1', not a '#scene#page#' token; no method in this class
        // evaluates it. _name comes from system string 'save_' + _data.
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 59; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==1";  _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 60; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==1##$event==2"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 61; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==1##$event==2##$store==1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 62; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==8"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 63; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==8##$questaccept==1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 64; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==8##$promotion==1"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 65; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$day==29"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 66; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$event==4"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 67; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==0##$event==7"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 68; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==1##$event==85"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 69; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==1##$fanmember==100"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "in"; tIItem._data = 70; tIItem._name = _db.GetSytemStr("save_" + tIItem._data.ToString()); tIItem._check = "$dlc==2##$sqgrade==0##$sqpoint>0"; _item.Add(tIItem);
        // Boundary 164 closes the base game; the DLC sections follow in the same per-type order.
        _in_count = _item.Count;

        // DLC1 episode rows use the base layout with short scene names '01', '02' and so on, and
        // _data starting at 81.
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 1; tIItem._data = 81; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "01"; tIItem._page = 1; tIItem._check = "#01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 2; tIItem._data = 82; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "02"; tIItem._page = 1; tIItem._check = "#02#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 3; tIItem._data = 83; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "03"; tIItem._page = 1; tIItem._check = "#03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 4; tIItem._data = 84; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "04"; tIItem._page = 1; tIItem._check = "#04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 5; tIItem._data = 85; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "05"; tIItem._page = 1; tIItem._check = "#05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 6; tIItem._data = 86; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "06"; tIItem._page = 1; tIItem._check = "#06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 7; tIItem._data = 87; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "07"; tIItem._page = 1; tIItem._check = "#07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 8; tIItem._data = 88; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "08"; tIItem._page = 1; tIItem._check = "#08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 9; tIItem._data = 89; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "09"; tIItem._page = 1; tIItem._check = "#09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 10; tIItem._data = 90; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "10"; tIItem._page = 1; tIItem._check = "#10#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 11; tIItem._data = 91; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "11"; tIItem._page = 1; tIItem._check = "#11#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 12; tIItem._data = 92; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "12"; tIItem._page = 1; tIItem._check = "#12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 13; tIItem._data = 93; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "13"; tIItem._page = 1; tIItem._check = "#13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 14; tIItem._data = 94; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "14"; tIItem._page = 1; tIItem._check = "#14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 15; tIItem._data = 95; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "15"; tIItem._page = 1; tIItem._check = "#15#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 16; tIItem._data = 96; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "16"; tIItem._page = 1; tIItem._check = "#16#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 17; tIItem._data = 97; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "17"; tIItem._page = 1; tIItem._check = "#17#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 18; tIItem._data = 98; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "18"; tIItem._page = 1; tIItem._check = "#18#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 19; tIItem._data = 99; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "19"; tIItem._page = 1; tIItem._check = "#19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 20; tIItem._data = 100; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "20"; tIItem._page = 1; tIItem._check = "#20#1#"; _item.Add(tIItem);
        // From here the scene number runs one ahead of _id: _id 21 uses scene '22', and its token
        // is '#22#1#'.
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 21; tIItem._data = 101; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "22"; tIItem._page = 1; tIItem._check = "#22#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 22; tIItem._data = 102; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "23"; tIItem._page = 1; tIItem._check = "#23#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 23; tIItem._data = 103; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "24"; tIItem._page = 1; tIItem._check = "#24#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 24; tIItem._data = 104; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "25"; tIItem._page = 1; tIItem._check = "#25#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 25; tIItem._data = 105; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "26"; tIItem._page = 1; tIItem._check = "#26#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 26; tIItem._data = 106; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "27"; tIItem._page = 1; tIItem._check = "#27#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 27; tIItem._data = 107; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "28"; tIItem._page = 1; tIItem._check = "#28#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 28; tIItem._data = 108; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "29"; tIItem._page = 1; tIItem._check = "#29#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 29; tIItem._data = 109; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "30"; tIItem._page = 1; tIItem._check = "#30#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 30; tIItem._data = 110; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "31"; tIItem._page = 1; tIItem._check = "#31#1#"; _item.Add(tIItem);
        // This row has _data 0 and a literal English name, so no GetGMEvent lookup is made for it.
        tIItem = new LMItem(); tIItem._type = "ep_dlc1"; tIItem._id = 31; tIItem._data = 0; tIItem._name = "Alive on live"; tIItem._scene = "STAFF"; tIItem._page = 1; tIItem._check = "#STAFF#1#"; _item.Add(tIItem);
        // Boundary 195 after the 31 DLC1 episode rows; 201 and 202 follow below.
        _ep_dlc1_count = _item.Count;
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 1; tIItem._check = "#ecg_dlc_01#"; tIItem._source = "ecg_dlc_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 2; tIItem._check = "#ecg_dlc_02#"; tIItem._source = "ecg_dlc_02"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 3; tIItem._check = "#ecg_dlc_03#"; tIItem._source = "ecg_dlc_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 4; tIItem._check = "#ecg_dlc_04#"; tIItem._source = "ecg_dlc_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 5; tIItem._check = "#ecg_dlc_05#"; tIItem._source = "ecg_dlc_05"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc1"; tIItem._id = 6; tIItem._check = "#ecg_dlc_06_01#ecg_dlc_06_02#"; tIItem._source = "ecg_dlc_06_01#ecg_dlc_06_02"; _item.Add(tIItem);
        _cg_dlc1_count = _item.Count;
        // The DLC hint rows carry a literal Korean sentence with Unity rich-text <color> tags as
        // their name, so unlike the base hints their text does not follow _db's language. This
        // one's condition is DLC 1 on day 1.
        tIItem = new LMItem(); tIItem._type = "in_dlc1"; tIItem._name = "썸썸 편의점은 <color='#ff0000'>[ 행동하기 ]</color>를 통해 이야기를 진행합니다.\n<color='#ff0000'>[ 행동하기 ]</color>를 눌러 다음 이벤트를 진행하세요."; tIItem._check = "$dlc==1##$day==1"; _item.Add(tIItem);
        _in_dlc1_count = _item.Count;

        // DLC2 rows start at _data 119 and use 'dlc2_' scene names. Suffixes such as '-2', '-end',
        // '-bad' or '-good' are part of the token and must be passed to CheckItem in full.
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 1; tIItem._data = 119; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_01"; tIItem._page = 1; tIItem._check = "#dlc2_01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 2; tIItem._data = 120; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_02"; tIItem._page = 1; tIItem._check = "#dlc2_02#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 3; tIItem._data = 121; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_03"; tIItem._page = 1; tIItem._check = "#dlc2_03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 4; tIItem._data = 122; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_04"; tIItem._page = 1; tIItem._check = "#dlc2_04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 5; tIItem._data = 123; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_05"; tIItem._page = 1; tIItem._check = "#dlc2_05#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 6; tIItem._data = 124; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_06"; tIItem._page = 1; tIItem._check = "#dlc2_06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 7; tIItem._data = 125; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_07"; tIItem._page = 1; tIItem._check = "#dlc2_07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 8; tIItem._data = 126; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_08"; tIItem._page = 1; tIItem._check = "#dlc2_08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 9; tIItem._data = 127; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_09"; tIItem._page = 1; tIItem._check = "#dlc2_09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 10; tIItem._data = 128; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_09-2"; tIItem._page = 1; tIItem._check = "#dlc2_09-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 11; tIItem._data = 129; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_10"; tIItem._page = 1; tIItem._check = "#dlc2_10#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 12; tIItem._data = 130; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_11"; tIItem._page = 1; tIItem._check = "#dlc2_11#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 13; tIItem._data = 131; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_12"; tIItem._page = 1; tIItem._check = "#dlc2_12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 14; tIItem._data = 132; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_12-2"; tIItem._page = 1; tIItem._check = "#dlc2_12-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 15; tIItem._data = 133; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_13"; tIItem._page = 1; tIItem._check = "#dlc2_13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 16; tIItem._data = 134; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_14"; tIItem._page = 1; tIItem._check = "#dlc2_14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 17; tIItem._data = 135; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_15"; tIItem._page = 1; tIItem._check = "#dlc2_15#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 18; tIItem._data = 136; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_16"; tIItem._page = 1; tIItem._check = "#dlc2_16#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 19; tIItem._data = 137; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_16-2"; tIItem._page = 1; tIItem._check = "#dlc2_16-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 20; tIItem._data = 138; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_17"; tIItem._page = 1; tIItem._check = "#dlc2_17#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 21; tIItem._data = 139; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_18"; tIItem._page = 1; tIItem._check = "#dlc2_18#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 22; tIItem._data = 140; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_19"; tIItem._page = 1; tIItem._check = "#dlc2_19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 23; tIItem._data = 141; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_20"; tIItem._page = 1; tIItem._check = "#dlc2_20#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 24; tIItem._data = 142; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_20-2"; tIItem._page = 1; tIItem._check = "#dlc2_20-2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 25; tIItem._data = 143; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_21"; tIItem._page = 1; tIItem._check = "#dlc2_21#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 26; tIItem._data = 144; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_22"; tIItem._page = 1; tIItem._check = "#dlc2_22#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 27; tIItem._data = 145; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_23"; tIItem._page = 1; tIItem._check = "#dlc2_23#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 28; tIItem._data = 146; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_24"; tIItem._page = 1; tIItem._check = "#dlc2_24#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 29; tIItem._data = 147; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_25"; tIItem._page = 1; tIItem._check = "#dlc2_25#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 30; tIItem._data = 148; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_26"; tIItem._page = 1; tIItem._check = "#dlc2_26#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 30; tIItem._data = 149; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_27"; tIItem._page = 1; tIItem._check = "#dlc2_27#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 31; tIItem._data = 150; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_28"; tIItem._page = 1; tIItem._check = "#dlc2_28#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 32; tIItem._data = 151; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_29-end"; tIItem._page = 1; tIItem._check = "#dlc2_29-end#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 33; tIItem._data = 152; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_30"; tIItem._page = 1; tIItem._check = "#dlc2_30#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 34; tIItem._data = 153; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_31-bad"; tIItem._page = 1; tIItem._check = "#dlc2_31-bad#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 35; tIItem._data = 154; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc2_33-good"; tIItem._page = 1; tIItem._check = "#dlc2_33-good#1#"; _item.Add(tIItem);
        // This row's _check holds two tokens, so CheckItem with scene 'dlc2_29-STAFF' or
        // 'dlc2_29-STAFFONLY', page 1, unlocks the same row. Its name is system string 'game_91',
        // and _data 0 means no GetGMEvent call.
        tIItem = new LMItem(); tIItem._type = "ep_dlc2"; tIItem._id = 36; tIItem._data = 0; tIItem._name = _db.GetSytemStr("game_91"); tIItem._scene = "dlc2_29-STAFFONLY"; tIItem._page = 1; tIItem._check = "#dlc2_29-STAFF#1#dlc2_29-STAFFONLY#1#"; _item.Add(tIItem);
        // Boundary 239 after DLC2's 37 episode rows.
        _ep_dlc2_count = _item.Count;
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 1; tIItem._check = "#ecg_dlc02_01_01#ecg_dlc02_01_02#ecg_dlc02_01_03#ecg_dlc02_01_04#"; tIItem._source = "ecg_dlc02_01_01#ecg_dlc02_01_02#ecg_dlc02_01_03#ecg_dlc02_01_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 2; tIItem._check = "#ecg_dlc02_02#"; tIItem._source = "ecg_dlc02_02"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 3; tIItem._check = "#ecg_dlc02_03#"; tIItem._source = "ecg_dlc02_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 4; tIItem._check = "#ecg_dlc02_04_01#ecg_dlc02_04_02#ecg_dlc02_04_03#"; tIItem._source = "ecg_dlc02_04_01#ecg_dlc02_04_02#ecg_dlc02_04_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 5; tIItem._check = "#ecg_dlc02_05#"; tIItem._source = "ecg_dlc02_05"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc2"; tIItem._id = 6; tIItem._check = "#ecg_dlc02_07#"; tIItem._source = "ecg_dlc02_07"; _item.Add(tIItem);
        _cg_dlc2_count = _item.Count;
        tIItem = new LMItem(); tIItem._type = "in_dlc2"; tIItem._name = "썸썸 편의점은 <color='#ff0000'>[ 행동하기 ]</color>를 통해 이야기를 진행합니다.\n<color='#ff0000'>[ 행동하기 ]</color>를 눌러 다음 이벤트를 진행하세요."; tIItem._check = "$dlc==2##$day==1"; _item.Add(tIItem);
        _in_dlc2_count = _item.Count;

        // DLC3 episode rows start at _data 158.
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 1; tIItem._data = 158; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_01"; tIItem._page = 1; tIItem._check = "#dlc3_01#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 2; tIItem._data = 159; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_02"; tIItem._page = 1; tIItem._check = "#dlc3_02#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 3; tIItem._data = 160; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_03"; tIItem._page = 1; tIItem._check = "#dlc3_03#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 4; tIItem._data = 161; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_04"; tIItem._page = 1; tIItem._check = "#dlc3_04#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 5; tIItem._data = 162; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_05"; tIItem._page = 1; tIItem._check = "#dlc3_05#1#"; _item.Add(tIItem);
        // DLC3 scene names mix '_' suffixes such as 'dlc3_05_2'. The token must match character
        // for character, so an underscore is not interchangeable with a dash.
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 6; tIItem._data = 163; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_05_2"; tIItem._page = 1; tIItem._check = "#dlc3_05_2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 7; tIItem._data = 164; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_06"; tIItem._page = 1; tIItem._check = "#dlc3_06#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 8; tIItem._data = 165; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_07"; tIItem._page = 1; tIItem._check = "#dlc3_07#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 9; tIItem._data = 166; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_08"; tIItem._page = 1; tIItem._check = "#dlc3_08#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 10; tIItem._data = 167; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_09"; tIItem._page = 1; tIItem._check = "#dlc3_09#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 11; tIItem._data = 168; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_10"; tIItem._page = 1; tIItem._check = "#dlc3_10#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 12; tIItem._data = 169; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_11"; tIItem._page = 1; tIItem._check = "#dlc3_11#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 13; tIItem._data = 170; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_12"; tIItem._page = 1; tIItem._check = "#dlc3_12#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 14; tIItem._data = 171; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_13"; tIItem._page = 1; tIItem._check = "#dlc3_13#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 15; tIItem._data = 172; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_14"; tIItem._page = 1; tIItem._check = "#dlc3_14#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 16; tIItem._data = 173; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_15"; tIItem._page = 1; tIItem._check = "#dlc3_15#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 17; tIItem._data = 174; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_16"; tIItem._page = 1; tIItem._check = "#dlc3_16#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 18; tIItem._data = 175; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_17"; tIItem._page = 1; tIItem._check = "#dlc3_17#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 19; tIItem._data = 176; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_17_2"; tIItem._page = 1; tIItem._check = "#dlc3_17_2#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 20; tIItem._data = 177; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_18"; tIItem._page = 1; tIItem._check = "#dlc3_18#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 21; tIItem._data = 178; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_19"; tIItem._page = 1; tIItem._check = "#dlc3_19#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 22; tIItem._data = 179; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_20"; tIItem._page = 1; tIItem._check = "#dlc3_20#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 23; tIItem._data = 180; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_21_NOSTAFF"; tIItem._page = 1; tIItem._check = "#dlc3_21_STAFF#1#"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "ep_dlc3"; tIItem._id = 24; tIItem._data = 181; tIItem._name = _db.GetGMEvent(tIItem._data).name; tIItem._scene = "dlc3_22_END"; tIItem._page = 1; tIItem._check = "#dlc3_22_END#1#"; _item.Add(tIItem);
        // Boundary 270 after DLC3's 24 episode rows.
        _ep_dlc3_count = _item.Count;
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 1; tIItem._check = "#ecg_dlc03_01#"; tIItem._source = "ecg_dlc03_01"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 2; tIItem._check = "#ecg_dlc03_02#"; tIItem._source = "ecg_dlc03_02"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 3; tIItem._check = "#ecg_dlc03_04#"; tIItem._source = "ecg_dlc03_04"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 4; tIItem._check = "#ecg_dlc03_05#"; tIItem._source = "ecg_dlc03_05"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 5; tIItem._check = "#ecg_dlc03_06_01#ecg_dlc03_06_02#ecg_dlc03_06_03#"; tIItem._source = "ecg_dlc03_06_01#ecg_dlc03_06_02#ecg_dlc03_06_03"; _item.Add(tIItem);
        tIItem = new LMItem(); tIItem._type = "cg_dlc3"; tIItem._id = 6; tIItem._check = "#ecg_dlc03_03#"; tIItem._source = "ecg_dlc03_03"; _item.Add(tIItem);
        _cg_dlc3_count = _item.Count;
        tIItem = new LMItem(); tIItem._type = "in_dlc3"; tIItem._name = "썸썸 편의점은 <color='#ff0000'>[ 행동하기 ]</color>를 통해 이야기를 진행합니다.\n<color='#ff0000'>[ 행동하기 ]</color>를 눌러 다음 이벤트를 진행하세요."; tIItem._check = "$dlc==3##$day==1"; _item.Add(tIItem);
        // The final boundary equals _item.Count, 277 rows in all.
        _in_dlc3_count = _item.Count;
    }
    /// <summary>
    /// Unlocks the first row in the section whose _check contains '#scene#page#'; ('ep', '1-03', 1)
    /// searches for '#1-03#1#' and hits position 2. It returns 1 on a new unlock and the stored
    /// value if already unlocked. It returns 0 when nothing matches or the type is unknown, because
    /// GetType2ID then gives -1 and GetItemCount 0, so the loop never runs.
    /// </summary>
    public int CheckItem(string _type, string _scenename, int _page)
    {
        int idxstart = GetType2ID(_type, 0);
        int cnt = GetItemCount(_type);
        for (int i = idxstart; i < (idxstart + cnt); i++)
        {
            // Substring search in which the '#' after the page keeps near-misses apart: scene
            // '2-18' page 1 looks for '#2-18#1#', which does not occur inside '#2-18-2#1#'.
            if (_item[i]._check.IndexOf("#" + _scenename + "#" + _page.ToString() + "#") > -1)
            {
                // Only the 0-to-1 transition triggers the achievement checks and a save; a row
                // already at a nonzero value returns it untouched.
                if (_item[i]._clear == 0)
                {
                    _item[i]._clear = 1;

                    // The checks run on every first-time unlock through this overload, whatever
                    // the section type. They run before SaveItem, so the achievement calls happen
                    // even if the save then throws. The first fires once all 75 ep rows are
                    // cleared.
                    if (GetItemCount("ep") == GetItemClearCount("ep"))
                        _scene.OnGameAchieve(2);
                    // GetItemClear takes zero-based positions, so 28, 54 and 73 are the rows with
                    // _id 29, 55 and 74 (scenes '2-26E', '3-28E', '4-20'). These checks repeat on
                    // each later first-time unlock, so OnGameAchieve receives the same numbers
                    // again.
                    if (GetItemClear("ep", 28) > 0) _scene.OnGameAchieve(21);
                    if (GetItemClear("ep", 54) > 0) _scene.OnGameAchieve(22);
                    if (GetItemClear("ep", 73) > 0) _scene.OnGameAchieve(23);

                    // Full rewrite of data.tss for this one flag.
                    SaveItem();
                }
                // Returns at the first match, so later rows in the section with the same token are
                // never reached.
                return _item[i]._clear;
            }
        }

        return 0;
    }
    /// <summary>
    /// Unlocks the first row in the section whose _check contains '#source#', as CG rows use:
    /// ('cg', 'ecg_03_emotion_02') searches for '#ecg_03_emotion_02#' and hits the row with _id 3.
    /// Return values follow the scene overload, but no achievement checks run, and it saves only on
    /// a first-time unlock.
    /// </summary>
    public int CheckItem(string _type, string _source)
    {
        int idxstart = GetType2ID(_type, 0);
        int cnt = GetItemCount(_type);
        for (int i = idxstart; i < (idxstart + cnt); i++)
        {
            // The '#' on both sides keeps 'ecg_13' from matching inside '#ecg_13_01#', because the
            // search needs '#' right after '13'.
            if (_item[i]._check.IndexOf("#" + _source + "#") > -1)
            {
                if (_item[i]._clear == 0)
                {
                    _item[i]._clear = 1;
                    SaveItem();
                }
                return _item[i]._clear;
            }
        }

        return 0;
    }
    /// <summary>
    /// Unlocks by position instead of by text: ('vo', 0) is _item[75], the row whose _source is
    /// 'p_Message1'. A bad type or a position past the section end returns 0 without saving.
    /// </summary>
    public int CheckItem(string _type, int _id)
    {
        int idx = GetType2ID(_type, _id);

        // -1 covers both an unknown type and an out-of-range position.
        if (idx > -1)
        {
            if (_item[idx]._clear == 0)
            {
                _item[idx]._clear = 1;
                SaveItem();
            }
            return _item[idx]._clear;
        }

        return 0;
    }
    /// <summary>
    /// Returns the live row, so a caller that changes it changes the catalogue. Returns null for an
    /// unknown type or a position at or beyond the section size.
    /// </summary>
    public LMItem GetItem(string _type, int _id)
    {
        int idx = GetType2ID(_type, _id);
        if (idx < 0) return null;

        return _item[idx];
    }
    /// <summary>
    /// Position-based flag read that returns 0 for bad input, so it cannot tell "locked" apart from
    /// "not found".
    /// </summary>
    public int GetItemClear(string _type, int _id)
    {
        int idx = GetType2ID(_type, _id);
        if (idx < 0) return 0;

        return _item[idx]._clear;
    }
    /// <summary>
    /// Marks every row of the type as cleared by scanning the whole list for a matching _type, then
    /// saves. An unknown type changes nothing but still rewrites data.tss, and no achievement
    /// checks run here.
    /// </summary>
    public void ClearItem(string _type)
    {
        int cnt = _item.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (_item[i]._type == _type)
            {
                _item[i]._clear = 1;
            }
        }

        SaveItem();
    }
    /// <summary>
    /// Reverse of ClearItem: sets every row of the type back to 0 and rewrites data.tss, even when
    /// no row matched.
    /// </summary>
    public void ResetItem(string _type)
    {
        int cnt = _item.Count;
        for (int i = 0; i < cnt; i++)
        {
            if (_item[i]._type == _type)
            {
                _item[i]._clear = 0;
            }
        }

        SaveItem();
    }

    /// <summary>
    /// A section's size is its end boundary minus the previous one; 'cg' gives 152 − 133 = 19.
    /// Unknown types give 0.
    /// </summary>
    public int GetItemCount(string _type)
    {
        if (_type == "ep") return _ep_count;
        if (_type == "vo") return _vo_count - _ep_count;
        if (_type == "cg") return _cg_count - _vo_count;
        if (_type == "in") return _in_count - _cg_count;
        if (_type == "ep_dlc1") return _ep_dlc1_count - _in_count;
        if (_type == "cg_dlc1") return _cg_dlc1_count - _ep_dlc1_count;
        if (_type == "in_dlc1") return _in_dlc1_count - _cg_dlc1_count;
        if (_type == "ep_dlc2") return _ep_dlc2_count - _in_dlc1_count;
        if (_type == "cg_dlc2") return _cg_dlc2_count - _ep_dlc2_count;
        if (_type == "in_dlc2") return _in_dlc2_count - _cg_dlc2_count;
        if (_type == "ep_dlc3") return _ep_dlc3_count - _in_dlc2_count;
        if (_type == "cg_dlc3") return _cg_dlc3_count - _ep_dlc3_count;
        if (_type == "in_dlc3") return _in_dlc3_count - _cg_dlc3_count;
        return 0;
    }
    /// <summary>
    /// Counts by _type rather than by boundaries, so it agrees with GetItemCount only while each
    /// row sits in the section its _type names, as InitItem builds it.
    /// </summary>
    public int GetItemClearCount(string _type)
    {
        int cnt = 0;
        int allcnt = _item.Count;
        for (int i = 0; i < allcnt; i++)
        {
            if (_item[i]._type == _type)
            {
                if (_item[i]._clear > 0)
                {
                    cnt++;
                }
            }
        }
        return cnt;
    }
    /// <summary>
    /// Maps a section and a zero-based position to an index in _item by adding the section's start
    /// boundary: ('cg', 3) gives 133 + 3 = 136, while ('cg', 19) fails the size check and gives -1.
    /// The position is not the row's _id field; ('ep', 0) is the row with _id 1.
    /// </summary>
    public int GetType2ID(string _type, int _id)
    {
        int idx = -1;

        // Each line sets idx for its own type, either to the offset when in range or to -1
        // otherwise, and leaves idx alone for other types, so an unknown type ends at -1. ('ep',
        // 75) gives -1, while ('ep', 74) gives 74.
        if (_type == "ep" && _id < GetItemCount("ep")) idx = _id; else if(_type == "ep") idx = -1;
        if (_type == "vo" && _id < GetItemCount("vo")) idx = _ep_count + _id; else if (_type == "vo") idx = -1;
        if (_type == "cg" && _id < GetItemCount("cg")) idx = _vo_count + _id; else if (_type == "cg") idx = -1;
        if (_type == "in" && _id < GetItemCount("in")) idx = _cg_count + _id; else if (_type == "in") idx = -1;
        if (_type == "ep_dlc1" && _id < GetItemCount("ep_dlc1")) idx = _in_count + _id; else if (_type == "ep_dlc1") idx = -1;
        if (_type == "cg_dlc1" && _id < GetItemCount("cg_dlc1")) idx = _ep_dlc1_count + _id; else if (_type == "cg_dlc1") idx = -1;
        if (_type == "in_dlc1" && _id < GetItemCount("in_dlc1")) idx = _cg_dlc1_count + _id; else if (_type == "in_dlc1") idx = -1;
        if (_type == "ep_dlc2" && _id < GetItemCount("ep_dlc2")) idx = _in_dlc1_count + _id; else if (_type == "ep_dlc2") idx = -1;
        if (_type == "cg_dlc2" && _id < GetItemCount("cg_dlc2")) idx = _ep_dlc2_count + _id; else if (_type == "cg_dlc2") idx = -1;
        if (_type == "in_dlc2" && _id < GetItemCount("in_dlc2")) idx = _cg_dlc2_count + _id; else if (_type == "in_dlc2") idx = -1;
        if (_type == "ep_dlc3" && _id < GetItemCount("ep_dlc3")) idx = _in_dlc2_count + _id; else if (_type == "ep_dlc3") idx = -1;
        if (_type == "cg_dlc3" && _id < GetItemCount("cg_dlc3")) idx = _ep_dlc3_count + _id; else if (_type == "cg_dlc3") idx = -1;
        // In the last section ('in_dlc3', 0) gives 276, the only valid position there.
        if (_type == "in_dlc3" && _id < GetItemCount("in_dlc3")) idx = _cg_dlc3_count + _id; else if (_type == "in_dlc3") idx = -1;

        return idx;
    }
}
