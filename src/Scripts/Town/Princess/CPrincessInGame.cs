/*
 * Runs a princess that follows a path and carries over between scene loads. Start keeps only one
 * copy: a duplicate moves the others that have state below 10 to its own spawn position and
 * destroys itself. It also destroys itself if CPlayerData.Instance.princess already holds its
 * index. The copy that survives becomes Instance, builds its model from prefb and starts path
 * movement. setstate switches it to state 10, where Update keeps it beside the player with a laugh
 * or pray animation. isState then destroys it.
 */
using UnityEngine;


public class CPrincessInGame : MonoBehaviour {
	static CPrincessInGame _instance;
	Animation _animation;
	AnimationState _animationstate;
	Transform body;
	CPathFallow path;
	Rigidbody _rigidbody;
	CPlayerController player;
	public int state;
	Vector3 pos;
	string scene;
	public GameObject prefb;

    public string index;
	// Use this for initialization
	void Start () {
		CPrincessInGame[] ary = GameObject.FindObjectsOfType<CPrincessInGame>();
		if (ary.Length > 1)
		{
			for(int i = 0; i < ary.Length; i++)
			{
				// ary also contains this object, so its own position is set to itself.
				if(ary[i].state < 10)
				{
					ary[i].transform.position = transform.position;
				}
			}
			GameObject.Destroy(this.gameObject);
			System.GC.Collect();
			return;
		}
		for (int i = 0; i < CPlayerData.Instance.princess.Count; i++)
		{
			if(CPlayerData.Instance.princess[i].Equals(index))
			{
				GameObject.Destroy(this.gameObject);
				System.GC.Collect();
				return;
			}
		}
		pos = transform.position;

		scene = Application.loadedLevelName;
		_instance = this;
		body = transform.FindChild ("Body");
		GameObject tmp = GameObject.Instantiate(prefb.transform.FindChild(index).gameObject) as GameObject;
		tmp.transform.parent = body;
		tmp.transform.localPosition = new Vector3(-2.053f, 0.987f, 0);
		tmp.name = "Body";
		tmp.SetActive (true);

		path = body.GetComponent<CPathFallow> ();
		_rigidbody = body.GetComponent<Rigidbody> ();
		path.setIsAbleMove (true);
		body.localScale = new Vector3 (2, 2, 2);
		DontDestroyOnLoad (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.loadedLevel == 0) {
						GameObject.Destroy(this.gameObject);
			System.GC.Collect();
		}

		if (_animation == null) {
			// Finds the model made in Start, which was renamed "Body" under the "Body" child;
			// found lazily, so setstate before the first Update leaves _animation null.
			_animation = transform.FindChild("Body/Body").GetComponent<Animation>();
			_animation.Play("PrinRun");
		}
		if(player == null){
			player = GameObject.Find("Player").GetComponent<CPlayerController>();
		}
		if(state == 10)
		{
			if(CPlayerData.Instance.playerHitPoint <=0)
			{
				_animation.Play("PrinPray");
			}
			else
			{
				_animation.Play("PrinLaugh");
			}
			// At exactly 90 degrees neither branch runs and the position stays as it is for that
			// frame.
			if(player.transform.eulerAngles.y < 90)
			{
				// Vector3.left times a negative factor moves +3.83567 on x; the mirrored branch
				// below uses -3.83567.
				transform.position = player.transform.FindChild("Body").position + Vector3.left * -3.83567f + Vector3.up * -1.800254f; 
				transform.eulerAngles = Vector3.zero;
			}
			else if(player.transform.eulerAngles.y > 90)
			{
				transform.position = player.transform.FindChild("Body").position + Vector3.right * -3.83567f + Vector3.up * -1.800254f;
				transform.eulerAngles = Vector3.up * 180;
			}
		}

	}
	public void setstate()
	{
		state = 10;
		path.setIsAbleMove (false);
		body.localPosition = Vector3.zero;
		body.localScale = new Vector3(2,2,2);
		_rigidbody.isKinematic = true;
		_animation.Play("PrinLaugh");
		
		
	}
	/// <summary>
	/// Returns true only after scheduling its own destruction, so callers must not use this object
	/// afterwards.
	/// </summary>
	public bool isState()
	{
		if (state == 10) {
			GameObject.Destroy(this.gameObject);
			System.GC.Collect();
			return true;
		}
		return false;
	}

	public static CPrincessInGame Instance
	{
		get{ return _instance;}
	}

    
}
