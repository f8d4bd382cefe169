/*
 * Repeats a pull attack. After delaytime seconds it moves its Range child onto Body and enables
 * its Attack child for attacktime seconds, then disables it and starts the delay again. While
 * Attack is enabled, a Player-tagged collider in its trigger farther than 0.5 from Body loses
 * control and is pulled toward Body. Both countdowns share one millisecond stamp, renewed at the
 * end of every unpaused frame.
 */
using System;
using UnityEngine;

public class CWaterElemental : InterfaceNonePlayer
{
    private int hitpoint;
    private GameObject attack;
    public Transform player;
    private Transform body;
    public float attacktime = 2f;
    public float delaytime = 2f;
    public float power = 1f;
    private long currrenttimer;
    private long starttimer;
    private long attacktimer;
    private Transform range;
    private bool isonPlayer;

    private void Start ()
    {
        body = transform.FindChild("Body");
        range = transform.FindChild("Range");
        attack = transform.FindChild("Attack").gameObject;
        hitpoint = maxhitpoint;
        starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
        attacktimer = (long)(attacktime * 1000);
        // Delay in milliseconds; the default of 2 gives 2000 ms before the first pull.
        currrenttimer = (long)(delaytime * 1000);
    }
	
	private void Update ()
    {
        if (CPlayerData.Instance.ispause)
        {
            starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            return;
        }

        if(currrenttimer > 0)
        {
            currrenttimer -= (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - starttimer);
        }
        else if(!attack.activeInHierarchy)
        {
            // Runs on the first frame after the delay ends: moves Range onto Body and refills the
            // attack countdown.
            range.position = body.position;
            attack.SetActive(true);
            attacktimer = (long)(attacktime * 1000);
        }
        else if (attacktimer > 0)
        {
            attacktimer -= (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - starttimer);
        }
        else
        {
            attack.SetActive(false);
            // Gives control back to player when the attack ends, even if the player is still
            // inside the trigger.
            player.GetComponent<CPlayerController>().isnonecontroll = false;
            currrenttimer = (long)(delaytime * 1000);
        }
        // Renewed every frame, so each countdown subtracts only the time since the previous frame.
        starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    public override void reset()
    {

    }

    public override void addBuff(int i) { ; }
    public override void addDeBuff(int i) { ; }

    /// <summary>
    /// Hits have no effect, so hitpoint stays at maxhitpoint.
    /// </summary>
    public override void hit(int i, float x , float s , float r)  {  }

    void OnTriggerStay(Collider collider)   //  트리거에 대한 정보
    {
        if(collider.tag.Equals("Player") && attack.activeInHierarchy && Vector3.Distance(body.position,player.position) > 0.5f )
        {
            player.GetComponent<CPlayerController>().isnonecontroll = true;
            player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Vector3 dir = body.position - player.position;
            dir.Normalize();
            // Sets a velocity of 10 units per second along the unit direction toward Body,
            // replacing any earlier velocity.
            player.GetComponent<Rigidbody>().velocity = dir * 10;
        }
    }

    void OnTriggerExit(Collider collider)   //  트리거에 대한 정보
    {
        if (collider.tag.Equals("Player"))
        {
            player.GetComponent<CPlayerController>().isnonecontroll = false;
        }
    }

    public override int getHitPoint()
    {
        return hitpoint;
    }
}
