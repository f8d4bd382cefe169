/*
 * Drives a horizontally paged chapter map in which each page is 1280 units wide and the scroll
 * container's local x equals -1280 times the page index. Start and OnEnable jump to the player's
 * cleared chapter and put the selection marker on the next stage. The button handlers change the
 * page index and set state to 1, and Update then slides the container each frame until it reaches
 * the target, snaps it there and shows the Left/Right arrows again. Right stays hidden on the last
 * page and on any page at or beyond the cleared chapter.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIMapScroll : MonoBehaviour {
	
	public Transform scroll;
	/// <summary>
	/// Current page index, which is also the target page while a slide runs.
	/// </summary>
	int scrolllevel;
	/// <summary>
	/// +1 moves the content right toward lower pages, -1 moves it left.
	/// </summary>
	int dir = 0;
	/// <summary>
	/// 1 while a slide is in progress, 0 when idle.
	/// </summary>
	int state = 0;
	
	
	public Transform button;
	
	
	public GameObject select;
	
	public GameObject eventsystem;
	
	public float speed = 1f;
	public int chpaters = 5;


	
	void Start(){
		
	
		
		if(CPlayerData.Instance.clearchapter > 0){
			scrolllevel = CPlayerData.Instance.clearchapter;
			scroll.localPosition = new Vector3(-1280 * scrolllevel,0f,0f);
			transform.FindChild("Right").gameObject.SetActive(true);
			transform.FindChild("Left").gameObject.SetActive(true);
			
			if(chpaters == scrolllevel){
				transform.FindChild("Right").gameObject.SetActive(false);
			}
		}
		
		// With clearchapter 1 and clearstage 2, the path is "Scroll/Background/Chapter2/off_03".
		select.transform.position = transform.FindChild("Scroll/Background/Chapter"+(CPlayerData.Instance.clearchapter + 1)+"/off_"+(CPlayerData.Instance.clearstage + 1).ToString("D2")).position;
		
		if(CPlayerData.Instance.clearchapter <=  scrolllevel){
			transform.FindChild("Right").gameObject.SetActive(false);
		}
	}

	void OnEnable() {

		if(CPlayerData.Instance.clearchapter > 0){
			scrolllevel = CPlayerData.Instance.clearchapter;
			scroll.localPosition = new Vector3(-1280 * scrolllevel,0f,0f);
			transform.FindChild("Right").gameObject.SetActive(true);
			transform.FindChild("Left").gameObject.SetActive(true);
			
			if(chpaters == scrolllevel){
				transform.FindChild("Right").gameObject.SetActive(false);
			}
		}
		
		select.transform.position = transform.FindChild("Scroll/Background/Chapter"+(CPlayerData.Instance.clearchapter + 1)+"/off_"+(CPlayerData.Instance.clearstage + 1).ToString("D2")).position;
		
		if(CPlayerData.Instance.clearchapter <=  scrolllevel){
			transform.FindChild("Right").gameObject.SetActive(false);
		}


			// ispackage is set and saved, so this popup is not shown again.
			if(CPlayerData.Instance.cchapter == 1 &&  CPlayerData.Instance.clearstage == 0 && !CPlayerData.Instance.ispackage){
			transform.root.FindChild("PurchasePopup").gameObject.SetActive(true);
				CPlayerData.Instance.ispackage = true;

				CGameSystemManager.Instance.writePlayerData();
		}

	}
	
	void Update() {
		
		eventsystem.SetActive(true);
		
		if(state == 1){
			if(scrolllevel == 0){
				if(scroll.localPosition.x < 0f){
					// Each frame moves speed * fixedDeltaTime * 100 units, so speed 1 with a 0.02
					// step moves 2 units.
					scroll.localPosition += Vector3.right * dir * speed * Time.fixedDeltaTime * 100f;	
				}else{
					scroll.localPosition = new Vector3(0f,0f,0f);
					scrolllevel = 0;
					dir = 0;
					state = 0;
					transform.FindChild("Right").gameObject.SetActive(true);
					transform.FindChild("Left").gameObject.SetActive(false);
					
					if(CPlayerData.Instance.clearchapter <=  scrolllevel){
						transform.FindChild("Right").gameObject.SetActive(false);
					}
				}
			}else if(scrolllevel > 0){
				// Moving to page 2 with dir -1 continues until x reaches -2560, and any overshoot
				// is snapped back in the else branch.
				if((dir < 0 && scroll.localPosition.x > -1280 * scrolllevel) || (dir > 0 && scroll.localPosition.x < -1280 * scrolllevel)){
					scroll.localPosition += Vector3.right * dir * speed * Time.fixedDeltaTime * 100f;	
				}else{
					scroll.localPosition = new Vector3(-1280 * scrolllevel,0f,0f);
					dir = 0;
					state = 0;
					transform.FindChild("Right").gameObject.SetActive(true);
					transform.FindChild("Left").gameObject.SetActive(true);
					
					if(chpaters == scrolllevel){
						transform.FindChild("Right").gameObject.SetActive(false);
					}
					
					if(CPlayerData.Instance.clearchapter <=  scrolllevel){
						transform.FindChild("Right").gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	public void scrollobjectleft(){
		
		
		dir = 1;
		state = 1;
		scrolllevel--;
		// Hiding both arrows stops another press from changing scrolllevel mid-slide.
		transform.FindChild("Right").gameObject.SetActive(false);
		transform.FindChild("Left").gameObject.SetActive(false);
		if(transform.FindChild("Sound").GetComponent<AudioSource>() != null){
			transform.FindChild("Sound").GetComponent<AudioSource>().Play();
		}
	}
	public void scrollobjectright(){
		dir = -1;
		state = 1;
		scrolllevel++;
		transform.FindChild("Right").gameObject.SetActive(false);
		transform.FindChild("Left").gameObject.SetActive(false);
		if(transform.FindChild("Sound").GetComponent<AudioSource>() != null){
			transform.FindChild("Sound").GetComponent<AudioSource>().Play();
		}
	}
	


	
	
}
