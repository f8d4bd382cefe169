/*
 * Once setstate is called, each physics step turns the princess image 10 degrees until past 200
 * and raises the prison until its local y reaches 10.
 */
using UnityEngine;

public class CPrincessInGame : MonoBehaviour {


	public Transform PrincessImage;
	public Transform Prison;
	private bool end;

	void FixedUpdate () {
		if(end)
		{
			if(PrincessImage.localEulerAngles.z<=200f)
			{
				PrincessImage.localEulerAngles = new Vector3(0,0,PrincessImage.localEulerAngles.z +10f);
			}
			if(Prison.localPosition.y <10f)
			{
				// This rises 100 units per second, so the last step can overshoot 10.
				Prison.localPosition = Prison.localPosition + Vector3.up*100f * Time.fixedDeltaTime;
			}
		}
	}
	public void setstate()
	{
		end = true;
	}
	

	
}
