/*
 * One step in a chain of tutorial steps: enabling a step turns on its listed objects, and nextStep
 * hides its own objects and itself, then enables the next step. Once saved progress reaches 11,
 * the whole tutorial parent is hidden. A step numbered 10 with no next step stores 11 and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class CTutorialController : MonoBehaviour {

	public int tutorialstep;
	public CTutorialController nextstep;

	public List<GameObject> objects=new List<GameObject>();
	public List<GameObject> onobjects=new List<GameObject>();
	void Start(){
		if(CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd!=null){
			if(CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.tutorialstep>=11){
				transform.parent.gameObject.SetActive(false);
			}
		}
	}

	void Update(){
		if(CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd!=null && CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.tutorialstep>=11){
			transform.parent.gameObject.SetActive(false);
		}else{
			// Steps below 6 never advance here; they need an outside call to nextStep.
			if(tutorialstep>=6){
				if(Input.GetMouseButtonUp(0)){
					nextStep();
				}	
			}
		}
		
	}
	public void nextStep(){
		
		for(int i=0;i<objects.Count;i++){
			objects[i].SetActive(false);
		}
		
		if(nextstep!=null){
			nextstep.gameObject.SetActive(true);
		}else{
			if(tutorialstep==10){
				CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().vd.tutorialstep=11;
				CGameSystemManager.Instance.GetComponent<CUILoadingFromCDN>().write ();
			}
		}
		gameObject.SetActive(false);
	}

	void OnEnable(){
		for(int i=0;i<onobjects.Count;i++){
			onobjects[i].gameObject.SetActive(true);
		}
	}

	
}
