/*
 * Shows remaining hit points by moving two vertices of a bar mesh and their UVs; Start must cache
 * the mesh arrays before changeHitPoint is called.
 */
using UnityEngine;

public class CShowHitPoint : MonoBehaviour {
    public MeshFilter meshfillter;
    private Vector3[] vertecies;
    private Vector2[] uv;
	// Use this for initialization
	void Start () {
        vertecies = meshfillter.mesh.vertices;
        uv = meshfillter.mesh.uv;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void changeHitPoint(int max, int current)
    {
        float percent = (float)current / max;
        // For current 30 and max 120, percent is 0.25, so these vertices sit at x = -0.25 with UV
        // x 0.25.
        vertecies[1].x = vertecies[2].x = -0.5f + percent;
        uv[1].x = uv[2].x = percent;
        meshfillter.mesh.vertices = vertecies;
        meshfillter.mesh.uv = uv;
    }
}
