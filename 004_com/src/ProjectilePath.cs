using UnityEngine;

[RequireComponent(typeof(LineRenderer))]
public class ProjectilePath : MonoBehaviour
{
	public LineRenderer Line;
	public int NumberOfLineSteps;

	//https://forum.unity.com/threads/draw-trajectory-with-velocity-with-gravity.908058/
	public void DrawProjectileTrajectory(Vector3 initialPosition, Vector3 initialVelocity)
	{
		float timeForineStep = 1f / initialVelocity.magnitude;
		Line.SetVertexCount(NumberOfLineSteps);

		var currentPosition = initialPosition;
		var currentVelocity = transform.TransformVector(initialVelocity);
		for (int ine = 0; ine < NumberOfLineSteps; ine++)
		{
			Line.SetPosition(ine, currentPosition);

			currentPosition += currentVelocity * timeForineStep
				 + 0.5f * new Vector3(0, -9.81f, 0) * timeForineStep * timeForineStep;

			currentVelocity += new Vector3(0, -9.8f, 0) * timeForineStep;
		}
	}

	public void DrawStraightLine(Vector3 initialPosition, Vector3 velocity)
	{
		float timeForineStep = 1f / velocity.magnitude;
		Line.SetVertexCount(NumberOfLineSteps);

		Vector3 currentPosition = initialPosition;
		for (int ine = 0; ine < NumberOfLineSteps; ine++)
		{
			Line.SetPosition(ine, currentPosition);
			currentPosition += velocity * timeForineStep;
		}
	}
}
