using UnityEngine;
using Xunit;

public class ComboTests : StageScene
{
	[Fact]
	public void HitsScoreHitAndAirCombosThroughBallAndArrow()
	{
		Build();
		Frames(2);
		// A bounce before the first hit: the copy that the split makes starts fresh all the same.
		BallScript ball = Balls()[0];
		ball.gameObject.SendMessage("OnCollisionEnter", new Collision(Obj("bWall"), ball.transform.position));
		Touch(Fire(), ball.gameObject);
		Assert.Equal(2, Balls().Length);
		Assert.Equal(100, combo.GetHitComboScore());

		// The other half before it bounces: an air combo on the same ball, worth step 1's 200.
		Touch(Fire(), Balls()[1].gameObject);
		Assert.Equal(200, combo.GetAirComboScore());
		Assert.Equal(100, combo.GetHitComboScore());

		// A column into a wall resets the hit combo; a bounce ends the air combo.
		GameObject wall = Obj("Wall", typeof(SphereCollider));
		wall.tag = "Wall";
		Touch(Fire(), wall);
		BallScript half = Balls()[0];
		half.gameObject.SendMessage("OnCollisionEnter", new Collision(Obj("bWall"), half.transform.position));
		Touch(Fire(), half.gameObject);
		Assert.Equal(300, combo.GetHitComboScore());
		Assert.Equal(200, combo.GetAirComboScore());
		Assert.Equal(500 + (int)timer.RemainTime(), combo.GetTotalPlayScore());
	}

	[Fact]
	public void AirComboOfThreeHitsOnOneBallMultipliesEachStep()
	{
		Build();
		Frames(2);
		BallScript ball = Balls()[0];
		for (int i = 0; i < 3; i++) Touch(Fire(), ball.gameObject);
		Assert.False(ball);
		Assert.Equal(100, combo.GetHitComboScore());
		// Step 1's 200 times 1, then step 2's 400 times 2.
		Assert.Equal(200 + 800, combo.GetAirComboScore());
	}

	[Fact]
	public void RankFollowsTheShareOfTimeLeft()
	{
		Build(fGameTime: 60);
		Host.Frame(0);
		Assert.Equal(0, combo.GetPlayRanking());
		Host.Frame(25);
		Assert.Equal(2, combo.GetPlayRanking());
		Host.Frame(30);
		Assert.Equal(5, combo.GetPlayRanking());
	}
}
