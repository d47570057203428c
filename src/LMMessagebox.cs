/*
 * Shows one modal message box built from reserved strings: a caller passes a message ID plus
 * optional data and texts, and setMsgText picks the notice, info or photo panel, fills its texts,
 * plays a sound, picks the buttons and activates the box. Init must run first, because setMsgText
 * uses the scene manager for sounds and scene text and the data manager for every string. The ID,
 * data value and window type of the last accepted message stay in fields for getID, getData and
 * getType. While certain IDs are on display, later calls are ignored until reset clears the ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LMMessagebox : MonoBehaviour
{
  /// <summary>
  /// Scene manager handed to Init; used for UI sounds and for the scene value passed to
  /// GetGMScene2Desc.
  /// </summary>
  tse_SceneMgr _scene = null;
  /// <summary>
  /// Data manager taken from the game manager singleton in Init; source of every reserved string
  /// shown in the box.
  /// </summary>
  tse_DataMgr _db = null;
  /// <summary>
  /// Panel shared by Notice and Notice2 windows, with its title and description texts.
  /// </summary>
  public GameObject            _notice        = null;
  public Text              _notice_title      = null;
  public Text              _notice_desc       = null;

  /// <summary>
  /// Panel for Info windows, which carry a third text, _info_info, besides title and description.
  /// </summary>
  public GameObject            _info          = null;
  public Text              _info_title      = null;
  public Text              _info_desc       = null;
  public Text              _info_info       = null;
  
  /// <summary>
  /// Panel for Photo windows, filled by the Photo branch of setMsgText.
  /// </summary>
  public GameObject            _photo         = null;
  public Text              _photo_title     = null;
  public Text              _photo_desc      = null;
  public Text              _photo_info      = null;
  public Image             _photo_Img       = null;
  
  /// <summary>
  /// Yes and No are shown together for Notice, Info and Photo windows; Ok is shown alone for
  /// Notice2.
  /// </summary>
  public Button            _yes           = null;
  public Button            _ok            = null;
  public Button            _no            = null;
  
  /// <summary>
  /// Message ID of the box on display; 0 until the first accepted call and again after reset. It
  /// picks the reserved string pair and drives the blocking check in setMsgText.
  /// </summary>
  int                  _id            = 0;
  /// <summary>
  /// Caller's data value for the current message, stored as given and returned by getData.
  /// </summary>
  int                  _data          = 0;
  /// <summary>
  /// Window type held as an int of tse_DataMgr.MessageWindowType, decided from the ID in
  /// setMsgText.
  /// </summary>
  int                  _type          = 0;
  
  /// <summary>
  /// Must be called before any setMsgText call; until then _scene and _db are null and setMsgText
  /// throws a NullReferenceException at the sound or string lookup.
  /// </summary>
  public void Init( tse_SceneMgr scene )
  {
    _scene = scene;
    _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
  }
  /// <summary>
  /// The shorter overloads forward to the five-argument form, filling missing data with 0 and
  /// missing texts with null.
  /// </summary>
  public void setMsgText( int iID )
  {
    setMsgText( iID, 0, null, null, null );
  }
  public void setMsgText( int iID, int iData )
  {
    setMsgText( iID, iData, null, null, null );
  }
  public void setMsgText( int iID, int iData, string strName )
  {
    setMsgText( iID, iData, strName, null, null );
  }
  public void setMsgText( int iID, int iData, string strName, string strDesc )
  {
    setMsgText( iID, iData, strName, strDesc, null );
  }
  /// <summary>
  /// Texts come from the reserved string table in pairs: index _id*2-2 is the title and _id*2-1 the
  /// second line, so ID 5 reads entries 8 and 9. Placeholders #name and #desc in those strings are
  /// replaced with the caller's texts, and a literal backslash-n pair becomes a real line break.
  /// </summary>
  public void setMsgText( int iID, int iData, string strName, string strDesc, string strInfo )
  {
    // These four checks test the ID already on display, not the new iID: once one of these
    // messages is shown, every later call returns with nothing changed until reset sets _id back
    // to 0.
    if( _id == (int)tse_DataMgr.MessageID.NeedUseKey )  
    {
      return;
    }

    if( _id == (int)tse_DataMgr.MessageID.SelectItem )  
    {
      return;
    }
    
    if( _id == (int)tse_DataMgr.MessageID.Photo )  
    {
      return;
    }

    if( _id == (int)tse_DataMgr.MessageID.UnMultiWindow )  
    {
      return;
    }
    
    // From here the new message replaces the old state, even while the box is already open.
    _id   = iID;
    _data = iData;
    // Notice is the default, so any ID not listed below gets a Yes/No notice box. The checks run
    // in order, so if two lines matched one ID the later one would win.
    _type = (int)tse_DataMgr.MessageWindowType.Notice;
    
    if( _id == (int)tse_DataMgr.MessageID.GMScene2 ) {    _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == 9 ) {                                      _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 12 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 13 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.Talk )          {    _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == (int)tse_DataMgr.MessageID.SomeOneTalk )   {    _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == 16 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.Quest ) {       _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == (int)tse_DataMgr.MessageID.LoveQuest ) {   _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == 19 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 21 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 22 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 23 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 24 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 25 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 26 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 27 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.NeedUseKey ) {  _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.SelectItem ) {  _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.MultiWindow ) { _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == 31 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 32 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.Photo ) {       _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.UnMultiWindow ) { _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.SecretLink ) {  _type = (int)tse_DataMgr.MessageWindowType.Info;    }
    if( _id == 36 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 37 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }

    if( _id == (int)tse_DataMgr.MessageID.Start ) {       _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == (int)tse_DataMgr.MessageID.End ) {         _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 42 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }
    if( _id == 43 ) {                                     _type = (int)tse_DataMgr.MessageWindowType.Notice2; }

    // Start and End play the complete cue; every other message plays the notice cue.
    if( _id == (int)tse_DataMgr.MessageID.Start )   _scene._sound.PlayUI( "complete" );
    else if( _id == (int)tse_DataMgr.MessageID.End ) _scene._sound.PlayUI( "complete" );
    else _scene._sound.PlayUI( "notice" );
    
    // Notice and Notice2 share one panel and differ only in the buttons chosen further down.
    if( _type == (int)tse_DataMgr.MessageWindowType.Notice || _type == (int)tse_DataMgr.MessageWindowType.Notice2 )
    {
      _notice.SetActive( true );
      _info.SetActive( false );
      _photo.SetActive( false );
      
      _notice_title.text  = _db.GetReservedString( ( _id * 2 ) - 2 );
      _notice_desc.text   = _db.GetReservedString( ( _id * 2 ) - 1 );
      
      // For GMScene2 the description is swapped for a scene-dependent text from the data manager.
      if( _id == (int)tse_DataMgr.MessageID.GMScene2 )
      {
        _notice_desc.text   = _db.GetGMScene2Desc( _scene.getScene() );
      }
      
      // #name goes into the title as plain text but into the description wrapped in a red color
      // tag.
      if( strName != null )
      {
        _notice_title.text = _notice_title.text.Replace( "#name", strName  );
      }
      
      if( strName != null )
      {
        _notice_desc.text = _notice_desc.text.Replace( "#name", "<color='#ff0000'>" + strName  + "</color>"  );
      }
      if( strDesc != null )
      {
        _notice_desc.text = _notice_desc.text.Replace( "#desc", strDesc );
      }
      // strInfo fills #desc only when no strDesc was given, so strDesc takes precedence.
      if( strInfo != null && strDesc == null )
      {
        _notice_desc.text = _notice_desc.text.Replace( "#desc", strInfo  );
      }
      
      // Turns the two-character backslash-n sequence stored in reserved strings into a real
      // newline.
      _notice_desc.text = _notice_desc.text.Replace( "\\n", "\n"  );
      
    }
    // In the info panel GMScene2 puts the second reserved string in _info_info and the
    // scene-dependent text in the description, where #name and #desc are then replaced.
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.GMScene2 )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      _info_desc.text    = _db.GetGMScene2Desc( _scene.getScene() );
      
      if( strName != null )
      {
        _info_title.text = _info_title.text.Replace( "#name", strName  );
      }
      if( strName != null )
      {
        _info_desc.text = _info_desc.text.Replace( "#name", "<color='#ff0000'>" + strName  + "</color>"  );
      }
      if( strDesc != null )
      {
        _info_desc.text = _info_desc.text.Replace( "#desc", strDesc  );
      }
      
      _info_desc.text = _info_desc.text.Replace( "\\n", "\n"  );
      
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.Talk )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      // The whole second reserved string is shown in red; #name inside it is replaced further down
      // with its own red span.
      _info_info.text    = "<color='#ff0000'>" + _db.GetReservedString( ( _id * 2 ) - 1 ) + "</color>";
      // strInfo is used as given. If it is null, the desc field is left empty before the
      // replacements.
      _info_desc.text    = strInfo;
      
      if( strName != null )
      {
        _info_title.text = _info_title.text.Replace( "#name", strName  );
      }
      if( strName != null ) 
      {
        _info_desc.text = _info_desc.text.Replace( "#name", "<color='#ff0000'>" + strName  + "</color>"  );
      }
      if( strName != null )
      {
        _info_info.text = _info_info.text.Replace( "#name", "<color='#ff0000'>" + strName  + "</color>"  );
      }
      
      _info_info.text = _info_info.text.Replace( "\\n", "\n"  );
      
      if( strDesc != null )
      {
        _info_desc.text = _info_desc.text.Replace( "#desc", strDesc  );
      }
      // The description's newline conversion runs only when strDesc was given.
      if( strDesc != null )
      {
        _info_desc.text = _info_desc.text.Replace( "\\n", "\n"  );
      }
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.SomeOneTalk )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = strName;
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      // The description is the caller's name above the caller's info text; the second reserved
      // string goes to _info_info.
      _info_desc.text    = strName + "\n" + strInfo;
      
      // Square brackets in the reserved string become angle brackets, so bracketed markup turns
      // into rich-text tags.
      _info_info.text   =  _info_info.text.Replace( "[", "<" );
      _info_info.text   =  _info_info.text.Replace( "]", ">" );
      
      _info_info.text    = _info_info.text.Replace( "\\n", "\n"  );
      _info_desc.text    = _info_desc.text.Replace( "\\n", "\n"  );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.Quest )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = strName;
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      // The caller's name in red, then strInfo on the next line.
      _info_desc.text    = "<color='#ff0000'>" + strName + "</color> \n" + strInfo;
      
      _info_info.text    = _info_info.text.Replace( "\\n", "\n"  );
      _info_desc.text    = _info_desc.text.Replace( "\\n", "\n"  );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.LoveQuest )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      // The description is strDesc as given. strName goes into the title without a null check; a
      // null name concatenates as empty text, leaving an empty red span.
      _info_desc.text    = strDesc;
      
      _info_title.text = _info_title.text.Replace( "#name", "<color='#ff0000'>" + strName + "</color>" );
      
      _info_info.text    = _info_info.text.Replace( "\\n", "\n"  );
      _info_desc.text    = _info_desc.text.Replace( "\\n", "\n"  );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.MultiWindow )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = strName;
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      _info_desc.text    = "<color='#ff0000'>" + strName + "</color> \n" + strInfo;
      
      _info_info.text    = _info_info.text.Replace( "\\n", "\n"  );
      _info_desc.text    = _info_desc.text.Replace( "\\n", "\n"  );
    }
    
    if( _type == (int)tse_DataMgr.MessageWindowType.Info && _id == (int)tse_DataMgr.MessageID.SecretLink )
    {
      _notice.SetActive( false );
      _info.SetActive( true );
      _photo.SetActive( false );
      
      _info_title.text   = strName;
      _info_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _info_info.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      // SecretLink shows no description; all its content is in the bracket-converted second
      // reserved string.
      _info_desc.text    = "";
      
      _info_info.text   =  _info_info.text.Replace( "[", "<" );
      _info_info.text   =  _info_info.text.Replace( "]", ">" );
      
      _info_info.text    = _info_info.text.Replace( "\\n", "\n"  );
      _info_desc.text    = _info_desc.text.Replace( "\\n", "\n"  );
    }
    
    // Photo uses its own panel with the same #name, #desc and newline rules as the notice panel,
    // except that the newline conversion runs only when strDesc was given.
    if( _type == (int)tse_DataMgr.MessageWindowType.Photo )
    {
      _notice.SetActive( false );
      _info.SetActive( false );
      _photo.SetActive( true );
      
      _photo_title.text   = _db.GetReservedString( ( _id * 2 ) - 2 );
      _photo_desc.text    = _db.GetReservedString( ( _id * 2 ) - 1 );
      
      if( strName != null )
      {
        _photo_title.text = _photo_title.text.Replace( "#name", strName  );
      }
      if( strName != null )
      {
        _photo_desc.text = _photo_desc.text.Replace( "#name", "<color='#ff0000'>" + strName  + "</color>"  );
      }
      if( strDesc != null )
      {
        _photo_desc.text = _photo_desc.text.Replace( "#desc", strDesc  );
      }
      if( strDesc != null )
      {
        _photo_desc.text = _photo_desc.text.Replace( "\\n", "\n"  );
      }
    }
    
    // Button sets: Notice, Info and Photo offer Yes and No; Notice2 offers Ok alone.
    if( _type == (int)tse_DataMgr.MessageWindowType.Notice )
    {
      _yes.gameObject.SetActive( true );
      _no.gameObject.SetActive( true );
      _ok.gameObject.SetActive( false );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Notice2 )
    {
      _yes.gameObject.SetActive( false );
      _no.gameObject.SetActive( false );
      _ok.gameObject.SetActive( true );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Info )
    {
      _yes.gameObject.SetActive( true );
      _no.gameObject.SetActive( true );
      _ok.gameObject.SetActive( false );
    }
    if( _type == (int)tse_DataMgr.MessageWindowType.Photo )
    {
      _yes.gameObject.SetActive( true );
      _no.gameObject.SetActive( true );
      _ok.gameObject.SetActive( false );
    }
    
    // Activating this object last shows the box only after all texts and buttons are set.
    gameObject.SetActive( true );
  }
  /// <summary>
  /// Clearing _id lifts the blocking check at the top of setMsgText; _data and _type keep their
  /// last values.
  /// </summary>
  public void reset()
  {
    _id = 0;
  }
  /// <summary>
  /// Accessors for the state kept by the last setMsgText call that got past the blocking check.
  /// </summary>
  public int getID()
  {
    return _id;
  }
  public int getData()
  {
    return _data;
  }
  public int getType()
  {
    return _type;
  } 
}
