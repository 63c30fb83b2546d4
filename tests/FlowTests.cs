/*
 * Drives the menu scenes one frame at a time and checks which levels they load, what GUI they draw
 * and what they store. Each test builds its objects with the SceneTest helpers, then advances
 * frames and feeds clicks or key releases through Input. It reads the results back from
 * Host.Levels, Host.Display, PlayerPrefs and a save file. Order matters: a popup or next scene
 * must be registered in Host.Scenes before the click that loads it, and the tests that record
 * clear times run a frame after Global() first.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FlowTests : SceneTest
{
	/// <summary>
	/// Counts the items in Host.Display whose kind and style both match, such as drawn level
	/// buttons or boxes of one skin style.
	/// </summary>
	static int Count(string kind, string style) { return Host.Display.Count(d => d.kind == kind && d.style == style); }

	[Fact]
	public void LogoLoadsTitleMutesAndGoesWhenDone()
	{
		// Sound 0 in PlayerPrefs is expected to mute the listener within the first two frames.
		PlayerPrefs.SetInt("Sound", 0);
		GameObject logo = Obj("Logo", typeof(LogoScript));
		// The logo's default clip lasts 1 s. After two 0.1 s frames the logo still exists; after
		// ten more (1.2 s in all) it is expected to be destroyed.
		Default(logo, 1f, "logo");
		Frames(2);
		Assert.Equal(new[] { "Title" }, Host.Levels);
		Assert.Equal(0, AudioListener.volume);
		Assert.True(logo);
		Frames(10);
		Assert.False(logo);
	}

	/// <summary>
	/// Builds the title screen: the global data object, a skin with the three styles the screen
	/// draws, a 1 s intro played by default, a click sound, and login and logout textures for the
	/// Facebook button.
	/// </summary>
	TitleMainScript Title()
	{
		Global();
		TitleMainScript t = Add<TitleMainScript>("TitleMain");
		t.TitleSkin = Skin("CopyRight", "TitleStartBtn", "OptionBtn");
		t.Title_Appear_Ani = Obj("TitleAppear").transform;
		Default(t.Title_Appear_Ani.gameObject, 1f, "intro");
		t.Start_Btn_Ani = Obj("StartBtnAni");
		t.SoundClick = t.gameObject.AddComponent<AudioSource>();
		t.FacebookBtnTex = Tex("facebook");
		t.FacebookLogoutBtnTex = Tex("facebook_logout");
		return t;
	}

	[Fact]
	public void TitleShowsStartAfterIntroAndStartsGame()
	{
		TitleMainScript t = Title();
		Frames(1);
		Assert.True(GlobalGameData.instance.Start_BGM.isPlaying);
		// After one 0.1 s frame the intro is still running, so no start button is drawn yet; ten
		// more frames (1.1 s) take it past its 1 s length.
		Assert.Null(Shown("TitleStartBtn"));
		Frames(10);
		Assert.NotNull(Shown("TitleStartBtn"));
		// A click at (15, 15) from the top left toggles the Facebook login: the first click logs
		// in and the second logs out.
		Click(15, 15);
		Assert.True(FacebookScript.isLogin);
		Click(15, 15);
		Assert.False(FacebookScript.isLogin);
		Click("TitleStartBtn");
		Assert.Equal("Title_Start", Host.Levels.Last());
	}

	[Fact]
	public void TitleOptionsBlockQuitAndEscapeQuitsSavingRecords()
	{
		TitleMainScript t = Title();
		Frames(2);
		Click("OptionBtn");
		Assert.Equal("OptionWindow", Host.Levels.Last());
		// While the option popup is open, the option button is not drawn and Escape is expected to
		// store nothing.
		Frames(1);
		Assert.Null(Shown("OptionBtn"));
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Null(PlayerPrefs.GetString("FireMonData", null));
		// Clearing bOptionWindow directly makes the next Escape act as on the bare title screen,
		// storing FireMonData in PlayerPrefs and writing SaveData.xml under Application.dataPath.
		t.bOptionWindow = false;
		string file = Path.Combine(Application.dataPath, "SaveData.xml");
		// Deleting the file first means any content read afterwards can only come from this
		// Escape.
		File.Delete(file);
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.NotNull(PlayerPrefs.GetString("FireMonData", null));
		Assert.Contains("LevelClearData", File.ReadAllText(file));
	}

	/// <summary>
	/// Builds the title-start object with two 2 s clips: its intro and the button push.
	/// </summary>
	GameObject TitleStart()
	{
		GameObject go = Obj("TitleStart", typeof(TitleStartScript));
		Clips(go, 2f, "intro", "push selectlevel button");
		return go;
	}

	[Fact]
	public void TitleStartLoadsSelectStageOnceAfterIntroThenAtOnce()
	{
		Global();
		TitleStart();
		// Five 0.1 s frames fall within the 2 s intro, so no level loads; twenty more (2.5 s in
		// all) pass it, and SelectStage is expected to load exactly once.
		Frames(5);
		Assert.Empty(Host.Levels);
		Frames(20);
		Assert.Equal(new[] { "SelectStage" }, Host.Levels);
		// On a second visit a single frame is enough to load SelectStage, so the intro wait
		// applies only the first time.
		Application.LoadLevel("Title_Start");
		TitleStart();
		Frames(1);
		Assert.Equal("SelectStage", Host.Levels.Last());
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal("Title", Host.Levels.Last());
	}

	/// <summary>
	/// Registers how the StageInfo and Loading scenes are built, then builds the select screen. The
	/// registrations come first because later clicks load those scenes by name.
	/// </summary>
	SelectStageScript SelectStage()
	{
		Host.Scenes["StageInfo"] = () =>
		{
			StageInfoScript info = Add<StageInfoScript>("StageInfo");
			info.StageInfoSkin = Skin("StageInfoBG", "StageInfoCancelBtn", "StageInfoPlayBtn", "lbl_Level", "lbl_BestRecord");
		};
		Host.Scenes["Loading"] = () => Obj("Loading", typeof(LoadingScript));
		SelectStageScript s = Add<SelectStageScript>("SelectStage");
		s.mySkin = Skin("selectLevelBG", "SelectStage_LeftBtn", "SelectStage_RightBtn", "SelectStageDisableBtn", "SelectStage_ClearMark", "OptionBtn");
		s.StageInfoSkin = Skin("StageInfoBG");
		return s;
	}

	// Level n of the page at row i, column j: its button's top left in 800x480 layout units.
	static void ClickLevel(int i, int j) { Click((185 + j * 461f / 4 + 1) * Screen.width / 800, (115 + i * 290f / 3 + 1) * Screen.height / 480); }

	[Fact]
	public void SelectStageUnlocksPagesAndOpensInfoForOpenLevels()
	{
		// A 1600x960 screen is twice the 800x480 layout, so ClickLevel doubles its layout units
		// and the option button's bottom right is expected at the screen corner.
		Screen.width = 1600;
		Screen.height = 960;
		Global();
		Frames(1);
		// Levels 1 and 13 of main stage 0 are marked cleared before the select screen is built.
		GlobalGameData.instance.RecordStageClearTime(0, 1, 500, 10);
		GlobalGameData.instance.RecordStageClearTime(0, 13, 500, 10);
		SelectStageScript s = SelectStage();
		Frames(1);
		// With twelve levels a page and level 1 cleared, page one is expected to show two open
		// buttons (levels 1 and 2), ten disabled boxes and one clear mark.
		Assert.Equal(2, Count("Button", ""));
		Assert.Equal(10, Count("Box", "SelectStageDisableBtn"));
		Assert.Equal(1, Count("Box", "SelectStage_ClearMark"));
		Assert.Null(Shown("SelectStage_LeftBtn"));
		// Row 0, column 2 is level 3, which is locked, so no StageInfo loads.
		ClickLevel(0, 2);
		Assert.DoesNotContain("StageInfo", Host.Levels);
		// Two right clicks reach page three (levels 25 to 36). Nothing there is open, and no right
		// button is drawn, so this is the last page.
		Click("SelectStage_RightBtn");
		Click("SelectStage_RightBtn");
		Frames(1);
		Assert.Null(Shown("SelectStage_RightBtn"));
		Assert.Equal(0, Count("Button", ""));
		// On page two, level 13 is cleared, so levels 13 and 14 are open and 13 carries the mark.
		Click("SelectStage_LeftBtn");
		Frames(1);
		Assert.Equal(2, Count("Button", ""));
		Assert.Equal(1, Count("Box", "SelectStage_ClearMark"));

		// Registers the popup scene before the option button's click loads it.
		OptionScene();
		Rect r = Shown("OptionBtn").rect;
		Assert.Equal(new[] { 1600f, 960f }, new[] { r.x + r.width, r.y + r.height });
		Click("OptionBtn");
		Assert.Equal("OptionWindow", Host.Levels.Last());
		// While the popup is open, a click on a level is expected to be ignored.
		ClickLevel(0, 1);
		Assert.Equal("OptionWindow", Host.Levels.Last());
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		// After Escape closes the popup, row 0, column 1 of page two is level 14.
		ClickLevel(0, 1);
		Assert.Equal("StageInfo", Host.Levels.Last());
		Assert.Equal(14, s.iClickStag_Sub);
	}

	[Fact]
	public void StageInfoShowsTheLevelsRecordsAndPlaysOrCancels()
	{
		Global();
		Frames(1);
		// Level 2 holds a 700 record and level 1 a 500. Row 0, column 1 of page one opens level
		// 2's info, which lists the first record with two decimals and the empty second place as a
		// dash.
		GlobalGameData.instance.RecordStageClearTime(0, 2, 700, 10);
		GlobalGameData.instance.RecordStageClearTime(0, 1, 500, 10);
		SelectStage();
		Frames(1);
		ClickLevel(0, 1);
		Frames(1);
		Assert.True(Texts(" < 0 - 2 > "));
		Assert.True(Texts(" < 1 > : 700.00"));
		Assert.True(Texts(" < 2 > :   - "));
		// Cancel removes the StageInfo object at once, without waiting for a frame.
		Click("StageInfoCancelBtn");
		Assert.False(GameObject.Find("StageInfo"));
		ClickLevel(0, 1);
		Frames(1);
		Click("StageInfoPlayBtn");
		Assert.False(GameObject.Find("StageInfo"));
		Frames(1);
		// StageInfo loads once per click. Play leads to Loading, which a frame later loads the
		// stage named main-sub, here 0-2.
		Assert.Equal(new[] { "StageInfo", "StageInfo", "Loading", "0-2" }, Host.Levels);
	}

	[Fact]
	public void LoadingLoadsTheStoredStageForRetryAndNext()
	{
		// StartStage stores 0-3. Retry reloads it and NextStage advances the sub number; each goes
		// through Loading, which loads the stage in the following frame.
		Host.Scenes["Loading"] = () => Obj("Loading", typeof(LoadingScript));
		GlobalGameData g = Global();
		g.StartStage(0, 3);
		Frames(1);
		g.ReTryStage();
		Frames(1);
		g.NextStage();
		Frames(1);
		Assert.Equal(new[] { "Loading", "0-3", "Loading", "0-3", "Loading", "0-4" }, Host.Levels);
	}

	[Fact]
	public void OptionsShowPrefsKeepOnePerPairAndStoreOnBack()
	{
		// Controller 1 is expected to draw the gyro toggle on and the joystick off. Sound is
		// unset, so the sound toggle is on and mute is off.
		PlayerPrefs.SetInt("Controller", 1);
		TitleMainScript t = Title();
		OptionScene();
		Frames(2);
		Click("OptionBtn");
		Frames(1);
		Assert.Equal(new[] { "Toggle off OptionBtn_Joystic", "Toggle on OptionBtn_Gyro", "Toggle off OptionBtn_Mute", "Toggle on OptionBtn_Sound" },
			Host.Display.Where(d => d.kind.StartsWith("Toggle")).Select(d => d.kind + " " + d.style));
		// Each pair keeps one choice. Turning the joystick on turns gyro off, and turning mute on
		// turns sound off and mutes the listener at once.
		Click("OptionBtn_Joystic");
		Click("OptionBtn_Mute");
		Assert.Equal(0, AudioListener.volume);
		Frames(1);
		Assert.Equal(new[] { "Toggle on OptionBtn_Joystic", "Toggle off OptionBtn_Gyro", "Toggle on OptionBtn_Mute", "Toggle off OptionBtn_Sound" },
			Host.Display.Where(d => d.kind.StartsWith("Toggle")).Select(d => d.kind + " " + d.style));
		// Back closes the popup and clears the title's bOptionWindow. It also stores Controller 0
		// and Sound 0; the 9 is only the default for a missing key.
		Click("OptionBtn_Back");
		Assert.False(GameObject.Find("OptionWindow"));
		Assert.False(t.bOptionWindow);
		Assert.Equal(0, PlayerPrefs.GetInt("Controller", 9));
		Assert.Equal(0, PlayerPrefs.GetInt("Sound", 9));
	}

	[Fact]
	public void OptionsStoreThePrefsWhenTheScreenUnderThemLeaves()
	{
		// Here the popup sits over the select screen, whose Escape goes to Title. The popup is
		// expected to close with it and still store the Sound 1 chosen.
		PlayerPrefs.SetInt("Sound", 0);
		Global();
		TitleStart();
		SelectStage();
		OptionScene();
		Frames(1);
		Click("OptionBtn");
		Frames(1);
		Click("OptionBtn_Sound");
		Assert.Equal(1, AudioListener.volume);
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal("Title", Host.Levels.Last());
		Assert.False(GameObject.Find("OptionWindow"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sound", 9));
	}

	[Fact]
	public void RecordsKeepTheTopThreeAndComeBackFromPrefs()
	{
		GlobalGameData g = Global();
		Frames(1);
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A comma decimal separator makes the stored 30.5 s have to read back as 30.5 under that
		// culture.
		CultureInfo.CurrentCulture = new CultureInfo("") { NumberFormat = { NumberDecimalSeparator = "," } };
		// Each return is the rank among the level's kept records. 300 ranks first (0), then 500
		// goes above it (0), and 100 is third (2). 50 falls outside the top three and gives -1,
		// and main stage 2 and level 37 are refused with -1 as well.
		Assert.Equal(0, g.RecordStageClearTime(0, 36, 300, 20));
		Assert.Equal(0, g.RecordStageClearTime(0, 36, 500, 30.5f));
		Assert.Equal(2, g.RecordStageClearTime(0, 36, 100, 5));
		Assert.Equal(-1, g.RecordStageClearTime(0, 36, 50, 5));
		Assert.Equal(-1, g.RecordStageClearTime(2, 1, 900, 5));
		Assert.Equal(-1, g.RecordStageClearTime(0, 37, 900, 5));
		// A new GlobalGameData reads the records back after a frame. Level 36 sits at index 35, in
		// order 500, 300, 100.
		Object.Destroy(g.gameObject);
		Global();
		Frames(1);
		LevelClearData.ClearTimeData[] top = GlobalGameData.instance.m_ClearData.ClearData[0][35];
		Assert.Equal(new[] { 500, 300, 100 }, top.Select(r => r.TotalScore));
		Assert.Equal(30.5f, top[0].RemainTime);
		CultureInfo.CurrentCulture = culture;

		// A FireMonData string that is not a record set is expected to leave the records at zero
		// rather than stop the load.
		PlayerPrefs.SetString("FireMonData", "1,2,3");
		Object.Destroy(GlobalGameData.instance.gameObject);
		Global();
		Frames(1);
		Assert.Equal(0, GlobalGameData.instance.m_ClearData.ClearData[0][0][0].TotalScore);
	}

	[Fact]
	public void EndingPlaysTheWalkAndLoadsEnding()
	{
		// On a 1024x768 screen the background's pixel inset is expected to be full size, offset by
		// minus half of each side: (-512, -384).
		Screen.width = 1024;
		Screen.height = 768;
		GameObject go = Obj("Ending", typeof(endingScript), typeof(GUITexture), typeof(ResizeEndingBG));
		Clips(go, 1f, "fireman_move_L");
		Frames(1);
		Assert.Equal("(-512, -384, 1024, 768)", go.guiTexture.pixelInset.ToString());
		go.SendMessage("playfiremanmoveL");
		Assert.True(go.animation.IsPlaying("fireman_move_L"));
		// Sending "end" is expected to load the ending level.
		go.SendMessage("end");
		Assert.Equal("ending", Host.Levels.Last());
	}
}
