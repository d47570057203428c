// The data rules the game rests on, through the game's own data manager after a real boot (the
// shipped script.xml, game.csv and system.csv are loaded). Expressions are in the script's own
// syntax: SubFunc/RunFunc and CheckIf/OneIf for the novel's script, GMFunc/GMIf for game data.
using System.Linq;
using Xunit;

public class DataRulesTests
{
	static tse_DataMgr Boot()
	{
		Game.Boot();
		return Game.DB;
	}

	// A function or condition stored as the script loader stores them (TSMLMDataParser.LoadXmlGlobal).
	static void Run(tse_DataMgr db, string body)
	{
		db.GetFunc().AddDicData("t_func", new tse_DataMgr.GlobalFunc { name = "t_func", data = body });
		db.RunFunc("t_func");
	}

	static bool If(tse_DataMgr db, string cond)
	{
		db.GetIf().AddDicData("t_if", new tse_DataMgr.GlobalIf { name = "t_if", cond = cond });
		return db.CheckIf("t_if");
	}

	// ---- script variables ----

	[Fact]
	public void SetVarAndGetVarFollowTheVariablesOwnType()
	{
		var db = Boot();
		// An undeclared name is created as a number from the text, its default included.
		db.SetVar("$새변수", "42");
		Assert.Equal("42", db.GetVar("$새변수", 0));
		// A declared number parses the text; a declared string keeps the raw text.
		db.SetVar("$소지금", "123");
		Assert.Equal(123, db.GetVarInt("$소지금"));
		db.SetVar("$이름", "수희");
		Assert.Equal("수희", db.GetVar("$이름", 0));
		// The int overload on a string variable stores the number as text.
		db.SetVar("$이름", 7);
		Assert.Equal("7", db.GetVar("$이름", 0));
		// The shipped name "편식" reads as "Pyunsik" for the English and Chinese languages only.
		db.SetVar("$이름", "편식");
		Assert.Equal("편식", db.GetVar("$이름", 1));
		Assert.Equal("Pyunsik", db.GetVar("$이름", 2));
		Assert.Equal("Pyunsik", db.GetVar("$이름", 4));
	}

	// ---- script functions: each row takes its own branch of SubFunc ----

	[Theory]
	[InlineData("$선택=3", "$선택", "3")]                          // assign a constant
	[InlineData("$소지금+$손님수", "$소지금", "100020")]           // the right side is a variable
	[InlineData("$소지금-100", "$소지금", "99900")]
	[InlineData("$소지금*3", "$소지금", "300000")]
	[InlineData("$소지금/3", "$소지금", "33333")]
	[InlineData("$소지금%7", "$소지금", "5")]
	[InlineData("$편수희호감도+95", "$편수희호감도", "100")]      // affection is capped at 100
	[InlineData("$로또=@7~7", "$로또", "7")]                       // a range
	[InlineData("$소지금=200000000;$로또=@1~100", "$로또", "1001")] // the rich always win the lottery
	[InlineData("$선택=1;$선택+$선택", "$선택", "2")]               // statements run in order
	[InlineData("$이름=수희", "$이름", "수희")]                    // string: replace
	[InlineData("$이름+님", "$이름", "편식님")]                    // string: append
	[InlineData("$이름*2", "$이름", "편식")]                       // string: other operators do nothing
	public void RunFuncRunsEachStatement(string body, string var, string expected)
	{
		var db = Boot();
		Run(db, body);
		Assert.Equal(expected, db.GetVar(var, 0));
	}

	// The shipped choice "좋아" runs f_like, then its condition if_like holds.
	[Fact]
	public void TheShippedChoiceFunctionMakesItsConditionTrue()
	{
		var db = Boot();
		Assert.False(db.CheckIf("if_like"));
		db.RunFunc("f_like");
		Assert.Equal(15, db.GetVarInt("$편수희호감도"));
		Assert.True(db.CheckIf("if_like"));
		Assert.False(db.CheckIf("if_later"));
	}

	// ---- script conditions: each row takes its own branch of CheckIf/OneIf ----
	// "yes" and "no" are stored conditions: a group "(name)" names another stored condition.

	[Theory]
	[InlineData("", true)]
	[InlineData("$영업일==1", true)]
	[InlineData("$영업일!=1", false)]
	[InlineData("$영업일>=2", false)]
	[InlineData("$영업일=>1", true)]
	[InlineData("$영업일<=0", false)]
	[InlineData("$영업일=<1", true)]
	[InlineData("$영업일>0", true)]
	[InlineData("$영업일<1", false)]
	[InlineData("$영업일=1", true)]
	[InlineData("$영업일==@1~1", true)]
	[InlineData("$소지금<$편의점자금", true)]   // the right side is a variable
	[InlineData("$이름==편식", true)]           // string equality
	[InlineData("$이름!=편식", false)]
	[InlineData("$이름>=편식", false)]          // strings have no order
	[InlineData("$없음==0", false)]            // an undeclared left side
	[InlineData("$영업일==2|$영업일==1", true)]
	[InlineData("$영업일==1&$영업일==2", false)]
	[InlineData("$영업일==1&(no)", false)]     // A & (false group) is false
	[InlineData("$영업일==1&(yes)", true)]
	[InlineData("$영업일==2|(yes)", true)]
	[InlineData("$영업일==2|(no)", false)]
	[InlineData("(yes)&$영업일==1", true)]
	[InlineData("$영업일==1& $영업일==1", false)] // any other character, a space too, fails it all
	public void CheckIfEvaluatesTheScriptsConditions(string cond, bool expected)
	{
		var db = Boot();
		db.GetIf().AddDicData("yes", new tse_DataMgr.GlobalIf { name = "yes", cond = "$선택==0" });
		db.GetIf().AddDicData("no", new tse_DataMgr.GlobalIf { name = "no", cond = "$선택==1" });
		Assert.Equal(expected, If(db, cond));
	}

	// ---- game conditions: each row takes its own branch of GMIf/GMIfOne ----

	[Theory]
	[InlineData("", true)]                        // an empty 출현조건 means always
	[InlineData("$day==1", true)]
	[InlineData("$day!=1", false)]
	[InlineData("$day>=2", false)]
	[InlineData("$day<=1", true)]
	[InlineData("$money>99999", true)]
	[InlineData("$money<100000", false)]
	[InlineData("$day=1", true)]
	[InlineData("$day<=@1~1", true)]
	[InlineData("$nothing==0", false)]
	[InlineData("$day==2|$day==1", true)]
	[InlineData("$day==1#$day==2", false)]
	[InlineData("$day==1#($day==2)", false)]    // A # (false group) is false
	[InlineData("$day==1#($day==1)", true)]
	[InlineData("$day==2|($day==1)", true)]
	[InlineData("($day==1)#$money>=100000", true)]
	[InlineData("($day==2|$day==1)#$money>99999", true)]   // a group is a whole condition
	[InlineData("$day==2|($day==1#$money>99999)", true)]
	[InlineData("$day==1# $day==1", false)]
	[InlineData("$event==2", false)]
	[InlineData("$eventnot==2", true)]
	[InlineData("$eventnotnow==0", true)]
	public void GMIfEvaluatesTheGameDataConditions(string cond, bool expected)
	{
		var db = Boot();
		Assert.Equal(expected, db.GMIf(cond));
	}

	// Progress written by GMFunc and the game's own setters is what GMIf reads back.
	[Fact]
	public void GameProgressIsReadBackByGMIf()
	{
		var db = Boot();
		Assert.Equal("", db.GMFunc("$event=2;$store=3;$promotion=1"));
		Assert.True(db.GMIf("$event==2#$store==3#$promotion==1"));
		Assert.False(db.GMIf("$eventnot==2"));
		Assert.False(db.GMIf("$eventnotnow==0"));   // an event was cleared today
		Assert.False(db.GMIf("$eventnotnow==2"));
		Assert.True(db.GMIf("$eventnotnow==3"));

		db.GMFunc("$day+7");
		Assert.True(db.GMIf("$eventnotnow==2"));    // cleared on an earlier day
		Assert.True(db.GMIf("$eventnotnow==0"));

		// A promotion counts for a quest only if used on or after the day it was accepted.
		db.SetGMQuestAccept(1);
		Assert.True(db.GMIf("$questaccept==1"));
		Assert.False(db.GMIf("$quest==1"));
		Assert.False(db.GMIf("$promotion_quest_1==1"));
		db.GMFunc("$promotion=1");
		Assert.True(db.GMIf("$promotion_quest_1==1"));
		db.SetGMQuestClear(1);
		Assert.True(db.GMIf("$quest==1"));

		// A present given today, and how many times.
		db.SetGMPresentUse(1);
		Assert.True(db.GMIf("$present==1#$presentnow==1#$presentnow_1==1"));
		Assert.False(db.GMIf("$presentnow_2==1"));
		db.SetGMPresentUse(1);
		Assert.True(db.GMIf("$presentnow_2==1"));
		db.SetGMPresentUse(40);
		db.SetGMPresentUse(41);
		Assert.True(db.GMIf("$presentdlc3all==2"));
		Assert.False(db.GMIf("$presentdlc3all==3"));
		db.GMFunc("$day+7");
		Assert.False(db.GMIf("$presentnow==1"));
		Assert.True(db.GMIf("$present==1"));

		Assert.False(db.GMIf("$msg==1"));
		db.SetGMMsgView(1, 15, 3, 1);
		Assert.True(db.GMIf("$msg==1"));
	}

	// A new game (LMGame.Init) zeroes progress through every slot, the empty ones included.
	[Fact]
	public void NewGameClearsProgressAndSkipsEmptySlots()
	{
		var db = Boot();
		db.GMFunc("$event=2;$store=3;$promotion=1");
		db.SetGMPresentUse(1);
		db.SetGMMsgView(1, 1, 3, 1);
		db.SetGMQuestAccept(1);
		db.SetGMQuestClear(1);
		Assert.Null(db.GetGMEvent(0));
		Game.SM._game.Init();
		Assert.False(db.GMIf("$event==2|$store==3|$promotion==1|$present==1|$msg==1|$questaccept==1|$quest==1"));
		Assert.Null(db.GetGMEvent(0));
		Game.NoErrors();
	}

	// ---- game functions and their result messages ----

	[Theory]
	[InlineData("$money+500", "$소지금", 100500, "내 계좌 [ 500] 원 입금\n")]
	[InlineData("$money-500", "$소지금", 99500, "내 계좌 [ 500] 원 지출\n")]
	[InlineData("$money+0", "$소지금", 100000, "")]
	[InlineData("$money+@5~5", "$소지금", 100005, "내 계좌 [ 5] 원 입금\n")]
	[InlineData("$money+1;$money+2", "$소지금", 100003, "내 계좌 [ 1] 원 입금\n내 계좌 [ 2] 원 입금\n")]
	[InlineData("$money=$cash", "$소지금", 10000000, "")]
	[InlineData("$cash+1000", "$편의점자금", 10001000, "편의점 계좌 [ 1000 ] 원 수입\n")]
	[InlineData("$salary+10", "$시급", 8360, "시급이 [ 10% ] 올랐습니다.\n")]
	[InlineData("$costomer-5", "$손님수", 15, "손님수가 일시적으로 [ 5 ] 명 하락\n")]
	[InlineData("$wallet*2", "$손님지갑", 10000, "")]
	[InlineData("$love3+5", "$방예나호감도", 15, "방예나 호감도가 [ 5 ] 증가\n")]
	[InlineData("$fanbonus+1", "$팬클럽보너스", 1, "")]
	[InlineData("$없음+5", "$없음", 0, "")]          // an unmapped name is computed and dropped
	public void GMFuncChangesTheMappedVariableAndSaysWhat(string func, string var, int value, string message)
	{
		var db = Boot();
		Assert.Equal(message, db.GMFunc(func));
		Assert.Equal(value, db.GetVarInt(var));
	}

	// ---- income tax: one row per band of the shipped 소득세 set row ----
	// Annual = monthly × 12 − 1,500,000; bands 12M/46M/88M/150M/300M/500M at 6/15/24/35/38/40/42 %.

	[Theory]
	[InlineData(1_000_000, 52_500)]       // 10.5M: first band
	[InlineData(3_200_000, 371_250)]      // 36.9M: the top wage's band
	[InlineData(5_000_000, 735_000)]
	[InlineData(10_000_000, 2_214_583)]
	[InlineData(20_000_000, 5_935_833)]
	[InlineData(30_000_000, 9_833_333)]
	[InlineData(50_000_000, 17_997_500)] // above the last limit
	public void IncomeTaxFollowsTheShippedBands(int monthly, int tax)
	{
		var db = Boot();
		Assert.Equal(tax, db.GetGmIncomeTax(monthly));
	}

	// ---- ResetVar ----

	[Fact]
	public void ResetVarStartsFromTheDefaultsAndTheSetRows()
	{
		var db = Boot();
		db.SetVar("$새변수", "42");
		Run(db, "$새변수=7;$선택=2;$이름=수희;$영업일=50;$손님변화=9;$편수희호감도=90;$dlc=2;$랜덤시드=5");
		int keys = db.GetVarKeys().Count;
		db.ResetVar(Game.SM, 0);
		Assert.Equal("42", db.GetVar("$새변수", 0));
		Assert.Equal("0", db.GetVar("$선택", 0));
		Assert.Equal("편식", db.GetVar("$이름", 0));
		Assert.Equal("0", db.GetVar("$랜덤시드", 0));
		Assert.Equal(new[] { 1, 8350, 0, 10, 0, 100000, 10000000, 20, 5000, 10, 0 },
			new[] { "$영업일", "$시급", "$손님변화", "$편수희호감도", "$dlc", "$소지금", "$편의점자금", "$손님수", "$손님지갑", "$팬클럽증가율", "$편수희보너스" }
				.Select(db.GetVarInt));
		Assert.Equal(keys, db.GetVarKeys().Count);
	}

	// Endings 28 (편수희) and 73 (방예나) and both DLC endings are cleared; 54 and 74 are not.
	// Each start takes its own branches: the main game adds only the cleared main bonuses, each DLC
	// sets its affection and only DLC1/DLC2 carry their own bonus.
	[Theory]
	[InlineData(0, 10_500_000, 500_000, 25, 5, 10, 10, 10, 10, 0, 0)]
	[InlineData(1, 10_000_000, 0, 20, 0, 50, 100, 50, 15, 5, 0)]
	[InlineData(2, 10_000_000, 0, 20, 0, 50, 50, 100, 10, 0, 10)]
	[InlineData(3, 10_000_000, 0, 20, 0, 100, 50, 50, 10, 0, 0)]
	public void ResetVarAppliesTheDlcStartAndTheEndingBonuses(int dlc, int store, int storeBonus, int customers,
		int customerBonus, int love1, int love2, int love3, int fanInc, int dlc1Bonus, int dlc2Bonus)
	{
		var db = Boot();
		var save = Game.SM._save;
		save.CheckItem("ep", 28);
		save.CheckItem("ep", 73);
		save.CheckItem("ep_dlc1", 26);
		save.CheckItem("ep_dlc2", 31);
		db.ResetVar(Game.SM, dlc);
		Assert.Equal(new[] { dlc, store, storeBonus, customers, customerBonus, 5000, 0, 100000, 0, love1, love2, love3, fanInc, dlc1Bonus, dlc2Bonus },
			new[] { "$dlc", "$편의점자금", "$편수희보너스", "$손님수", "$방예나보너스", "$손님지갑", "$아델라보너스", "$소지금", "$솔로보너스",
				"$편수희호감도", "$아델라호감도", "$방예나호감도", "$팬클럽증가율", "$DLC1보너스", "$DLC2보너스" }.Select(db.GetVarInt));
	}

	// ---- scene descriptions (message boxes 8 and the save info) ----

	[Fact]
	public void SceneDescriptionComesFromItsEventItsAliasOrItsGroup()
	{
		var db = Boot();
		db.SetSytemStr("data_0", "staff roll");
		db.SetSytemStr("data_2", "stamps");
		db.SetSytemStr("data_5", "deliveries");
		db.GetGMEvent(4).scene = "2-15";
		Assert.Equal(db.GetGMEvent(2).desc, db.GetGMScene2Desc("1-02"));
		Assert.Equal(db.GetGMEvent(4).desc, db.GetGMScene2Desc("2-17"));   // 2-17 reads as 2-15
		Assert.Equal("staff roll", db.GetGMScene2Desc("STAFF"));           // though event 110 plays STAFF
		Assert.Equal("stamps", db.GetGMScene2Desc("sub_4"));
		Assert.Equal("deliveries", db.GetGMScene2Desc("dlc3_40"));
		Assert.Equal(db.GetReservedString(15), db.GetGMScene2Desc("9-99"));
		Assert.NotEqual(db.GetGMEvent(2).desc, db.GetGMEvent(4).desc);
		Assert.False(string.IsNullOrEmpty(db.GetReservedString(15)));
	}

	// ---- the data layer's misses, as the callers test for them ----

	[Fact]
	public void MissesGiveWhatTheCallersTestFor()
	{
		var db = Boot();
		var keys = db.GetVarKeys();
		// Unknown function, condition or left-hand variable: nothing runs, nothing is created.
		db.RunFunc("f_none");
		Run(db, "$없음=5;$없음+$소지금");
		Assert.False(db.CheckIf("if_none"));
		Assert.Equal(keys, db.GetVarKeys());
		Assert.Equal("", db.GetSytemStr("no_such_key"));   // callers call .IndexOf on it
		Assert.Null(db.GetNameColor("nobody"));             // LMText keeps the default colour
		// Keys come in the script's order, a new variable goes last, and the list handed out is a copy.
		Assert.Equal(new[] { "$이름", "$영업일", "$소지금" }, keys.Take(3));
		db.SetVar("$새변수", 1);
		keys.Clear();
		Assert.Equal("$새변수", db.GetVarKeys().Last());
	}
}
