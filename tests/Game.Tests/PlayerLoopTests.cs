/*
 * Drives a path-following platform between two points four units apart, on fixed 0.02 s steps. It
 * checks that the platform sets off once started and reverses after reaching a point.
 */
using UnityEngine;
using Xunit;

public class PlayerLoopTests
{
	[Fact]
	public void PlatformStartsOnStartAndMovesEachFixedStepUntilItTurnsAtItsPoint()
	{
		Host.Reset();
		var path = new GameObject("Path").AddComponent<CPath>();
		var left = new GameObject("Left").transform;
		var right = new GameObject("Right").transform;
		left.position = new Vector3(-2, 0, 0);
		right.position = new Vector3(2, 0, 0);
		path.Points = new[] { left, right };
		var platform = new GameObject("Platform");
		platform.AddComponent<Rigidbody>().useGravity = false;
		var follow = platform.AddComponent<CPathFallow>();
		follow.Path = path;
		follow.MaxDistanceToGoal = 0.2f;

		// One frame passes before setleft so the follower has started. After setleft the platform
		// heads toward positive x from its start at 0.
		Host.Frame(0.02f);
		follow.setleft();
		Host.Run(10, 0.02f);
		Assert.True(platform.transform.position.x > 0.5f);

		Host.Run(40, 0.02f);
		Assert.True(platform.transform.localScale.x > 0, "turned at the right point");
		Assert.True(platform.GetComponent<Rigidbody>().velocity.x < 0);
	}
}
