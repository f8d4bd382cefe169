/*
 * Swaps this object's sprite for the sprite of a CPrefabTile child whose name has the same text
 * after SetName. When several children match, the last one wins, and ExecuteInEditMode makes Start
 * run in the editor too.
 */
using UnityEngine;
[ExecuteInEditMode]
public class CChangeTileset : MonoBehaviour {
	public string SetName="_Set01_";
	void Start()
	{
		string[] spritename = GetComponent<SpriteRenderer>().sprite.name.Split(new string[]{SetName},System.StringSplitOptions.None);

		SpriteRenderer sprite = GetComponent<SpriteRenderer>();
		for(int i=0;i<CPrefabTile.Instance.transform.childCount;i++){
			string[] temp = CPrefabTile.Instance.transform.GetChild(i).name.Split(new string[]{SetName},System.StringSplitOptions.None);
			
			// Both names must contain SetName, since index 1 (the text after the first SetName) is
			// read.
			if(spritename[1].Equals(temp[1])){
				sprite.sprite = CPrefabTile.Instance.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite;
			}
		}
	}
	void Update()
	{
		
	}
	void OnRenderObject()
	{
		
	}
}
