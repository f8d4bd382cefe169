/*
 * Swaps this Image's sprite, also in edit mode, for a sprite from the Resources "Character" folder
 * that belongs to the set named SetName and has the same role as the current sprite.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class CChangeCharacterSet : MonoBehaviour {
		public string SetName;
		void Start () {
				Object[] Sprites = Resources.LoadAll ("Character", typeof(Sprite));
				string[] Objecttemp;
				string[] Spritename = GetComponent<Image> ().sprite.name.Split ('_');
				for (int i=0; i<Sprites.Length; i++) {
						Objecttemp = Sprites [i].name.Split ('_');
						// Names are split on underscores, so "SetName_role" replaces the current
						// sprite when both role parts match; the current sprite's name needs an
						// underscore, and if several sprites match, the last one wins.
						if (Objecttemp.Length > 1 && Objecttemp [1].Equals (Spritename [1])&& Objecttemp [0].Equals (SetName)) {
								GetComponent<Image> ().sprite = Sprites [i] as Sprite;
						}
				}

		}
		void Update ()
		{
		}
		void OnRenderObject()
		{

		}
}
