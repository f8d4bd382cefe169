/*
 * Runs the same x patrol between CPath points as the scale-mirroring follower, but turns by
 * rotating the transform 180 degrees about y. Start primes the enumerator. FixedUpdate drives the
 * x velocity at Speed * 5 * direction while isablemove is set and the game is not paused. On
 * reaching the current point on x, it advances to the next point and reverses direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CPathFallow_Rot : MonoBehaviour
{
    public CPath Path;
    protected IEnumerator<Transform> _currentPoint;

    public float Speed = 1.0f;
    public float MaxDistanceToGoal = .1f;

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
            if (_currentPoint == null || _currentPoint.Current == null)
            {
                return;
            }

            var prevPos = this.transform.position;

            Vector3 velocity = GetComponent<Rigidbody>().velocity;
            // Only x is replaced, so gravity keeps acting on y.
            velocity.x = this.Speed * 5 * direction;
            GetComponent<Rigidbody>().velocity = velocity;

            float distance = Mathf.Abs(this.transform.position.x - _currentPoint.Current.position.x);

            if (distance < MaxDistanceToGoal)
            {
                _currentPoint.MoveNext();
                // Rotate is relative, so each turn toggles between the two facings that
                // setIsAbleMove sets.
                this.transform.Rotate(0f, 180f, 0f);
                direction *= -1;
            }

            var newPos = this.transform.position;

            this.CurrentSpeed = (newPos - prevPos) / Time.deltaTime;
        }
    }
    public void setIsAbleMove(bool b)
    {
        if (b)
        {
            // Sets an absolute facing from the current direction: a y angle of 180 for +x travel
            // and 0 for -x. Movement therefore starts facing the way the body will travel.
            if (direction > 0)
            {
                this.transform.localEulerAngles = Vector3.up * 180f;
            }
            if (direction < 0)
            {
                this.transform.localEulerAngles = Vector3.zero;
            }

        }
        isablemove = b;
    }

    public BoxCollider2D _boxCollider { get; private set; }
}
