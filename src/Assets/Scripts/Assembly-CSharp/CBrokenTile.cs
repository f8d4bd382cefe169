/*
 * Tile that shatters when an enemy touches it or an enemy bullet named AxeColl hits it, by
 * collision or by trigger: it spawns a copy of the effects prefab and destroys itself.
 */
using UnityEngine;

public class CBrokenTile : MonoBehaviour {

    public GameObject effects;
	void OnCollisionStay(Collision coll)
    {
        if (coll.transform.tag.Equals("Enemy"))
        {
            GameObject go = GameObject.Instantiate(effects) as GameObject;
            // The copy is placed at the prefab object's own position, not at the tile, so effects
            // has to sit where the burst should appear.
            go.transform.position = effects.transform.position;
            go.SetActive(true);
            Destroy(this.gameObject);
        }
        else if( coll.transform.tag.Equals("EnemyBullet") && coll.transform.name.Equals("AxeColl") )
        {
            GameObject go = GameObject.Instantiate(effects) as GameObject;
            go.transform.position = effects.transform.position;
            go.SetActive(true);
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Same two cases as OnCollisionStay, for trigger colliders.
    /// </summary>
    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Enemy"))
        {
            GameObject go = GameObject.Instantiate(effects) as GameObject;
            go.transform.position = effects.transform.position;
            go.SetActive(true);
            Destroy(this.gameObject);
        }
        else if (collider.tag.Equals("EnemyBullet") && collider.transform.name.Equals("AxeColl"))
        {
            GameObject go = GameObject.Instantiate(effects) as GameObject;
            go.transform.position = effects.transform.position;
            go.SetActive(true);
            Destroy(this.gameObject);
        }
    }
}
