using UnityEngine;

public abstract class  CBaseObject : MonoBehaviour {
	public float respawntime = 1;
	public float movespeed = 1;
	public float waittime =1;
	protected bool isActive;

	public long startticks;

	public Vector3 direction;

	//설치형 객체의 타이머는 운용시간으로 처리된다.
	protected long currenttimer;
	
	//Timer는 코루틴으로 동작 시키지 않는다.
	protected long starttimer;

	//Timer는 코루틴으로 동작 시키지 않는다.
	protected long endtimer;

	protected float activetimer;

	public abstract void active ();
	public abstract void deactive ();

	void Start () {
	}

	void Update () {
	}
}
