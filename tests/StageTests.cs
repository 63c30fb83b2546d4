/*
 * Runs a stage built by StageScene frame by frame and checks play: control modes, the bow's
 * weapons, ball splits and items, player damage, the timer, the oxygen gauge and the result
 * window. Input goes in through Input's fields and SendMessage, and time advances with Frames.
 * State is read from the scripts' public fields, the Arrow and Ball tags, Host.Display and
 * Host.Levels. EndStage resets the host and rebuilds a stage, so one test can end several stages
 * in a row.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests : StageScene
{
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void StageStartSetsTimerBallsTunesAndControls(int iController)
	{
		// Sub-level 2, two balls and a 40 s limit. Controller 0 is expected to show both the
		// on-screen joystick and the fire button; controller 1 does not.
		Build(2, 2, 40, iController);
		// The title music is started so the stage can be seen stopping it.
		global.Start_BGM.Play();
		Frames(1);
		Assert.Equal(40, timer.fGameTime);
		Assert.Equal(new[] { 0, 1 }, Balls().Select(b => b.BallIndex));
		Assert.True(main.audio_BGM[0].isPlaying);
		Assert.False(global.Start_BGM.isPlaying);
		Assert.Equal(iController == 0, main.MoveJoystick.gameObject.active && main.FireBtn.gameObject.active);
	}

	[Fact]
	public void JoystickMovesPastDeadZoneAndFireButtonFires()
	{
		Build();
		Frames(2);
		float x = player.MoveController.position.x;
		// A deflection of 0.05 stays inside the dead zone and leaves the controller in place. 0.5
		// moves it right, and the player follows in x.
		main.MoveJoystick.position = new Vector2(0.05f, 0);
		Frames(2);
		Assert.Equal(x, player.MoveController.position.x);
		main.MoveJoystick.position = new Vector2(0.5f, 0);
		Frames(2);
		Assert.True(player.MoveController.position.x > x);
		Assert.Equal(player.MoveController.position.x, player.transform.position.x);
		main.MoveJoystick.position = new Vector2(0, 0);
		// A held fire button fires a single column at the player's x, to three decimals.
		main.FireBtn.bFingerDown = true;
		Frames(2);
		Assert.Equal(player.transform.position.x, Assert.Single(Columns()).transform.position.x, 3);
	}

	[Fact]
	public void TiltMovesByTheChangeAndATouchFires()
	{
		// Tilt moves by the change from the starting reading: going from 0.3 to -0.2 in y moves
		// right.
		Input.acceleration = new Vector3(0, 0.3f, 0);
		Build(iController: 1);
		Frames(2);
		float x = player.MoveController.position.x;
		Input.acceleration = new Vector3(0, -0.2f, 0);
		Frames(2);
		Assert.True(player.MoveController.position.x > x);
		// One touch fires a single column within three frames.
		Input.touchCount = 1;
		Frames(3);
		Assert.Single(Columns());
	}

	[Fact]
	public void DragFromThePlayerMovesAndReleaseFires()
	{
		Build(iController: 2);
		Frames(2);
		float x = player.MoveController.position.x;
		// Mode 2: a press at (600, 48) alone moves nothing. A press at (400, 48) dragged to 600
		// moves right, and the mouse release fires.
		Input.mousePosition = new Vector3(600, 48, 0);
		Input.mouseDown = true;
		Frames(2);
		Assert.Equal(x, player.MoveController.position.x);
		Input.mousePosition = new Vector3(400, 48, 0);
		Input.mouseDown = true;
		Frames(1);
		Input.mousePosition = new Vector3(600, 48, 0);
		Frames(2);
		Assert.True(player.MoveController.position.x > x);
		Input.mouseUp = true;
		Frames(1);
		Assert.Single(Columns());
	}

	[Fact]
	public void KeyboardMovesInEveryModeAndScreenEdgesStop()
	{
		Build(iController: 1);
		Frames(2);
		// The keyboard axis moves in tilt mode too. At x = -8.5, holding left leaves the
		// controller where it is.
		Input.axes["Horizontal"] = -1;
		Frames(2);
		Assert.True(player.MoveController.position.x < 0);
		player.MoveController.position = new Vector3(-8.5f, -4, 0);
		Frames(2);
		Assert.Equal(-8.5f, player.MoveController.position.x);
	}

	[Fact]
	public void BowFiresEachWeaponAndFallsBackAfterTenSeconds()
	{
		Build();
		Frames(1);
		// Single shot refuses a second column while the first is out; double shot allows two.
		bow.FireArrow(1);
		bow.FireArrow(1);
		Assert.Single(Columns());
		bow.ChangeWeapon(BowScript.E_FireArrowType.E_DoubleShot);
		bow.FireArrow(1);
		bow.FireArrow(1);
		Assert.Equal(2, Columns().Length);
		Columns().ToList().ForEach(c => Object.Destroy(c));
		// The columns were destroyed by hand, so the bow's count is cleared to let it fire again.
		bow.iCurHaveWaterPole = 0;

		bow.ChangeWeapon(BowScript.E_FireArrowType.E_MultiShot);
		bow.FireArrow(1);
		// Multi shot fires three columns. Their directions, in degrees from straight up and taken
		// from velocity, are -10, 0 and 10.
		Assert.Equal(new[] { -10f, 0f, 10f }, Columns().Select(c => (float)System.Math.Round(System.Math.Atan2(-c.rigidbody.velocity.x, c.rigidbody.velocity.y) * 180 / System.Math.PI)));
		Columns().ToList().ForEach(c => Object.Destroy(c));
		bow.ChangeWeapon(BowScript.E_FireArrowType.E_Automatic);
		bow.FireArrow(1);
		// Automatic is expected to have three columns after three 0.11 s frames and ten after ten
		// more.
		Frames(3, 0.11f);
		Assert.Equal(3, Columns().Length);
		Frames(10, 0.11f);
		Assert.Equal(10, Columns().Length);
		Assert.True(Texts("weapon5"));
		// A 10 s frame ends the automatic weapon: its icon weapon5 gives way to weapon1, and the
		// bow may fire again.
		Frames(1, 10);
		Assert.True(Texts("weapon1"));
		Assert.True(bow.isAbleFire());
		bow.ChangeWeapon(BowScript.E_FireArrowType.E_IcePost);
		bow.FireArrow(1);
		// Ice post fires a clone of the IcePost prefab.
		Assert.Equal("IcePost(Clone)", Columns().Last().name);
	}

	[Fact]
	public void ColumnSplitsBallVanishesAndFreesItsSlot()
	{
		Build();
		Frames(2);
		GameObject column = Fire();
		Assert.False(bow.isAbleFire());
		// A column that touches a ball is destroyed at once and frees the bow's slot, and its
		// disappear effect plays.
		Touch(column, Balls()[0].gameObject);
		Assert.False(column);
		Assert.Equal(0, bow.iCurHaveWaterPole);
		Assert.True(GameObject.Find("WaterPoleDisappear(Clone)").animation.IsPlaying("W_post_disappear2"));
		GameObject wind = Obj("Wind", typeof(SphereCollider));
		wind.tag = "Windy";
		column = Fire();
		// A Windy-tagged object does not destroy the column.
		Touch(column, wind);
		Assert.True(column);
	}

	[Fact]
	public void IcePostStopsOnABlockAndGoesAfterItsLife()
	{
		Build();
		Frames(2);
		bow.ChangeWeapon(BowScript.E_FireArrowType.E_IcePost);
		GameObject post = Fire();
		GameObject block = Obj("Block", typeof(SphereCollider));
		block.tag = "Block";
		// On a Block the post plays its stop clip and stays. It still exists 1.5 s later, is gone
		// within another second, and its slot is freed.
		Touch(post, block);
		Assert.True(post.animation.IsPlaying("W_fixedpost_stop"));
		Frames(15);
		Assert.True(post);
		Frames(10);
		Assert.False(post);
		Assert.Equal(0, bow.iCurHaveWaterPole);
	}

	[Fact]
	public void BulletLeavesAStrikeEffect()
	{
		Build();
		Frames(2);
		bow.ChangeWeapon(BowScript.E_FireArrowType.E_SingleShot);
		Touch(Fire(), Balls()[0].gameObject);
		Assert.True(GameObject.Find("StrikeEffect(Clone)"));
	}

	[Fact]
	public void HitSplitsBallsApartUntilTheLastStepPutsThemOut()
	{
		Build();
		Item_Drop_Script drop = Balls()[0].gameObject.AddComponent<Item_Drop_Script>();
		// A drop rate of 100 with one item is expected to drop that item on the first hit.
		drop.m_iDropRate = 100;
		drop.m_DropItems = new[] { Prefab("Item").transform };
		Frames(3);
		Balls()[0].Attacked();
		BallScript[] halves = Balls();
		Assert.Equal(2, halves.Length);
		// The halves move apart, the first to the right and the second to the left, and the second
		// is scaled to 1.8.
		Assert.True(halves[0].rigidbody.velocity.x > 0 && halves[1].rigidbody.velocity.x < 0);
		Assert.Equal(1.8f, halves[1].transform.localScale.x);
		Assert.True(GameObject.Find("Item(Clone)"));
		Frames(3);
		// Hitting the two halves gives four balls. Hitting those, at their third step, puts all of
		// them out and ends the game.
		foreach (BallScript b in halves) b.Attacked();
		Assert.Equal(4, Balls().Length);
		Assert.False(stage.isEndGame());
		Frames(3);
		foreach (BallScript b in Balls()) b.Attacked();
		Assert.Empty(Balls());
		Assert.True(stage.isEndGame());
	}

	[Fact]
	public void PauseFreezesBallsResumeGivesMotionBackAndSpeedIsCapped()
	{
		Build();
		Frames(1);
		BallScript ball = Balls()[0];
		// A (30, 40) velocity, 50 long, is capped to length 5 after a frame, keeping its
		// direction: (3, 4).
		ball.rigidbody.velocity = new Vector3(30, 40, 0);
		Frames(1);
		Assert.Equal(5, ball.rigidbody.velocity.magnitude, 3);
		// While paused, a position and velocity set by hand are undone and the timer stops. After
		// the pause the (3, 4) velocity returns and the timer runs again.
		main.GetBallPauseItem(1);
		Frames(2);
		Vector3 pos = ball.transform.position;
		ball.transform.position = new Vector3(3, 3, 0);
		ball.rigidbody.velocity = Vector3.zero;
		Frames(1);
		Assert.Equal(pos, ball.transform.position);
		Assert.True(timer.bTimeStop);
		Frames(10);
		Assert.Equal(new Vector3(3, 4, 0), ball.rigidbody.velocity);
		Assert.False(timer.bTimeStop);
	}

	[Fact]
	public void WinRecordsAndLoadsResultWindowWithTimeStopped()
	{
		Build();
		Frames(3);
		// Setting step 2 makes this hit the last one, so the only ball goes out and the stage is
		// won.
		Balls()[0].iCurrentPuntureStep = 2;
		Balls()[0].Attacked();
		Frames(1);
		Assert.True(main.bWin && main.bGameOver);
		// Rank 0 means the win became level 1's first record, holding the total score.
		Assert.Equal(0, main.iMyRecordRanking);
		Assert.Equal(combo.GetTotalPlayScore(), global.m_ClearData.ClearData[0][0][0].TotalScore);
		// The result window has not loaded 1.5 s after the win and has by 1.7 s, with time
		// stopped.
		Frames(14);
		Assert.NotEqual("ResultWindow", Host.Levels.Last());
		Frames(2);
		Assert.Equal("ResultWindow", Host.Levels.Last());
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void TimeoutLosesWithoutARecord()
	{
		// A 1 s limit ends within 1.3 s. The loss leaves level 1's first record at 0, and the
		// result window loads by 2.9 s.
		Build(fGameTime: 1);
		Frames(13);
		Assert.True(main.bGameOver);
		Assert.False(main.bWin);
		Assert.Equal(0, global.m_ClearData.ClearData[0][0][0].TotalScore);
		Frames(16);
		Assert.Equal("ResultWindow", Host.Levels.Last());
	}

	[Fact]
	public void OptionButtonPausesUntilReplayAndEscapeLeaves()
	{
		Build();
		OptionScene();
		Frames(1);
		// The option button loads the popup and stops time. Gyro chosen there hides the joystick
		// once Escape closes the popup and time runs again. A second Escape, with no popup open,
		// leaves for Title_Start.
		Click("OptionBtn");
		Assert.Equal("OptionWindow", Host.Levels.Last());
		Assert.Equal(0, Time.timeScale);
		Frames(1);
		Click("OptionBtn_Gyro");
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal(1, Time.timeScale);
		Assert.False(main.MoveJoystick.gameObject.active);
		Assert.NotEqual("Title_Start", Host.Levels.Last());
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal("Title_Start", Host.Levels.Last());
	}

	[Fact]
	public void ItemsSlowReversePauseShieldAddTimeAndBoom()
	{
		Build(iBalls: 2);
		Frames(3);
		// A rate of 0.5 for one unit halves Time.timeScale, which is back at 1 after 21 more
		// frames.
		main.SetBallSpeedRate(0.5f, 1);
		Assert.Equal(0.5f, Time.timeScale);
		Frames(21);
		Assert.Equal(1, Time.timeScale);

		// The reverse item turns the balls' constant force upward and places its effect at (0, 3,
		// 0). Eleven frames later the force points down again and the effect is at x = 10000.
		main.GetReverseMoveItem(1);
		Frames(1);
		Assert.True(Balls()[0].GetComponent<ConstantForce>().force.y > 0);
		Assert.Equal(new Vector3(0, 3, 0), main.ReverseEffect.position);
		Frames(11);
		Assert.True(Balls()[0].GetComponent<ConstantForce>().force.y < 0);
		Assert.Equal(10000, main.ReverseEffect.position.x);

		// The shield follows the player and cancels the time cost of a ball's touch. AddTime adds
		// exactly its 10 s.
		player.GetShieldItem();
		Input.axes["Horizontal"] = 1;
		Frames(2);
		Assert.Equal(player.transform.position.x, GameObject.Find("Shield(Clone)").transform.position.x, 3);
		float fRemain = timer.RemainTime();
		timer.AddTime(10);
		Assert.Equal(fRemain + 10, timer.RemainTime());
		Touch(Balls()[0].gameObject, player.gameObject);
		Assert.Equal(fRemain + 10, timer.RemainTime());

		// Boom splits both balls: two become four.
		main.Boom_Balls();
		Assert.Equal(4, Balls().Length);
	}

	[Fact]
	public void BallCostsTimeStunsAndBlinksDogStunsAndTimeoutKills()
	{
		// From a 57 s limit, a ball's touch is expected to leave exactly 50 s, stop the player for
		// a moment and blink its renderer. A second ball during that time costs nothing.
		Build(fGameTime: 57);
		Frames(3);
		GameObject dog = Obj("Dog", typeof(SphereCollider));
		dog.tag = "Dog";
		player.gameObject.SendMessage("OnTriggerEnter", Balls()[0].collider);
		Assert.Equal(50, timer.RemainTime(), 3);
		Input.axes["Horizontal"] = 1;
		Frames(1);
		float x = player.MoveController.position.x;
		Frames(1);
		Assert.Equal(x, player.MoveController.position.x);
		Frames(3);
		Assert.True(player.MoveController.position.x > x);
		Assert.Contains(false, Enumerable.Range(0, 4).Select(i => { Frames(1); return player.renderer.enabled; }));
		float fRemain = timer.RemainTime();
		player.gameObject.SendMessage("OnTriggerEnter", Balls()[0].collider);
		Assert.Equal(fRemain, timer.RemainTime());
		// After 20 more frames the blinking has ended with the renderer on. A Dog's touch then
		// holds the player still through the 19 frames checked.
		Frames(20);
		Assert.True(player.renderer.enabled);
		player.gameObject.SendMessage("OnTriggerEnter", dog.collider);
		Frames(1);
		x = player.MoveController.position.x;
		Frames(19);
		Assert.Equal(x, player.MoveController.position.x);

		GameObject ladder = Obj("Ladder", typeof(SphereCollider));
		ladder.tag = "Ladder";
		// On a ladder the move controller's body is kinematic only while the trigger stays.
		player.gameObject.SendMessage("OnTriggerStay", ladder.collider);
		Assert.True(player.MoveController.rigidbody.isKinematic);
		player.gameObject.SendMessage("OnTriggerExit", ladder.collider);
		Assert.False(player.MoveController.rigidbody.isKinematic);

		// Sixty 1 s frames run the time out. The player dies, a single DeadParticle clone is left,
		// and the player's collider is removed.
		Frames(60, 1);
		Assert.True(player.IsDie());
		Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "DeadParticle(Clone)");
		Assert.Null(player.GetComponent<SphereCollider>());
	}

	[Fact]
	public void TimerWarnsInTheLastTenSecondsAndStopsAtTimeout()
	{
		// With 12 s, the warning is silent at 1.9 s (10.1 s left) and playing at 2.1 s (9.9 s
		// left). It stops once the time is out.
		Build(fGameTime: 12);
		Frames(19);
		Assert.False(timer.audio_timeOut.isPlaying);
		Frames(2);
		Assert.True(timer.audio_timeOut.isPlaying);
		Frames(100);
		Assert.True(timer.IsTimeOut());
		Assert.False(timer.audio_timeOut.isPlaying);
	}

	[Fact]
	public void OxygenGaugeDrawsPipsAndFillAndDropsATankPerUnit()
	{
		Build(fGameTime: 60);
		LifeGageScript gauge = Add<LifeGageScript>("LifeGage");
		gauge.LifeGage = Tex("fill", 20, 100);
		gauge.LifeGageBG = Tex("gaugeBG");
		gauge.LifeGageUp = Tex("gaugeUp");
		gauge.RemainLifeImage = Tex("pip");
		gauge.OxgenTankDropEffet = Prefab("TankDrop").transform;
		// The numbers fit 10 s per unit. At 5.1 s, with 54.9 s left, five pips show and the 100 px
		// fill is near half. At 10.6 s, with 49.4 s left, four pips show and one tank has dropped.
		Frames(51);
		Assert.Equal(5, Host.Display.Count(d => d.text == "pip"));
		Assert.InRange(Host.Display.First(d => d.text == "fill").rect.height, 45, 55);
		Assert.Null(GameObject.Find("TankDrop(Clone)"));
		Frames(55);
		Assert.Equal(4, Host.Display.Count(d => d.text == "pip"));
		Assert.True(GameObject.Find("TankDrop(Clone)"));
	}

	/// <summary>
	/// Set when EndStage's registered ResultWindow scene is built.
	/// </summary>
	ResultWindowScript result;

	/// <summary>
	/// Resets the host and registers the result window and loading scenes, then builds a stage of
	/// the given level. The stage is won by putting the only ball out on its last step, or lost on
	/// a 1 s limit. Frames then run until ResultWindow loads, plus one more.
	/// </summary>
	void EndStage(bool bWin, int iSub = 1)
	{
		Host.Reset();
		Host.Scenes["ResultWindow"] = () =>
		{
			result = Add<ResultWindowScript>("ResultWindow");
			result.mySkin = Skin("popupCommonBG", "ResultWindowBG", "lbl_Failed", "lbl_Clear", "lbl_Record", "SelectStageBtn", "RetryBtn", "NextStageBtn", "BstRcdTxt", "BstNewRcdTxt");
			result.LoseWinNewRecordSound = new[] { result.gameObject.AddComponent<AudioSource>(), result.gameObject.AddComponent<AudioSource>() };
			result.SoundClick = result.gameObject.AddComponent<AudioSource>();
			result.RankingMark = Enumerable.Range(0, 4).Select(i => Tex("rank" + i)).ToArray();
			result.FbIcon = Tex("fb");
		};
		// A win: the last ball goes out on the fourth frame, with 59.03 s left, just after a whole second.
		Build(iSub, fGameTime: bWin ? 59.43f : 1);
		Host.Scenes["Loading"] = () => Obj("Loading", typeof(LoadingScript));
		Frames(3);
		if (bWin)
		{
			Balls()[0].iCurrentPuntureStep = 2;
			Balls()[0].Attacked();
		}
		for (int i = 0; i < 100 && Host.Levels.Last() != "ResultWindow"; i++) Frames(1);
		Frames(1);
	}

	[Fact]
	public void ResultWindowShowsAWinAndGoesToTheNextStage()
	{
		EndStage(true);
		// The second sound of the pair plays on a win; the first plays on a loss.
		Assert.True(result.LoseWinNewRecordSound[1].isPlaying);
		Assert.NotNull(Shown("lbl_Clear"));
		Assert.True(Texts("0 - 1"));
		int iTotal = combo.GetTotalPlayScore();
		// Right after loading, 400 is shown and no 0 yet. After 30 frames, 0, the 59 whole seconds
		// left and the total are all shown.
		Assert.True(Texts("400") && !Texts("0"));
		Frames(30);
		Assert.True(Texts("0") && Texts("59") && Texts(iTotal.ToString()));
		// The new best is listed first as "1. " and the total, with two rank0 marks drawn.
		Assert.StartsWith("1. " + iTotal, Shown("BstNewRcdTxt").text);
		Assert.Equal(2, Host.Display.Count(d => d.text == "rank0"));
		// A click at (591, 124) is expected to post to Facebook a text holding the total.
		Click(591, 124);
		Assert.Contains(iTotal.ToString(), FacebookScript.lastPost);
		Click("NextStageBtn");
		Frames(1);
		// Next stage goes through Loading to 0-2.
		Assert.Equal(new[] { "Loading", "0-2" }, Host.Levels.Skip(Host.Levels.Count - 2));
	}

	[Fact]
	public void ResultWindowOnALossOffersRetryAndNoNextStage()
	{
		EndStage(false);
		Assert.True(result.LoseWinNewRecordSound[0].isPlaying);
		Assert.NotNull(Shown("lbl_Failed"));
		Assert.Null(Shown("NextStageBtn"));
		// With no record, the best list shows a dash in first place.
		Assert.Equal("1.   - ", Shown("BstRcdTxt").text);
		Click("RetryBtn");
		Frames(1);
		Assert.Equal(new[] { "Loading", "0-1" }, Host.Levels.Skip(Host.Levels.Count - 2));
	}

	[Fact]
	public void ResultWindowAfterTheLastLevelLoadsTheEndingAndSelectGoesBack()
	{
		// After a win on level 36, Next loads the ending instead of a stage. Select returns to
		// Title_Start with the title music, and after a loss Escape returns there too.
		EndStage(true, 36);
		Click("NextStageBtn");
		Assert.Equal("ending", Host.Levels.Last());
		EndStage(true);
		Click("SelectStageBtn");
		Assert.Equal("Title_Start", Host.Levels.Last());
		Assert.True(global.Start_BGM.isPlaying);
		EndStage(false);
		Input.keysUp.Add(KeyCode.Escape);
		Frames(1);
		Assert.Equal("Title_Start", Host.Levels.Last());
	}
}
