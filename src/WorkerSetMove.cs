/*
 * Walks a WorkerController through waypoints: the spawn position followed by the targets list,
 * cached as positions in Awake. While isMove is true, each time the worker is stopped and not
 * fallen, SetMove sends it to the waypoint after its current one, wrapping to the start only when
 * isLoop is set. While isMove is false the worker is held idle and its target falls back to the
 * previous waypoint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class WorkerSetMove : MonoBehaviour
{
    public bool isLoop;
    public List<Transform> targets;

    public float speed = 3.5f;
    private WorkerController workerScript;
    private NavMeshObstacle obstacle;

    [HideInInspector]
    public bool isMove;
    [HideInInspector]
    public List<Vector3> targetVecs;
    private Vector3 oldTarget;
    private Vector3 target;
    private Vector3 beginTarget;
    private int targetCount;
    private void Awake()
    {
        workerScript = GetComponent<WorkerController>();
        if (!workerScript)
            workerScript = gameObject.AddComponent<WorkerController>();
        obstacle = GetComponent<NavMeshObstacle>();
        // Both targets start at the spawn point, which CacheTargetPositions puts first in the route.
        oldTarget = target = gameObject.transform.position;
        CacheTargetPositions();
    }

    private void Start()
    {
        workerScript.ChangeWorkerSpeed(speed);

        obstacle.enabled = false;
    }

    private void Update()
    {
        if (!isMove)
        {
            // Moving to its own position and then stopping forces the idle animation and obstacle
            // mode on every frame.
            workerScript.Move(gameObject.transform.position);
            workerScript.Stop();
            target = oldTarget;
        }
        else
        {
            if (workerScript.IsStopMove() && !workerScript.isFall)
                SetMove();
        }
    }

    public void StopMove()
    {
        // Sends the worker toward the current waypoint target.
        workerScript.Move(target);
    }

    private void SetMove()
    {
        targetCount = targetVecs.Count;

        // With only the spawn point cached, there is no next waypoint.
        if (targetCount > 1)
        {
            for (int i = 0; i < targetCount; i++)
            {
                if (i < targetCount - 1)
                {
                    // Finds the entry within 0.1 of the current target and advances one step; with
                    // entries A, B, C and the target at B, it moves to C. If no entry before the
                    // last matches, the last index is reached, and only with isLoop does it
                    // restart at index 0, the spawn point.
                    if (Vector3.Distance(target, targetVecs[i]) < 0.1f)
                    {
                        oldTarget = target;

                        target = targetVecs[i + 1];

                        workerScript.Move(target);

                        break;
                    }
                }
                else
                {
                    if (isLoop)
                    {
                        target = targetVecs[0];

                        workerScript.Move(target);

                        break;
                    }
                }
            }
        }
    }

    private void CacheTargetPositions()
    {
        // Inserts this object's transform at the front of the public targets list. The positions
        // are copied once as Vector3 values, so moving the target transforms later has no effect.
        targets.Insert(0, gameObject.transform);
        foreach (Transform trans in targets)
        {
            targetVecs.Add(trans.position);
        }
    }
}
