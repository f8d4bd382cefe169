/*
 * Switches the player's swimming state and the ambient sound between the Water and Forest children
 * while this trigger overlaps a WaterZone. Update lazily finds the UI camera, the main camera and
 * the player, and it waits until each one exists.
 */
using UnityEngine;

public class CCheckWater : MonoBehaviour 
{
	public Transform _camera;
	public Transform ui;
	
	private CPlayerController player;
	
	// Use this for initialization
	void Start () 
	{	

	}
	
	// Update is called once per frame
	void Update () 
	{
		if(this.ui == null) 
		{
			if(GameObject.Find ("UICamera") == null) {
				return;
			}
			this.ui = GameObject.Find ("UICamera").transform;
		}

		// When both transforms start unset, ui is resolved before _camera and player right after.
		// A non-null _camera therefore shows the lookups have run.
		if(this._camera == null)
		{
			if(Camera.main == null) {
				return;
			}

			this._camera = Camera.main.transform;
		}

		if(player == null)
		{
			player = this.transform.root.GetComponent<CPlayerController>();
		}
	}
	
	void OnTriggerStay(Collider collider)
	{
		if(collider.tag.Equals("WaterZone"))
		{
			// Ignores water contact until Update has found the main camera.
			if(this._camera == null) 
			{
				return;
			}
						
			player.setSwim(true);

			// Entering water enables the water ambience and disables the forest ambience. Exiting
			// reverses this.
			ui.FindChild("AmbientSound").FindChild("Water").gameObject.SetActive(true);
			ui.FindChild("AmbientSound").FindChild("Forest").gameObject.SetActive(false);
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if(collider.tag.Equals( "WaterZone" ))
		{
			if(this._camera == null) 
			{
				return;
			}

			player.setSwim(false);
			ui.FindChild("AmbientSound").FindChild("Water").gameObject.SetActive(false);
			ui.FindChild("AmbientSound").FindChild("Forest").gameObject.SetActive(true);
		}
	}
}
