/*
 * Spawns enemies from the pre-built Spawnees pool onto random walkable points near this spawner or
 * near a given point. Spawning moves, rotates and activates existing pool objects and resets their
 * state; it creates no new ones. The count overloads always use the first entries of the pool,
 * whether those are active or not. The specific-unit overloads spawn only listed units that belong
 * to the pool. The query helpers report which pool members are active.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseSpawnerController : EnemyController
{
    public List<EnemyController> Spawnees { get; set; }

    protected void SpawnInsideCircleArea(float areaRadius, int numberOfUnits)
    {
        // Asking for more units than the pool holds spawns nothing at all, rather than spawning as
        // many as possible.
        if (numberOfUnits > Spawnees.Count)
        {
            return;
        }

        for (int i = 0; i < numberOfUnits; i++)
        {
            Vector3 spawnPosition;
            NavMeshHit hit;
            // The point lies inside a sphere of radius areaRadius, so it can also be above or
            // below the spawner.
            Vector3 randomPoint = transform.position + Random.insideUnitSphere * areaRadius;
            // SamplePosition succeeds only when navmesh lies within 0.5 units of the point. Until
            // then a fresh random point is drawn, and the snapped hit.position becomes the spawn
            // spot.
            while (!NavMesh.SamplePosition(randomPoint, out hit, 0.5f, NavMesh.AllAreas))
            {
                randomPoint = transform.position + Random.insideUnitSphere * areaRadius;
            }
            spawnPosition = hit.position;
            Spawnees[i].transform.position = spawnPosition;
            // The integer Random.Range excludes 360, so the facing is a whole degree from 0 to
            // 359.
            Spawnees[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            Spawnees[i].gameObject.SetActive(true);
            // The state reset comes after activation; the SetFlags coroutine is started on this
            // spawner.
            ResetVariables(Spawnees[i]);
        }
    }

    protected void SpawnInsideCircleArea(float areaRadius)
    {
        // Spawns the whole pool.
        SpawnInsideCircleArea(areaRadius, Spawnees.Count);
    }

    protected void SpawnAroundTargetPoint(Vector3 targetPoint, float areaRadius, int numberOfUnits)
    {
        if (numberOfUnits > Spawnees.Count)
        {
            return;
        }

        for (int i = 0; i < numberOfUnits; i++)
        {
            Vector3 spawnPosition;
            NavMeshHit hit;
            Vector3 randomPoint = targetPoint + Random.insideUnitSphere * areaRadius;
            // Same retry as above, but the points are drawn around targetPoint instead of the
            // spawner.
            while (!NavMesh.SamplePosition(randomPoint, out hit, 0.5f, NavMesh.AllAreas))
            {
                randomPoint = targetPoint + Random.insideUnitSphere * areaRadius;
            }
            spawnPosition = hit.position;
            Spawnees[i].transform.position = spawnPosition;
            Spawnees[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            Spawnees[i].gameObject.SetActive(true);
            ResetVariables(Spawnees[i]);
        }
    }

    protected void SpawnAroundTargetPoint(Vector3 targetPoint, float areaRadius)
    {
        // Spawns the whole pool around targetPoint.
        SpawnAroundTargetPoint(targetPoint, areaRadius, Spawnees.Count);
    }

    protected void SpawnSpecificUnitsInsideCircleArea(EnemyController[] units, float areaRadius)
    {
        // This compares only the list's length to the pool size, before any filtering.
        if (units.Length > Spawnees.Count)
        {
            Debug.Log("Number of specified units greater than the number of available ones.");
            return;
        }
        // Intersect keeps pool order and drops duplicates and non-members. For example, a pool
        // [A,B,C] with units [C,A,X] spawns A then C.
        var unitsToSpawn = Spawnees.Intersect(units).ToArray();
        for (int i = 0; i < unitsToSpawn.Length; i++)
        {
            Vector3 spawnPosition;
            NavMeshHit hit;
            Vector3 randomPoint = transform.position + Random.insideUnitSphere * areaRadius;
            while (!NavMesh.SamplePosition(randomPoint, out hit, 0.5f, NavMesh.AllAreas))
            {
                randomPoint = transform.position + Random.insideUnitSphere * areaRadius;
            }
            spawnPosition = hit.position;
            unitsToSpawn[i].transform.position = spawnPosition;
            unitsToSpawn[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            unitsToSpawn[i].gameObject.SetActive(true);
            ResetVariables(unitsToSpawn[i]);
        }
    }

    protected void SpawnSpecificUnitsAroundTargetPoint(EnemyController[] units, Vector3 targetPoint, float areaRadius)
    {
        if (units.Length > Spawnees.Count)
        {
            Debug.Log("Number of specified units greater than the number of available ones.");
            return;
        }
        // Same filtering as above, with the units spread around targetPoint.
        var unitsToSpawn = Spawnees.Intersect(units).ToArray();
        for (int i = 0; i < unitsToSpawn.Length; i++)
        {
            Vector3 spawnPosition;
            NavMeshHit hit;
            Vector3 randomPoint = targetPoint + Random.insideUnitSphere * areaRadius;
            while (!NavMesh.SamplePosition(randomPoint, out hit, 0.5f, NavMesh.AllAreas))
            {
                randomPoint = targetPoint + Random.insideUnitSphere * areaRadius;
            }
            spawnPosition = hit.position;
            unitsToSpawn[i].transform.position = spawnPosition;
            unitsToSpawn[i].transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
            unitsToSpawn[i].gameObject.SetActive(true);
            ResetVariables(unitsToSpawn[i]);
        }
    }

    protected bool ActiveSpawns()
    {
        // Returns true if any spawnee is active and enabled; an empty pool gives false.
        bool anyActive = false;
        for (int i = 0; i < Spawnees.Count; i++)
        {
            if (Spawnees[i].isActiveAndEnabled)
            {
                anyActive = true;
            }
        }

        return anyActive;
    }

    protected EnemyController[] AllInactiveSpawns()
    {
        List<EnemyController> enemiesSpawns = new List<EnemyController>();
        for (int i = 0; i < Spawnees.Count; i++)
        {
            // isActiveAndEnabled is also false for an active object whose EnemyController is
            // disabled, so such an enemy counts as inactive.
            if (!Spawnees[i].isActiveAndEnabled)
            {
                enemiesSpawns.Add(Spawnees[i]);
            }
        }

        return enemiesSpawns.ToArray();
    }

    protected EnemyController[] AllActiveSpawns()
    {
        List<EnemyController> enemiesSpawns = new List<EnemyController>();
        for (int i = 0; i < Spawnees.Count; i++)
        {
            if (Spawnees[i].isActiveAndEnabled)
            {
                enemiesSpawns.Add(Spawnees[i]);
            }
        }

        return enemiesSpawns.ToArray();
    }

    /// <summary>
    /// Re-enables the controller, collider and agent and clears the death and combat flags. HP is
    /// not restored here.
    /// </summary>
    private void ResetVariables(EnemyController enemy)
    {
        enemy.enabled = true;
        // The coroutine belongs to this spawner, so it stops if the spawner is disabled or
        // destroyed.
        StartCoroutine(enemy.SetFlags());
        enemy.GetComponent<CapsuleCollider>().enabled = true;
        enemy.Agent.enabled = true;
        enemy.IsDied = false;
        enemy.IsInAttackAnimation = false;
        enemy.IsInAttackRange = false;
        enemy.IsInChaseRange = false;
        if (enemy.FloatingHealthBarInstance != null)
        {
            // The bar takes a fraction, so 50 HP of a 200 maximum shows 0.25.
            enemy.FloatingHealthBarInstance.UpdateHPDisplay(enemy.HP / enemy.MaxHP);
        }
    }
}
