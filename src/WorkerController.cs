/*
 * Drives a worker character on a NavMesh through Animator bool states. ActiveAnimation keeps at
 * most one of those bools true, and Update re-reads the public isStop, isFall and isWork flags
 * from them every frame. Moving enables the NavMeshAgent and disables the NavMeshObstacle; Stop
 * does the reverse, so a standing worker is carved into the mesh instead of pathing. Other scripts
 * poll IsStopMove, WasMoveToTarget and IsFinishWork to sequence their steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
[RequireComponent(typeof(NavMeshObstacle))]
public class WorkerController : MonoBehaviour, IHumanNav
{
    protected NavMeshAgent agent;
    protected NavMeshObstacle obstacle;
    protected NavMeshPath path;
    private Animator anim;
    private AudioSource source;
    public bool isStop { get; private set; }
    public bool isFall { get; private set; }
    public bool isWork { get; private set; }

    /// <summary>
    /// Filled once in Awake from the Animator's bool parameters; ActiveAnimation and
    /// ActiveIdleAnimation touch only names in this list.
    /// </summary>
    public List<AnimatorControllerParameter> list_AnimBoolParameter { get; private set; }

    protected void Awake()
    {
        list_AnimBoolParameter = new List<AnimatorControllerParameter>();

        anim = GetComponent<Animator>();
        source = GetComponent<AudioSource>();
        agent = GetComponent<NavMeshAgent>();
        obstacle = GetComponent<NavMeshObstacle>();

        path = new NavMeshPath();

        obstacle.enabled = false;

        isStop = true;

        AddListAnimBoolParameter();

    }

    protected void Update()
    {
        // These flags mirror the animator each frame, so the isFall set directly in Falling is
        // replaced by the animator's IsFalling value.
        isStop = !anim.GetBool("IsMoving");
        isFall = anim.GetBool("IsFalling");
        isWork = anim.GetBool("IsWorking") || anim.GetBool("IsSitWorking");

        // When the agent has arrived but IsMoving is still set, Stop switches to idle and obstacle
        // mode.
        if (IsStopMove() && !isStop)
            Stop();
    }

    public void Move(Vector3 target)
    {
        if (!isFall)
        {
            // Switches back from obstacle mode to agent mode before a destination is given.
            if (obstacle.enabled)
            {
                obstacle.enabled = false;
                agent.enabled = true;
            }

            agent.isStopped = false;
            agent.updateRotation = true;

            ActiveAnimation("IsMoving");

            // The destination is the target moved to the worker's current height.
            agent.destination = CalculateAgentTarget(target);
        }
    }

    public void Falling()
    {
        if (!isFall)
        {
            Stop();
            SetSoundHumanFalling();
            ActiveAnimation("IsFalling");
            // Set at once so that further calls in the same frame do nothing.
            isFall = true;
        }
    }

    public void Work()
    {
        // Ignored while the worker is already working or has fallen.
        if (!isWork && !isFall)
        {
            Stop();
            ActiveAnimation("IsWorking");
        }
    }

    public void SittingAndWorking()
    {
        if (!isWork && !isFall)
        {
            Stop();
            ActiveAnimation("IsSitWorking");
        }
    }

    public void Stop()
    {
        ActiveIdleAnimation();

        // The swap to obstacle mode happens only when the agent is active, so repeated calls only
        // reset the animation.
        if (agent.enabled)
        {
            agent.isStopped = true;
            agent.updateRotation = false;
            agent.enabled = false;

            obstacle.enabled = true;
        }

    }

    public void ActiveAnimation(string animParam)
    {
        // Sets the named bool and clears all the others. A name not in the list leaves every bool
        // false, the same as idle.
        foreach (AnimatorControllerParameter param in list_AnimBoolParameter)
        {
            if (param.name == animParam)
                anim.SetBool(param.name, true);
            else
                anim.SetBool(param.name, false);
        }
    }

    public void ActiveIdleAnimation()
    {
        foreach (AnimatorControllerParameter param in list_AnimBoolParameter)
            anim.SetBool(param.name, false);
    }

    public void LookAtTarget(Vector3 target)
    {
        transform.LookAt(CalculateAgentTarget(target));
    }

    public void ChangeWorkerSpeed(float _speed)
    {
        agent.speed = _speed;
    }

    public bool IsStopMove()
    {
        // Arrival needs no pending path, a remaining distance within stoppingDistance, and either
        // no path or zero velocity. A disabled agent always counts as stopped.
        if (agent.enabled)
        {
            if (!agent.pathPending)
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                        return true;
                }
            }
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Return true when finished animation Working
    /// </summary>
    public bool IsFinishWork()
    {
        // A normalizedTime above 1 means layer 0's current state has played past one full cycle.
        // The check passes only for the state named Working, and not during a transition.
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && !anim.IsInTransition(0))
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Working"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Return true when worker moved to target
    /// </summary>
    public bool WasMoveToTarget(Vector3 target)
    {
        // CalculateAgentTarget sets the target's Y to the worker's, so this is a horizontal
        // distance. With stoppingDistance 0.5, a worker 0.55 away counts as arrived.
        float distance = Vector3.Distance(transform.position, CalculateAgentTarget(target));
        // A worker stopped by stoppingDistance counts as there, give or take 0.1.
        if (distance <= agent.stoppingDistance + 0.1f)
            return true;

        return false;
    }

    public bool IsActiveObstacle()
    {
        return obstacle.enabled;
    }

    public bool IsActiveAgent()
    {
        return agent.enabled;
    }

    public void SetActiveAgent(bool _isEnable)
    {
        agent.enabled = _isEnable;
    }

    private void SetSoundHumanFalling()
    {
        if (source && !source.isPlaying)
        {
            source.PlayOneShot(source.clip);
        }
    }

    private Vector3 CalculateAgentTarget(Vector3 target)
    {
        Vector3 newTarget = target;
        newTarget.y = transform.position.y;

        // Fills the shared path field as a side effect, with -1 allowing all areas; the returned
        // point is not snapped onto the NavMesh.
        NavMesh.CalculatePath(transform.position, newTarget, -1, path);

        return newTarget;
    }

    private void AddListAnimBoolParameter()
    {
        foreach (AnimatorControllerParameter param in anim.parameters)
        {
            if (param.type == AnimatorControllerParameterType.Bool)
            {
                // Only bool parameters are collected; triggers, floats and ints are left alone.
                list_AnimBoolParameter.Add(param);
            }
        }
    }
}
