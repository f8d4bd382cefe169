/*
 * Copies oderlayer into the sorting order of each renderer kind present, in edit mode too, and
 * puts mesh and line renderers on the UI sorting layer; this happens once, in Start.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CSortLayerOder : MonoBehaviour
{
	public int oderlayer;
	void Start ()
	{
		if (GetComponent<ParticleRenderer> () != null) {
			GetComponent<ParticleRenderer> ().sortingOrder = oderlayer;
		}
		if (GetComponent<MeshRenderer> () != null) {
			GetComponent<MeshRenderer> ().sortingOrder = oderlayer;
			GetComponent<MeshRenderer> ().sortingLayerName = "UI";
		}
		if (GetComponent<SkinnedMeshRenderer> () != null) {
			GetComponent<SkinnedMeshRenderer> ().sortingOrder = oderlayer;
		}
		if (GetComponent<LineRenderer> () != null) {
			GetComponent<LineRenderer> ().sortingOrder = oderlayer;
			GetComponent<LineRenderer> ().sortingLayerName = "UI";
		}
	}

	void Update ()
	{
	
	}
}
