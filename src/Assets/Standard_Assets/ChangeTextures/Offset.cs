using UnityEngine;

public class Offset : MonoBehaviour {
	public float Speed = 0.1F;
	private Material _material;
	private Vector2 _texOffset;

	// Use this for initialization
	void Start () {
		_material = this.gameObject.GetComponent <Renderer> (). material;
		_texOffset = _material.GetTextureOffset("_MainTex");
	}
	
	// Update is called once per frame
	void Update () {
		_texOffset.x += Time.deltaTime * Speed;

		_material.SetTextureOffset("_MainTex", _texOffset);
	}
}
