/*
 * Shows one content entry in an on-screen text window: it fades a backdrop in, types the message
 * out a few characters at a time, then fades it out again. Entries whose height is below 360 use
 * the normal layout with header, box, key and icon images, and taller ones use a full-screen
 * layout with a black backdrop. GetWidthOfString turns the message markup into a rich-text string
 * plus two lists that run parallel to it, one of line widths and one of tag markers, and runTextin
 * walks those lists to decide how much of the string to show at each step. Progress is kept in
 * _state, which the coroutines advance and callers read through getState. Init must run before
 * setInit, which uses _scene, and setFadein must run before setTextin or setFadeout, because both
 * read the _data and _type that setFadein sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All UI references are public fields that must be assigned in the Inspector, because Awake
/// dereferences every one of them except _textCursor as soon as the object wakes.
/// </summary>
public class LMText : MonoBehaviour
{
    /// <summary>
    /// Set by Init. setKey and runTextin use it, so Init has to come before setInit.
    /// </summary>
    tse_SceneMgr _scene;
    /// <summary>
    /// Taken from the game manager singleton in Init. getTextcolor, GetWidthOfString and setTextin
    /// all depend on it.
    /// </summary>
    tse_DataMgr _db;

    /// <summary>
    /// Widgets of the normal layout (_type 0). _textNBackHead is the header backdrop, and setTextin
    /// shows it only when a header name exists.
    /// </summary>
    public Text _textNText;
    public Text _textNHead;
    public Image _textNBackHead;
    public Image _textNBack;
    public Image _textNBox;
    public Image _textNKey;
    public Image _textNIcon;

    /// <summary>
    /// Widgets of the full layout (_type 1): a single text and a backdrop whose color is forced to
    /// black.
    /// </summary>
    public Text _textFText;
    public Image _textFBack;

    /// <summary>
    /// Shown once the whole message is visible and placed at getCursorX and getCursorY.
    /// </summary>
    public Image _textCursor;

    /// <summary>
    /// setFadein sets 1, and runFadein or setFadeinSkip set 2. setTextin sets 3, and endText or the
    /// end of runTextin set 4. setFadeout sets 5 or 6, runFadeout and setFadeoutSkip set 6, and
    /// setEnd and setInit reset it to 0.
    /// </summary>
    int     _state; /* 0 : NONE, 1 : fadein, 2 : fadein end, 3 : textin, 4 : textin end, 5 : fadeout, 6 : fadeout end */
    /// <summary>
    /// Chosen in setFadein from _data.height. It selects which widgets are written, the wrap width
    /// (1400 or 1500) and the cursor position.
    /// </summary>
    int     _type;  /* 0 : NormalType, 1 : FullType */
    /// <summary>
    /// Reset and incremented by GetWidthOfString for each line break it inserts.
    /// </summary>
    int     _line;

    /// <summary>
    /// Duration in seconds of both fades, measured with Time.time.
    /// </summary>
    float   _fadefull;

    /// <summary>
    /// When true, runTextin shows the whole string on its next frame and finishes. setEnd, setInit,
    /// setFadein and the end of runTextin clear it.
    /// </summary>
    bool    _fast;
    /// <summary>
    /// Delay in seconds between reveal steps, recomputed at the start of each runTextin.
    /// </summary>
    float   _speed;

    /// <summary>
    /// Time.time when the full text became visible. It is set by endText or runTextin and returned
    /// by getEndtime.
    /// </summary>
    float   _end_time;

    /// <summary>
    /// Header name color wrapped around the whole body text in the normal layout. null means no
    /// outer color tag, and it is always null in the full layout.
    /// </summary>
    string  _textcolor;
    /// <summary>
    /// Remembered from setTextin. The value 2 turns on breaking at the last space and shortens the
    /// reveal delay in runTextin.
    /// </summary>
    int     _wordwrap;

    /// <summary>
    /// The entry being shown. setFadein stores it after forcing alpha to 100 and trimming its text,
    /// and the fades read its colors and alpha from it.
    /// </summary>
    tse_DataMgr.ContentData _data;

    /// <summary>
    /// Rich-text result of GetWidthOfString, including color and italic tags and "\n" breaks.
    /// runTextin shows growing prefixes of it.
    /// </summary>
    string _des_str;
    /// <summary>
    /// Header name taken from a "#t=...;" token. It is empty when the message has none.
    /// </summary>
    string _head_str;
    /// <summary>
    /// One entry per character of _des_str: the cumulative pixel width of the current line up to
    /// that character. Tag characters repeat the previous value, and a new line restarts near 0.
    /// </summary>
    List<int>       _des_pixel;
    /// <summary>
    /// One entry per character of _des_str, non-empty where a tag begins: "1" to "8" for a color
    /// start, "0" for a color end, "i" and "n" for italic start and end, and "p;" at a page break.
    /// </summary>
    List<string>    _des_inst;

    /// <summary>
    /// Handles of the running coroutines, kept so that setInit and endText can stop them.
    /// </summary>
    IEnumerator coFadein;
    IEnumerator coTextin;
    IEnumerator coFadeout;

    /// <summary>
    /// Hides every widget except the cursor and fills both per-character lists.
    /// </summary>
    private void Awake()
    {
        _type = 0;
        _state = 0;

        _fadefull = 0.5f;

        _speed = 0.0f;
        _fast = false;

        _des_pixel = new List<int>();
        _des_inst = new List<string>();

        // The lists are written by index and never grow, so 500 entries is the capacity of one
        // formatted message, counting tag characters.
        for (int i = 0; i < 500; i++)
        {
            _des_pixel.Add(0);
        }
        for (int i = 0; i < 500; i++)
        {
            _des_inst.Add("");
        }

        _textNText.gameObject.SetActive(false);
        _textNHead.gameObject.SetActive(false);
        _textNBackHead.gameObject.SetActive(false);
        _textNBack.gameObject.SetActive(false);
        _textNBox.gameObject.SetActive(false);
        _textNKey.gameObject.SetActive(false);
        _textNIcon.gameObject.SetActive(false);

        _textFText.gameObject.SetActive(false);
        _textFBack.gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called before any other public method. It stores the scene and fetches the data
    /// manager.
    /// </summary>
    public void Init(tse_SceneMgr scene)
    {
        _scene = scene;

        // The data manager comes from the persistent game manager singleton, not from the scene.
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
    }

    /// <summary>
    /// Returns to state 0 and clears _fast without touching any widget or coroutine.
    /// </summary>
    public void setEnd()
    {
        _fast = false;
        _state = 0;
    }

    /// <summary>
    /// Callers poll this because the transitions from 1 to 2, 3 to 4 and 5 to 6 happen inside
    /// coroutines.
    /// </summary>
    public int getState()
    {
        return _state;
    }
    /// <summary>
    /// Full reset between messages. It stops every coroutine, empties and hides all widgets
    /// including the cursor, returns to state 0 and reloads the key sprite for the language.
    /// </summary>
    public void setInit(int _language)
    {
        if (coFadein != null)
        {
            StopCoroutine(coFadein);
        }
        if (coTextin != null)
        {
            StopCoroutine(coTextin);
        }
        if (coFadeout != null)
        {
            StopCoroutine(coFadeout);
        }

        _fast = false;
        _state = 0;

        _textNHead.text = "";
        _textNText.text = "";
        _textFText.text = "";

        _textNText.gameObject.SetActive(false);
        _textNHead.gameObject.SetActive(false);
        _textNBackHead.gameObject.SetActive(false);
        _textNBack.gameObject.SetActive(false);
        _textNBox.gameObject.SetActive(false);
        _textNKey.gameObject.SetActive(false);
        _textNIcon.gameObject.SetActive(false);

        _textFText.gameObject.SetActive(false);
        _textFBack.gameObject.SetActive(false);

        _textCursor.gameObject.SetActive(false);

        setKey(_language);
    }
    /// <summary>
    /// Languages 1 and 2 share one key sprite, and 3 and 4 each have their own. Any other value
    /// leaves the current sprite in place.
    /// </summary>
    public void setKey(int _language)
    {
        if (_language == 1)
        {
            _textNKey.overrideSprite = _scene.getSpriteINResource("game", "key_description", -1);
        }
        if (_language == 2)
        {
            _textNKey.overrideSprite = _scene.getSpriteINResource("game", "key_description", -1);
        }
        if (_language == 3)
        {
            _textNKey.overrideSprite = _scene.getSpriteINResource("game", "key_description_zh", -1);
        }
        if (_language == 4)
        {
            _textNKey.overrideSprite = _scene.getSpriteINResource("game", "key_description_cn", -1);
        }
    }
    /// <summary>
    /// Completes the typing at once. It acts only in state 3 and is ignored during fades or after
    /// the text has finished, so a repeated call does nothing.
    /// </summary>
    public void endText()
    {
        if (_state != 3)
        {
            return;
        }

        if (coTextin != null)
        {
            StopCoroutine(coTextin);
        }

        // Writes the same final strings as the end of runTextin, so a skipped and a typed message
        // look the same.
        if (_type == 0)
        {
            _textNHead.text = _head_str;
        }
        if (_type == 0 && _textcolor == null)
        {
            _textNText.text = _des_str;
        }
        else if (_type == 0)
        {
            // The header name color wraps the whole body text.
            _textNText.text = "<color="+ _textcolor + ">" + _des_str + "</color>";
        }
        if (_type == 1)
        {
            _textFText.text = _des_str;
        }

        _textCursor.gameObject.SetActive(true);
        _textCursor.transform.localPosition = new Vector3(getCursorX(), getCursorY(), _textCursor.transform.localPosition.z);

        _state = 4;

        _end_time = Time.time;
    }

    /// <summary>
    /// Ids 1 to 9 map to the name colors "c1" to "c9". Any other id gives red. GetWidthOfString
    /// passes only 1 to 8.
    /// </summary>
    string getTextcolor(int id)
    {
        if (id > 0 && id < 10)
        {
            return _db.GetNameColor("c" + id);
        }
        return "#ff0000";
    }

    /// <summary>
    /// Replaces every key in text with value. When key starts with "$", it also fixes the Korean
    /// particle right after each insertion to suit the inserted word's last syllable.
    /// </summary>
    string ReplaceVar(string text, string key, string value)
    {
        string[] strs;  int i;
        string str = "";
        int end = -1;

        // Hangul syllables start at U+AC00 (44032), and each lead and vowel pair spans 28 code
        // points. So (code - 44032) % 28 is the final-consonant index, and 0 means the syllable
        // ends in a vowel. This only makes sense when value ends in a Hangul syllable, and an empty
        // value would throw here.
        if (key.Substring(0, 1) == "$")
        {
            end = value.Substring(value.Length - 1, 1).ToCharArray()[0];
            end -= 44032;
            end %= 28;
        }

        // Split with None keeps empty pieces, so n occurrences give n+1 pieces. Adding value to
        // every piece but the last rebuilds the text with each key replaced, so "A$x;B" with key
        // "$x;" becomes "A" + value + "B".
        strs = text.Split(new string[] { key }, System.StringSplitOptions.None);
        for (i = 0; i < strs.Length; i++)
        {
            if (i != strs.Length - 1)
            {
                strs[i] += value;
            }
            // Pieces after the first begin right after an inserted value. A vowel ending (end ==
            // 0) takes 는/가/를, and a consonant ending takes 은/이/을. When end stays -1, or the
            // piece is empty because the value ends the line, nothing is swapped.
            if (i > 0 && end > -1 && strs[i] != "")
            {
                // Only the first character of the piece is checked. With value ending in 가 (code
                // 44032, end 0), "은" becomes "는". With value ending in 각 (44033, end 1), "는"
                // becomes "은".
                if (strs[i].Substring(0, 1) == "은" && end == 0)
                {
                    str += "는" + strs[i].Substring(1); 
                }
                else if (strs[i].Substring(0, 1) == "는" && end > 0)
                {
                    str += "은" + strs[i].Substring(1);
                }

                else if (strs[i].Substring(0, 1) == "이" && end == 0)
                {
                    str += "가" + strs[i].Substring(1);
                }
                else if (strs[i].Substring(0, 1) == "가" && end > 0)
                {
                    str += "이" + strs[i].Substring(1);
                }

                else if (strs[i].Substring(0, 1) == "을" && end == 0)
                {
                    str += "를" + strs[i].Substring(1);
                }
                else if (strs[i].Substring(0, 1) == "를" && end > 0)
                {
                    str += "을" + strs[i].Substring(1);
                }

                else
                {
                    str += strs[i];
                }
            }
            else
            {
                str += strs[i];
            }
        }
        return str;
    }

    /// <summary>
    /// Parses markup and measures glyphs in a single pass. It fills _des_str, _head_str, _line and
    /// the two per-character lists, inserting a break wherever a line's total glyph advance would
    /// reach width. Glyphs are always measured with _textNText's font and size, even for the full
    /// layout.
    /// </summary>
    void GetWidthOfString(string message, float width, int wordwrap)
    {
        Font font = _textNText.font;
        CharacterInfo characterInfo = new CharacterInfo();    

        int i;

        // Both lists are cleared so that entries left from a longer earlier message cannot be read
        // as tags or widths.
        for (i = 0; i < 500; i++)
        {
            _des_pixel[i] = 0;
        }
        for (i = 0; i < 500; i++)
        {
            _des_inst[i] = "";
        }

        int pos = 0;

        int t;  int g;  int space_t = 0, space_pos = 0;   string as_old = "";

        string as_message = message;

        // Each variable key followed by ";" is replaced by its value for this wordwrap mode.
        // Braces then become double quotes, and "[" and "]" become the italic tokens "#i" and "#n"
        // handled below.
        List<string> as_keys = _db.GetVarKeys();
        for (i = 0; i < as_keys.Count; i++)
        {
            as_message = ReplaceVar(as_message, as_keys[i] + ";", _db.GetVar(as_keys[i], wordwrap));
        }
        as_message = ReplaceVar(as_message, "{", "\"");
        as_message = ReplaceVar(as_message, "}", "\"");
        as_message = ReplaceVar(as_message, "[", "#i");
        as_message = ReplaceVar(as_message, "]", "#n");

        char[] arr_message = as_message.ToCharArray();

        _des_str = "";
        _head_str = "";
        _line = 0;

        // pos is always the index in _des_str that the next output character will take. Each tag
        // branch advances pos by exactly the length of the tag it appends, so that runTextin can
        // step over whole tags.
        for (t = 0; t < arr_message.Length; t++)
        {
            if (arr_message[t] == '#')
            {
                // "#p" forces a line break. Its width entry is 0 and it adds "p;" to the marker at
                // that index.
                if (arr_message[t + 1] == 'p')
                {
                    t++;

                    _des_pixel[pos] = 0;
                    _line ++;
                    _des_str += "\n";
                    _des_inst[pos] += "p;";
                    pos++;
                }
                else if (arr_message[t + 1] == 'i')
                {
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    _des_str += "<i>";
                    _des_inst[pos] = "i";
                    t++;
                    _des_inst[pos] = _des_inst[pos] ?? "";
                    for (i = 1; i < 3; i++)
                    {
                        _des_pixel[pos + i] = _des_pixel[pos];
                    }
                    pos += 3;
                }
                else if (arr_message[t + 1] == 'n')
                {
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    _des_str += "</i>";
                    t++;
                    _des_inst[pos] = _des_inst[pos] ?? "";
                    for (i = 1; i < 4; i++)
                    {
                        _des_pixel[pos + i] = _des_pixel[pos];
                    }
                    _des_inst[pos] = "n";
                    pos += 4;
                }
                else if (arr_message[t + 1] == 't' && arr_message[t + 2] == '=')
                {
                    _head_str = "";

                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    for (i = t+3; i < arr_message.Length; i++)
                    {
                        if (arr_message[i] == ';')
                        {
                            break;
                        }
                        _head_str += arr_message[i];
                    }
                    for (g = t; g < i; g++)
                    {
                        t++;
                    }
                }
                else if ((arr_message[t + 1] == '1'
                    || arr_message[t + 1] == '2'
                    || arr_message[t + 1] == '3'
                    || arr_message[t + 1] == '4'
                    || arr_message[t + 1] == '5'
                    || arr_message[t + 1] == '6'
                    || arr_message[t + 1] == '7'
                    || arr_message[t + 1] == '8')
                    && arr_message[t + 2] == ';')
                {
                    // "#2;" appends "<color=" + GetNameColor("c2") + ">" and consumes 3 input
                    // characters. The 15-position step fits a 7-character color value such as
                    // "#ff0000", so the name colors must have that length for the prefixes in
                    // runTextin to stay aligned.
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    int c;  int.TryParse(arr_message[t + 1].ToString(), out c);

                    _des_str += "<color="+ getTextcolor(c) + ">";

                    _des_inst[pos] = c.ToString();
                    t++;
                    t++;
                    _des_inst[pos] = _des_inst[pos] ?? "";
                    for (i = 1; i < 15; i++)
                    {
                        _des_pixel[pos + i] = _des_pixel[pos];
                    }
                    pos += 15;
                }
                else if (arr_message[t + 1] == '0' && arr_message[t + 2] == ';')
                {
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    _des_str += "</color>";
                    t++;
                    t++;
                    _des_inst[pos] = _des_inst[pos] ?? "";
                    for (i = 1; i < 8; i++)
                    {
                        _des_pixel[pos + i] = _des_pixel[pos];
                    }

                    _des_inst[pos] = "0";
                    pos += 8;
                }
                else if (arr_message[t + 2] == ';')
                {
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    t++;
                    t++;
                    _des_inst[pos] += arr_message[t + 1] + ";";
                }
                else if (arr_message[t + 3] == ';')
                {
                    if (pos < 1)
                    {
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        _des_pixel[pos] = _des_pixel[pos - 1];
                    }

                    t++;
                    t++;
                    t++;
                    _des_inst[pos] += (arr_message[t + 1] + arr_message[t + 2]) + ";";
                }
                else
                {
                    // A '#' that starts no known code is copied through as a literal character.
                    _des_str += arr_message[t];
                    pos++;
                }

            }
            else
            {
                // The glyph must be requested in the font texture at this size before
                // GetCharacterInfo can report its advance.
                font.RequestCharactersInTexture(arr_message[t].ToString(), _textNText.fontSize, FontStyle.Normal);
                font.GetCharacterInfo(arr_message[t], out characterInfo, _textNText.fontSize, FontStyle.Normal);

                if (pos < 1)
                {
                    _des_pixel[pos] = characterInfo.advance;
                }
                else
                {
                    _des_pixel[pos] = _des_pixel[pos - 1] + characterInfo.advance;
                }

                // In wordwrap mode 2, remembers the latest space together with the output string
                // as it was before that space, so a break can rewind there. A space at position 0
                // is ignored because of the space_pos > 0 test below.
                if (wordwrap == 2 && arr_message[t] == ' ')
                {
                    space_pos = pos;
                    space_t = t;
                    as_old = _des_str;
                }

                // The test is strict, so a line whose width reaches exactly width is broken.
                if (_des_pixel[pos] < width)
                {
                    _des_str += arr_message[t];
                    pos++;
                }
                else
                {
                    // Example with width 1400 and 20-pixel glyphs: the character at pos 69 brings
                    // the total to 1400. If the last space was at pos 65, output rewinds to the
                    // text before it, a "\n" takes its place, and parsing resumes at the character
                    // after the space, so that word moves to the next line.
                    if (wordwrap == 2 && space_pos > 0)
                    {
                        pos = space_pos;
                        t = space_t;
                        _des_str = as_old;

                        // Everything written after the space is discarded, because those
                        // characters will be emitted again on the new line.
                        for (i = pos; i < 500; i++)
                        {
                            _des_pixel[i] = 0;
                        }
                        for (i = pos; i < 500; i++)
                        {
                            _des_inst[i] = "";
                        }

                        _des_pixel[pos] = 0;
                        _line++;
                        _des_str += "\n";
                        pos++;
                        _des_pixel[pos] = 0;
                    }
                    else
                    {
                        // Hard break when no space is available: a "\n" goes before the
                        // overflowing character, and that character's width starts the new line,
                        // so the width drops at this point.
                        _des_pixel[pos] = _des_pixel[pos - 1];
                        _line++;
                        _des_str += "\n";
                        pos++;
                        _des_pixel[pos] = characterInfo.advance;
                        _des_str += arr_message[t];
                        pos++;
                    }
                    
                    // The remembered space is cleared after any break, so a rewind can only go
                    // back to a space on the current line.
                    space_t = 0;  space_pos = 0;
                }
            }
        }
    }

    /// <summary>
    /// Fixed local positions for the cursor: (630, -470) in the normal layout, and (0, 0) for the
    /// full layout or any other type.
    /// </summary>
    public float getCursorX()
    {
        if (_type == 0)
        {
            return 630;
        }
        else if (_type == 1)
        {
            return 0;
        }
        return 0;
    }
    public float getCursorY()
    {
        if (_type == 0)
        {
            return -470;
        }
        else if (_type == 1)
        {
            return 0;
        }
        return 0;
    }
    /// <summary>
    /// Starts showing an entry. It sets state 1, stores the entry with alpha forced to 100 so that
    /// the backdrop fades to full opacity, picks the layout from height and starts runFadein. With
    /// skip, everything is set at once by setFadeinSkip.
    /// </summary>
    public void setFadein(tse_DataMgr.ContentData data, bool skip)
    {
        _state = 1;

        data.alpha = 100;

        _data = data;

        if (skip)
        {
            setFadeinSkip();
            return;
        }

        // Only a non-skipped fade-in gets this trimming. Trailing spaces go first, then up to four
        // trailing "#p" marks, because the parser looks ahead after every '#'. For "Hi#p#p ", the
        // result is "Hi".
        _data.text = _data.text.TrimEnd(' ');
        _data.text = _data.text.EndsWith("#p") ? _data.text.Remove(_data.text.Length - 1) : _data.text;
        _data.text = _data.text.TrimEnd('#');
        _data.text = _data.text.EndsWith("#p") ? _data.text.Remove(_data.text.Length - 1) : _data.text;
        _data.text = _data.text.TrimEnd('#');
        _data.text = _data.text.EndsWith("#p") ? _data.text.Remove(_data.text.Length - 1) : _data.text;
        _data.text = _data.text.TrimEnd('#');
        _data.text = _data.text.EndsWith("#p") ? _data.text.Remove(_data.text.Length - 1) : _data.text;
        _data.text = _data.text.TrimEnd('#');

        // bgColor and fontColor channels are on a 0 to 255 scale and are converted to Unity's 0 to
        // 1 range.
        float b_r = _data.bgColor.r;
        float b_g = _data.bgColor.g;
        float b_b = _data.bgColor.b;

        b_r /= 255;
        b_g /= 255;
        b_b /= 255;

        float f_r = _data.fontColor.r;
        float f_g = _data.fontColor.g;
        float f_b = _data.fontColor.b;

        f_r /= 255;
        f_g /= 255;
        f_b /= 255;

        _fast = false;

        // If a text widget is still active from the previous entry, the backdrop is already
        // visible, so the new entry appears at once without fading.
        if (_textNText.gameObject.activeSelf)
        {
            setFadeinSkip();
            return;
        }

        if (_textFText.gameObject.activeSelf)
        {
            setFadeinSkip();
            return;
        }

        // The normal layout starts with transparent backdrops and empty, opaque text. runFadein
        // then raises the backdrop alpha, and setTextin later decides whether to show the header
        // backdrop.
        if (_data.height < 360)
        {
            _textNText.gameObject.SetActive(true);
            _textNHead.gameObject.SetActive(true);
            _textNBack.gameObject.SetActive(true);
            _textNBox.gameObject.SetActive(true);
            _textNKey.gameObject.SetActive(true);
            _textNIcon.gameObject.SetActive(true);

            _textCursor.gameObject.SetActive(false);

            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            _textNBack.color = new Color(b_r, b_g, b_b, 0);
            _textNBox.color = new Color(b_r, b_g, b_b, 0);
            _textNKey.color = new Color(b_r, b_g, b_b, 0);
            _textNIcon.color = new Color(b_r, b_g, b_b, 0);
            _textNText.color = new Color(f_r, f_g, f_b, 1);
            _textNHead.color = new Color(f_r, f_g, f_b, 1);

            _textFBack.color = new Color(b_r, b_g, b_b, 0);
            _textFText.color = new Color(f_r, f_g, f_b, 1);

            _type = 0;

            if (data.align == tse_DataMgr.EALIGN.EALIGN_LEFT)
            {
                _textNText.alignment = TextAnchor.UpperLeft;
            }
            if (data.align == tse_DataMgr.EALIGN.EALIGN_MIDDLE)
            {
                _textNText.alignment = TextAnchor.UpperCenter;
            }
            if (data.align == tse_DataMgr.EALIGN.EALIGN_RIGHT)
            {
                _textNText.alignment = TextAnchor.UpperRight;
            }
        }
        else
        {
            _textFText.gameObject.SetActive(true);
            _textFBack.gameObject.SetActive(true);

            _textNBackHead.gameObject.SetActive(false);
            _textCursor.gameObject.SetActive(false);
            
            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            // The full layout always uses a black backdrop, whatever bgColor says.
            b_r = 0;
            b_g = 0;
            b_b = 0;

            _textNBack.color = new Color(b_r, b_g, b_b, 0);
            _textNBox.color = new Color(b_r, b_g, b_b, 0);
            _textNKey.color = new Color(b_r, b_g, b_b, 0);
            _textNIcon.color = new Color(b_r, b_g, b_b, 0);
            _textNText.color = new Color(f_r, f_g, f_b, 1);
            _textNHead.color = new Color(f_r, f_g, f_b, 1);

            _textFBack.color = new Color(b_r, b_g, b_b, 0);
            _textFText.color = new Color(f_r, f_g, f_b, 1);

            _type = 1;

            if (data.align == tse_DataMgr.EALIGN.EALIGN_LEFT)
            {
                _textFText.alignment = TextAnchor.UpperLeft;
            }
            if (data.align == tse_DataMgr.EALIGN.EALIGN_MIDDLE)
            {
                _textFText.alignment = TextAnchor.UpperCenter;
            }
            if (data.align == tse_DataMgr.EALIGN.EALIGN_RIGHT)
            {
                _textFText.alignment = TextAnchor.UpperRight;
            }
        }

        coFadein = runFadein();
        StartCoroutine(coFadein);
    }
    /// <summary>
    /// Puts the layout into its faded-in look at once. Backdrops get the alpha of _data directly,
    /// the other layout's text is made transparent, and the state becomes 2 without running a
    /// coroutine.
    /// </summary>
    public void setFadeinSkip()
    {
        float b_r = _data.bgColor.r;
        float b_g = _data.bgColor.g;
        float b_b = _data.bgColor.b;

        b_r /= 255;
        b_g /= 255;
        b_b /= 255;

        float f_r = _data.fontColor.r;
        float f_g = _data.fontColor.g;
        float f_b = _data.fontColor.b;

        f_r /= 255;
        f_g /= 255;
        f_b /= 255;

        if (_data.height < 360)
        {
            _textNText.gameObject.SetActive(true);
            _textNHead.gameObject.SetActive(true);
            _textNBack.gameObject.SetActive(true);
            _textNBox.gameObject.SetActive(true);
            _textNKey.gameObject.SetActive(true);
            _textNIcon.gameObject.SetActive(true);

            _textCursor.gameObject.SetActive(false);

            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            _textNBack.color = new Color(b_r, b_g, b_b, _data.alpha / 100.0f);
            _textNBox.color = new Color(b_r, b_g, b_b, _data.alpha / 100.0f);
            _textNKey.color = new Color(b_r, b_g, b_b, _data.alpha / 100.0f);
            _textNIcon.color = new Color(b_r, b_g, b_b, _data.alpha / 100.0f);
            _textNText.color = new Color(f_r, f_g, f_b, 1);
            _textNHead.color = new Color(f_r, f_g, f_b, 1);

            _textFBack.color = new Color(b_r, b_g, b_b, 0);
            _textFText.color = new Color(f_r, f_g, f_b, 0);

            _type = 0;

            if (_data.align == tse_DataMgr.EALIGN.EALIGN_LEFT)
            {
                _textNText.alignment = TextAnchor.UpperLeft;
            }
            if (_data.align == tse_DataMgr.EALIGN.EALIGN_MIDDLE)
            {
                _textNText.alignment = TextAnchor.UpperCenter;
            }
            if (_data.align == tse_DataMgr.EALIGN.EALIGN_RIGHT)
            {
                _textNText.alignment = TextAnchor.UpperRight;
            }
        }
        else
        {
            _textFText.gameObject.SetActive(true);
            _textFBack.gameObject.SetActive(true);

            _textNBackHead.gameObject.SetActive(false);
            _textCursor.gameObject.SetActive(false);

            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            b_r = 0;
            b_g = 0;
            b_b = 0;

            _textNBack.color = new Color(b_r, b_g, b_b, 0);
            _textNBox.color = new Color(b_r, b_g, b_b, 0);
            _textNKey.color = new Color(b_r, b_g, b_b, 0);
            _textNIcon.color = new Color(b_r, b_g, b_b, 0);
            _textNText.color = new Color(f_r, f_g, f_b, 0);
            _textNHead.color = new Color(f_r, f_g, f_b, 0);

            _textFBack.color = new Color(b_r, b_g, b_b, _data.alpha / 100.0f);
            _textFText.color = new Color(f_r, f_g, f_b, 1);

            _type = 1;

            if (_data.align == tse_DataMgr.EALIGN.EALIGN_LEFT)
            {
                _textFText.alignment = TextAnchor.UpperLeft;
            }
            if (_data.align == tse_DataMgr.EALIGN.EALIGN_MIDDLE)
            {
                _textFText.alignment = TextAnchor.UpperCenter;
            }
            if (_data.align == tse_DataMgr.EALIGN.EALIGN_RIGHT)
            {
                _textFText.alignment = TextAnchor.UpperRight;
            }
        }

        _state = 2;

    }

    /// <summary>
    /// With skip, every widget is hidden at once and the state becomes 6. Otherwise only the texts,
    /// header backdrop and cursor are hidden, and runFadeout fades the remaining backdrops.
    /// </summary>
    public void setFadeout(bool skip)
    {
        if (skip)
        {
            _state = 6;

            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            _textCursor.gameObject.SetActive(false); 
            _textNHead.gameObject.SetActive(false);
            _textNBackHead.gameObject.SetActive(false);
            _textNText.gameObject.SetActive(false);
            _textNBack.gameObject.SetActive(false);
            _textNBox.gameObject.SetActive(false);
            _textNKey.gameObject.SetActive(false);
            _textNIcon.gameObject.SetActive(false);
            _textFText.gameObject.SetActive(false);
            _textFBack.gameObject.SetActive(false);

        }
        else
        {
            _state = 5;

            _textNHead.text = "";
            _textNText.text = "";
            _textFText.text = "";

            _textNText.gameObject.SetActive(false);
            _textNHead.gameObject.SetActive(false);
            _textFText.gameObject.SetActive(false);
            _textNBackHead.gameObject.SetActive(false);
            _textCursor.gameObject.SetActive(false);

            coFadeout = runFadeout();
            StartCoroutine(coFadeout);
        }
    }

    /// <summary>
    /// Sets state 6 but hides only the header and cursor. Backdrops and body text widgets stay
    /// active, so the next non-skipped setFadein sees them and shows its entry without a fade.
    /// </summary>
    public void setFadeoutSkip()
    {
        _state = 6;

        _textNHead.text = "";
        _textNText.text = "";
        _textFText.text = "";

        _textNHead.gameObject.SetActive(false);
        _textCursor.gameObject.SetActive(false);
    }

    /// <summary>
    /// Raises the current layout's backdrop alpha linearly from 0 to _data.alpha / 100 over
    /// _fadefull, once per frame. For example, 0.25 s in gives rate 0.5 and an alpha of 0.5 when
    /// alpha is 100.
    /// </summary>
    public IEnumerator runFadein()
    {
        float _time = Time.time;

        float rate = 0.0f;

        float _s_alpha = 0;
        float _e_alpha = _data.alpha / 100.0f;

        float _b_r = _data.bgColor.r;
        float _b_g = _data.bgColor.g;
        float _b_b = _data.bgColor.b;

        _b_r /= 255;
        _b_g /= 255;
        _b_b /= 255;
        if (_type == 1)
        {
            _b_r = 0;
            _b_g = 0;
            _b_b = 0;
        }


        while (Time.time - _time < _fadefull)
        {
            rate = (Time.time - _time) / _fadefull;

            if (_type == 0)
            {
                _textNBack.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNBox.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNKey.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNIcon.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 1)
            {
                _textFBack.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }

            yield return null;
        }

        // The loop exits before rate reaches 1, so the final alpha is written exactly here.
        if (_type == 0)
        {
            _textNBack.color = new Color(_b_r, _b_g, _b_b, _e_alpha);
        }
        if (_type == 0)
        {
            _textNBox.color = new Color(_b_r, _b_g, _b_b, _e_alpha);
        }
        if (_type == 0)
        {
            _textNKey.color = new Color(_b_r, _b_g, _b_b, _e_alpha);
        }
        if (_type == 0)
        {
            _textNIcon.color = new Color(_b_r, _b_g, _b_b, _e_alpha);
        }
        if (_type == 1)
        {
            _textFBack.color = new Color(_b_r, _b_g, _b_b, _e_alpha);
        }

        _state = 2;
        yield return null;
    }

    /// <summary>
    /// Formats the message at 1400 pixels wide for the normal layout or 1500 for the full layout,
    /// picks the header color, shows the header backdrop only when a header exists in the normal
    /// layout, then types the text or completes it at once.
    /// </summary>
    public void setTextin(bool skip, int wordwrap)
    {
        _wordwrap = wordwrap;

        if (_type == 0)
        {
            GetWidthOfString(_data.text, 1400, wordwrap);
        }
        if (_type == 1)
        {
            GetWidthOfString(_data.text, 1500, wordwrap);
        }

        if (_type == 0)
        {
            _textcolor = _db.GetNameColor(_head_str);
        }
        else
        {
            _textcolor = null;
        }

        if (_type == 0 && _head_str == "")
        {
            _textNBackHead.gameObject.SetActive(false);
        }
        else if (_type == 0)
        {
            _textNBackHead.gameObject.SetActive(true);
        }
        else
        {
            _textNBackHead.gameObject.SetActive(false);
        }

        // The state must be 3 before the skip call, because endText ignores any other state.
        _state = 3;

        if (skip)
        {
            endText();return;
        }

        coTextin = runTextin();
        StartCoroutine(coTextin);
    }

    /// <summary>
    /// Reveals _des_str step by step, one step per _speed seconds (the first step comes
    /// immediately). It appends closing tags so that each partial string stays balanced, then shows
    /// the full text and cursor and sets state 4.
    /// </summary>
    public IEnumerator runTextin()
    {
        float _time = Time.time;

        int _pos = 0;
        bool _tag = false;
        bool _it = false;

        bool first = true;

        _textNHead.text = "";
        _textNText.text = "";
        _textFText.text = "";

        // With a saved speed of 0, or one that fails to parse, the delay is (1 - 0) / 5 = 0.2 s.
        // In wordwrap mode 2 the value is first mapped to 0.5, giving a delay of 0.1 s, and a
        // saved 0.5 gives 0.1 s normally or 0.05 s in mode 2.
        float.TryParse(_scene._save.GetInit("textspeed"), out _speed);

        if (_wordwrap == 2)
        {
            _speed = (_speed / 2.0f) + 0.5f;
        }

        _speed = 1.0f - _speed;
        _speed /= 5.0f;

        if (_type == 0)
        {
            _textNHead.text = _head_str;
        }

        while (true)
        {
            if ((Time.time - _time > _speed) || first == true)
            {
                // A lower width at the next index means a line starts there, so exactly one
                // character is revealed.
                if (_des_pixel[_pos + 1] < _des_pixel[_pos])
                {
                    _pos++;
                }
                else
                {
                    // A tag is skipped in one jump of its full length, and the loop continues
                    // without yielding. The shown prefix therefore never ends inside a tag, and
                    // _tag or _it records which tag is still open.
                    if (_des_inst[_pos] == "1")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "2")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "3")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "4")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "5")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "6")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "7")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "8")
                    {
                        _tag = true;
                        _pos += 15;

                        continue;
                    }
                    else if (_des_inst[_pos] == "0")
                    {
                        _tag = false;
                        _pos += 8;

                        continue;
                    }
                    else if (_des_inst[_pos] == "i")
                    {
                        _it = true;
                        _pos += 3;

                        continue;
                    }
                    else if (_des_inst[_pos] == "n")
                    {
                        _it = false;
                        _pos += 4;

                        continue;
                    }
                    else
                    {
                        // A narrow character (advance under 23 pixels) that is followed by a real
                        // character is revealed together with it. For example, a 10-pixel space
                        // appears at the same step as the next letter.
                        if (_pos == 0 && _des_pixel[_pos] < 23 && _des_pixel[_pos + 1] != _des_pixel[_pos])
                        {
                            _pos += 2;
                        }
                        else if (_pos > 0 && _des_pixel[_pos] - _des_pixel[_pos - 1] < 23 && _des_pixel[_pos + 1] != _des_pixel[_pos])
                        {
                            _pos += 2;
                        }
                        else
                        {
                            _pos++;
                        }
                    }
                }

                if (_pos >= _des_str.Length)
                {
                    _pos = _des_str.Length;
                }

                // Only one of these blocks matches for a given pair of _tag and _it. It wraps the
                // prefix in the header color when one exists and closes any open color or italic
                // tag, color first, then italic.
                if (_type == 0 && _tag == false && _it == false && _textcolor == null)
                {
                    _textNText.text = _des_str.Substring(0, _pos);
                }
                else if (_type == 0 && _tag == false && _it == false)
                {
                    _textNText.text = "<color=" + _textcolor + ">" + _des_str.Substring(0, _pos) + "</color>";
                }

                if (_type == 1 && _tag == false && _it == false)
                {
                    _textFText.text = _des_str.Substring(0, _pos);
                }

                if (_type == 0 && _tag == true && _it == false && _textcolor == null)
                {
                    _textNText.text = _des_str.Substring(0, _pos) + "</Color>";
                }
                else if (_type == 0)
                {
                    if (_tag == true && _it == false)
                    {
                        _textNText.text = "<color=" + _textcolor + ">" + _des_str.Substring(0, _pos) + "</Color></color>";
                    }
                }
                
                if (_type == 1)
                {
                    if (_tag == true && _it == false)
                    {
                        _textFText.text = _des_str.Substring(0, _pos) + "</Color>";
                    }
                }
                

                if (_type == 0 && _tag == false && _it == true && _textcolor == null)
                {
                    _textNText.text = _des_str.Substring(0, _pos) + "</i>";
                }
                else if (_type == 0 && _tag == false)
                {
                    if (_it == true)
                    {
                        _textNText.text = "<color=" + _textcolor + ">" + _des_str.Substring(0, _pos) + "</i></color>";
                    }
                }

                if (_type == 1 && _tag == false)
                {
                    if (_it == true)
                    {
                        _textFText.text = _des_str.Substring(0, _pos) + "</i>";
                    }
                }

                if (_type == 0 && _tag == true && _it == true && _textcolor == null)
                {
                    _textNText.text = _des_str.Substring(0, _pos) + "</Color></i>";
                }
                else if (_type == 0)
                {
                    if (_tag == true)
                    {
                        if (_it == true)
                        {
                            _textNText.text = "<color=" + _textcolor + ">" + _des_str.Substring(0, _pos) + "</Color></i></color>";
                        }
                    }
                }

                if (_type == 1)
                {
                    if (_tag == true)
                    {
                        if (_it == true)
                        {
                            _textFText.text = _des_str.Substring(0, _pos) + "</Color></i>";
                        }
                    }
                }

                _time = Time.time;
                first = false;
            }

            // _fast shows the whole text at once, and the check below then ends the loop.
            if (_fast)
            {
                _pos = _des_str.Length;

                if (_type == 0 && _textcolor == null)
                {
                    _textNText.text = _des_str;
                }
                else if (_type == 0)
                {
                    _textNText.text = "<color=" + _textcolor + ">" + _des_str + "</color>";
                }

                if (_type == 1)
                {
                    _textFText.text = _des_str.Substring(0, _pos);
                }
            }

            if (_pos >= _des_str.Length)
            {
                break;
            }

            yield return null;
        }

        // Final text in the same form that endText writes.
        if (_type == 0 && _textcolor == null)
        {
            _textNText.text = _des_str;
        }
        else if (_type == 0)
        {
            _textNText.text = "<color=" + _textcolor + ">" + _des_str + "</color>";
        }

        if (_type == 1)
        {
            _textFText.text = _des_str;
        }

        _textCursor.gameObject.SetActive(true);
        _textCursor.transform.localPosition = new Vector3(getCursorX(), getCursorY(), _textCursor.transform.localPosition.z);

        // The end time is stamped here, and _fast is cleared so that the next message types
        // normally.
        _state = 4;
        _end_time = Time.time;
        _fast = false;
        yield return null;
    }
    /// <summary>
    /// Backdrops go from _data.alpha/100 to 0 over _fadefull. The text uses rate / 2, so it is only
    /// about half faded at the end. Afterwards every widget is zeroed and hidden, and the state
    /// becomes 6.
    /// </summary>
    public IEnumerator runFadeout()
    {
        float _time = Time.time;

        float rate = 0.0f;

        float _s_alpha = _data.alpha / 100.0f; ;
        float _e_alpha = 0;

        float _b_r = _data.bgColor.r;
        float _b_g = _data.bgColor.g;
        float _b_b = _data.bgColor.b;

        _b_r /= 255;
        _b_g /= 255;
        _b_b /= 255;

        // Matches setFadein: the full layout's backdrop is black.
        if (_type == 1)
        {
            _b_r = 0;
            _b_g = 0;
            _b_b = 0;
        }

        float _f_r = _data.fontColor.r;
        float _f_g = _data.fontColor.g;
        float _f_b = _data.fontColor.b;

        _f_r /= 255;
        _f_g /= 255;
        _f_b /= 255;



        while (Time.time - _time < _fadefull)
        {
            rate = (Time.time - _time) / _fadefull;

            if (_type == 0)
            {
                _textNBack.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNBox.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNKey.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNIcon.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 0)
            {
                _textNText.color = new Color(_f_r, _f_g, _f_b, _s_alpha + (_e_alpha - _s_alpha) * rate / 2);
            }
            if (_type == 0)
            {
                _textNHead.color = new Color(_f_r, _f_g, _f_b, _s_alpha + (_e_alpha - _s_alpha) * rate / 2);
            }
            if (_type == 1)
            {
                _textFBack.color = new Color(_b_r, _b_g, _b_b, _s_alpha + (_e_alpha - _s_alpha) * rate);
            }
            if (_type == 1)
            {
                _textFText.color = new Color(_f_r, _f_g, _f_b, _s_alpha + (_e_alpha - _s_alpha) * rate / 2);
            }
            yield return null;
        }

        // Widgets of both layouts are set fully transparent, because the loop stops before rate
        // reaches 1.
        _textNBack.color = new Color(_b_r, _b_g, _b_b, 0);
        _textNBox.color = new Color(_b_r, _b_g, _b_b, 0);
        _textNKey.color = new Color(_b_r, _b_g, _b_b, 0);
        _textNIcon.color = new Color(_b_r, _b_g, _b_b, 0);
        _textNText.color = new Color(_f_r, _f_g, _f_b, 0);
        _textNHead.color = new Color(_f_r, _f_g, _f_b, 0);

        _textFBack.color = new Color(_b_r, _b_g, _b_b, 0);
        _textFText.color = new Color(_f_r, _f_g, _f_b, 0);

        _state = 6;

        _textNText.gameObject.SetActive(false);
        _textNHead.gameObject.SetActive(false);
        _textNBack.gameObject.SetActive(false);
        _textNBox.gameObject.SetActive(false);
        _textNKey.gameObject.SetActive(false);
        _textNIcon.gameObject.SetActive(false);
        _textFText.gameObject.SetActive(false);
        _textFBack.gameObject.SetActive(false);

        yield return null;
    }

    /// <summary>
    /// Returns the time the last message finished typing. It keeps the previous message's value
    /// until endText or runTextin sets it again.
    /// </summary>
    public float getEndtime()
    {
        return _end_time;
    }
}
