/*
 * Drives a body left and right along the x axis by setting its rigidbody velocity each frame, and
 * reverses when its x comes within MaxDistanceToGoal of the current point of Path. Start fetches
 * the path enumerator and steps it onto the first point. Update does nothing until that enumerator
 * and its current point exist.
 */
using UnityEngine;
using System.Collections;

public class CFallowPathBoss : MonoBehaviour
{
    public CPath Path;
    public Rigidbody rigidbpdy;

    public float MaxDistanceToGoal = .1f;
    public float speed = 1f;
    private Vector3 CurrentSpeed;

    private bool isablemove = false;

    private int direction = -1;

    public BoxCollider _boxCollider
    {
        get;
        private set;
    }

    protected System.Collections.Generic.IEnumerator<Transform> _currentPoint;

    void Start()
    {
        if (Path == null)
        {
            return;
        }
        if (transform.GetComponent<BoxCollider>() != null)
        {
            _boxCollider = transform.GetComponent<BoxCollider>();
        }

        _currentPoint = Path.GetPathEnumerator();
        _currentPoint.MoveNext();

        if (_currentPoint.Current == null)
        {
            return;
        }
    }

    void Update()
    {
        if (_currentPoint == null || _currentPoint.Current == null)
        {
            return;
        }

        // 이동하기 이전의 좌표를 먼저 할당
        Vector3 oldPosition = transform.position;

        
        // 좌우로 지속적인 이동 처리 추가
        Vector3 velocity = rigidbpdy.velocity;
        // Horizontal speed is speed times 5 in the sign of direction, so the defaults give -5
        // units per second. The y and z components are zeroed every frame.
        velocity.x = speed * 5 * direction;
        velocity.y = 0;
        velocity.z = 0;
        rigidbpdy.velocity = velocity;

        // 단순 좌우 왕복 패턴 추가
        if (Mathf.Abs(transform.position.x - _currentPoint.Current.position.x) < MaxDistanceToGoal)
        {
            // Only the x distance is tested, so the point's height and depth are ignored. The next
            // point becomes the target and the sign of the velocity flips.
            _currentPoint.MoveNext();
            direction *= -1;
        }
        Vector3 currentPosition = transform.position;
        CurrentSpeed = (currentPosition - oldPosition) / Time.deltaTime;
    }
}
