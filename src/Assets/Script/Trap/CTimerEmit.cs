/*
 * Counts down timer seconds of unpaused time. It then clears the root player's weapon attack bonus
 * and disables itself.
 */
using UnityEngine;

public class CTimerEmit : MonoBehaviour 
{
	public float timer = 1f;
	private float _timer;

	void Start()
	{
		this._timer = this.timer;
	}
	
	void Update()
	{
		if( CPlayerData.Instance.ispause == true )  return;


		if(this._timer > 0f) this._timer -= Time.deltaTime;
		else
		{
			this.transform.root.GetComponent<CPlayerController>().weaponecollision.addatk = 0;
			this.gameObject.SetActive (false);
		}
	}

	void OnEnable()
	{
		// Restarting here gives each re-enable a full countdown.
		this._timer = this.timer;
	}
}
