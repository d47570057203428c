/*
 * Loads localized string tables from CSV into the data manager's system strings. The text comes
 * from a disk file beside the data folder or from Resources, is cut into rows on CRLF, and the
 * first row gives the column headers. LoadCsvAll then walks the data rows and keeps only the
 * chosen language's column plus tag and id. It stores each string under tag_id, and strings
 * holding ## are also stored piece by piece. The XML methods do nothing.
 */
using UnityEngine;
using System.IO;

public class TSMSYDataParser : ITSMDataParser
{
	private tse_DataMgr _db;

	public void LoadXMLData(string xmlFile)
	{
     

	}
	public void WriteXMLData(string xmlFile)
	{
	}

	public void LoadXMLLanguage(int iLang)
	{
		
	}
	/// <summary>
	/// Reads the CSV from beside the data folder first and falls back to the Resources copy under
	/// LMUtil.strLMFolder. Returns false when no text was found or reading the disk file threw, and only
	/// the first line is taken as headers. The language index is fixed at 1.
	/// </summary>
	public bool LoadCsvData(string csvFile)	
	{
		// LoadCsvAll writes through this field, so it must be assigned before the rows are loaded.
		_db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
		bool bNormal = true;

		string path = Application.dataPath +"\\..\\" + csvFile + ".csv";
		string raw = null;
		if (File.Exists(path))
		{
			try
			{
				using (StreamReader sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				{
					raw = sr.ReadToEnd();
				}
			}
			catch (System.Exception ex)
			{
				bNormal = false;
				Debug.Log(ex.ToString());
				TextAsset asset = (TextAsset) Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile );
				if(asset == null)
					return false;
				raw = asset.text;
			}
		}
		else
		{
			TextAsset asset = (TextAsset) Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile );
			if(asset == null)
				return false;
			raw = asset.text;
		}

		// && becomes the ## piece separator that LoadCsvAll splits on; for example "a&&b" ends up
		// stored as a count of 2 with pieces a and b.
		raw = raw.Replace("&&", "##");

		// Only CRLF ends a row, so a file with bare LF endings stays one element and is rejected
		// by the length check below.
		string[] strArray = raw.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);

		if(strArray.Length <= 1)
			return false;

		// Headers are split on commas with no quote handling, so a header name cannot contain a
		// comma.
		string[] headers = strArray[0].Split(new char[]{ ','});

		int iRow = 1;

		// Skips comment rows starting with "#" after the header, up to the end of the array.
		while(iRow < strArray.Length && strArray[iRow].IndexOf("#") == 0)
			iRow++;

		LoadCsvAll(1, headers, strArray, iRow);

		return bNormal;
	}

	/// <summary>
	/// Reads and parses the same way as LoadCsvData, but the caller picks the language column; it
	/// relies on _db having been set by an earlier LoadCsvData call.
	/// </summary>
	public bool LoadCsvLanguage(string csvFile, int iLang)	
	{
		bool bNormal = true;

		string path = Application.dataPath +"\\..\\" + csvFile + ".csv";
		string raw = null;
		if (File.Exists(path))
		{
			try
			{
				using (StreamReader sr = new StreamReader(File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				{
					raw = sr.ReadToEnd();
				}
			}
			catch (System.Exception ex)
			{
				bNormal = false;
				Debug.Log(ex.ToString());
				TextAsset asset = (TextAsset) Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile );
				if(asset == null)
					return false;
				raw = asset.text;
			}
		}
		else
		{
			TextAsset asset = (TextAsset) Resources.Load(Util.LMUtil.strLMFolder + "/" + csvFile );
			if(asset == null)
				return false;
			raw = asset.text;
		}

		raw = raw.Replace("&&", "##");

		string[] strArray = raw.Split(new string[] { "\r\n" }, System.StringSplitOptions.None);

		if(strArray.Length <= 1)
			return false;

		string[] headers = strArray[0].Split(new char[]{ ','});

		int iRow = 1;

		while(iRow < strArray.Length && strArray[iRow].IndexOf("#") == 0)
			iRow++;

		LoadCsvAll(iLang, headers, strArray, iRow);

		return bNormal;
	}		

	
	/// <summary>
	/// Returns true for a language column other than the selected one, so LoadCsvAll skips it;
	/// indices 1 to 4 are korean, english, zh-tw and zh-cn. With i = 2, "korean" returns true
	/// (skipped) and "english" returns false (kept). Non-language headers return false.
	/// </summary>
	bool CheckLanguage(string str, int i)
	{
		if(str == "korean" && i != 1) return true;
		if(str == "english" && i != 2) return true;
		if(str == "zh-tw" && i != 3) return true;
		if(str == "zh-cn" && i != 4) return true;		
		return false;
	}
	/// <summary>
	/// True for any of the four language headers; whichever one CheckLanguage lets through supplies
	/// the row's string.
	/// </summary>
	bool CheckGet(string str)
	{
		if(str == "korean") return true;
		if(str == "english") return true;
		if(str == "zh-tw") return true;
		if(str == "zh-cn") return true;		
		return false;
	}
		
	/// <summary>
	/// Splits a row on commas. When the field count differs from the header count, commas inside
	/// quotes are swapped for a ``` marker, the line is split again, the markers are turned back
	/// into commas, and the outer quotes are stripped with doubled quotes unescaped. Returns null
	/// for an empty first field or when the count still does not match.
	/// </summary>
	string[] GetCsvLine(int _header, string _line)
	{
		string[] line = _line.Split(new char[]{ ','});
	
		// An empty first field ends the table, because LoadCsvAll stops at the first null.
		if(line.Length == 0 || line[0] == "") 
			return null;
		
		if(line.Length != _header)
		{
			string strLine = _line;
			
			bool bInQuote = false;
			
			int iPos = 0, iComma, iQuote;
			
			while(iPos < strLine.Length)
			{
				if(!bInQuote)
				{
					// Outside quotes, the scan jumps to the next opening quote, and it ends when
					// none is left.
					iPos = strLine.IndexOf('"', iPos);
				
					if(iPos > -1 && !bInQuote)
						bInQuote = true;
					
					if(iPos == -1) 
						break;
				
					iPos++;				
				}
				else
				{
					iComma = strLine.IndexOf(',', iPos);
					iQuote = strLine.IndexOf('"', iPos);
				
					if(iComma == -1) 
						break;
				
					// A comma before the next quote lies inside the quoted field. When no closing
					// quote follows, iQuote is -1 and the quoted field runs to the end of the line.
					if(iComma < iQuote || iQuote == -1)
					{				
						// Example with 3 headers: a,"x,y",b first splits into 4 fields; the inner
						// comma becomes ```, giving a,"x```y",b, which splits into 3 fields, and
						// the middle field is restored to "x,y" and then stripped to x,y.
						strLine = strLine.Substring(0, iComma) + "```" + strLine.Substring(iComma+1, strLine.Length-iComma-1);
					
						iPos = iComma + 1;
					}
					else
					{
						bInQuote = false;
					
						iPos = iQuote + 1;					
					}
				}
			}
						
			line = strLine.Split(new char[]{ ','});
						
			for(int l=0; l<line.Length; ++l)
			{
				if(line[l].Length > 3 && line[l].IndexOf("```") > -1)
				{
					line[l] = line[l].Replace("```", ",");
				}
				
				// The first and last characters are dropped on the assumption that the field ends
				// with a closing quote.
				if(line[l].Length > 1 && line[l].IndexOf('"') == 0)
				{
					line[l] = line[l].Substring(1);
					line[l] = line[l].Substring(0, line[l].Length - 1);
					line[l] = line[l].Replace("\"\"", "\"");	
				}
			}
			
			if(line.Length != _header)
			{
				Debug.Log("in coreccect : " + _line);
				
				return null;
			}
		}
	
		return line;
	}
	/// <summary>
	/// Returns the index where reading stopped: either the first row GetCsvLine rejected, or the
	/// array length.
	/// </summary>
	int LoadCsvAll(int _lang, string[] _header, string[] _line, int _row)
	{
		string tag = "";
		string id = "";
		string str = "";
		
		int iLine=0;
	
		iLine = _row;
	
		for(; iLine < _line.Length; ++iLine)
		{
			// Comment rows are skipped anywhere in the table, not only right after the header.
			if(_line[iLine].IndexOf("#") == 0) continue;
				
			string[] line = GetCsvLine(_header.Length, _line[iLine]);
		
			// A malformed row stops loading, and every row after it is dropped.
			if(line == null)
				break;
	
			for(int j=0; j < _header.Length && j < line.Length; ++j)
			{
				if(CheckLanguage(_header[j], _lang)) continue;;

				if(_header[j] == "tag")	tag = line[j];
				if(_header[j] == "id") id = line[j];
				if(CheckGet(_header[j])) str = line[j];
			}

		// Literal backslash-n sequences in the cell become real newlines.
		if( str.IndexOf("\\n") > -1  ) str =  str.Replace("\\n", "\n"); 

			// Example: tag "ui", id "3" and text "Yes##No" store ui_3 = "2", ui_3_0 = "Yes" and
			// ui_3_1 = "No".
			if( str.IndexOf("##") > -1 ){
				string[] splitStrs = str.Split( new string[]{ "##"} ,System.StringSplitOptions.None);
				_db.SetSytemStr(tag+"_"+id, splitStrs.Length + "" );
				for(int k=0;k < splitStrs.Length; ++k){
					_db.SetSytemStr(tag+"_" + id + "_" +k, splitStrs[k] ); 
				}
			}

			else _db.SetSytemStr(tag+"_"+id, str);
		}
		
		return iLine;
	}
}
