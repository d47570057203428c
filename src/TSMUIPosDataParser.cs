/*
 * Reads UI positions from an XML asset under Resources/XML and registers each entry by name in the
 * data manager's UI position list. Each UIPosData node under UIPosRoot/resolutionID supplies a
 * Name, a PosX and a PosY. Writing does nothing.
 */
using UnityEngine;
using System.Xml;

public class TSMUIPosDataParser : ITSMDataParser
{
	private tse_DataMgr _db;
	public void LoadXMLData(string xmlFile)
	{
        _db = DontDestroyMonoSingleton<tse_GameMgr>.GetInstance.GetDataMgr();
        TextAsset t = (TextAsset)Resources.Load("XML/" + xmlFile);

		XmlDocument xmlDoc = new System.Xml.XmlDocument();
		xmlDoc.LoadXml(t.text);

		string key = Screen.width.ToString() + "_" + Screen.height.ToString();

		XmlNodeList items = xmlDoc.SelectSingleNode("UIPosRoot/resolutionID").SelectNodes("UIPosData");
		for (int i = 0; i < items.Count; i++)
		{
			XmlNode xmlNode = items[i];
			tse_DataMgr.UIPosData data = new tse_DataMgr.UIPosData();
			data.name = xmlNode.SelectSingleNode("Name").InnerText;
			// XmlConvert parses culture-invariantly, so a decimal point is expected whatever the
			// system locale is.
			data.position.x = System.Xml.XmlConvert.ToSingle(xmlNode.SelectSingleNode("PosX").InnerText);
			data.position.y = System.Xml.XmlConvert.ToSingle(xmlNode.SelectSingleNode("PosY").InnerText);
			_db.GetUIPosDataList().AddDicData(data.name, data);
		}
	} 
	public void WriteXMLData(string xmlFile)
	{
	}
}
