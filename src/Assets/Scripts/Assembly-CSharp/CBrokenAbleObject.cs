/*
 * Breakable prop: play() can mark the pending quest as done on the HUD, start the "Item01 02" clip
 * and spawn a copy of effects, and Update then removes the object.
 */
using UnityEngine;

public class CBrokenAbleObject : MonoBehaviour
{
    bool isactive = false;
    public bool test;
    AnimationState state;

    public GameObject effects;

    public string index;
    void Start()
    {
        if (GetComponent<Animation>() != null)
        {
            Animation anim = GetComponent<Animation>();
            state = anim["Item01 02"];
        }

    }

    // Update is called once per frame
    void Update()
    {
        // isactive is set only by play, and only when there is an Animation or an effects prefab,
        // so with neither the object is never destroyed here.
        if (isactive)
        {
            if (GetComponent<Animation>() != null)
            {
                // The state was cached in Start and stops being enabled when the clip stops, so
                // the object is removed once the break animation ends.
                if (!state.enabled)
                {
                    Destroy(this.gameObject);
                }
            }
            else
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void play()
    {
        // A non-empty index makes this the quest target: the pending questIndex is cleared and the
        // Complete animation on the HUD plays.
        if (index.Length > 0)
        {
            CPlayerData.Instance.questIndex = string.Empty;
            
            GameObject.Find("UICamera/HUD/Canvas2/Resource_tap/Complete").GetComponent<Animation>().Play();
        }
        if (GetComponent<Animation>() != null)
        {
            GetComponent<Animation>().Play("Item01 02");
            isactive = true;
        }

        if (effects != null)
        {
            isactive = true;
            GameObject tom = GameObject.Instantiate(effects) as GameObject;
            tom.transform.position = transform.position;
            tom.SetActive(true);
        }
    }

}
