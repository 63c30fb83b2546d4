// A stage scene as the level holds it: GameMain, Timer, ComboSystem, Player with its bow, balls,
// StageMain and a camera, with blank textures and clips.
using System.Linq;
using UnityEngine;

public class StageScene : SceneTest
{
	/// <summary>
	/// Each of these fields is set by Build and stays null until Build runs.
	/// </summary>
	public GlobalGameData global;
	public GameMainScript main;
	public TimerScript timer;
	public ComboSystemScript combo;
	public PlayerScript player;
	public BowScript bow;
	public StageMainScript stage;

	/// <summary>
	/// iSub is the level of main stage 0 and fGameTime the stage's time limit. iController is
	/// written to PlayerPrefs first, and StageMain is added after the balls.
	/// </summary>
	public void Build(int iSub = 1, int iBalls = 1, float fGameTime = 60, int iController = 0)
	{
		PlayerPrefs.SetInt("Controller", iController);
		GameObject cam = Obj("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		global = Global();
		global.StartStage(0, iSub);

		timer = Add<TimerScript>("Timer");
		timer.MySkin = Skin("TimerFontBack", "TimerFontFront");
		timer.audio_timeOut = timer.gameObject.AddComponent<AudioSource>();
		main = Add<GameMainScript>("GameMain");
		main.GameTime = timer;
		main.MoveJoystick = Add<Joystick>("MoveJoystick");
		main.FireBtn = Add<Joystick>("FireBtn");
		main.mySkin = Skin("OptionBtn");
		main.audio_BGM = new[] { main.gameObject.AddComponent<AudioSource>() };
		main.ReverseEffect = Obj("ReverseEffect").transform;
		main.ReverseEffect.position = new Vector3(0, 3, 0);
		combo = Add<ComboSystemScript>("ComboSystem");

		player = Add<PlayerScript>("Player");
		player.tag = "Player";
		player.gameObject.AddComponent<SphereCollider>();
		player.gameObject.AddComponent<Renderer>();
		Clips(player.gameObject, 0.3f, "fireman_idle", "fireman_fire", "fireman_move_L", "fireman_move_R", "fireman_Attacked", "fireman_dead");
		player.MoveController = Obj("MoveController", typeof(Rigidbody)).transform;
		// The player and its move controller both start at (0, -4); the tests read movement from
		// the controller.
		player.MoveController.position = player.transform.position = new Vector3(0, -4, 0);
		player.DeadParticle = Prefab("DeadParticle").transform;
		player.ShieldEffect = Prefab("Shield");
		Clips(player.ShieldEffect, 0.5f, "Shield_disappear");

		bow = Add<BowScript>("Bow");
		bow.transform.parent = player.transform;
		// Columns fire from the bow's own position, and the bow is a child of the player, so
		// columns start at the player's x.
		bow.FirePoint = bow.WaterPoleFirePoint = bow.transform;
		bow.WaterPole = Column("WaterPole");
		bow.IcePost = Column("IcePost");
		Clips(bow.IcePost, 0.5f, "W_fixedpost_stop");
		bow.Arrow = Column("Bullet");
		bow.waterFireEffect = Prefab("WaterFireEffect").transform;
		bow.WeaponIcons = Enumerable.Range(0, 6).Select(i => Tex("weapon" + i)).ToArray();

		// Balls are placed 2 units apart from x = -2 at height 2; with two balls they sit at -2
		// and 0.
		for (int i = 0; i < iBalls; i++) Ball(new Vector3(i * 2 - 2, 2, 0));

		stage = Add<StageMainScript>("StageMain");
		stage.MainStageNum = 0;
		stage.SubStageNum = iSub;
		stage.m_fGameTime = fGameTime;
	}

	/// <summary>
	/// Builds a fired-object prefab tagged Arrow, so Columns() finds its clones, with a disappear
	/// effect and a strike effect.
	/// </summary>
	GameObject Column(string name)
	{
		GameObject go = Prefab(name, typeof(Arrow), typeof(Rigidbody), typeof(SphereCollider));
		go.tag = "Arrow";
		Arrow a = go.GetComponent<Arrow>();
		a.waterPoleDisappearEffect = Prefab("WaterPoleDisappear", typeof(WaterPoleDisappearEffectScript));
		Clips(a.waterPoleDisappearEffect, 0.4f, "W_post_disappear2", "W_fixedpost_disappear");
		a.Strike_Effect = Prefab("StrikeEffect");
		return go;
	}

	public BallScript Ball(Vector3 pos)
	{
		GameObject go = Obj("Ball", typeof(Rigidbody), typeof(ConstantForce), typeof(Renderer), typeof(SphereCollider), typeof(BallScript));
		go.tag = "Ball";
		go.transform.position = pos;
		BallScript b = go.GetComponent<BallScript>();
		// Three steps: the tests expect a ball to split on its first two hits and go out on the
		// third.
		b.iMaxPuntureStep = 3;
		b.DivideEffect = Enumerable.Range(0, 3).Select(i => Prefab("DivideEffect" + i).transform).ToArray();
		b.BoundEffect = Prefab("BoundEffect").transform;
		b.changeMaterial = new[] { new Material(), new Material() };
		return b;
	}

	/// <summary>
	/// Searches by tag on each call, so an array taken earlier may still hold balls destroyed
	/// since.
	/// </summary>
	public static BallScript[] Balls() { return GameObject.FindGameObjectsWithTag("Ball").Select(g => g.GetComponent<BallScript>()).ToArray(); }

	public static GameObject[] Columns() { return GameObject.FindGameObjectsWithTag("Arrow"); }

	/// <summary>The player fires with the keyboard's Jump button, once it may.</summary>
	public GameObject Fire()
	{
		// Holds Jump for up to ten 0.1 s frames, stopping as soon as the count of Arrow-tagged
		// objects changes, then returns the last one found. The release keeps later frames from
		// firing.
		int iBefore = Columns().Length;
		Input.buttons.Add("Jump");
		for (int i = 0; i < 10 && Columns().Length == iBefore; i++) Host.Frame(0.1f);
		Input.buttons.Remove("Jump");
		return Columns().Last();
	}
}
