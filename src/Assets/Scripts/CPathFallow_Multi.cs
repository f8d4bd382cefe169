/*
 * Moves a rigidbody back and forth along x between path points, first heading for a point on
 * Oneth_Path and then shuttling on Path. Nothing moves until setIsAbleMove(true) is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class CPathFallow_Multi : MonoBehaviour
{
	public float Speed = 1.0f; //이동 속도 
	public float MaxDistanceToGoal = 0.1f;//이동가능 거리
	public CPath Oneth_Path;//최 초 이동 경로 
	public CPath Path;//평시 이동 경로 
	public Vector3 CurrentSpeed;
	private int direction = -1;
	bool isablemove;//이동 가능 여부

	protected IEnumerator<Transform> _currentPoint;

	public BoxCollider2D _boxCollider { get; private set; }

	void Start ()
	{
		if (Oneth_Path == null) {
			Debug.LogError ("Oneth Path Cannot be null", gameObject);
		}

		if (Path == null) {
			Debug.LogError ("Path Cannot be null", gameObject);
			return;
		}

		// Without Oneth_Path the enumerator starts on Path directly.
		if (Oneth_Path != null) {
			_currentPoint = Oneth_Path.GetPathEnumerator ();
			_currentPoint.MoveNext ();
		} else {
			_currentPoint = Path.GetPathEnumerator ();
			_currentPoint.MoveNext ();
		}

		if (_currentPoint.Current == null) {
			return;
		}
	}

	void Update ()
	{

	}

	void FixedUpdate ()
	{
		if (isablemove) {
			if (_currentPoint == null || _currentPoint.Current == null)
				return;

			Vector3 currentpos = transform.position;

			Vector3 velocity = GetComponent<Rigidbody> ().velocity;
			// Speed is scaled by 5 and signed by direction, and the vertical velocity is kept.
			velocity.x = Speed * 5.0f * direction;
			GetComponent<Rigidbody> ().velocity = velocity;


			// Arrival is judged on x alone against MaxDistanceToGoal.
			float distanceToGoal = Mathf.Abs (transform.position.x - _currentPoint.Current.position.x);
			if (distanceToGoal < MaxDistanceToGoal) {
				// Leaving the first path keeps the current heading unless Speed is negative;
				// clearing Oneth_Path makes every later arrival take the reversing branch.
				if (Oneth_Path != null) {//방향이 같음 강제 변경
					_currentPoint = Path.GetPathEnumerator ();
					_currentPoint.MoveNext ();
					if (Speed < 0) {
						direction *= -1;

					}

					Oneth_Path = null;
				} else {//2점간 이동시 진행방향 전환
					_currentPoint.MoveNext ();
					transform.Rotate (0, 180, 0);
					direction *= -1;
				}
			}
			Vector3 newpos = transform.position;
			CurrentSpeed = (newpos - currentpos) / Time.deltaTime;
		}
	}

	public void setIsAbleMove (bool b)
	{
		isablemove = b;
	}
}
