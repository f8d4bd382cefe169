/*
 * Kills the player when crushed: once a PlayerTrigger collider has entered this trigger and a
 * Ground collider also stays in it, play pauses, hit points drop to zero and the retry button is
 * hidden.
 */
using UnityEngine;

public class CCheckPressUp : MonoBehaviour {

	public CPressController root;
	bool onplayer;
	private CUIController ui;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if(ui == null)
			ui = GameObject.Find("UICamera").GetComponent<CUIController>();
	}

	void OnTriggerStay(Collider collider)
	{
		if (collider.tag.Equals ("PlayerTrigger")) 
		{
			// Stays set until the player leaves, so a later Ground contact still counts.
			onplayer = true;
		}
		
		if (collider.tag.Equals ("Ground") && onplayer) 
		{
			CPlayerData.Instance.ispause = true;
			CPlayerData.Instance.playerHitPoint = 0;
			ui.setPlayerHitPoint();
			ui.retrybutton.SetActive(false);
		}
		
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (collider.tag.Equals ("PlayerTrigger")) 
		{
			onplayer = false;
		}
	}
}
