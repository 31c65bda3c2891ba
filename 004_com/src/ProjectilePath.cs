/*
 * Fills a LineRenderer with NumberOfLineSteps points, either along a gravity-bent trajectory or
 * along a straight line, from a start position and velocity.
 */
using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ProjectilePath : MonoBehaviour
{
	public LineRenderer Line;
	public int NumberOfLineSteps;

	//https://forum.unity.com/threads/draw-trajectory-with-velocity-with-gravity.908058/
	public void DrawProjectileTrajectory(Vector3 initialPosition, Vector3 initialVelocity)
	{
		// One step lasts 1 / speed seconds, so each step covers about one unit at the start, e.g.
		// speed 10 gives 0.1 s.
		float timeForOneStep = 1f / initialVelocity.magnitude;
		Line.SetVertexCount(NumberOfLineSteps);

		var currentPosition = initialPosition;
		// Velocity is converted from local to world space; the start position is used as given.
		var currentVelocity = transform.TransformVector(initialVelocity);
		for (int i = 0; i < NumberOfLineSteps; i++)
		{
			Line.SetPosition(i, currentPosition);

			// Constant-acceleration step: position gains v·t + ½·g·t².
			currentPosition += currentVelocity * timeForOneStep
				 + 0.5f * new Vector3(0, -9.81f, 0) * timeForOneStep * timeForOneStep;

			currentVelocity += new Vector3(0, -9.8f, 0) * timeForOneStep;
		}
	}

	public void DrawStraightLine(Vector3 initialPosition, Vector3 velocity)
	{
		float timeForOneStep = 1f / velocity.magnitude;
		Line.SetVertexCount(NumberOfLineSteps);

		Vector3 currentPosition = initialPosition;
		for (int i = 0; i < NumberOfLineSteps; i++)
		{
			Line.SetPosition(i, currentPosition);
			currentPosition += velocity * timeForOneStep;
		}
	}
}
