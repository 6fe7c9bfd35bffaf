/*
 * Builds straight Bezier paths from nodes placed along the z axis and checks that Evaluate walks
 * them by distance and passes on to the next node, and that ClosestPointOnBezier projects a point
 * onto a node's curve.
 */
using UnityEngine;
using Xunit;

public class BezierPathTests : EngineTest
{
	static BezierPath Node(float x, float z)
	{
		GameObject node = new GameObject("Node");
		node.transform.position = new Vector3(x, 0, z);
		return node.AddComponent<BezierPath>();
	}

	[Fact]
	public void EvaluateWalksThePathByArcLengthAndHandsOverToTheNextNode()
	{
		// Three nodes 10 apart on z, linked both ways, so each node's curve is a straight 10-unit
		// run toward the next one.
		BezierPath a = Node(0, 0), b = Node(0, 10), c = Node(0, 20);
		a.controlPoint.nextPoints = new[] { b };
		b.controlPoint.prevPoints = new[] { a };
		b.controlPoint.nextPoints = new[] { c };
		c.controlPoint.prevPoints = new[] { b };

		BezierPath.BezierPathPoint point = new BezierPath.BezierPathPoint();
		// At distance 4 the point is still on a's curve, so it sits at z 4 with 10 - 4 = 6 left to
		// b, facing along +z.
		a.Evaluate(4, ref point);
		Assert.Same(a, point.currentPath);
		Assert.Equal(4, point.position.z, 2);
		Assert.Equal(6, point.distanceToNextPoint, 2);
		Assert.True(Vector3.Angle(point.rotation * Vector3.forward, Vector3.forward) < 1);

		// Distance 13 passes the 10 units of a's curve, so the point moves on to b and lies 13 -
		// 10 = 3 along b's curve.
		a.Evaluate(13, ref point);
		Assert.Same(b, point.currentPath);
		Assert.Equal(13, point.position.z, 2);
		Assert.Equal(3, point.distanceFromStart, 2);

		// Distance 25 goes past the 20 units of the whole path, so there is no current path.
		a.Evaluate(25, ref point);
		Assert.Null(point.currentPath);

		BezierPath.BezierPathPoint onCurve = new BezierPath.BezierPathPoint();
		// The query point (3, 1, 16) projects onto b's straight run at z 16 with x 0; c has no
		// next node, so it gives null.
		BezierPath.BezierPathPoint closest = b.ClosestPointOnBezier(new Vector3(3, 1, 16), onCurve);
		Assert.Same(b, closest.currentPath);
		Assert.Equal(16, closest.position.z, 2);
		Assert.Equal(0, closest.position.x, 2);
		Assert.Null(c.ClosestPointOnBezier(Vector3.zero, onCurve));
	}
}
