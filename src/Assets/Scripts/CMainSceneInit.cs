using UnityEngine;

public class CMainSceneInit : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		CNetWork.Instance.Init ();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
