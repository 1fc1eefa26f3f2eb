// Stand-in for PolyNav's agent component (PolyNav 2D plug-in): moves its object straight toward its destination at maxSpeed.
using System;
using UnityEngine;

public class PolyNavAgent : MonoBehaviour
{
    public float maxSpeed = 3.5f;
    public float mass = 20f;
    public float stoppingDistance = 0.1f;
    public float slowingDistance = 1f;
    public float accelerationRate = 2f;
    public float decelerationRate = 2f;
    public float avoidRadius;
    public float lookAheadDistance;
    public bool repath = true;
    public bool restrict;
    public bool closerPointOnInvalid = true;
    public bool debugPath;

    [SerializeField]
    private PolyNav2D _map;
    private Vector2 goal;

    public event Action OnNavigationStarted;
    public event Action OnDestinationReached;
    public event Action OnDestinationInvalid;

    public PolyNav2D map
    {
        get
        {
            if (_map == null)
            {
                _map = FindObjectOfType<PolyNav2D>();
            }
            return _map;
        }
        set
        {
            _map = value;
        }
    }

    public Vector2 movingDirection { get; private set; }

    public bool hasPath { get; private set; }

    public bool SetDestination(Vector2 goal)
    {
        PolyNav2D m = map;
        if (m != null && !m.PointIsValid(goal))
        {
            if (!closerPointOnInvalid)
            {
                Stop();
                OnDestinationInvalid?.Invoke();
                return false;
            }
            goal = m.GetCloserEdgePoint(goal);
        }
        this.goal = goal;
        if ((goal - (Vector2)transform.position).magnitude <= stoppingDistance)
        {
            Stop();
            OnDestinationReached?.Invoke();
            return true;
        }
        hasPath = true;
        OnNavigationStarted?.Invoke();
        return true;
    }

    public void Stop()
    {
        hasPath = false;
        movingDirection = Vector2.zero;
    }

    /// <summary>
    /// Moves in a straight line at a constant maxSpeed and snaps onto the goal once it is within
    /// one frame's step; PolyNav follows a path around obstacles. Mass, slowingDistance,
    /// accelerationRate, decelerationRate, avoidRadius, lookAheadDistance, repath and restrict are
    /// never read here.
    /// </summary>
    private void Update()
    {
        if (!hasPath)
        {
            return;
        }
        Vector3 position = transform.position;
        Vector2 offset = goal - (Vector2)position;
        float distance = offset.magnitude;
        float step = maxSpeed * Time.deltaTime;
        if (distance <= stoppingDistance || distance <= step)
        {
            if (distance <= step)
            {
                transform.position = new Vector3(goal.x, goal.y, position.z);
            }
            Stop();
            OnDestinationReached?.Invoke();
            return;
        }
        movingDirection = offset / distance;
        transform.position = position + (Vector3)(movingDirection * step);
    }
}
