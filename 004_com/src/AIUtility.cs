/*
 * Snaps a position onto the NavMesh within searchRadius, returning the input unchanged and logging
 * when no point is found.
 */
using UnityEngine;

public static class AIUtility
{
    public static Vector3 FindClosestPointOnNavMesh(Vector3 originalPoint, float searchRadius, int areaMask)
    {
        NavMeshHit hit;

        if (NavMesh.SamplePosition(originalPoint, out hit, searchRadius, areaMask))
        {
            Vector3 closestPoint = hit.position;
            return closestPoint;
        }

        Debug.Log("No point on NavMesh found in radius, returning original point");
        return originalPoint;
    }

    public static Vector3 FindClosestPointOnNavMesh(Vector3 originalPoint, float searchRadius)
    {
        // -1 sets every area bit, so all NavMesh areas are searched.
        return AIUtility.FindClosestPointOnNavMesh(originalPoint, searchRadius, -1);
    }
}
