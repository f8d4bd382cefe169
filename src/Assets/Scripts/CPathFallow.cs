/*
 * Moves a Rigidbody back and forth along x between the points of a CPath and mirrors its x scale
 * at each turn. Start takes the path enumerator and caches the starting scale. FixedUpdate runs
 * only while isablemove is set and the game is not paused. It drives the x velocity toward the
 * current point, and once the body is within MaxDistanceToGoal on x, it advances to the next point
 * and reverses. setleft, setright and setIsAbleMove set the heading and the scale before movement
 * starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CPathFallow : MonoBehaviour
{
    public CPath Path;
    protected IEnumerator<Transform> _currentPoint;

    public float Speed = 1.0f;
    public float MaxDistanceToGoal = .1f;

    /// <summary>
    /// -1 moves toward -x and +1 toward +x. With Speed 1, Speed * 5 * direction gives an x velocity
    /// of -5 or 5.
    /// </summary>
    private int direction = -1;

    public Vector3 CurrentSpeed;
    private Vector3 _localscale;
    private Vector3 localscale;

    public bool isablemove = false;
    // Use this for initialization
    void Start()
    {
        if (Path == null)
        {
            return;
        }

        if (this.transform.GetComponent<BoxCollider2D>() != null)
        {
            _boxCollider = this.transform.GetComponent<BoxCollider2D>();
        }


        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();
        localscale = _localscale = this.transform.localScale;

        if (this.Speed < 0)
        {
            _currentPoint.MoveNext();
        }

        if (_currentPoint.Current == null)
        {
            return;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
    void FixedUpdate()
    {
        if (CPlayerData.Instance.ispause)
        {
            return;
        }
        if (isablemove)
        {
            // Covers a Start that returned early on a null Path, which leaves the enumerator null.
            if (_currentPoint == null || _currentPoint.Current == null)
            {
                return;
            }

            var prevPos = this.transform.position;

            Vector3 velocity = GetComponent<Rigidbody>().velocity;
            velocity.x = this.Speed * 5 * direction;
            GetComponent<Rigidbody>().velocity = velocity;

            // Only the x distance counts, so height differences from falling do not delay a turn.
            float distance = Mathf.Abs(this.transform.position.x - _currentPoint.Current.position.x);

            if (distance < MaxDistanceToGoal)
            {
                _currentPoint.MoveNext();
                _localscale.x *= -1f;
                this.transform.localScale = _localscale;
                direction *= -1;
            }

            var newPos = this.transform.position;

            this.CurrentSpeed = (newPos - prevPos) / Time.deltaTime;
        }
    }
    public void setleft()
    {


        // Restarts the path and advances two points. It mirrors the cached scale and heads toward
        // +x.
        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();
        _currentPoint.MoveNext();
        _localscale.x = localscale.x * -1f;
        this.transform.localScale = _localscale;
        direction = 1;
        isablemove = true;
    }
    public void setright()
    {
        // Restarts the path at its first point with the cached scale and heads toward -x.
        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();
        _localscale.x = localscale.x;
        this.transform.localScale = _localscale;
        direction = -1;
        isablemove = true;
    }
    public void setIsAbleMove(bool b)
    {
        if (b)
        {
            // direction -1 restores the cached scale and +1 mirrors it, which matches setright and
            // setleft.
            _localscale.x = localscale.x * direction * -1f;
            this.transform.localScale = _localscale;
        }
        isablemove = b;
    }
    public BoxCollider2D _boxCollider { get; private set; }
}
