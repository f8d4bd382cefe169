/*
 * Drives a player avatar whose actions come from calls made by other code rather than from input
 * read here. Callers place it with setPos and pick clips with setAni, which also refreshes the HP
 * bar. They set actionstate to "JP" or "AK", and Update turns that into a jump force or an attack
 * clip. setting builds the look from CPrefabManager sprites and attaches a weapon and an optional
 * pet. Each frame, Update lifts the body while a pet is present, blinks the "L" sprites during
 * unbeatabletime, and hides the weapon or shows a buff effect once the relevant clip has stopped.
 * OnCollisionStay clears the jump flag once a downward ray finds ground close by.
 */
using UnityEngine;
using System.Collections.Generic;

public class CPlayer_Other : MonoBehaviour
{
    /// <summary>
    /// Records pairing a state code with a position and a time value; see movestate_other_controll
    /// at the end of the file.
    /// </summary>
    public List<movestate_other_controll> moveactionstate = new List<movestate_other_controll>();

    /// <summary>
    /// One-shot command read by Update. "JP" is cleared as soon as the jump starts. "AK" is only
    /// consumed when the current clip is not already Attack, so during an attack it waits and fires
    /// once the tracked clip changes.
    /// </summary>
    public string actionstate = string.Empty;

    private Animation _animation;
    /// <summary>
    /// State of the clip last played; Update checks its enabled flag to tell that the clip has
    /// stopped playing.
    /// </summary>
    private AnimationState _animationstate;
    private Ray ray;
    private RaycastHit hit;
    /// <summary>
    /// Looked up once in setInit from the UICamera hierarchy.
    /// </summary>
    private Transform Joystick_Base, Joystick_Stick;
    private Camera uiCamera;
    public Transform weapon;

    /// <summary>
    /// False until the first Update, which calls setInit; this defers the UICamera lookup until
    /// after Start.
    /// </summary>
    private bool isInit = false;
    private bool isClks = false;
    private float prevx, prevy;
    /// <summary>
    /// Numeric state, mostly taken from setAni's first argument. Update sets 4 for an attack.
    /// Values 4 to 6, 20, 100, 1010 and 6 get special handling in Update and in setAni's guards.
    /// </summary>
    public int playerstate;
    private string nowstate = "ID", prevstate = "ID";
    /// <summary>
    /// Countdown reduced by Time.deltaTime each frame; while it is above zero the "L" sprites
    /// blink.
    /// </summary>
    private float unbeatabletime = 0f;
    /// <summary>
    /// Sprite renderers on children named "L", gathered in Update; they are hidden except while
    /// blinking.
    /// </summary>
    private List<SpriteRenderer> srs = new List<SpriteRenderer>();
    public float playerSpeed = 1f;
    private Color playercolor;
    private int joysticktouch = 0;
    private float delta;
    /// <summary>
    /// Scales the 500-unit upward force in Update; waterJumpPower replaces it when the Rigidbody
    /// drag exceeds 1.
    /// </summary>
    public float playerJumpPower = 1f;
    public float waterJumpPower = 1f;

    private bool isOngame = true;
    /// <summary>
    /// Set when a jump starts and cleared by the ground ray in OnCollisionStay or by setJump; it
    /// blocks a second jump and gates checkEarthquke.
    /// </summary>
    private bool isjumping;

    public bool isnonecontroll = false;

    private Ray jumpray, upray;
    private RaycastHit outjumpray, uprayhit;
    private Transform RayBottom;

    public int numbertag;

    private AudioSource attackaudio;
    private AudioSource hitudio;
    private AudioSource jumpaudio;
    public string pid = string.Empty;
    private string prevact = "ID";
    /// <summary>
    /// Keeps the z from Start; setPos only overwrites x and y, so the avatar stays at its starting
    /// depth.
    /// </summary>
    private Vector3 vPos;
    /// <summary>
    /// Values in milliseconds (DateTime ticks / 10000). starttime stamps the end of the last
    /// Update; changetime counts down to the next blink toggle.
    /// </summary>
    private long starttime = 0, changetime = 0, st;
    private float rot;
    private bool isskill = false;
    /// <summary>
    /// Buff child name and timer stored by setUserSkill and applied when a state-20 clip ends.
    /// </summary>
    private float bufftime = 0;
    private string buff = string.Empty;
    private float petspeed, petjump;

    /// <summary>
    /// Prefab with children named "1", "10", "100" and so on, each holding children named "0" to
    /// "9"; damage switches on one digit per place.
    /// </summary>
    public GameObject damagefonts;
    public int hitpoint;
    public int maxhitpoint;
    public UnityEngine.UI.Image hpbar;
    public bool isAllive = true;

    /// <summary>
    /// Caches the Body animation, starts Idle and picks the attack, hit and jump sounds by their
    /// clip names.
    /// </summary>
    private void Start()
    {
        _animation = transform.FindChild("Body").GetComponent<Animation>();
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        playerstate = 0;
        // Sets only r, g and b; alpha keeps the default of 0 that a Color field starts with.
        playercolor.r = 1;
        playercolor.g = 1;
        playercolor.b = 1;
        RayBottom = transform.FindChild("RayBottom");

        // Sources whose clip name matches none of the three stay unassigned.
        AudioSource[] ass = GetComponents<AudioSource>();
        for (int i = 0; i < ass.Length; i++)
        {
            if (ass[i].clip.name.Equals("SMS02"))
                attackaudio = ass[i];
            else if (ass[i].clip.name.Equals("SCF03"))
                hitudio = ass[i];
            else if (ass[i].clip.name.Equals("ELSLIDE"))
                jumpaudio = ass[i];
        }
        vPos = transform.position;
        // First millisecond stamp; the blink countdown in Update measures time from here.
        starttime = System.DateTime.Now.Ticks / 10000;
    }

    private void Update()
    {
        // While an active pet exists, Body and Up rise by a fixed amount for each pet type, once
        // per frame, until Body's local y reaches 2. The lift builds up over frames. Pet types
        // other than 0 to 2 add nothing.
        if (transform.FindChild("Pet") != null)
        {
            if(transform.FindChild("Pet").gameObject.activeInHierarchy)
            {
                if (transform.FindChild("Body").localPosition.y < 2f)
                {
                    if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 0)
                    {
                        transform.FindChild("Body").position += Vector3.up * 0.556f;
                        transform.FindChild("Up").position += Vector3.up * 0.556f;
                    }
                    else if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 1)
                    {
                        transform.FindChild("Body").position += Vector3.up * 0.792f;
                        transform.FindChild("Up").position += Vector3.up * 0.792f;
                    }
                    else if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 2)
                    {
                        transform.FindChild("Body").position += Vector3.up * 0.664f;
                        transform.FindChild("Up").position += Vector3.up * 0.664f;
                    }
                }
            }
        }

        // Searches again on each frame until 9 renderers are held. Each "L" sprite found is
        // switched off at once. The Contains check stops duplicates when the same renderer is
        // found twice.
        if (srs.Count < 9)
        {
            SpriteRenderer[] tempsrs = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < tempsrs.Length; i++)
            {
                if (tempsrs[i].name.Equals("L"))
                {
                    tempsrs[i].gameObject.SetActive(false);
                    if (!srs.Contains(tempsrs[i]))
                        srs.Add(tempsrs[i]);
                }
            }
        }

        // Runs once, on the first frame.
        if (!isInit)
        {
            setInit();
        }

        // Blinking: changetime drops by the milliseconds since the previous Update's stamp. When
        // it reaches 0 or below, it resets to 100 and every "L" sprite flips. At about 16 ms per
        // frame that is roughly one flip every 7 frames.
        if (unbeatabletime > 0f)
        {
            unbeatabletime -= Time.deltaTime;
            if (changetime > 0)
            {
                changetime -= (System.DateTime.Now.Ticks / 10000 - starttime);
            }
            else
            {
                changetime = 100;
                for (int i = 0; i < srs.Count; i++)
                {
                    srs[i].transform.gameObject.SetActive(!srs[i].transform.gameObject.activeInHierarchy);
                }
            }
        }
        else
        {
            // Outside the invulnerable window, destroyed renderers, which compare equal to null,
            // are dropped and the rest are kept hidden.
            for (int i = 0; i < srs.Count; i++)
            {
                if (srs[i] == null)
                {
                    srs.Remove(srs[i]);
                    continue;
                }
                srs[i].transform.gameObject.SetActive(false);
            }
        }
        

        // Vertical velocity is zeroed first, so a jump started while falling or rising gets the
        // same lift from the force. With playerJumpPower 1 the force is 500 upward. Drag above 1
        // is treated as water.
        if (actionstate.Equals("JP") && !isjumping)
        {
            Vector3 tempvec3 = GetComponent<Rigidbody>().velocity;
            tempvec3.y = 0;
            GetComponent<Rigidbody>().velocity = tempvec3;

            if (GetComponent<Rigidbody>().drag <= 1f)
                GetComponent<Rigidbody>().AddForce(new Vector3(0, 500 * playerJumpPower, 0));
            else
                GetComponent<Rigidbody>().AddForce(new Vector3(0, 500 * waterJumpPower, 0));
            isjumping = true;
            actionstate = string.Empty;
        }

        // Starts the Attack clip and moves to state 4; Update's next block then waits for that
        // clip to stop.
        if (actionstate.Equals("AK") && !_animationstate.clip.name.Equals("Attack"))
        {
            weapon.gameObject.SetActive(true);
            playerstate = 4;
            _animation.Play("Attack");
            _animationstate = _animation["Attack"];
            actionstate = string.Empty;
        }

        // Checked every frame. Once a clip in state 4 to 6 has stopped, the weapon and any Effect
        // sibling of it are hidden.
        if (playerstate >= 4 && playerstate <= 6 && !_animationstate.enabled)
        {
            weapon.gameObject.SetActive(false);
            if (weapon.transform.parent.FindChild("Effect") != null)
                weapon.transform.parent.FindChild("Effect").gameObject.SetActive(false);
        }

        // After the state-20 clip stops, the buff effect child named by buff is shown with its
        // timer set to bufftime, and Idle resumes.
        if (playerstate == 20 && !_animationstate.enabled)
        {
            transform.FindChild("Effect/" + buff).GetComponent<CRealTimeSetTimer>().timer = bufftime;
            transform.FindChild("Effect/" + buff).gameObject.SetActive(true);
            _animation.Play("Idle");
            _animationstate = _animation["Idle"];
        }

        // Stamped last, so the next frame's blink step measures the time between frames.
        starttime = System.DateTime.Now.Ticks / 10000;
    }

    public float getUnbeatabletime()
    {
        return unbeatabletime;
    }

    /// <summary>
    /// Setting changetime to 0 makes the next Update flip the sprites at once, instead of waiting
    /// out an old countdown.
    /// </summary>
    public void setUnbeatabletime(float t)
    {
        unbeatabletime = t;
        changetime = 0;
    }

    /// <summary>
    /// Spawns a damage number 1.6 units above the avatar. i steps 1, 10, 100, 1000, 10000, so at
    /// most five digits show, and leading zero places are skipped. For d = 305: i=1 shows "1"/"5",
    /// i=10 shows "10"/"0", i=100 shows "100"/"3", and i=1000 gives 0 and stops adding digits. A d
    /// of 0 or below shows nothing.
    /// </summary>
    public void damage(int d)
    {
        GameObject go = (GameObject)Instantiate(damagefonts);
        go.transform.position = transform.position + Vector3.up * 1.6f;
        for (int i = 1; i < 100000; i *= 10)
        {
            if (d / i > 0)
            {
                int temp = (d / i) % 10;
                go.transform.FindChild(i.ToString()).FindChild(temp.ToString()).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only stores the values; Update uses them when a state-20 clip ends.
    /// </summary>
    public void setUserSkill(string s, float f)
    {
        buff = s;
        bufftime = f;
    }

    /// <summary>
    /// Updates HP and switches the clip from a two-letter or buff code. For example, hp 30 with
    /// maxhitpoint 120 fills the bar to 0.25. With maxhitpoint 0 the float division gives infinity
    /// or NaN rather than throwing.
    /// </summary>
    public void setAni(int i, string s, int hp)
    {
        float t = (float)(hp) / (float)maxhitpoint;
        hpbar.fillAmount = t;
        hitpoint = hp;
        hpbar.transform.parent.FindChild("Label/HP").GetComponent<UnityEngine.UI.Text>().text = hp.ToString();

        // If called before Start has cached the animation, it only caches it and plays Idle. The
        // requested code is dropped, but the HP values above are already applied.
        if(_animation == null)
        {
            _animation = transform.FindChild("Body").GetComponent<Animation>();
            _animation.Play("Idle");
            _animationstate = _animation["Idle"];
            playerstate = 0;
            return;
        }

        string ss = string.Empty;

        // The guards compare against the previous playerstate, since the new one is only stored at
        // the end. They ignore a repeat of the same kind of action: skills while in 6, buffs while
        // in 20, "DD" while in 100 and "VC" while in 1010.
        if (playerstate == 6)
        {
            if (s.Equals("SK2") || s.Equals("SK"))
                return;
        }
        else if (playerstate == 20)
        {
            if (s.Equals("AddAtk") || s.Equals("AtkUp") || s.Equals("AntiRegiest") ||
                s.Equals("Blood") || s.Equals("Shiled") || s.Equals("Defence") ||
                s.Equals("LongBreath") || s.Equals("Unbeatable") ||
                s.Equals("IceBreak") || s.Equals("FastSwim"))
            {
                return;
            }
        }
        else if(playerstate == 100)
        {
            if(s.Equals("DD"))
                return;
        }
        else if(playerstate == 1010)
        {
            if (s.Equals("VC"))
                return;
        }

        if (s.Equals("AK"))
        {
            ss = "Attack";
        }
        else if (s.Equals("DD"))
        {
            // Death resets Body to a fixed local position, which undoes the pet lift from Update.
            // It also destroys the pet, so Update stops lifting.
            ss = "Dead";
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Body").localPosition = new Vector3(-4.06f, 1.776f, 0f);
                Destroy(transform.FindChild("Pet").gameObject);
            }
            isAllive = false;
        }
        else if (s.Equals("VC"))
        {
            ss = "Victory";
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<Animation>().Play("idle");
            }
        }
        else if (s.Equals("ID"))
        {
            ss = "Idle";
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<Animation>().Play("idle");
            }
        }
        else if (s.Equals("MR"))
        {
            ss = "Run";
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<Animation>().Play("run");
            }
        }
        else if (s.Equals("ML"))
        {
            // "MR" and "ML" play the same Run clip; facing comes from setPos's rotation.
            ss = "Run";
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<Animation>().Play("run");
            }
        }
        else if (s.Equals("SK2"))
        {
            // Shows the weapon together with its parent and grandparent, then plays the parent's
            // own animation.
            ss = "Skill2";
            weapon.gameObject.SetActive(true);
            weapon.parent.parent.gameObject.SetActive(true);
            weapon.parent.gameObject.SetActive(true);
            weapon.parent.GetComponent<Animation>().Play();
        }
        else if (s.Equals("SK"))
        {
            ss = "Skill";
            weapon.transform.parent.FindChild("Effect").gameObject.SetActive(true);
            weapon.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
        }
        else if (s.Equals("AddAtk") || s.Equals("AtkUp") || s.Equals("AntiRegiest") ||
                s.Equals("Blood") || s.Equals("Shiled") || s.Equals("Defence") ||
                s.Equals("LongBreath") || s.Equals("Unbeatable") ||
                s.Equals("IceBreak") || s.Equals("FastSwim"))
        {
            // Every buff code plays the same clip; the specific effect is shown later from buff in
            // Update.
            ss = "UserSkill2";
        }
        
        // Stored after the guards, so the next call's guard sees this state.
        playerstate = i;
        _animation.Play(ss);
        _animationstate = _animation[ss];
    }

    /// <summary>
    /// Rotation is set absolutely to r degrees about the y axis; x and y are replaced and z is
    /// kept.
    /// </summary>
    public void setPos(float r, float x, float y)
    {
        transform.eulerAngles = Vector3.up * r;
        vPos.x = x;
        vPos.y = y;
        transform.position = vPos;
    }

    /// <summary>
    /// bindex has the form "first_second". The first part indexes CPrefabManager.bodybaseidx for
    /// the base look. A second part above 0 overlays parts from the next entry. Because the base is
    /// fetched before fidx is lowered, the last index uses the same entry twice: with Count 5 and
    /// fidx 4, armFoot0 is entry 4, then fidx becomes 3, so armFoot1 is also entry 4.
    /// </summary>
    public void setting(string id, string bindex, int widx, string pidx)
    {
        pid = id;
        string[] idtemp = bindex.Split(new char[] { '_' });
        int fidx = int.Parse(idtemp[0]), sidx = int.Parse(idtemp[1]);
        Transform player = transform.FindChild("Body");
        Transform armFoot0 = CPrefabManager.Instance.body_contains.transform.FindChild(CPrefabManager.Instance.bodybaseidx[fidx]);
        if (CPrefabManager.Instance.bodybaseidx.Count <= fidx + 1)
            fidx--;
        Transform armFoot1 = CPrefabManager.Instance.body_contains.transform.FindChild(CPrefabManager.Instance.bodybaseidx[fidx + 1]);
        // Each sprite is copied from the same path on the template. The "L" children take the
        // template's L_ variants, and the eye "L" takes Damage_Eyes. Paths containing "L_Arm "
        // with a trailing space must match the hierarchy names exactly.
        player.FindChild("Body").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body").GetComponent<SpriteRenderer>().sprite;

        player.FindChild("Body/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Body").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/R_Arm/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/L_Arm /L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Deco/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Deco/L_Deco").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("R_Leg/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("R_Leg/LR_Leg").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("L_Leg/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("L_Leg/LL_Leg").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Dead_Weapon").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Dead_Weapon").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Dead_Shield").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Dead_Shield").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Head/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Head/L_Head").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Head/Eyes").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Head/Eyes/L").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Head/Eyes/Damage_Eyes").GetComponent<SpriteRenderer>().sprite;
        player.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite = armFoot0.FindChild("Body/Head/Mouth").GetComponent<SpriteRenderer>().sprite;
        // The overlay replaces body, arms, shield, deco and legs. The head changes only for 2
        // (from Head/Mid) or 3. Eyes, mouth and the Dead_ parts stay from the base.
        if (sidx > 0)
        {
            player.FindChild("Body").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body").GetComponent<SpriteRenderer>().sprite;

            player.FindChild("Body/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Body").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/R_Arm").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/R_Arm/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/R_Arm/LR_Arm").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/R_Arm/R_Shoulder").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/R_Arm/R_Shoulder/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/R_Arm/R_Shoulder/LR_Shoulder").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Arm ").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/L_Arm /L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Arm /LL_Arm").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Arm /L_Shoulder").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/L_Arm /L_Shoulder/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Arm /L_Shoulder/LL_Shoulder").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/L_Arm /Shield").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/Deco").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("Body/Deco/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/Deco/L_Deco").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("R_Leg").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("R_Leg/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("R_Leg/LR_Leg").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("L_Leg").GetComponent<SpriteRenderer>().sprite;
            player.FindChild("L_Leg/L").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("L_Leg/LL_Leg").GetComponent<SpriteRenderer>().sprite;
            

            if (sidx == 2)
            {
                player.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/Head/Mid").GetComponent<SpriteRenderer>().sprite;
            }
            else if (sidx == 3)
            {
                player.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite = armFoot1.FindChild("Body/Head").GetComponent<SpriteRenderer>().sprite;
            }
        }

        // The weapon prefab is parented under Body/Weapon with its local transform reset.
        // WeaponArea becomes weapon, and its CCheckWeapontoMob component is removed from this
        // copy.
        GameObject go = (GameObject)Instantiate(CPrefabManager.Instance.weapone[widx]);
        go.transform.parent = player.FindChild("Body/Weapon");
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        weapon = go.transform.FindChild("WeaponArea");
        Destroy(weapon.GetComponent<CCheckWeapontoMob>());

        // A pet is created only when pidx is longer than 2 characters. Placement depends on its
        // type, and it is renamed "Pet" so Update and setAni can find it by that name.
        if (pidx.Length > 2)
        {
            GameObject pet = (GameObject)Instantiate(CPrefabManager.Instance.petlist.transform.FindChild(pidx).gameObject);
            pet.transform.parent = transform;
            if (pet.GetComponent<CPetFollowplayer>().type == 0)
            {
                pet.transform.localPosition = new Vector3(0f, 0.173f, 0f);
                pet.transform.localEulerAngles = new Vector3(25.6884f, 90f, 0f);
                pet.transform.localScale = new Vector3(0.007864715f, 0.09094495f, 0.09094495f);
            }
            else if (pet.GetComponent<CPetFollowplayer>().type == 1)
            {
                pet.transform.localPosition = new Vector3(-0.107f, 0.039f, 0f);
                pet.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                pet.transform.localScale = new Vector3(0.007864715f, 2f, 2f);
            }
            else if (pet.GetComponent<CPetFollowplayer>().type == 2)
            {
                pet.transform.localPosition = new Vector3(0f, 0.04f, 0f);
                pet.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
                pet.transform.localScale = new Vector3(0.007864715f, 2f, 2f);
            }
            pet.name = "Pet";
            pet.GetComponent<Animation>().Play("idle");
            pet.SetActive(true);
        }
    }

    /// <summary>
    /// Restamps starttime so the next blink countdown starts from now rather than from the last
    /// Update.
    /// </summary>
    public void setStarttime()
    {
        starttime = System.DateTime.Now.Ticks / 10000;
        st = System.DateTime.Now.Ticks / 10000;
    }

    private void setInit()
    {
        uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Joystick_Base = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base");
        Joystick_Stick = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base").FindChild("Addtive");
        isInit = true;
    }

    /// <summary>
    /// The FootStep child is hidden whatever value b has.
    /// </summary>
    public void setJump(bool b)
    {
        isjumping = b;
        transform.FindChild("FootStep").gameObject.SetActive(false);
    }

    public void checkEarthquke() // 지진
    {
        // Only applies while grounded. The debuff goes to the shared CPlayerData instance rather
        // than to this object, with 2f passed to DeBuff.
        if (!isjumping)
        {
            CPlayerData.Instance.addDeBuff(new DeBuff((int)SKILLSTATEDEBUFF.지진, 2f));
        }
    }

    private void OnCollisionEnter(Collision coll)
    {
    }

    /// <summary>
    /// While jumping and touching anything, a ray is cast down from the object's position; a first
    /// hit within 0.1 counts as landing.
    /// </summary>
    private void OnCollisionStay(Collision coll)
    {
        if (isjumping)
        {
            jumpray.direction = Vector3.down;
            jumpray.origin = transform.position;
            if (Physics.Raycast(jumpray, out outjumpray))
            {
                if (outjumpray.distance <= 0.1f)
                    isjumping = false;
            }
        }

    }
}

/// <summary>
/// Plain record of one state code, position and time value; isinit is not set by the constructor.
/// </summary>
public class movestate_other_controll
{
    public string state = "ID";
    public Vector3 pos;
    public bool isinit;
    public long time;

    public movestate_other_controll(string s, float x, float y, long t)
    {
        state = s;
        // The z comes from CPlayerStart.Instance when the record is built, so records share that
        // depth, and the instance must exist by then.
        pos = new Vector3(x,y, CPlayerStart.Instance.transform.position.z);
        time = t;
    }
}
