/*
 * Gives a button a press highlight and a click sound by raycasting from the root camera each
 * frame. In the Windows editor the mouse drives it through istouched; on Android each touch is
 * tracked by fingerId in touchid. The Image tint alpha is 0.5 while pressed and 0 otherwise, and
 * the child Sound plays when a press is released over this object. On any other platform Update
 * does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIButton : CButtons {
	bool istouched;
	/// <summary>
	/// A value of -1 means no finger holds this button.
	/// </summary>
	int touchid = -1;
	public Color _color = new Color(0,0,0,0);
	void Start () {
		uiCamera = transform.root.GetComponent<Camera>();
	}
	
	void Update () {
		// A mouse press on this object starts the highlight; a press anywhere else clears it.
		if(Application.platform == RuntimePlatform.WindowsEditor){
		if(Input.GetMouseButtonDown(0)){
			ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(hit.transform.gameObject == gameObject){
					_color.a = 0.5f;
					GetComponent<Image>().color = _color;
					istouched = true;
				}else{
					_color.a = 0.0f;
					GetComponent<Image>().color = _color;
					istouched = false;
				}
			}else{
				_color.a = 0.0f;
				GetComponent<Image>().color = _color;
				istouched = false;
			}
		}
		// The sound plays whenever the release ray hits this object, and the highlight is cleared.
		if(Input.GetMouseButtonUp(0)){
			ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(hit.transform.gameObject == gameObject){
					_color.a = 0.0f;
					GetComponent<Image>().color = _color;
					istouched = false;
					if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
					transform.FindChild("Sound").GetComponent<AudioSource>().Play();

				}
			}
		}
		// Dragging off the button while it is held drops the highlight.
		if(istouched){
			ray = uiCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out hit)){
				if(hit.transform.gameObject != gameObject){
					_color.a = 0.0f;
					GetComponent<Image>().color = _color;
					istouched = false;
				}
			}else{
				_color.a = 0.0f;
				GetComponent<Image>().color = _color;
				istouched = false;
			}
		}
		}
		if(Application.platform == RuntimePlatform.Android){
			Touch[] t = Input.touches;
			for(int i = 0; i < Input.touchCount; i++){
				switch(t[i].phase){
				// A new touch that hits another object clears touchid and the tint, even if a
				// different finger was holding this button.
				case TouchPhase.Began:
					ray = uiCamera.ScreenPointToRay(t[i].position);
					if(Physics.Raycast(ray, out hit)){
						if(hit.transform.gameObject == gameObject){
							touchid = t[i].fingerId;
							_color.a = 0.5f;
							GetComponent<Image>().color = _color;
						}else{
							touchid = -1;
							_color.a = 0.0f;
							GetComponent<Image>().color = _color;
						}
					}else{
						if(t[i].fingerId == touchid){
							touchid = -1;
							_color.a = 0.0f;
							GetComponent<Image>().color = _color;
						}
						
					}
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					ray = uiCamera.ScreenPointToRay(t[i].position);
					if(Physics.Raycast(ray, out hit)){
						if(hit.transform.gameObject != gameObject){
							if(t[i].fingerId == touchid){
								touchid = -1;
								_color.a = 0.0f;
								GetComponent<Image>().color = _color;
							}
						}
					}else{
						if(t[i].fingerId == touchid){
							touchid = -1;
							_color.a = 0.0f;
							GetComponent<Image>().color = _color;
						}
						
					}
					break;
				// Only the finger that started the press, ending over this object, plays the
				// sound; a touch ending elsewhere leaves touchid unchanged.
				case TouchPhase.Ended:
					ray = uiCamera.ScreenPointToRay(t[i].position);
					if(Physics.Raycast(ray, out hit)){
						if(hit.transform.gameObject == gameObject){
							if(t[i].fingerId == touchid){
								touchid = -1;
								_color.a = 0.0f;
								GetComponent<Image>().color = _color;
								if(transform.FindChild("Sound").GetComponent<AudioSource>() != null)
									transform.FindChild("Sound").GetComponent<AudioSource>().Play();
							}
						}
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// Clears the press so the button is not shown tinted when it is enabled again.
	/// </summary>
	void OnDisable(){
		_color.a = 0.0f;
		GetComponent<Image>().color = _color;
		istouched = false;
	}
	public override void Action(){
	}

}
