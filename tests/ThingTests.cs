/*
 * Tests for stage objects and small scene scripts, run on the StageScene base. Each test creates
 * objects with the components under test, steps frames, and sends Unity messages such as
 * OnTriggerStay straight to the objects. It then checks positions, velocities, animations, audio,
 * and whether objects still exist. Where the base state is needed, Build sets it up, and main,
 * combo, player and Host come from the base. Assert.False on an object uses Unity's bool
 * conversion, which is false once the object is destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ThingTests : StageScene
{
	/// <summary>
	/// The Rigidbody and SphereCollider are appended after the caller's types, and the object
	/// starts at (0, 1, 0); the ladder test measures its lift from that y of 1.
	/// </summary>
	static GameObject Mover(string name, string tag, params System.Type[] types)
	{
		GameObject go = Obj(name, types.Concat(new[] { typeof(Rigidbody), typeof(SphereCollider) }).ToArray());
		go.tag = tag;
		go.transform.position = new Vector3(0, 1, 0);
		return go;
	}

	/// <summary>
	/// Gives a collider whose name and tag are both the given tag, so it can be passed as the other
	/// collider in trigger messages.
	/// </summary>
	static GameObject Tagged(string tag)
	{
		GameObject go = Obj(tag, typeof(SphereCollider));
		go.tag = tag;
		return go;
	}

	[Fact]
	public void BirdEntersFlapsInwardAndDiesOnABall()
	{
		Build();
		GameObject bird = Mover("Bird", "Bird", typeof(AudioSource), typeof(BirdScript));
		Clips(bird, 0.5f, "Bird_Fly", "Bird_Die");
		Frames(3);
		float x = bird.transform.position.x;
		// After three frames the bird is expected at x = 6 or -6, and the sign of x records which
		// side it came in from.
		Assert.Equal(6, System.Math.Abs(x));
		bird.SendMessage("AddWigsFlapForce");
		// A negative product means the velocity points away from the entry side, toward the
		// middle: with x = 6, velocity.x must be below zero.
		Assert.True(bird.rigidbody.velocity.x * x < 0);
		bird.SendMessage("OnTriggerStay", Tagged("Windy").GetComponent<Collider>());
		Assert.Equal(3, bird.animation["Bird_Fly"].speed);
		main.GetBallPauseItem(1);
		Frames(1);
		// One frame after the ball-pause item, the bird's velocity is expected to be exactly zero.
		Assert.Equal(Vector3.zero, bird.rigidbody.velocity);
		Touch(bird, Balls()[0].gameObject);
		Assert.Equal(2, Balls().Length);
		// Dying is checked as three effects at once: the die clip playing, the collider disabled
		// and the tag cleared to Untagged.
		Assert.True(bird.animation.IsPlaying("Bird_Die") && !bird.collider.enabled && bird.tag == "Untagged");
		Frames(60);
		Assert.False(bird);
	}

	[Fact]
	public void ShotBirdKeepsTheHitComboDropsAnItemAndGoesUnseen()
	{
		Build();
		GameObject bird = Mover("Bird", "Bird", typeof(AudioSource), typeof(BirdScript), typeof(Item_Drop_Script));
		Clips(bird, 0.5f, "Bird_Fly", "Bird_Die");
		// With a drop rate of 100 and a single prefab, the test expects the Item clone on the
		// first hit.
		bird.GetComponent<Item_Drop_Script>().m_iDropRate = 100;
		bird.GetComponent<Item_Drop_Script>().m_DropItems = new[] { Prefab("Item").transform };
		Frames(3);
		Touch(Fire(), bird);
		Assert.True(GameObject.Find("Item(Clone)"));
		Touch(Fire(), Balls()[0].gameObject);
		// After one fire hit on the bird and one on a ball, the combo score is expected to be 200.
		Assert.Equal(200, combo.GetHitComboScore());
		GameObject other = Mover("Bird2", "Bird", typeof(AudioSource), typeof(BirdScript));
		other.SendMessage("OnBecameInvisible");
		// No frame is stepped, so the object must be gone right after the message.
		Assert.False(other);
	}

	[Fact]
	public void SnakeEntersPushesOnUnlessPausedAndRunsAway()
	{
		Build();
		// The snake is tagged Dog, not Snake.
		GameObject snake = Mover("Snake", "Dog", typeof(SnakeScript));
		Clips(snake, 0.5f, "Snake_Move", "Snake_Move2");
		Frames(3);
		float x = snake.transform.position.x;
		Assert.Equal(6, System.Math.Abs(x));
		snake.SendMessage("AddMoveForce");
		Assert.True(snake.rigidbody.velocity.x * x < 0);
		main.GetBallPauseItem(1);
		Frames(1);
		// While the pause is active, AddMoveForce is expected to leave the velocity at zero.
		snake.SendMessage("AddMoveForce");
		Assert.Equal(Vector3.zero, snake.rigidbody.velocity);
		Touch(snake, player.gameObject);
		Assert.True(snake.animation.IsPlaying("Snake_Move2") && !snake.collider.enabled);
		snake.SendMessage("AddRunAwayForce");
		Frames(1);
		// A positive product means the snake now moves back toward the side it entered from.
		Assert.True(snake.rigidbody.velocity.x * x > 0);
	}

	[Fact]
	public void WindStartsAtASideMovesInFadesPushesAndGoesUnseen()
	{
		// No Build call here; the wind needs none of the stage state.
		GameObject wind = Obj("Wind", typeof(AudioSource), typeof(Renderer), typeof(SphereCollider), typeof(WindZone));
		Frames(1);
		float x = wind.transform.position.x;
		// After one frame the wind sits at an edge, between 9.8 and 10 from the middle on either
		// side.
		Assert.InRange(System.Math.Abs(x), 9.8f, 10);
		Assert.True(wind.audio.isPlaying);
		Frames(10);
		Assert.True(System.Math.Abs(wind.transform.position.x) < 10);
		Assert.InRange(wind.renderer.material.color.a, 0.4f, 0.6f);
		// Stopping the sound by hand and seeing it play again ten frames later shows the wind
		// restarts its audio.
		wind.audio.Stop();
		Frames(10);
		Assert.True(wind.audio.isPlaying);
		// Alpha goes from about 0.5, up to about 1, then back to 0.4–0.7. The fade therefore runs
		// up and down rather than once.
		Assert.InRange(wind.renderer.material.color.a, 0.95f, 1.1f);
		Frames(10);
		Assert.InRange(wind.renderer.material.color.a, 0.4f, 0.7f);
		GameObject body = Mover("Body", "Untagged");
		wind.SendMessage("OnTriggerStay", body.collider);
		Assert.True(body.rigidbody.velocity.x * x < 0);
		wind.SendMessage("OnBecameInvisible");
		Assert.False(wind);
	}

	[Fact]
	public void LadderLiftsBodiesAndHoldsThemKinematicUntilTheyLeave()
	{
		GameObject ladder = Obj("Ladder", typeof(SphereCollider), typeof(LadderScript));
		Clips(ladder, 1, "ladder");
		GameObject body = Mover("Body", "Untagged");
		Frames(1);
		Assert.True(ladder.animation.isPlaying);
		ladder.SendMessage("OnTriggerStay", body.collider);
		Assert.True(body.rigidbody.isKinematic);
		// A single OnTriggerStay lifts the body from y 1 to 1.1, checked to three decimals.
		Assert.Equal(1.1f, body.transform.position.y, 3);
		ladder.SendMessage("OnTriggerExit", body.collider);
		Assert.False(body.rigidbody.isKinematic);
	}

	[Fact]
	public void BlockSwingsAndCarriesWhatRestsOnIt()
	{
		BlockMoveScript block = Add<BlockMoveScript>("Block");
		block.MoveDist = 100;
		GameObject rider = Mover("Rider", "Untagged");
		Frames(10);
		Assert.True(block.transform.position.x > 0);
		block.gameObject.SendMessage("OnCollisionStay", new Collision(rider));
		// The rider, which starts at x 0, is expected at sin(1) after one OnCollisionStay from the
		// block.
		Assert.Equal(Mathf.Sin(1) * 1, rider.transform.position.x, 3);
		Frames(53);
		// By frame 63 the block is back near x 0 after moving to positive x, so it swings rather
		// than drifts.
		Assert.InRange(block.transform.position.x, -0.5f, 0.5f);
	}

	[Fact]
	public void BreakableGoesOnAnArrowAndDropsAnItem()
	{
		GameObject crate = Obj("Crate", typeof(SphereCollider), typeof(Item_Drop_Script), typeof(AttackedBroken));
		crate.transform.position = new Vector3(2, 1, 0);
		crate.GetComponent<Item_Drop_Script>().m_iDropRate = 100;
		crate.GetComponent<Item_Drop_Script>().m_DropItems = new[] { Prefab("Item").transform };
		// A Ball trigger must leave the crate alone; only the Arrow trigger destroys it.
		crate.SendMessage("OnTriggerEnter", Tagged("Ball").GetComponent<Collider>());
		Assert.True(crate);
		crate.SendMessage("OnTriggerEnter", Tagged("Arrow").GetComponent<Collider>());
		Assert.False(crate);
		// The item clone is expected at the crate's own position.
		Assert.Equal(new Vector3(2, 1, 0), GameObject.Find("Item(Clone)").transform.position);
	}

	[Fact]
	public void PickupBlinksInItsLastSecondsThenGoes()
	{
		GameObject item = Obj("Item", typeof(Renderer), typeof(TimeOutBlinkDestruction));
		Frames(65);
		Assert.True(item.renderer.enabled);
		// Select is lazy, so ToArray is what runs all 34 frames. Each element steps one frame and
		// then reads the renderer, and at least one read must be hidden.
		Assert.Contains(false, Enumerable.Range(0, 34).Select(i => { Frames(1); return item.renderer.enabled; }).ToArray());
		Assert.True(item);
		Frames(2);
		// Still alive at frame 99 and gone by frame 101.
		Assert.False(item);
	}

	[Fact]
	public void EffectsGoOnceTheirAnimationHasPlayed()
	{
		GameObject pole = Obj("Pole", typeof(WaterPoleDisappearEffectScript));
		GameObject child = Obj("Child");
		child.transform.parent = pole.transform;
		Clips(child, 0.5f, "W_post_disappear2");
		Build();
		// The first ball's divide effect prefab gets AutoDestructAnimation, so the clone made by
		// Attacked should remove itself.
		GameObject divide = Balls()[0].DivideEffect[0].gameObject;
		divide.AddComponent<AutoDestructAnimation>();
		Default(divide, 0.5f, "burst");
		Frames(3);
		Balls()[0].Attacked();
		Frames(1);
		GameObject burst = GameObject.Find("DivideEffect0(Clone)");
		Assert.True(burst.animation.IsPlaying("burst"));
		Frames(10);
		Assert.True(pole);
		Assert.False(burst);
		child.animation.Play("W_post_disappear2");
		// The pole must survive three frames of its child's clip and be gone by the seventh. Its
		// child goes with it.
		Frames(3);
		Assert.True(pole);
		Frames(4);
		Assert.False(pole);
		Assert.False(child);
	}

	[Fact]
	public void SmallPartsSpinCollectPlayAndSmoke()
	{
		RotateScript spin = Add<RotateScript>("Spin");
		spin.rotateSpeed = new Vector3(0, 0, 90);
		GarbageCollectManager gc = Add<GarbageCollectManager>("GC");
		PlayerSoundScript sound = Add<PlayerSoundScript>("Sound");
		sound.audioWalk = new AudioClip { name = "walk" };
		TitleFireMonScript mon = Add<TitleFireMonScript>("FireMon");
		mon.BGSmoke = Prefab("Smoke").transform;
		int iCollections = System.GC.CollectionCount(2);
		// Thirty frames of 0.1 s make 3 s. At 90 degrees per second about z that is 270 degrees,
		// which turns up from (0, 1, 0) to (1, 0, 0).
		Frames(29, 0.1f);
		Frames(1, 0.1f);
		Assert.True(System.GC.CollectionCount(2) > iCollections);
		Assert.Equal(0, (spin.transform.up - new Vector3(1, 0, 0)).magnitude, 3);
		sound.gameObject.SendMessage("PlayWalkSound");
		// Unity names the temporary object for a one-shot sound "One shot audio", so the test
		// finds the walk clip through that name.
		Assert.Equal("walk", GameObject.Find("One shot audio").audio.clip.name);
		mon.gameObject.SendMessage("OnCollisionEnter", new Collision(Obj("Ground")));
		Assert.True(GameObject.Find("Smoke(Clone)"));
	}

	[Theory]
	[InlineData(2, "day")]
	[InlineData(4, "afternoon")]
	[InlineData(8, "night")]
	public void BackgroundPicksDayAfternoonOrNightBySubStage(int iSub, string time)
	{
		// Sub-stages 2, 4 and 8 map to day, afternoon and night. Each picks its material and
		// spawns the matching fire prefab.
		Build(iSub);
		BGDayNightScript bg = Obj("BG", typeof(Renderer), typeof(BGDayNightScript)).GetComponent<BGDayNightScript>();
		bg.matDay = new Material { name = "day" };
		bg.matAfternoon = new Material { name = "afternoon" };
		bg.matNight = new Material { name = "night" };
		bg.StageFire_Day = Prefab("Fire_day").transform;
		bg.StageFire_Afternoon = Prefab("Fire_afternoon").transform;
		bg.StageFire_Night = Prefab("Fire_night").transform;
		Frames(1);
		Assert.Equal(time, bg.renderer.material.name);
		Assert.True(GameObject.Find("Fire_" + time + "(Clone)"));
	}

	[Theory]
	[InlineData(800, 600, "4:3")]
	[InlineData(960, 640, "3:2")]
	[InlineData(800, 480, "default")]
	public void CameraSettingTurnsOnTheCameraForTheScreen(int w, int h, string on)
	{
		// 800×600 is 4:3 and 960×640 is 3:2, while 800×480 fits neither and should fall back to
		// the default camera.
		Screen.width = w;
		Screen.height = h;
		CameraSettingScript s = Add<CameraSettingScript>("CameraSetting");
		s.defaultCamera = Add<Camera>("default");
		s.camera_43 = Add<Camera>("4:3");
		s.camera_32 = Add<Camera>("3:2");
		Frames(1);
		Assert.Equal(on, Camera.mainCamera.name);
		// Exactly one of the three cameras may be active, and it must be the one reported as main.
		Assert.Single(new[] { s.defaultCamera, s.camera_43, s.camera_32 }, c => c.gameObject.active);
	}

	[Fact]
	public void SpriteManagerMakesOneSpriteAndSwapsItsTexture()
	{
		SpriteManager m = Add<SpriteManager>("Sprites");
		m._Sprite = new[] { "idle", "run" }.Select(n =>
		{
			GameObject go = Prefab("Sprite_" + n, typeof(Renderer), typeof(SpriteScript));
			go.renderer.material.mainTexture = Tex(n);
			return go.GetComponent<SpriteScript>();
		}).ToArray();
		Frames(1);
		GameObject sprite = GameObject.Find("Sprite_idle(Clone)");
		// Index 5 is past both sprites and is expected to leave the idle texture in place.
		m.ChangeAnimation(5);
		Assert.Equal("idle", sprite.renderer.material.mainTexture.name);
		m.ChangeAnimation(1);
		Assert.Equal("run", sprite.renderer.material.mainTexture.name);
		m.ChangeAnimation(0);
		Assert.Equal("idle", sprite.renderer.material.mainTexture.name);
		// Only the idle sprite is ever created; switching to run swaps the texture on that one
		// object.
		Assert.Null(GameObject.Find("Sprite_run(Clone)"));
	}

	[Fact]
	public void HudDrawsTheBackgroundAndFillsTheForceBar()
	{
		Screen.width = 1600;
		Screen.height = 960;
		Add<IngameBG>("BG").Texture = Tex("bg");
		InputForceUI bar = Add<InputForceUI>("Force");
		bar.transform.position = new Vector3(10, 20, 0);
		bar.UIBG = Tex("barBG", 100, 20);
		bar.UIFG = Tex("barFG", 100, 20);
		bar.SetForceRate(0.5f);
		Frames(1);
		// The background is expected to be drawn over the whole 1600×960 screen.
		Assert.Equal("(0, 0, 1600, 960)", Host.Display.First(d => d.text == "bg").rect.ToString());
		Assert.Equal("(15, 26, 45, 8)", Host.Display.Where(d => d.kind == "BeginGroup").Last().rect.ToString());
		// At half force the group is 45 wide, but the foreground keeps its full 100×20 size inside
		// it. The fill is therefore expected to come from the group's clipping.
		Assert.Equal("(15, 26, 100, 20)", Host.Display.First(d => d.text == "barFG").rect.ToString());
	}
}
