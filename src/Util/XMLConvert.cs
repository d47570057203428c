/*
 * Converts XML attribute strings into ints, bytes, alignments, percentages, flags and colors, each
 * with its own fallback for null or empty input. Also holds shared screen sizes and asset folder
 * paths. The folder paths are built from strLMFolder when LMUtil is first initialized, and
 * ConvertPositionToUnity depends on UIRootWidth and UIRootHeight.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Util {
	public static class XMLConvert {
		/// <summary>
		/// Null or empty input gives 0, and any other non-numeric text makes Convert.ToInt32 throw.
		/// </summary>
		public static int ToInt(string strXML) {
			if( strXML == null || strXML.Length <= 0 )
			{
				return 0;
			}

			return System.Convert.ToInt32(strXML);
		}

		public static byte ToByte(string strXML)
		{
			if( strXML == null || strXML.Length <= 0 )
			{
				return 0;
			}
			
			return System.Convert.ToByte(strXML);
		}

		/// <summary>
		/// Unlike ToByte, a missing value gives 255, so an absent color channel reads as full
		/// strength.
		/// </summary>
		public static byte ToColorByte(string strXML)
		{
			if( strXML == null || strXML.Length <= 0 )
			{
				return 255;
			}
			
			return System.Convert.ToByte(strXML);
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so null or text such as "Left" falls through to
		/// left.
		/// </summary>
		public static	tse_DataMgr.EALIGN	ToAlign(string strXML) {
			if( strXML == ""	) {
				return tse_DataMgr.EALIGN.EALIGN_LEFT;
			}
			else if(strXML== "left") {
				return tse_DataMgr.EALIGN.EALIGN_LEFT;
			}
			else if(strXML== "center") {
				return tse_DataMgr.EALIGN.EALIGN_MIDDLE;
			}
			else if(strXML== "right") {
				return tse_DataMgr.EALIGN.EALIGN_RIGHT;
			}
			else {
				return tse_DataMgr.EALIGN.EALIGN_LEFT;
			}
		}

		public static	int		ToIntPercent(string strXML) {
			if( strXML == null || strXML.Length <= 0 ) {
				return 100 ;
			}
			
			// Trailing percent signs and spaces are trimmed, so "50 %" gives 50, and empty input
			// gives 100.
			return System.Convert.ToInt32(strXML.TrimEnd(new char[] {'%', ' '}));
		}
		
		public static	bool	ToBool(string strXML) {
			if( strXML == null || strXML.Length <= 0 ) {
				return true ;
			}
			
			// The value 1 maps to false, while "0", any other integer or empty input maps to true.
			if( 1 == System.Convert.ToInt32(strXML) ) {
				return false ;
			}
			else {
				return true ;
			}
		}

		public static	Color32		hexToColor(string hex) {
			if( hex == null || "" == hex ) {
				return new Color32(255,255,255,255);
			}

			hex = hex.Replace ("0x", "");//in case the string is formatted 0xFFFFFF
			hex = hex.Replace ("#", "");//in case the string is formatted #FFFFFF

			// "0" is treated like an empty value and gives opaque white.
			if( hex == "0" )
				return new Color32(255,255,255,255);
			
			byte a = 255;//assume fully visible unless specified in hex
			// Reads fixed two-digit pairs, so "#FF8000" gives r 255, g 128, b 0; fewer than six
			// digits make Substring throw.
			byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
			//Only use alpha if the string has enough characters
			if(hex.Length == 8)
			{
				// For example, "FF800080" adds alpha 128, while seven or nine digits leave alpha
				// at 255.
				a = byte.Parse(hex.Substring(6,2), NumberStyles.HexNumber);
			}
			return new Color32(r, g, b, a);
		}
	}

	public static class LMUtil {
		public static string		strLMFolder = "some" ;

		public static int			UIRootWidth				= 1280 ;
		public static int			UIRootHeight			= 720 ;

		public static Vector2		ConvertPositionToUnity(Vector2 vPos) {
			// Moves the origin from the top-left to the center and flips y: at 1280x720, (0,0)
			// becomes (-640,360) and (640,360) becomes (0,0).
			return new Vector2(vPos.x - (UIRootWidth * 0.5f), (UIRootHeight * 0.5f) - vPos.y) ;
		}

		/// <summary>
		/// These paths are built once from strLMFolder during class initialization, so changing
		/// strLMFolder later does not update them.
		/// </summary>
		public static string		LoadImgFilePath			= strLMFolder + "/img/" ;
		public static string		LoadGameFilePath			= strLMFolder + "/game/" ;
		public static string		LoadVoiceFilePath		= strLMFolder + "/voice/" ;
		public static string		LoadSoundFilePath		= strLMFolder + "/sound/" ;
		public static string		LoadUISoundFilePath		= strLMFolder + "/ui/" ;
		public static string		LoadbgmFilePath			= strLMFolder + "/bgm/" ;
		public static string		LoadMovieFilePath		= strLMFolder + "/movie/" ;

		public static string		LoadMaskFilePath		= "mask/" ;
		public static string		LoadMaskMaterialFilePath		= LoadMaskFilePath + "material/" ;
		public static string		LoadMaskMaterialShaderFilePath		= LoadMaskFilePath + "material/" ;

		public static string		LoadSaveFilePath			= Application.persistentDataPath ;

		public static string		LoadExtraVoiceFilePath = LMUtil.strLMFolder + "/voice/EXTRA/"   ;
		public static string		LoadExtraSceneFilePath = strLMFolder + "/scene/";
		public static string		LoadExtraCGFilePath = strLMFolder + "/cg/";

		public static string		LMContentColor_RedTag = "[FF0000]" ;
		public static string		LMContentColor_EndTag = "[-]";

		public static string ConvertCommentToAudio(string comment)
		{
			if (comment == null)
				return comment;

			// For example, "a=b@c;" becomes "a_bc": equals signs turn into underscores, and
			// at-signs and semicolons are dropped.
			comment = comment.Replace ("=", "_");
			comment = comment.Replace ("@", "");
			comment = comment.Replace (";", "");

			return comment;
		}

	};
};
