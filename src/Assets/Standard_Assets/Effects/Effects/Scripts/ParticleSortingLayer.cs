/*
 * Moves this object's particle renderer to the Default sorting layer at order 12 on wake.
 */
using UnityEngine;

public class ParticleSortingLayer : MonoBehaviour {

    public ParticleSortingLayer()
    {
    }

	void Awake () {
        GetComponent<ParticleRenderer>().GetComponent<Renderer>().sortingLayerName = "Default";
		GetComponent<ParticleRenderer>().GetComponent<Renderer>().sortingOrder = 12;
    }
}
