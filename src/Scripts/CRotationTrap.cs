using UnityEngine;

public class CRotationTrap : InterfaceTrap {

	Transform body;

	public Vector3 Rotationdir;
	// Use this for initialization
	void Start () {
		body = transform.FindChild ("Body");
		isactivity = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(CPlayerData.Instance.ispause)
			return;
		if(isactivity && body != null)
		{
				body.transform.Rotate(Rotationdir,speed);
		}
	}
	public override void active ()
	{
		
	}
	public override void deactive ()
	{
		
	}
}
