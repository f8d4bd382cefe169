using UnityEngine;

public abstract class InterfaceTrap : MonoBehaviour {
	public float hidetime = 1;
	public float waittime = 1;
	public float speed = 1;
	
	public float antigravity = 0.98f;

	public float gravity = 0.98f;
	
	public long startticks;

	public int state;

	protected Vector3 direction;
	protected bool isactivity = false;

	public int damage = 1;

	//작동 및 동작 시간
	protected long currenttimer;

	//작동 전 대기 시간
	protected long waittimer;
	
	//숨는 시간
	protected long hidetimer;
	
	//상승 시간
	protected long jumptimer;
	
	//하강 시간
	protected long falltimer;

	public abstract void active();
	public abstract void deactive();

	void Start () {
	}

	void Update () {
	}
}
