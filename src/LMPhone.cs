/*
 * Holds references to a phone screen's widgets plus plain data fields, with no behavior of its
 * own: message selection and chat panels, main buttons with new-item markers, an activity list, a
 * present list and a quest list. The references must be assigned in the Unity inspector or by
 * another script, and every field starts as null, 0 or zeroed arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LMPhone : MonoBehaviour
{
  /// <summary>
  /// Top-level message views: a selection panel and a chat panel.
  /// </summary>
  public GameObject              _Msg_Select              = null;
  public GameObject              _Msg_Chat                = null;
  public List<Button>            _Main_Btn                = null;
  public List<GameObject>        _Main_New                = null;
  public Image                   _Some_Phone              = null;
  public Text                    _Some_Love               = null;
  public Text                    _Some_Text               = null;
  public GameObject              _Some_Check1             = null;
  public GameObject              _Some_Check2             = null;
  public GameObject              _Some_Check3             = null;
  
  /// <summary>
  /// Scrollbar, content object and node list for the character message list.
  /// </summary>
  public Scrollbar               _Msg_Char_Scroll         = null;
  public GameObject              _Msg_Char_Content        = null;
  public List<GameObject>        _Msg_Char_Node           = null;
  public GameObject              _Msg_Char_New1           = null;
  public GameObject              _Msg_Char_New2           = null;
  public GameObject              _Msg_Char_New3           = null;
  
  /// <summary>
  /// Plain integer slots, 0 by default; nothing in this class reads or writes them.
  /// </summary>
  public int                     _Msg_Char_ID1            = 0;
  public int                     _Msg_Char_ID2            = 0;
  public int                     _Msg_Char_ID3            = 0;
  public int                     _Msg_New_ID1             = 0;
  public int                     _Msg_New_ID2             = 0;
  public int                     _Msg_New_ID3             = 0;
  /// <summary>
  /// GMMsg record type from the data manager; null until assigned.
  /// </summary>
  public tse_DataMgr.GMMsg       _Msg_Char_Data           = null;
  
  public Text                    _Act_Head                = null;
  public List<Button>            _Act_Node                = null;
  public List<Text>              _Act_Title               = null;
  public List<Text>              _Act_Desc                = null;
  public List<Image>             _Act_Char1               = null;
  public List<Image>             _Act_Char2               = null;
  public List<Image>             _Act_Char3               = null;
  
  /// <summary>
  /// Six zeroed ID slots for the activity entries; no code here ties this length to the sizes of
  /// the element lists above.
  /// </summary>
  public int[]                   _Act_ID                  = new int[6]{0,0,0,0,0,0};

  public List<Button>            _Present_Node            = null;
  public List<Text>              _Present_Title           = null;
  public List<Text>              _Present_Disable         = null;
  public List<Text>              _Present_Money           = null;
  public List<Image>             _Present_Img             = null;
  /// <summary>
  /// Eight zeroed ID slots for the present entries.
  /// </summary>
  public int[]                   _Present_ID              = new int[8]{0,0,0,0,0,0,0,0};
  public GameObject              _Present_Check1          = null;
  public GameObject              _Present_Check2          = null;
  public GameObject              _Present_Check3          = null;
  public GameObject              _Present_Back1           = null;
  public GameObject              _Present_Back2           = null;
  public GameObject              _Present_Back3           = null;
  public GameObject              _Present_Back4           = null;
  public GameObject              _Present_Head1           = null;
  public GameObject              _Present_Head2           = null;
  public GameObject              _Present_Head3           = null;
  public GameObject              _Present_Head4           = null;

  public List<Button>            _Quest_Node              = null;
  public List<LMQuestNode>       _Quest_Obj               = null;
  /// <summary>
  /// Five zeroed ID slots for quest entries, each quest shown through an LMQuestNode in _Quest_Obj.
  /// </summary>
  public int[]                   _Quest_ID                = new int[5]{0,0,0,0,0};
  public Text                    _Quest_Notice            = null;
  public Text                    _Info_Text               = null;
}
