/*
 * One frame of a GameStartScript object loads only the Title level.
 */
using UnityEngine;
using Xunit;

public class BootTests : SceneTest
{
	[Fact]
	public void BootSceneLoadsTitle()
	{
		Obj("GameStart", typeof(GameStartScript));
		Host.Frame();
		Assert.Equal(new[] { "Title" }, Host.Levels);
	}
}
