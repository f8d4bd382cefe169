/*
 * Every frame, the public alpha is written into this object's Text and/or Image color while their
 * RGB is kept, so animating alpha fades either graphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class CImageAlphaControll : MonoBehaviour { 

	Text _Text;

	Image _image;

	Color _color;

	public float alpha = 1.0f;
	void Start () {
		if(GetComponent<Text>() != null){
			_Text = GetComponent<Text>();
			_color = _Text.color;
		}
		if(GetComponent<Image>() != null){
			_image = GetComponent<Image>();
			_color = _image.color;
		}
	}

	void Update(){

		if(GetComponent<Text>() != null){
			_color = _Text.color;
			// The color is re-read each frame, so RGB changes made elsewhere are kept.
			_color.a = alpha;
			_Text.color = _color;
		}
		if(GetComponent<Image>() != null){
			_color = _image.color;
			_color.a = alpha;
			_image.color = _color;
		}
	}

}
