/*
 * Runs one skill projectile in a real-time match or raid, in one of two roles chosen by isorigin.
 * The originating copy moves itself, streams its state to the active manager about every 0.015
 * seconds through sendAll, and applies damage on contact. A non-origin copy is placed through
 * setPos and only despawns; in Start it also deletes other registered bullets that share its uidx.
 * Bullets that pass their range and lasers that finish their grow-and-shrink cycle remove
 * themselves from every manager list and destroy their GameObject, and trigger contacts do the
 * same.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class CRealTimePlayerSkillBullet : CPlayerSkillBullet
{
    int count;

    Vector3 startpos;

    /// <summary>
    /// Scale that Update copies onto the transform each frame for non-Bullet types; a laser's
    /// FixedUpdate grows and shrinks this value rather than the transform directly.
    /// </summary>
    Vector3 _localscale;

    Rigidbody _rigidbody;

    long currenttime;
    long starttime;
    /// <summary>
    /// True on the copy that simulates, broadcasts and deals damage; false on a copy driven by
    /// setPos, which only despawns.
    /// </summary>
    public bool isorigin;

    /// <summary>
    /// Colliders already damaged under the Boss and BossDummy tags, so each one is hit at most once
    /// per bullet even though OnTriggerStay fires on every physics step of contact.
    /// </summary>
    List<Collider> colls = new List<Collider>();
    List<objects> colls_object = new List<objects>();


    // Use this for initialization
    void Start()
    {
        // Every bullet is registered with whichever managers exist; each despawn path below
        // removes it from the same lists.
        if (CRealTimeManager.Instance != null)
        {
            CRealTimeManager.Instance.bullets.Add(this);
        }
        if (CRealTimeRaidManager.Instance != null)
        {
            CRealTimeRaidManager.Instance.bullets.Add(this);
        }

        // Collects every registered bullet whose uidx matches this one, keeps the first found and
        // destroys the rest, then skips origin-only setup.
        if (!isorigin)
        {
            List<CRealTimePlayerSkillBullet> removes = new List<CRealTimePlayerSkillBullet>();
            if (CRealTimeManager.Instance != null)
            {
                for (int i = 0; i < CRealTimeManager.Instance.bullets.Count; i++)
                {
                    if (CRealTimeManager.Instance.bullets[i].uidx.Equals(uidx))
                    {
                        removes.Add(CRealTimeManager.Instance.bullets[i]);
                    }
                }
            }
            if (CRealTimeRaidManager.Instance != null)
            {
                for (int i = 0; i < CRealTimeRaidManager.Instance.bullets.Count; i++)
                {
                    if (CRealTimeRaidManager.Instance.bullets[i].uidx.Equals(uidx))
                    {
                        removes.Add(CRealTimeRaidManager.Instance.bullets[i]);
                    }
                }
            }
            if (removes.Count > 1)
            {
                for (int i = 1; i < removes.Count; i++)
                {
                    Destroy(removes[i].gameObject);
                    if (CRealTimeManager.Instance != null)
                    {
                        CRealTimeManager.Instance.bullets.Remove(removes[i]);
                    }
                    if (CRealTimeRaidManager.Instance != null)
                    {
                        CRealTimeRaidManager.Instance.bullets.Remove(removes[i]);
                    }
                }
            }
            return;
        }

        // The player's position at spawn is the reference point for the horizontal range checks in
        // Update.
        startpos = GameObject.Find("Player").transform.position;
        _localscale = transform.root.localScale;

        // A laser is turned to -90 degrees on Z so that growth along local Y in FixedUpdate
        // stretches the beam sideways.
        if (Type == SkillType.Lazer)
        {
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, -90f); ;
        }

        _rigidbody = GetComponent<Rigidbody>();
        starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

        // This 4-character id names the bullet in every network message, and remote copies match
        // on it when they remove duplicates.
        uidx = GetRandomString(4);
        if (CRealTimeManager.Instance != null)
        {
            // The coroutine restarts itself, so one call keeps broadcasting until the object is
            // destroyed.
            StartCoroutine("sendAll");
        }
        if (CRealTimeRaidManager.Instance != null)
        {
            StartCoroutine("sendAll");
        }
        _pos = new Vector3();
    }

    // Update is called once per frame
    void Update()
    {
        // A remote copy sets no velocity of its own and only despawns; its range check uses range
        // - 0.5, so with range 10 it despawns after 9.5 units of horizontal travel.
        if (!isorigin)
        {
            if (Type == SkillType.Bullet)
            {
                if (Mathf.Abs(startpos.x - this.transform.position.x) > range - 0.5f)
                {
                    // A range of zero or less turns off despawning by distance.
                    if (range <= 0f)
                        return;
                    // The effect child is detached and its emission stopped, so existing particles
                    // stay in the scene after the bullet is destroyed.
                    if (transform.FindChild("effect") != null)
                    {
                        transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
                        transform.FindChild("effect").parent = null;
                    }
                    if (CRealTimeManager.Instance != null)
                    {
                        CRealTimeManager.Instance.bullets.Remove(this);
                    }
                    if (CRealTimeRaidManager.Instance != null)
                    {
                        CRealTimeRaidManager.Instance.bullets.Remove(this);
                    }
                    Destroy(this.gameObject);
                }
            }
            else
            {
                transform.localScale = _localscale;
            }
            return;
        }
        if (Type == SkillType.Bullet)
        {
            // Velocity is set again every frame, which keeps the bullet at dir * speed * 10 even
            // after collisions.
            _rigidbody.velocity = dir * speed * 10;
            // Only the X distance from startpos is checked; vertical travel does not count toward
            // range.
            if (Mathf.Abs(startpos.x - this.transform.position.x) > range)
            {
                if (range <= 0f)
                    return;
                if (transform.FindChild("effect") != null)
                {
                    transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
                    transform.FindChild("effect").parent = null;
                }
                if (CRealTimeManager.Instance != null)
                {
                    CRealTimeManager.Instance.bullets.Remove(this);
                }
                if (CRealTimeRaidManager.Instance != null)
                {
                    CRealTimeRaidManager.Instance.bullets.Remove(this);
                }
                Destroy(this.gameObject);
            }
        }
        else
        {
            transform.localScale = _localscale;
        }
    }

    void FixedUpdate()
    {
        // Runs for both roles: the beam's Y scale grows by speed per second until it reaches
        // range, then its X scale shrinks by 1 per second; once X reaches zero or less the laser
        // removes itself.
        if (Type == SkillType.Lazer)
        {
            if (_localscale.y < range)
            {
                this._localscale += Vector3.up * speed * Time.fixedDeltaTime;
            }
            else if (_localscale.x > 0f)
            {
                this._localscale += Vector3.left * 1f * Time.fixedDeltaTime;
            }
            else
            {
                if (CRealTimeManager.Instance != null)
                {
                    CRealTimeManager.Instance.bullets.Remove(this);
                }
                if (CRealTimeRaidManager.Instance != null)
                {
                    CRealTimeRaidManager.Instance.bullets.Remove(this);
                }
                Destroy(this.gameObject);
            }
        }
        starttime = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// Sends this bullet's state, waits 0.015 seconds, then starts itself again; the
    /// CRealTimeManager branch takes priority over the raid manager.
    /// </summary>
    IEnumerator sendAll()
    {
        if (CRealTimeManager.Instance != null)
        {
            // Fields are colon-separated: skill name, uidx, Y rotation, X and Y position to two
            // decimals, then the start X that a remote copy uses for its range check.
            CRealTimeManager.Instance.sendAll(false, "set:sb:" + skillname + ":" + uidx + ":" + transform.eulerAngles.y + ":" + transform.position.x.ToString("F2") + ":" + transform.position.y.ToString("F2") + ":" + startpos.x);
            yield return new WaitForSeconds(0.015f);
            StartCoroutine("sendAll");
        }
        else if (CRealTimeRaidManager.Instance != null)
        {
            CRealTimeRaidManager.Instance.sendAll(false, "set:sb:" + skillname + ":" + uidx + ":" + transform.eulerAngles.y + ":" + transform.position.x.ToString("F2") + ":" + transform.position.y.ToString("F2") + ":" + startpos.x);
            yield return new WaitForSeconds(0.015f);
            StartCoroutine("sendAll");
        }
        else
            yield return null;
    }
    Vector3 _pos;
    /// <summary>
    /// Applies a received state: only Y rotation is kept, Z stays at _pos's zero, and sx replaces
    /// startpos.x so the remote range check measures from the sender's start.
    /// </summary>
    public void setPos(float rot, float x, float y, float sx)
    {
        transform.eulerAngles = Vector3.up * rot;
        _pos.x = x;
        _pos.y = y;
        startpos.x = sx;
        transform.position = _pos;
    }

    public string uidx = string.Empty;
    public string GetRandomString(int length)
    {
        string charPool = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz1234567890-=_#";
        return GetRandomString(length, charPool);
    }
    static System.Random rng = new System.Random();
    /// <summary>
    /// Draws each character independently; NextDouble is below 1, so the index stays within 0 to
    /// charPool.Length - 1, and a length of zero or less returns an empty string.
    /// </summary>
    public string GetRandomString(int length, string charPool)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (; length > 0; length--)
        {
            sb.Append(charPool[(int)(rng.NextDouble() * charPool.Length)]);
        }
        return sb.ToString();
    }



    void OnTriggerStay(Collider coll)
    {
        if (!isorigin)
        {
            for (int i = 0; i < removetags.Count; i++)
            {
                // On a remote copy, an Enemy contact removes the bullet from the raid list only;
                // this check sits inside the loop, so it runs only when removetags has at least
                // one entry.
                if (coll.tag.Equals("Enemy"))
                {
                    if (CRealTimeRaidManager.Instance != null)
                    {
                        CRealTimeRaidManager.Instance.bullets.Remove(this);
                    }
                    Destroy(this.gameObject);
                    return;
                }
                if (coll.tag.Equals(removetags[i]))
                {
                    if (transform.FindChild("effect") != null)
                    {
                        transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
                        transform.FindChild("effect").parent = null;
                    }
                    if (CRealTimeManager.Instance != null)
                    {
                        CRealTimeManager.Instance.bullets.Remove(this);
                    }
                    if (CRealTimeRaidManager.Instance != null)
                    {
                        CRealTimeRaidManager.Instance.bullets.Remove(this);
                    }
                    Destroy(this.gameObject);
                }
            }
            return;
        }


        // Only the origin copy gets here and deals damage; a player is hit only when the contact's
        // pid differs from the local player's id.
        if (coll.tag.Equals("PlayerTrigger"))
        {
            if (CRealTimeManager.Instance != null && coll.transform.root.GetComponent<CPlayer_Other>() != null &&
                !coll.transform.root.GetComponent<CPlayer_Other>().pid.Equals(CRealTimeManager.Instance.getSelfID()))
            {
                CRealTimeManager.Instance.hitPlayer("hit:" + coll.transform.root.GetComponent<CPlayer_Other>().pid + ":" + dir.x + ":");

                // Invulnerability of 1.5 seconds is set only when none is left, so repeated
                // contact does not extend it.
                if (coll.transform.root.GetComponent<CPlayer_Other>().getUnbeatabletime() <= 0)
                    coll.transform.root.GetComponent<CPlayer_Other>().setUnbeatabletime(1.5f);
            }
        }

        if (coll.tag.Equals("Enemy"))
        {
            if (coll.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
            {
                // Damage is truncated to int, for example skilldmg 10 times weaponedmg 1.5 gives
                // 15; the InterfaceNonePlayer is looked up on the collider's parent, otherwise on
                // its grandparent.
                coll.transform.parent.GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg * weaponedmg), this.transform.FindChild("Coll").position.x, power, 0f);
                if (CRealTimeRaidManager.Instance != null)
                {
                    CRealTimeRaidManager.Instance.sendHit((int)(skilldmg * weaponedmg));
                }
            }
            else
            {
                coll.transform.parent.parent.GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg * weaponedmg), this.transform.FindChild("Coll").position.x, power, 0f);
                if (CRealTimeRaidManager.Instance != null)
                {
                    CRealTimeRaidManager.Instance.sendHit((int)(skilldmg * weaponedmg));
                }
            }
            if (CRealTimeRaidManager.Instance != null)
            {
                CRealTimeRaidManager.Instance.bullets.Remove(this);
            }
            // An Enemy hit always ends the bullet, whatever removetags contains.
            Destroy(this.gameObject);
        }
        else if (coll.tag.Equals("MapObject"))
        {
            // A breakable object is played only while its test flag is false; the bullet continues
            // on.
            if (!coll.transform.GetComponent<CBrokenAbleObject>().test)
            {
                coll.transform.GetComponent<CBrokenAbleObject>().play();
            }
        }
        else if (coll.tag.Equals("Boss"))
        {
            // A boss takes damage through the Body child of its root, and the colls list makes
            // each collider count only once.
            bool check = false;
                
            for (int i = 0; i < colls.Count; i++)
            {
                if (colls[i] == coll)
                {
                    check = true;
                    break;
                }
            }

            if (!check)
            {
                coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg * weaponedmg), this.transform.FindChild("Coll").position.x, power, 0f);
                colls.Add(coll);
            }
        }
        else if (coll.tag.Equals("BossDummy"))
        {
            bool check = false;

            for (int i = 0; i < colls.Count; i++)
            {
                if (colls[i] == coll)
                {
                    check = true;
                    break;
                }
            }

            if (!check)
            {
                coll.transform.root.FindChild("Body").GetComponent<InterfaceNonePlayer>().hit((int)(skilldmg * weaponedmg), this.transform.FindChild("Coll").position.x, power, 0f);
                colls.Add(coll);
            }
        }

        // After the tag effects above, a contact whose tag is in removetags ends the bullet, with
        // the same cleanup as reaching range.
        for (int i = 0; i < removetags.Count; i++)
        {
            if (coll.tag.Equals(removetags[i]))
            {
                if (transform.FindChild("effect") != null)
                {
                    transform.FindChild("effect").GetComponent<EllipsoidParticleEmitter>().emit = false;
                    transform.FindChild("effect").parent = null;
                }
                if (CRealTimeManager.Instance != null)
                {
                    CRealTimeManager.Instance.bullets.Remove(this);
                }
                if (CRealTimeRaidManager.Instance != null)
                {
                    CRealTimeRaidManager.Instance.bullets.Remove(this);
                }
                Destroy(this.gameObject);
            }
        }
    }
}
