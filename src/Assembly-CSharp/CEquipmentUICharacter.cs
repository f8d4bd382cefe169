/*
 * Copies the default character body held by CPrefabManager onto this object's parts and keeps a
 * weapon clone under the weapone slot in step with the selected weapon index. Start copies sprites
 * once, into UI Images in scene 0 and into SpriteRenderers elsewhere. Update and OnEnable compare
 * the cached index with default_w_idx and rebuild the clone only when they differ. setEffect and
 * setIdle are separate entry points.
 */
using UnityEngine;
using UnityEngine.UI;
using JsonFx.Json;

public class CEquipmentUICharacter : MonoBehaviour {

		public Transform weapone;
		/// <summary>
		/// Starts at -1 so the first check differs from any index usable with weapone_ui, forcing
		/// the first build.
		/// </summary>
		int weaponeidx = -1;

		// Use this for initialization
		void Start () {

				int _bodyindex = -1;
				int _weaponindex = CPlayerData.Instance.lv - 1;


				// The first underscore-separated piece must be an integer, e.g. "3_1" gives 3;
				// otherwise int.Parse throws.
				string[] _ss = CPrefabManager.Instance.body_idx.Split('_');
				_bodyindex = int.Parse(_ss[0]);


				// Every lookup below assumes the named child exists in both hierarchies; a missing
				// one makes FindChild return null and the access throws.
				Transform _body = CPrefabManager.Instance.default_body_clone.transform;

				// Scene 0 shows the character as UI Images, so each SpriteRenderer's sprite is
				// assigned to Image.sprite, including the "L" children.
				if(Application.loadedLevel == 0)
				{
						transform.FindChild("Body").GetComponent<Image>().sprite = _body.FindChild("Body").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/L").GetComponent<Image>().sprite = _body.FindChild("Body/L").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("R_Leg").GetComponent<Image>().sprite = _body.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("R_Leg/L").GetComponent<Image>().sprite = _body.FindChild("R_Leg/L").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("L_Leg").GetComponent<Image>().sprite = _body.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("L_Leg/L").GetComponent<Image>().sprite = _body.FindChild("L_Leg/L").GetComponent<SpriteRenderer>().sprite;


						transform.FindChild("Body/R_Arm").GetComponent<Image>().sprite = _body.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/R_Arm/L").GetComponent<Image>().sprite = _body.FindChild("Body/R_Arm/L").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/R_Arm/R_Shoulder").GetComponent<Image>().sprite = _body.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<Image>().sprite = _body.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer>().sprite;

						// The trailing space in "L_Arm " is part of the child name and must match
						// the hierarchy exactly.
						transform.FindChild("Body/L_Arm ").GetComponent<Image>().sprite = _body.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/L_Arm /L").GetComponent<Image>().sprite = _body.FindChild("Body/L_Arm /L").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/L_Arm /L_Shoulder").GetComponent<Image>().sprite = _body.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<Image>().sprite = _body.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer>().sprite;

						// Shield and Deco sit directly under this object, but are read from deeper
						// paths in the source body.
						transform.FindChild("Shield").GetComponent<Image>().sprite = _body.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Deco").GetComponent<Image>().sprite = _body.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Deco/L").GetComponent<Image>().sprite = _body.FindChild("Body/Deco/L").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Body/Head").GetComponent<Image>().sprite = _body.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/Head/L").GetComponent<Image>().sprite = _body.FindChild("Body/Head/L").GetComponent<SpriteRenderer>().sprite;
				}
				else
				{
						// Outside scene 0 the parts are SpriteRenderers in the body's own layout,
						// with eyes and mouth and no "L" children.
						transform.FindChild("Body").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;


						transform.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite = _body.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite = _body.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite;

						transform.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite;
						transform.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite = _body.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite;
				}

		}
	
		// Update is called once per frame
		void Update () {
				// Runs every frame, so this cheap comparison keeps rebuilds to one per change of
				// selection.
				if(weaponeidx == CPrefabManager.Instance.default_w_idx)
						return;
				// Destroy is deferred to the end of the frame, so the old clone still counts in
				// childCount until then.
				if(weapone.childCount>0)
						Destroy(weapone.GetChild(0).gameObject);

				GameObject	_weaponeclone = Instantiate(CPrefabManager.Instance.weapone_ui[CPrefabManager.Instance.default_w_idx]);
				Destroy(_weaponeclone.GetComponent<CPrebfSettingData>());
				// Assigning parent this way keeps world position, so local position, rotation and
				// scale are reset to seat the weapon at the slot's origin.
				_weaponeclone.transform.parent = weapone;
				_weaponeclone.transform.localPosition = Vector3.zero;
				_weaponeclone.transform.localRotation = Quaternion.identity;
				_weaponeclone.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

				weaponeidx = CPrefabManager.Instance.default_w_idx;
		}

		void OnEnable()
		{
				// Same rebuild as Update, so a selection changed while inactive shows as soon as
				// the object is enabled again.
				if(weaponeidx == CPrefabManager.Instance.default_w_idx)
						return;
				if(weapone.childCount>0)
						Destroy(weapone.GetChild(0).gameObject);
				
				GameObject	_weaponeclone = Instantiate(CPrefabManager.Instance.weapone_ui[CPrefabManager.Instance.default_w_idx]);
				Destroy(_weaponeclone.GetComponent<CPrebfSettingData>());
				_weaponeclone.transform.parent = weapone;
				_weaponeclone.transform.localPosition = Vector3.zero;
				_weaponeclone.transform.localRotation = Quaternion.identity;
				_weaponeclone.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
				
				weaponeidx = CPrefabManager.Instance.default_w_idx;
		}

		public GameObject effect;

		public void setEffect()
		{
				// Each call adds a new clone beside the template with its parent, world position
				// and local scale, then activates it; the template is left as it was.
				GameObject _effect = Instantiate(effect);
				_effect.transform.parent = effect.transform.parent;
				_effect.transform.position = effect.transform.position;
				_effect.transform.localScale = effect.transform.localScale;
				_effect.SetActive(true);
		}

		public void setIdle()
		{
				// Needs an Animation component on this object with a clip named UIIdle.
				GetComponent<Animation>().Play ("UIIdle");
		}
}
