// The store game and the phone, through the scene as the player builds it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with Game.Title or Hub, which starts a new game, so no test depends on state
/// left by another.
/// </summary>
public class StoreTests
{
	/// <summary>
	/// Read through Game.SM each time, so the helpers follow the game of the latest start.
	/// </summary>
	static LMGame G => Game.SM._game;
	static LMPhone Phone => G._Phone;
	static int Var(string name) => Game.DB.GetVarInt(name);
	static string Sys(string key) => Game.DB.GetSytemStr(key);

	// A new game of chapter dlc (0 = the base game; a chapter with its pack installed), then the
	// hub through the console.
	static void Hub(int dlc = 0)
	{
		// The base game runs without packs, while a chapter gets its pack from Game.Pack.
		Game.Title(dataPath: dlc == 0 ? null : Game.Pack(dlc));
		// After starting, "xotldkakstp" and then "scene game" lead to the hub. The assert stops
		// the test if the hub is not reached.
		Game.Do("call LMTitle.setBtn " + dlc, "call LMTitle.setTrigger Off", "xotldkakstp", "scene game");
		Assert.Equal("game", Game.SM.getScene());
	}

	// The message box on screen and its id.
	static int Msg() => Game.SM._msg.gameObject.activeSelf ? Game.SM._msg.getID() : 0;

	// Stocks the first item of each of the shelves, as the store menu does.
	static void Stock(params int[] shelves)
	{
		// Opens the stock menu. For each shelf, the test picks its slot, clicks item 0 and
		// confirms the box, then closes the menu with 0.
		Game.Do("call LMGame.OnSetShop 1");
		foreach (int s in shelves)
			Game.Do("call LMGame.OnSetShopSlot " + s, "call LMGame.OnClickShop 0", "call tse_SceneMgr.onMsgYes");
		Game.Do("call LMGame.OnSetShop 0");
	}

	// Opens the week, skips the counter and closes the paper with Space.
	static void Week()
	{
		// Opens the week, confirms box 10, skips the day counter and closes the paper with Space.
		// Callers stock a shelf first, because with every shelf empty OnOpen raises box 26
		// instead.
		Game.Do("call LMGame.OnOpen", "call tse_SceneMgr.onMsgYes", "call LMGame.SetShopskip", "key Space");
		Assert.Equal("Main", G.getGameState());
	}

	// Plays the scene that is running until the script hands back to the hub.
	static void PlayToHub()
	{
		// Presses Space up to 60 times and stops as soon as the hub returns. If 60 presses are not
		// enough, the assert after the loop fails.
		for (int i = 0; i < 60 && Game.SM.getScene() != "game"; i++)
			Game.Do("key Space");
		Assert.Equal("game", Game.SM.getScene());
	}

	[Fact]
	public void TheScriptsEndReachesTheHubWithItsLabelsShelvesCustomersPhoneAndGuide()
	{
		Game.Title();
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off", "xotldkakstp");
		// This reaches the hub through the script's own end scene, whereas Hub jumps there with
		// "scene game".
		Game.Do("scene 작품종료");
		Assert.Equal("game", Game.SM.getScene());
		Assert.Equal("First", G.getGameState());
		// The hub labels read day 1 and week 4.
		Assert.Equal(Sys("game_57_0") + "1" + Sys("game_57_1"), G._Main_Title.text);
		Assert.Equal(Sys("game_58_0") + "4" + Sys("game_58_1"), G._Main_Week.text);
		Assert.Contains(G.getMoney(10000000), G._Main_Store.text);
		Assert.Contains(G.getMoney(100000), G._Main_Money.text);
		Assert.All(G._Shop_Object, o => Assert.False(o.gameObject.activeSelf));
		Assert.True(G._Shop_Char_Node[1].activeSelf);                      // the quest giver
		Assert.False(Phone._Main_Btn[0].interactable);                      // locked until event 7
		Assert.True(G._Guide.activeSelf && G._Guide_Page[0].activeSelf);
		Assert.True(G._Main_Open.gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void StockingAShelfChargesTheFundAndShowsItsSprite()
	{
		Hub();
		// The returned listing names each UI path with its type and text, which lets the test
		// search it for slot names.
		string list = Game.Do("call LMGame.OnSetShop 1", "call LMGame.OnSetShopSlot 1");
		Assert.Contains("_Shop_Slot_obj0/_name Text \"" + Game.DB.GetGMStore(1).name + "\"", list);
		// Slot 1 shows "???" and cannot be clicked.
		Assert.Contains("_Shop_Slot_obj1/_name Text \"???\"", list);         // locked until day 8
		Assert.False(G._Shop_Slot_btn[1].interactable);
		Game.Do("call LMGame.OnClickShop 0");
		// Box 14 asks to confirm the purchase.
		Assert.Equal(14, Msg());
		string shelf = Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Contains("_Shop_Object0 Image [mart_01_snack_setting_00]", shelf);
		// Stocking takes 100000 from the 10000000 fund and writes the autosave.
		Assert.Equal(10000000 - 100000, Var("$편의점자금"));
		Assert.True(Game.DB.GetGMStore(1).use > 0);
		Assert.True(File.Exists(Path.Combine(Game.Save, "999.tss")));

		// Without the funds: notice 13, nothing bought.
		Game.DB.SetVar("$편의점자금", 1000);
		// The fund is set directly in the data, so UpdateData must run for the hub to read the new
		// 1000.
		G.UpdateData();
		Game.Do("call LMGame.OnSetShopSlot 2", "call LMGame.OnClickShop 0");
		Assert.Equal(13, Msg());
		// Shelf 2's first item is store entry 3. Its use stays 0 because box 13 refuses the
		// purchase.
		Assert.Equal(0, Game.DB.GetGMStore(3).use);
		Game.NoErrors();
	}

	[Fact]
	public void PromotionsAndTheBuyAllOfAllNine()
	{
		Hub();
		// The buy-all button appears only when all nine shelves are stocked.
		Stock(1, 2, 3, 4, 5, 6, 7, 8, 9);
		Game.Do("call LMGame.OnSetShop 2");
		Assert.True(G._Shop_All_btn.gameObject.activeSelf);
		int fund = Var("$편의점자금");
		// Cost and customers are summed over the nine promotions before buying, so they can be
		// compared with the changes afterwards.
		int cost = Enumerable.Range(0, 9).Sum(i => Game.DB.GetGMPromotion(G._Shop_Slot_ID[i]).money);
		int customers = Enumerable.Range(0, 9).Sum(i => Game.DB.GetGMPromotion(G._Shop_Slot_ID[i]).customer);
		// Index 999 is the buy-all button, which asks box 35.
		Game.Do("call LMGame.OnClickShop 999");
		Assert.Equal(35, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(fund - cost, Var("$편의점자금"));
		Assert.Equal(customers, Var("$손님변화"));
		Assert.All(G._Shop_Slot_obj, o => Assert.True(o._promotion.gameObject.activeSelf));
		// Once every promotion has run, the buy-all button hides.
		Assert.False(G._Shop_All_btn.gameObject.activeSelf);

		// One already run today: notice 16.
		Game.Do("call LMGame.OnClickShop 0");
		// Box 16 refuses a second promotion on the same day.
		Assert.Equal(16, Msg());
		Game.NoErrors();
	}

	[Fact]
	public void OnePromotionAsksFifteenAndAddsItsCustomers()
	{
		Hub();
		Stock(1);
		Game.Do("call LMGame.OnSetShop 2");
		// With only shelf 1 stocked, buy-all stays hidden and the promotion slot for the empty
		// shelf is locked.
		Assert.False(G._Shop_All_btn.gameObject.activeSelf);                // not all nine stocked
		Assert.False(G._Shop_Slot_btn[1].interactable);                     // shelf 2 empty
		Game.Do("call LMGame.OnClickShop 0");
		Assert.Equal(15, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(Game.DB.GetGMPromotion(1).customer, Var("$손님변화"));
		// The promotion's use counter goes from 0 to 1.
		Assert.Equal(1, Game.DB.GetGMPromotion(1).use);
		Game.NoErrors();
	}

	[Fact]
	public void OpeningTheWeekCountsSevenDaysThenShowsThePaper()
	{
		Hub();
		Game.Do("call LMGame.OnOpen");
		Assert.Equal(26, Msg());                                           // every shelf empty
		Game.Do("call tse_SceneMgr.onMsgNo");
		Stock(1);
		Game.Do("call LMGame.OnOpen");
		Assert.Equal(10, Msg());
		// After 1.5 s of the week the counter is still running, on a day between 2 and 6.
		string counting = Game.Do("call tse_SceneMgr.onMsgYes", "wait 1.5");
		Assert.Equal("Open", G.getGameState());
		Assert.True(G._Open.activeSelf);
		Assert.InRange(int.Parse(G._Open_Day.text), 2, 6);                  // the day counter runs
		Assert.Contains("_Open/_Open_Costomer Text", counting);
		// Read during the week, this is the customer count for each of its seven days.
		int perDay = Var("$손님수");
		Game.Do("call LMGame.SetShopskip");                                 // a click skips
		Assert.Equal("Paper_s", G.getGameState());
		// $영업일 goes from 1 to 8 over the week's seven days.
		Assert.Equal(8, Var("$영업일"));
		Assert.Equal(perDay, Var("$전주손님"));
		// Sales are (5000 + item sale) × customers per day × 7. For example, with a sale of 1000
		// and 20 customers a day: 6000 × 20 × 7 = 840000.
		Assert.Equal((5000 + Game.DB.GetGMStore(1).sale) * perDay * 7, Var("$전주매출"));
		Assert.Contains((perDay * 7).ToString(), G._Paper_s_Store.text);
		Game.Do("key Space");
		Assert.Equal("Main", G.getGameState());
		Assert.Equal(Sys("game_57_0") + "8" + Sys("game_57_1"), G._Main_Title.text);
		Game.NoErrors();
	}

	[Fact]
	public void EveryFourthWeekThePayPaperTakesInsuranceIncomeTaxAndLivingCosts()
	{
		Hub();
		Stock(1);
		for (int i = 0; i < 3; i++)
			Week();
		Assert.Equal(22, Var("$영업일"));
		Assert.Equal(100000, Var("$소지금"));
		// Computed before the fourth week, from the customer count the earlier weeks left.
		int sales = (5000 + Game.DB.GetGMStore(1).sale) * Var("$손님수") * 7;
		// Stops before Space, while the pay paper (Paper_b) is still open.
		Game.Do("call LMGame.OnOpen", "call tse_SceneMgr.onMsgYes", "call LMGame.SetShopskip");
		Assert.Equal("Paper_b", G.getGameState());
		tse_DataMgr.GMBase b = Game.DB.GetGmbase();
		// The division comes first. The wage is Salary_min plus Salary2 for each whole Salary1 of
		// sales, capped at Salary_max.
		int wage = System.Math.Min(b.Salary_min + sales / b.Salary1 * b.Salary2, b.Salary_max);
		// Pay covers 8 hours on each of 20 days.
		int pay = wage * 8 * 20, tax = Game.DB.GetGmIncomeTax(pay);
		Assert.True(tax > 0);
		Assert.Equal(wage, Var("$시급"));
		// From the pay, the test takes tax_i percent, the income tax and the five fixed costs.
		Assert.Equal(100000 + pay - pay * b.tax_i / 100 - tax - b.house - b.phone - b.electric - b.trans - b.etc, Var("$소지금"));
		Assert.Contains(G.getMoney(tax), G._Paper_b_Salary1.text);
		Assert.Contains(G.getMoney(Var("$소지금")), G._Paper_b_Salary2.text);
		Game.Do("key Space");
		Assert.Equal(Sys("game_58_0") + "4" + Sys("game_58_1"), G._Main_Week.text);
		Game.NoErrors();
	}

	[Fact]
	public void VisitorsStandAtStockedShelvesAndTalkInBubbles()
	{
		Hub();
		// The quest giver sits in node 1 from the first day.
		Assert.Equal(Game.DB.GetGMQuest(1).vip, G._Shop_Char_ID[1]);         // the quest giver
		Stock(1, 2, 3, 4, 5, 6, 7, 8, 9);
		// Up to four weeks are played until some node from index 2 on is filled. Nodes 0 and 1 are
		// left out.
		for (int w = 0; w < 4 && !G._Shop_Char_Node.Skip(2).Any(n => n.activeSelf); w++)
			Week();                                                         // a refresh seats the visitors, each shelf at 50 %
		int talker = -1;
		// Waits up to 200 s of game time, in 1 s steps, for the first bubble to show.
		for (int i = 0; i < 200 && talker < 0; i++)
		{
			Game.Do("wait 1");
			talker = G._Shop_Char_Chat.FindIndex(c => c.activeSelf);
		}
		Assert.True(talker >= 0, "no chat bubble in 200 s");
		// Bubble i belongs to node i + 2.
		Assert.True(G._Shop_Char_Node[talker + 2].activeSelf);
		int who = G._Shop_Char_ID[talker + 2];
		string said = G._Shop_Char_Chat_Text[talker].text;
		// Only visitors under id 37 are checked against their data text. For the others, the test
		// only requires some text.
		if (who < 37)
			Assert.Equal(Game.DB.GetGMVip(who).text1, said);
		else
			Assert.False(string.IsNullOrEmpty(said));
		Game.NoErrors();
	}

	[Fact]
	public void AQuestIsOfferedAcceptedAndRewarded()
	{
		Hub();
		// Box 18 offers quest 1, and yes accepts it.
		Game.Do("call LMGame.OnSetQuest 0");
		Assert.Equal(18, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(1, Game.DB.GetGMQuest(1).accept);
		Assert.Equal(Game.DB.GetGMQuest(1).name, Phone._Quest_Obj[0]._name.text);
		Game.Do("call LMGame.OnClickPhone 0");
		// Box 19 says the quest is not done. No leads to the promotions, whose slot button then
		// shows.
		Assert.Equal(19, Msg());                                           // not done yet: to the promotions
		Game.Do("call tse_SceneMgr.onMsgNo");
		Assert.True(G._Shop_Slot_btn[0].gameObject.activeSelf);
		Stock(1);
		// Running shelf 1's promotion completes the quest.
		Game.Do("call LMGame.OnSetShop 2", "call LMGame.OnClickShop 0", "call tse_SceneMgr.onMsgYes");
		// Reopening the quest page marks it done.
		Game.Do("call LMGame.setPhoneTrigger Phone_Quest");
		Assert.True(Phone._Quest_Obj[0]._state.gameObject.activeSelf);
		Game.Do("call LMGame.OnClickPhone 0");
		Assert.Equal(20, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(1, Game.DB.GetGMQuest(1).clear);
		// Claiming the quest adds 10000, taking the money from 100000 to 110000.
		Assert.Equal(110000, Var("$소지금"));
		Assert.Equal(Sys("game_31"), Phone._Quest_Notice.text);
		Game.NoErrors();
	}

	[Fact]
	public void ThePhoneHomeLocksButtonsAndMarksNewMessagesAndOutings()
	{
		Hub();
		Game.Do("call LMGame.setPhoneTrigger Phone_Main");
		Assert.False(Phone._Main_Btn[0].interactable);
		Assert.False(Phone._Main_Btn[1].interactable);
		// The outing button stays locked before day 29.
		Assert.False(Phone._Main_Btn[4].interactable);                      // before day 29
		Assert.False(Phone._Main_Btn[5].gameObject.activeSelf);             // the DLC buttons
		Assert.True(Phone._Main_New[1].activeSelf);                         // an unread chat
		Assert.True(Phone._Main_New[2].activeSelf);                         // an outing
		// Reads both heroines' threads to the end, which clears the unread mark.
		foreach (string heroine in new[] { "Phone_Char_1", "Phone_Char_2" })
		{
			Game.Do("call LMGame.setPhoneTrigger Phone_Msg", "call LMGame.setPhoneTrigger " + heroine);
			for (int i = 0; i < 10; i++)
				Game.Do("key Space");
		}
		Game.Do("call LMGame.setPhoneTrigger Phone_Main");
		Assert.False(Phone._Main_New[1].activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void AnOutingCostsItsMoneyAndPlaysItsScene()
	{
		Hub();
		Game.Do("call LMGame.setPhoneTrigger Phone_Action");
		Assert.Equal(Game.DB.GetGMEvent(2).name, Phone._Act_Title[0].text);
		Game.Do("call LMGame.OnClickPhone 0");
		// Box 11 asks to pay for outing 0, which is event 2.
		Assert.Equal(11, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal("1-02", Game.SM.getScene());
		Assert.Equal(1, Game.DB.GetGMEvent(2).clear);
		// The hub reads Close while the outing's scene plays.
		Assert.Equal("Close", G.getGameState());
		PlayToHub();

		// Not enough money for the cafe that the walk opened, a week on (one heroine a day): notice 12.
		Stock(1);
		Week();
		// With no money left and UpdateData run, the cafe the walk unlocked is refused with box
		// 12.
		Game.DB.SetVar("$소지금", 0);
		G.UpdateData();
		Game.Do("call LMGame.setPhoneTrigger Phone_Action");
		// The cafe's slot is found by its event id 3, not by its position.
		Game.Do("call LMGame.OnClickPhone " + System.Array.IndexOf(Phone._Act_ID, 3));
		Assert.Equal(12, Msg());
		Game.NoErrors();
	}

	[Fact]
	public void AGiftRaisesAffectionOpensItsChatAndOnlyOneADay()
	{
		Hub();
		Game.Do("call LMGame.setPhoneTrigger Phone_Present");
		Assert.Equal(Game.DB.GetGMPresent(1).name, Phone._Present_Title[0].text);
		Game.Do("call LMGame.OnClickPhone 0");
		Assert.Equal(17, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		// The gift's price comes out of the 100000 the game starts with.
		Assert.Equal(100000 - Game.DB.GetGMPresent(1).money, Var("$소지금"));
		// The heroine's 10 starting points rise by the gift's love value.
		Assert.Equal(10 + Game.DB.GetGMPresent(1).love, Var("$편수희호감도"));
		Assert.Equal(101, Phone._Msg_Char_Data.id);                         // the reaction chat
		Assert.True(Phone._Msg_Chat.activeSelf);
		Game.Do("call LMGame.setPhoneTrigger Phone_Present", "call LMGame.OnClickPhone 1");
		// A second gift on the same day is refused with box 23.
		Assert.Equal(23, Msg());
		Game.NoErrors();
	}

	[Fact]
	public void TheMessengerAddsBubblesImagesAndEndsTheThread()
	{
		Hub();
		Game.Do("call LMGame.setPhoneTrigger Phone_Msg");
		Assert.True(Phone._Msg_Char_New1.activeSelf);
		string first = Game.Do("call LMGame.setPhoneTrigger Phone_Char_1");
		Assert.Contains("_Msg_Char_Node1(Clone)/_photo Image [heroine_portrait_icon1]", first);
		// Space and a tap in the middle add the player's line, which uses node 4, and an image.
		string more = Game.Do("key Space", "call LMGame.setPhoneTrigger Phone_Msg_Chat_Center");
		Assert.Contains("_Msg_Char_Node4(Clone)/_text Text", more);            // the player's line
		Assert.Contains("_img Image [suhi_01]", more);
		for (int i = 0; i < 10; i++)
			Game.Do("key Space");
		tse_DataMgr.GMMsg m = Game.DB.GetGMMsg(1);
		Assert.Equal(1, m.select);
		// Each line of the thread has been shown, and the closing line game_37 is among the nodes.
		Assert.Equal(m.data.Count, m.line);
		Transform chat = Phone._Msg_Char_Content.transform;
		Assert.Contains(Enumerable.Range(0, chat.childCount), i => chat.GetChild(i).GetComponent<LMChatNode>()._desc?.text == Sys("game_37"));
		Game.NoErrors();
	}

	[Fact]
	public void TheAffectionViewShowsPortraitPercentAndText()
	{
		Hub();
		string shown = Game.Do("call LMGame.setPhoneTrigger Phone_Some");
		Assert.Contains("_Some_Phone Image [heroine_portrait_1]", shown);
		// The percent is padded to a fixed width: five spaces before 10 and four before 100.
		Assert.Equal(Sys("game_49") + " :     10%", Phone._Some_Love.text);
		Assert.Equal(Game.DB.GetGMLoveText(1, 10), Phone._Some_Text.text);
		Game.DB.SetVar("$아델라호감도", 100);
		// Selecting heroine 2 reads the 100 that was just set, and the second check shows instead
		// of the first.
		Game.Do("call LMGame.OnClickPhone 2");
		Assert.Equal(Sys("game_49") + " :    100%", Phone._Some_Love.text);
		Assert.True(Phone._Some_Check2.activeSelf && !Phone._Some_Check1.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void TheBonusInfoListsTheEndingBonusesCarriedOver()
	{
		Hub();
		Game.Do("call LMGame.setPhoneTrigger Phone_Info");
		// With no bonuses, game_24 is shown alone.
		Assert.Equal(Sys("game_24"), Phone._Info_Text.text);
		Game.DB.SetVar("$솔로보너스", 500000);
		Game.Do("call LMGame.setPhoneTrigger Phone_Info");
		Assert.Contains(G.getMoney(500000), Phone._Info_Text.text);

		// The DLC2 bonus shows from 1 %, as its siblings do from 1.
		Hub(2);
		// Hub(2) starts a new game in chapter 2, whose info lists the DLC2 bonus.
		Game.DB.SetVar("$DLC2보너스", 1);
		Game.Do("call LMGame.setPhoneTrigger Phone_Info");
		Assert.Contains("+ 1%", Phone._Info_Text.text);
		Game.NoErrors();
	}

	[Fact]
	public void TheFanClubAppearsAfterItsEventGrowsWeeklyAndTakesGifts()
	{
		Hub(1);
		Assert.False(G._Fan.activeSelf);
		// Marks event 85 as cleared. The fan club appears at the next week.
		Game.DB.SetGMEventClear(85, 1);
		Stock(1);
		Week();
		Assert.True(G._Fan.activeSelf);
		// Members are 10 plus the growth rate as a percentage of 10. For example, a rate of 10
		// gives 10 + 100 / 100 = 11.
		Assert.Equal(10 + 10 * Var("$팬클럽증가율") / 100, Var("$팬클럽멤버"));
		Game.Do("call LMGame.setPhoneTrigger Phone_Present");
		// The fan gift is found by its id, 21.
		int gift = System.Array.IndexOf(Phone._Present_ID, 21);
		Game.Do("call LMGame.OnClickPhone " + gift);
		Assert.Equal(30, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(Game.DB.GetGMPresent(21).love, Var("$팬클럽보너스"));
		Assert.Equal(Game.DB.GetGMPresent(21).scene, Game.SM.getScene());  // the first one plays its scene
		Game.NoErrors();
	}

	[Fact]
	public void ThePointCardIsMadeThenUpgradedUnlockingAnItem()
	{
		Hub(2);
		Assert.False(G._Sq.activeSelf);
		// In chapter 2, gift 0 makes the card (box 38). Its points come from present 32's love
		// value.
		Game.Do("call LMGame.setPhoneTrigger Phone_Present", "call LMGame.OnClickPhone 0");
		Assert.Equal(38, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal(Game.DB.GetGMPresent(32).love, Var("$포인트"));
		PlayToHub();
		Assert.True(G._Sq.activeSelf && G._Sq_New.gameObject.activeSelf);
		// Box 39 offers the grade 1 upgrade. Yes plays dlc2_extra.
		Game.Do("call LMGame.OnClickPoint");
		Assert.Equal(39, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal("dlc2_extra", Game.SM.getScene());
		Assert.Equal(1, Var("$포인트등급"));
		PlayToHub();
		Assert.True(G._Sq_Up.interactable);                                 // 10 points reach grade 2
		Game.Do("call LMGame.OnClickPoint");
		// Reaching grade 2 shows box 40 at once, naming store item 87, and the grade is already 2
		// before any answer.
		Assert.Equal(40, Msg());
		Assert.Contains(Game.DB.GetGMStore(87).name, Game.SM._msg._notice_desc.text);
		Assert.Equal(2, Var("$포인트등급"));
		Game.NoErrors();
	}

	[Fact]
	public void ADeliveryScalesItsRequestItemIntoTheStore()
	{
		Hub(3);
		Game.Do("call LMGame.setPhoneTrigger Phone_Present");
		// The delivery is found by its id, 42, and box 44 confirms it.
		int item = System.Array.IndexOf(Phone._Present_ID, 42);
		Game.Do("call LMGame.OnClickPhone " + item);
		Assert.Equal(44, Msg());
		Game.Do("call tse_SceneMgr.onMsgYes");
		Assert.Equal("dlc3_33", Game.SM.getScene());
		PlayToHub();
		Assert.True(G._Shop_Request[0].activeSelf);
		// Back at the hub, the request image is still fading in. After 2 s its alpha and x scale
		// are both 1.
		Assert.True(G._Shop_Request_Image[0].color.a < 1f);                 // still fading in
		Game.Do("wait 2");
		Assert.Equal(1f, G._Shop_Request_Image[0].color.a);
		Assert.Equal(1f, G._Shop_Request_Image[0].rectTransform.localScale.x);
		Game.NoErrors();
	}

	[Fact]
	public void TheGuideShowsOnePageAtATimeAndEachOnce()
	{
		Hub();
		Assert.True(G._Guide_Page[0].activeSelf);
		// The save's "in" item 0 records that the first page has been seen.
		Assert.Equal(1, Game.SM._save.GetItem("in", 0)._clear);
		Stock(1);
		Week();                                                             // the guide is still open
		Assert.True(G._Guide_Page[0].activeSelf);
		Assert.Equal(1, G._Guide_Page.Count(p => p.activeSelf));
		// This is the same call the guide's close button makes.
		Game.Do("call LMGame._Guide.SetActive false");                       // its close button
		// Stocking again brings up a later page, shown alone and with text.
		Stock(2);
		int page = G._Guide_Page.FindIndex(p => p.activeSelf);
		Assert.True(page > 0);
		Assert.Equal(1, G._Guide_Page.Count(p => p.activeSelf));
		Assert.False(string.IsNullOrEmpty(G._Guide_Text[page].text));
		Game.NoErrors();
	}
}
