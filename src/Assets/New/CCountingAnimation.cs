using UnityEngine;

// One digit of a counted number: the object holds the digit images "0".."9".
public class CCountingAnimation : MonoBehaviour {
	public float rolltime = 0.5f;
	public float rollstep = 0.05f;
	private int target;
	private int current;
	private float timer;
	private float steptimer;
	private bool iscounting;

	// counts this digit up to the gold got in the stage: the place is the object's name
	public void countingani(){
		int place;
		if(!int.TryParse(gameObject.name, out place) || place <= 0){
			place = 1;
		}
		resultcounting(CPlayerData.Instance.addgold / place % 10);
	}

	// rolls the digit and stops on n; delay makes it roll that much longer,
	// so the higher places stop one after another
	public void resultcounting(int n, float delay = 0f){
		target = Mathf.Abs(n) % 10;
		timer = rolltime + delay;
		steptimer = rollstep;
		iscounting = true;
		show(current);
	}

	void Update () {
		if(!iscounting){
			return;
		}
		timer -= Time.deltaTime;
		if(timer <= 0f){
			finish();
			return;
		}
		steptimer -= Time.deltaTime;
		if(steptimer <= 0f){
			steptimer += rollstep;
			if(steptimer <= 0f){
				steptimer = rollstep;
			}
			current = (current + 1) % 10;
			show(current);
		}
	}

	void OnDisable(){
		if(iscounting){
			finish();
		}
	}

	void finish(){
		iscounting = false;
		current = target;
		show(current);
	}

	void show(int n){
		for(int i = 0; i < 10; i++){
			Transform digit = transform.FindChild(i.ToString());
			if(digit != null){
				digit.gameObject.SetActive(i == n);
			}
		}
	}
}
