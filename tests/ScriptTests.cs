// Script playback: the new-game scene 1-01 and its follow-ups, played as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests play scenes through Game.Do lines and direct calls, then wait on widget states. The
/// text box reports 3 while typing and 4 once a line is complete. The choice box reports 2 while
/// its buttons wait, and name entry reports 2 while it waits for input. getPage counts from 0, so
/// page 5 in the comments is getPage 4.
/// </summary>
public class ScriptTests
{
	static tse_SceneMgr SM => Game.SM;
	static string Var(string name) => Game.DB.GetVar(name, 0);
	/// <summary>
	/// The current line of the normal text box, including its colour tags.
	/// </summary>
	static string Line => SM._text._textNText.text;

	// Korean (settings button 4) whatever the machine's language, then "new game" on the title.
	static void NewGame(params string[] settings)
	{
		// Button 4 is pressed before the extra settings, so any slider or toggle a test passes
		// applies to a Korean new game.
		Game.Title();
		Game.Do("call LMUI.OnSettingBtn 4");
		Game.Do(settings);
		Game.Do("call LMTitle.setBtn 0", "call LMTitle.setTrigger Off");
	}

	// Runs frames until the condition holds (at most the given seconds of game time).
	static void Until(Func<bool> done, float seconds = 10f)
	{
		// Steps at most seconds × 60 frames, so 10 seconds allow 600 steps. The final assert fails
		// the test if the condition never held.
		for (int i = 0; i < seconds * 60 && !done(); i++)
			EngineHost.Step();
		Assert.True(done());
	}

	// The skip button on page 1 of 1-01 (message 8, Yes): the choice on page 5.
	static void SkipToChoice()
	{
		// The skip is offered once page 1's line is complete. Message 8 answered Yes then runs to
		// the choice, whose buttons report state 2.
		Until(() => SM._text.getState() == 4);
		Game.Do("call tse_SceneMgr.setMsg 8", "call tse_SceneMgr.onMsgYes");
		Until(() => SM._select.getState() == 2);
		Assert.Equal(4, SM.getPage());
	}

	static void Console(params string[] lines)
	{
		// Passes each line straight to the console's input handler; unlike Game.Do, it does not
		// read Player.Changes afterwards.
		foreach (string line in lines)
			Player.Find<tse_ui_Console>().onInputText(line);
	}

	static string ConsoleText => tse_GameMgr.GetInstance.GetConsoleMgr().getConsoleText();

	static bool CgCleared(string file)
	{
		// Walks the cg items by index until GetItem stops returning an LMItem. It returns the
		// clear flag of the first item whose source matches, and false when none matches.
		for (int i = 0; SM._save.GetItem("cg", i) is LMSave.LMItem item; i++)
			if (item._source == file)
				return item._clear == 1;
		return false;
	}

	static LMImage ShownImage(string sprite) =>
		SM._imagePool.First(i => i.gameObject.activeSelf && i.GetComponent<SpriteRenderer>().sprite?.name == sprite);

	[Fact]
	public void NewGamePlaysScene101ThroughToTheShop()
	{
		NewGame();
		Game.Do("wait 1");
		Assert.Equal("1-01", SM.getScene());
		Assert.Equal(0, SM.getPage());
		Assert.Equal("track_sum_02", SM._sound._bgm.clip.name);
		Assert.True(SM._sound._bgm.isPlaying && SM._sound._bgm.loop);
		Assert.Equal("bell", SM._sound._fx.clip.name);
		Assert.Equal("bg_room", SM._backf.getSprite().name);
		ShownImage("ch_suhee");
		Assert.Equal("편수희", SM._text._textNHead.text);
		// A new game writes the autosave slot 999.tss at once and marks episode 0 cleared.
		Assert.True(File.Exists(Path.Combine(Game.Save, "999.tss")));
		Assert.Equal(1, SM._save.GetItemClear("ep", 0));

		Game.Do("key Space", "key Space");
		Until(() => SM._input.getState() == 2);
		Game.Do("set LMInput._inputText 철수", "call tse_SceneMgr.OnInput");
		Until(() => SM._text.getState() == 4);
		Assert.Contains("철수! 좋은 이름이네.", Line);
		Game.Do("key Space");
		Until(() => SM._select.getState() == 2);
		// The first OnSelect only marks the choice and the second click on the same button
		// confirms it.
		Game.Do("call tse_SceneMgr.OnSelect 1", "call tse_SceneMgr.OnSelect 1");
		Until(() => SM._text.getState() == 4);
		Assert.Contains("그래 그럼 나중에 하자.", Line);
		Game.Do("key Space", "wait 1", "call tse_SceneMgr.OnButton 0");
		Until(() => SM._text.getState() == 4);
		Assert.Contains("좋아 그럼 시작하자!", Line);
		Game.Do("key Space", "wait 2");
		Assert.Equal(7, SM.getPage());
		// Takes the text between the colour tags, leaving the spoken words with the entered name
		// filled in.
		Assert.Equal("안녕하세요 철수 씨.", SM._text._textNText.text.Split('>')[1].Split('<')[0]);
		Game.Do("key Space", "wait 2");
		// Page 9 uses the full-screen text and hides the name plate.
		Assert.Equal("가게 안이 조용해졌다.\n오늘은 손님이 많을 것 같다.", SM._text._textFText.text);
		Assert.False(SM._text._textNBackHead.gameObject.activeSelf);
		Game.Do("key Space", "wait 1");
		Assert.Equal(9, SM.getPage());
		// The normal box stays empty on page 9 because its line goes to the full-screen text only.
		Assert.Equal("", Line);
		Game.Do("key Space", "wait 1");
		Assert.Contains("그럼 다음에 또 봐요.", Line);
		Game.Do("key Space", "wait 2");
		Assert.Equal("1-01-2", SM.getScene());
		// Scene 1-01-2 sets $로또 to a value from 1 to 100.
		int lotto = int.Parse(Var("$로또"));
		Assert.InRange(lotto, 1, 100);
		Game.Do("key Space", "wait 2");
		Assert.Equal("game", SM.getScene());
		Assert.Equal("철수", Var("$이름"));
		Assert.Equal("10", Var("$편수희호감도"));
		Assert.Equal("2", Var("$선택"));
		Game.NoErrors();
	}

	[Fact]
	public void SpaceFinishesTheTypingThenMovesOn()
	{
		// Slider 0 at 0 slows the typing enough to catch state 3.
		NewGame("set LMUI._setting_slider[0] 0");
		Until(() => SM._text.getState() == 3);
		// The first Space completes the line at once without turning the page; the second moves to
		// page 1.
		Game.Do("key Space");
		Assert.Equal(4, SM._text.getState());
		Assert.EndsWith("은 처음이지?</color>", Line);
		Assert.Equal(0, SM.getPage());
		Game.Do("key Space");
		Assert.Equal(1, SM.getPage());
		Game.NoErrors();
	}

	[Fact]
	public void TextBoxShowsNamePlateColoursItalicsAndTheBlinkingCursor()
	{
		NewGame();
		Until(() => SM._text.getState() == 4);
		string name = Game.DB.GetNameColor("편수희");
		Assert.Equal("편수희", SM._text._textNHead.text);
		// The speaker's colour wraps the whole line, and the c1 colour wraps the highlighted word
		// inside it.
		Assert.Equal($"<color={name}>어서 와! <color={Game.DB.GetNameColor("c1")}>편의점</color>은 처음이지?</color>", Line);
		Assert.True(SM._text._textNBackHead.gameObject.activeSelf);
		UnityEngine.UI.Image cursor = SM._text._textCursor;
		Assert.True(cursor.gameObject.activeSelf);
		// The cursor blinks and turns, so half a second later both its alpha and its angle have
		// changed.
		float a0 = cursor.color.a, r0 = cursor.transform.localEulerAngles.z;
		Game.Do("wait 0.5");
		Assert.NotEqual(a0, cursor.color.a);
		Assert.NotEqual(r0, cursor.transform.localEulerAngles.z);

		// A line may end with a variable, and its name tag may follow another tag.
		SM._text.setFadein(new tse_DataMgr.ContentData { height = 220, text = "#1;#t=아델라;또 봐요#0; $이름;" }, false);
		// The line is checked right after this call without stepping frames.
		SM._text.setTextin(true, 0);
		Assert.Equal("아델라", SM._text._textNHead.text);
		// $이름 still holds the default 편식 because no name has been entered yet.
		Assert.Equal($"<color={Game.DB.GetNameColor("아델라")}><color={Game.DB.GetNameColor("c1")}>또 봐요</color> 편식</color>", Line);

		// A name in brackets is typed in italics: "[철]" becomes <i>철</i>, and the typing shows it
		// with the italic still open before it goes on.
		Game.Do("key Space", "key Space");
		Until(() => SM._input.getState() == 2);
		SM._input._inputText.text = "[철]";
		SM.OnInput();
		bool italicStep = false;
		// italicStep records whether any frame showed the name complete in italics, with the tag
		// closed, before the rest of the line typed on.
		Until(() => { italicStep |= Line == $"<color={name}><i>철</i></color>"; return SM._text.getState() == 4; });
		Assert.True(italicStep);
		Assert.Equal($"<color={name}><i>철</i>! 좋은 이름이네.</color>", Line);

		// The full-screen page 9 after page 8's compact box: its line goes to the full-screen text
		// only, and the backlog logs it from there.
		const string full = "가게 안이 조용해졌다.\n오늘은 손님이 많을 것 같다.";
		Game.Do("key Space");
		Until(() => SM._select.getState() == 2);
		Game.Do("call tse_SceneMgr.OnSelect 1", "call tse_SceneMgr.OnSelect 1", "wait 1", "key Space", "wait 1",
			"call tse_SceneMgr.OnButton 1", "wait 1", "key Space", "wait 2");
		// getPage 8 is the full-screen page 9, reached after the compact box on page 8.
		Assert.Equal(8, SM.getPage());
		Assert.Equal(full, SM._text._textFText.text);
		Assert.Equal("", Line);
		// As in the backlog test, entry 4 holds the line that Space has just left.
		Game.Do("key Space", "wheel 1");
		Assert.Equal(full, SM._ui._log_text[4].text);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(0, 6, "15", "1")]
	[InlineData(1, 5, "10", "2")]
	public void ChoiceNeedsASecondClickThenJumpsRunningItsFuncAndIf(int choice, int page, string liking, string chosen)
	{
		NewGame();
		SkipToChoice();
		// Clicking the other button and then this one still only marks it: the page stays 4 and
		// $선택 stays "0". The third click, on the marked button, confirms it.
		Game.Do($"call tse_SceneMgr.OnSelect {1 - choice}", $"call tse_SceneMgr.OnSelect {choice}");
		Assert.Equal(4, SM.getPage());
		Assert.Equal("0", Var("$선택"));
		Game.Do($"call tse_SceneMgr.OnSelect {choice}", "wait 1");
		Assert.Equal(page, SM.getPage());
		Assert.Equal(liking, Var("$편수희호감도"));
		Assert.Equal(chosen, Var("$선택"));
		// Both choices leave $소지금 at 101000, and afterwards the choice buttons are hidden.
		Assert.Equal("101000", Var("$소지금"));
		Assert.False(SM._select._selectButton[0].gameObject.activeSelf);
		Game.NoErrors();
	}

	[Theory]
	[InlineData(0, 6, "11", "101000", "3")]
	[InlineData(1, 7, "10", "102000", "3")]
	// Clicked while the buttons still fade in, the jump plays its page all the same.
	[InlineData(1, 7, "10", "102000", "0.1")]
	public void ImageButtonsHoldThePageUntilClicked(int button, int page, string liking, string money, string wait)
	{
		NewGame();
		SkipToChoice();
		Game.Do("call tse_SceneMgr.OnSelect 0");
		// The second click is a direct call, which behaves the same as the console form.
		SM.OnSelect(0);
		Game.Do("wait " + wait);
		Assert.Equal(6, SM.getPage());
		Assert.True(SM._buttonPool.All(b => b.gameObject.activeSelf));
		// After 0.1 s the clicked button is still fading in; after 3 s its fade has ended.
		Assert.Equal(wait != "3", SM._buttonPool[button].getFadeActive());
		// No line is shown while the buttons wait for a click.
		Assert.Equal("", Line);
		Game.Do($"call tse_SceneMgr.OnButton {button}", "wait 1");
		Assert.Equal(page, SM.getPage());
		Assert.Equal(liking, Var("$아델라호감도"));
		Assert.Equal(money, Var("$소지금"));
		Assert.Contains(button == 0 ? "좋아 그럼 시작하자!" : "안녕하세요", Line);
		Game.NoErrors();
	}

	[Fact]
	public void NameEntryStoresTheNameAndRefusesReservedAndLongNames()
	{
		NewGame();
		// Holding Ctrl for 3 seconds skips the lines and stops at the name entry on page 2.
		Game.Do("hold LeftControl 3");
		Until(() => SM._input.getState() == 2);
		Assert.Equal(2, SM.getPage());
		Game.Do("set LMInput._inputText 편수희", "call tse_SceneMgr.OnInput");
		// A name equal to the speaker's is refused with message 22, and a seven-character name
		// with message 21. The name stays 편식 and the page stays 2.
		Assert.Equal(22, SM._msg.getID());
		Assert.True(SM._msg.gameObject.activeSelf);
		Game.Do("key Space", "set LMInput._inputText 가나다라마바사", "call tse_SceneMgr.OnInput");
		Assert.Equal(21, SM._msg.getID());
		Assert.Equal("편식", Var("$이름"));
		Assert.Equal(2, SM.getPage());
		Game.Do("key Space", "set LMInput._inputText 영희", "call tse_SceneMgr.OnInput");
		Until(() => SM._text.getState() == 4);
		Assert.Equal("영희", Var("$이름"));
		Assert.Equal(3, SM.getPage());
		Assert.Contains("영희! 좋은 이름이네.", Line);
		Game.NoErrors();
	}

	[Fact]
	public void ImageFadeInMovesScalesTurnsAndShakesSidewaysAndTheBackgroundMovesOut()
	{
		NewGame();
		Game.Do("xotldkakstp");
		Console("scene 1-01-2 -1"); // a page before the first is clamped to it
		// Waits until a second pool image exists and is fading in; that is the CG.
		Until(() => SM._imagePool.Count > 1 && SM._imagePool[1].getFadeActive());
		LMImage cg = SM._imagePool[1];
		Transform t = cg.transform;
		// The move ends at the origin, keeping the image's own z.
		Vector3 end = new Vector3(0f, 0f, t.localPosition.z);
		float minScale = float.MaxValue, maxTurn = 0f;
		// The move runs from right to left; only the shake ever takes x back to the right.
		float x = float.MaxValue;
		bool back = false;
		while (cg.getFadeActive())
		{
			Assert.Equal(0f, t.localPosition.y, 4);
			// x only falls while the image moves left, so any rise beyond 1e-4 is the shake.
			back |= t.localPosition.x > x + 1e-4f;
			x = t.localPosition.x;
			minScale = Math.Min(minScale, t.localScale.x);
			// IEEERemainder maps 350° to -10°, so the absolute value is the turn away from
			// upright.
			maxTurn = Math.Max(maxTurn, (float)Math.Abs(Math.IEEERemainder(t.localEulerAngles.z, 360.0)));
			EngineHost.Step();
		}
		Assert.True(back);
		Assert.True(maxTurn > 10f);
		Vector3 scale = t.localScale;
		// At some point the scale falls below 60% of the final scale.
		Assert.True(minScale < scale.x * 0.6f);
		Assert.Equal(end, t.localPosition);
		Assert.Equal(0f, t.localEulerAngles.z);
		Assert.Equal("ecg_06_01", cg.GetComponent<SpriteRenderer>().sprite.name);
		Assert.True(CgCleared("ecg_06_01"));

		// Page 2 moves the background out to x 200, y 100: both axes go the same share of the way.
		Until(() => SM._text.getState() == 4);
		EngineHost.PressKey(KeyCode.Space);
		Until(() => SM._backf.getFadeActive());
		Transform bg = SM._backf.transform;
		int frames = 0;
		for (; SM._backf.getFadeActive(); frames++, EngineHost.Step())
			Assert.Equal(bg.localPosition.x / 2f, -bg.localPosition.y, 3);
		// More than 10 frames pass, so the move is gradual rather than a jump.
		Assert.True(frames > 10);
		Game.NoErrors();
	}

	[Fact]
	public void BackgroundCrossFadesBehindACircleMaskAndUnlocksItsCg()
	{
		NewGame();
		SkipToChoice();
		Game.Do("call tse_SceneMgr.OnSelect 0", "call tse_SceneMgr.OnSelect 0", "wait 1", "call tse_SceneMgr.OnButton 0");
		Until(() => SM._text.getState() == 4);
		Assert.False(CgCleared("ecg_04_01"));
		EngineHost.PressKey(KeyCode.Space);
		Until(() => SM._backf.getSprite()?.name == "ecg_04_01");
		Assert.Equal(7, SM.getPage());
		Assert.True(SM._backf.getFadeActive());
		// Unity names a copied material with a suffix, so only its start is compared.
		Assert.StartsWith("circle2", SM._backf.GetComponent<SpriteRenderer>().material.name);
		// The old background stays on the back layer while the new one fades in over it.
		Assert.Equal("bg_room", SM._backb.getSprite()?.name);
		// The character comes in behind its own circle mask, shown while the mask opens; a skip that
		// brings both in again opens both masks whole.
		LMImage adela = null;
		// The assignment inside the lambda keeps the first image found fading, for use below.
		Until(() => (adela = SM._imagePool.FirstOrDefault(i => i.getFadeActive())) != null);
		Game.Do("wait 0.1");
		SpriteRenderer image = adela.GetComponent<SpriteRenderer>(), back = SM._backf.GetComponent<SpriteRenderer>();
		// The sprite is fully opaque while the mask value is between 0.1 and 0.9, so the mask
		// alone reveals it.
		Assert.Equal(1f, image.color.a);
		Assert.InRange(image.material.GetFloat("_AlphaMask"), 0.1f, 0.9f);
		SM._backf.setFadein(new tse_DataMgr.BGData { name = "cg_bg", fadeType = "circle", time = 800 }, true);
		adela.setFadein(new tse_DataMgr.ImageData { name = "ch_adela", x = 340, width = 600, height = 720, fadeType = "circle", time = 500 }, true, 0);
		Assert.Equal((0f, 0f), (back.material.GetFloat("_AlphaMask"), image.material.GetFloat("_AlphaMask")));
		Until(() => !SM._backf.getFadeActive());
		Until(() => SM._text.getState() == 4);
		Assert.StartsWith("circle2", ShownImage("ch_adela").GetComponent<SpriteRenderer>().material.name);
		Assert.True(CgCleared("ecg_04_01"));
		Game.NoErrors();
	}

	[Fact]
	public void MusicCrossFadesAndEachChannelTakesItsSlider()
	{
		Game.Title();
		// Slider 2 sets music volume, slider 3 voice, and slider 1 effects.
		Game.Do("call LMUI.OnSettingBtn 4", "set LMUI._setting_slider[2] 0.5", "set LMUI._setting_slider[3] 0.25", "set LMUI._setting_slider[1] 0.75");
		Assert.Equal("track_sum_01", SM._sound._bgm.clip.name);
		Assert.Equal(0.5f, SM._sound._bgm.volume);
		Game.Do("call LMTitle.setBtn 0");
		SM._title.setTrigger("Off");
		// The title music is faded down before the clip is switched; the new clip then plays at
		// the slider volume.
		Until(() => SM._sound._bgm.volume < 0.4f, 2f);
		Assert.Equal("track_sum_01", SM._sound._bgm.clip.name);
		Until(() => SM._sound._bgm.clip.name == "track_sum_02", 2f);
		Assert.Equal(0.5f, SM._sound._bgm.volume);
		Assert.Equal("p_001", SM._sound._voice.clip.name);
		Assert.Equal(0.25f, SM._sound._voice.volume);
		Assert.Equal(0.75f, SM._sound._fx.volume);
		string init = File.ReadAllText(Path.Combine(Game.Save, "init.tss"));
		Assert.Contains("bgmvolume", init);
		Assert.Contains("0.25", init);
		Game.NoErrors();
	}

	[Fact]
	public void CommentsPlayVoiceAndEffectAndTheStaffMovieEndsWithAClick()
	{
		NewGame();
		Game.Do("xotldkakstp");
		Console("scene 1-01 7");
		Game.Do("wait 1");
		Assert.Equal("a_001", SM._sound._voice.clip.name);
		Assert.Equal("door", SM._sound._fx2.clip.name);

		Console("scene STAFF");
		Game.Do("wait 0.2");
		Assert.True(SM._movie.gameObject.activeSelf);
		Assert.Equal("staff", SM._movie.clip.name);
		// The staff movie plays its sound at the music volume.
		Assert.Equal(SM._sound.GetBgmVolume(), SM._movie.GetDirectAudioVolume(0));
		Assert.Equal("STAFF", SM.getScene());
		// Waits up to 30 s of game time, 1800 steps, until the scene becomes game; the movie
		// object is hidden by then.
		Until(() => SM.getScene() == "game", 30f);
		Assert.False(SM._movie.gameObject.activeSelf);
		Game.NoErrors();
	}

	[Fact]
	public void HoldingCtrlSkipsToTheNameEntryAndTheSkipButtonToTheChoice()
	{
		NewGame();
		Game.Do("hold LeftControl 3");
		Assert.Equal(2, SM.getPage());
		Assert.Equal(1, SM._save.GetItemClear("ep", 0));
		// Nothing to skip to while the name entry waits: message 8 is refused.
		Game.Do("call tse_SceneMgr.setMsg 8");
		// While the name entry waits, setMsg 8 shows no message.
		Assert.False(SM._msg.gameObject.activeSelf);

		NewGame();
		Until(() => SM._text.getState() == 4);
		Game.Do("call tse_SceneMgr.setMsg 8");
		Assert.Equal(8, SM._msg.getID());
		Assert.True(SM._msg.gameObject.activeSelf);
		Game.Do("call tse_SceneMgr.onMsgYes", "wait 1");
		Assert.Equal(4, SM.getPage());
		Assert.Equal(2, SM._select.getState());
		// Entered mid-way, the scene rebuilds its background and the character still on screen.
		Assert.Equal("bg_room", SM._backf.getSprite().name);
		ShownImage("ch_suhee");

		// Held from page 6, the skip stops at page 7's two buttons, which wait for a click.
		Game.Do("call tse_SceneMgr.OnSelect 1", "call tse_SceneMgr.OnSelect 1", "wait 1", "hold LeftControl 4", "wait 4");
		// A 4-second hold from getPage 4 ends at getPage 6 with both buttons waiting.
		Assert.Equal(6, SM.getPage());
		Assert.True(SM._buttonPool.All(b => b.gameObject.activeSelf));
		Assert.Equal("10", Var("$아델라호감도"));
		Game.Do("call tse_SceneMgr.OnButton 1", "wait 1");
		Assert.Equal(7, SM.getPage());
		Assert.Equal("102000", Var("$소지금"));
		Game.NoErrors();
	}

	[Fact]
	public void AutoPlayAdvancesAfterTheTextAtTheSliderSpeed()
	{
		NewGame("call LMUI.OnSettingBtn 1", "set LMUI._setting_slider[0] 1");
		Until(() => SM._text.getState() == 3);
		int frames = 0;
		Until(() => { frames++; return SM._text.getState() == 4; });
		// At text speed 1 a line finishes typing in under 30 frames.
		Assert.True(frames < 30, frames + " frames");
		// Auto-play reaches the name entry within 12 s without any key.
		Until(() => SM._input.getState() == 2, 12f);
		Assert.Equal(2, SM.getPage());
		string init = File.ReadAllText(Path.Combine(Game.Save, "init.tss"));
		Assert.Contains("textevent", init);
		Assert.Equal("1", SM._save.GetInit("textevent"));
		Assert.Equal("1", SM._save.GetInit("textspeed"));
		Game.NoErrors();
	}

	[Fact]
	public void RightClickHidesAndShowsTheTextBox()
	{
		NewGame();
		Until(() => SM._text.getState() == 4);
		Game.Do("rclick");
		Assert.False(SM._text.gameObject.activeSelf);
		Assert.False(SM._main_btn.activeSelf || SM._skip_btn.activeSelf);
		Game.Do("rclick");
		Assert.True(SM._text.gameObject.activeSelf && SM._main_btn.activeSelf && SM._skip_btn.activeSelf);
		// The third right click hides the box, and Space then only shows it again without turning
		// the page.
		Game.Do("rclick", "key Space");
		Assert.True(SM._text.gameObject.activeSelf);
		Assert.Equal(0, SM.getPage());
		Game.NoErrors();
	}

	[Fact]
	public void WheelOpensTheBacklogAndItsButtonReplaysTheVoice()
	{
		NewGame();
		Until(() => SM._text.getState() == 4);
		string first = Line;
		Game.Do("key Space");
		Until(() => SM._text.getState() == 4);
		// Stopping the voice first means only the log button can be playing p_001 afterwards.
		SM._sound.StopVoice();
		Game.Do("wheel 1");
		Assert.Equal("Log_Tab", SM._ui.getState());
		Assert.Equal("편수희", SM._ui._log_name[4].text);
		Assert.Equal(first, SM._ui._log_text[4].text);
		Assert.True(SM._ui._log_btn[4].gameObject.activeSelf);
		Assert.False(SM._ui._log_btn[3].gameObject.activeSelf);
		SM._ui.OnLogVoice(4);
		Assert.Equal("p_001", SM._sound._voice.clip.name);
		Assert.True(SM._sound._voice.isPlaying);
		Game.Do("rclick");
		Assert.Equal("Close", SM._ui.getState());
		Game.NoErrors();
	}

	[Fact]
	public void ConditionsDecideWhetherTheIfRuns()
	{
		NewGame();
		Game.Do("xotldkakstp", "var $편수희호감도 0", "if if_like");
		// The console's if command prints False with liking at 0.
		Assert.EndsWith(" False \n", ConsoleText);
		SkipToChoice();
		Game.Do("call tse_SceneMgr.OnSelect 0", "call tse_SceneMgr.OnSelect 0", "wait 1");
		Assert.Equal(6, SM.getPage());
		// Choice 0 took liking from 0 to 5, where the choice test took it from 10 to 15, so the
		// choice adds 5. Money stays 100000 here, against 101000 in the choice test.
		Assert.Equal("5", Var("$편수희호감도"));
		Assert.Equal("1", Var("$선택"));
		Assert.Equal("100000", Var("$소지금"));
		Game.Do("var $편수희호감도 15", "if if_like");
		Assert.EndsWith(" True \n", ConsoleText);
		Game.Do("func f_end");
		// f_end sets $로또 to a value from 1 to 100.
		Assert.InRange(int.Parse(Var("$로또")), 1, 100);
		Game.NoErrors();
	}
}
