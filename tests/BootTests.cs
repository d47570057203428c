using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootWakesTheManagersLoadsTheDataAndStartsTheIntro()
	{
		Game.Boot();
		Assert.Equal("intro", Game.SM.getScene());
		Assert.NotEqual(0, Game.DB.GetVarKeys().Count);
		Assert.True(File.Exists(Path.Combine(Game.Save, "init.tss")));
		Game.NoErrors();

		// The game manager placed in the scene outlives the loading of another scene.
		tse_GameMgr gm = tse_GameMgr.GetInstance;
		EngineHost.LoadScene("scene_test2");
		Assert.Same(gm, tse_GameMgr.GetInstance);
		Game.NoErrors();
	}

	// Tables of the shipped forms with rows and elements the shipped data has none of, read from a
	// Resources folder of their own: each loads whole, in time.
	[Fact]
	public void DataParsersReadUnclosedQuotesAndMissingOrExtraChildren()
	{
		Game.Boot();
		string res = Path.Combine(Path.GetTempPath(), "store-novel-res-" + Environment.ProcessId);
		Directory.CreateDirectory(Path.Combine(res, "some"));
		void Write(string name, params string[] lines) => File.WriteAllText(Path.Combine(res, "some", name), string.Join("\r\n", lines) + "\r\n");
		// An image button with no button child; a choice that runs a function and has no goto.
		Write("t.xml", "<ucscript><global/><object/><scene><node name=\"t\"><layer><layer name=\"b\" object=\"bg_room\"/></layer><inst>",
			"<page id=\"1\"><image name=\"b\" type=\"button\" fadein=\"fade\"/><content><text data=\"가\"/></content><switch><case title=\"A\"><func name=\"f\"/></case></switch></page>",
			"<page id=\"2\"><content><text data=\"나\"/></content></page></inst></node></scene></ucscript>");
		// Rows with a quote that never closes and a comma after it.
		Write("ts.csv", "scene,page,head_kr,head_en,korean,english", "t,1,,,가,\"Hi, there", "t,2,,,나,B");
		Write("ty.csv", "tag,id,korean,english,zh-tw,zh-cn", "test,1,가,A,,", "test,2,\"나, 다,B,,");
		// A promotion's store in sid; an alert message with a text after its type; a message given more texts than it has.
		Write("tg.csv", "type,id,sid,name,korean,english,zh-tw,zh-cn", "promotion,150,7,name,P,,,", "msg,150,,type,alert,,,", "msg,150,text,수희,안녕,,,", "quest,99,,name,\"Q, x,,,");
		Write("td.csv", "type,id,sid,name,korean,english,zh-tw,zh-cn", "msg,150,,id,,,,", "msg,150,,수희,안녕,Hi,,", "msg,150,,수희,또,Again,,", "quest,1,,이름,퀘,Quest one,,");
		string shipped = EngineHost.ResourcesPath;
		EngineHost.ResourcesPath = res;
		try
		{
			TSMLMDataParser script = new TSMLMDataParser();
			TSMGMDataParser game = new TSMGMDataParser();
			TSMSYDataParser system = new TSMSYDataParser();
			Assert.True(Task.Run(() => { script.LoadXMLData("t"); script.LoadCSVLanguage("ts", 2); system.LoadCsvData("ty"); game.LoadCsvData("tg"); game.LoadCsvLanguage("td", 2); }).Wait(10000));
		}
		finally
		{
			EngineHost.ResourcesPath = shipped;
			Directory.Delete(res, true);
		}
		tse_DataMgr.Page page = Game.DB.GetSceneList().GetData("t").pageList.GetList(0);
		Assert.True(page.imageListIn.GetList(0).buttonData.active);
		Assert.Equal("f", page.lmSwitch.caseList.GetList(0).goTo._func);
		Assert.Equal("B", Game.DB.GetSceneList().GetData("t").pageList.GetList(1).content.text);
		Assert.Equal("가", Game.DB.GetSytemStr("test_1"));
		Assert.Equal(7, Game.DB.GetGMPromotion(150).store);
		Assert.Equal(1, Game.DB.GetGMMsg(150).type);
		Assert.Equal("#t=수희;Hi", Game.DB.GetGMMsg(150).data[0].text);
		Assert.Equal("Quest one", Game.DB.GetGMQuest(1).name);
	}
}
