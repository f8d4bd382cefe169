/*
 * Drives the local player in a realtime match: movement, jumping, swimming, melee and skill
 * attacks, timed buffs, and damage taken from traps, enemies, bosses and bullets. Start builds the
 * body, weapon and optional pet, and caches the sound sources. Update then runs a state machine on
 * the integer playerstate: 0 idle, 1 moving, 4 to 6 attack or skill, 20 self-buff, 100 dead, 1000
 * and up cleared or victory. The input overrides and trigger callbacks change that state and the
 * rigidbody velocity, while FixedUpdate expires the buffs shared through
 * CPlayerData.Instance.buff. The sendAll coroutine broadcasts position, state and action code
 * through CRealTimeManager every 0.03 seconds, and damage taken is reported through the same
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CRealTimePlayerController : CPlayerController
{
    private Animation _animation;
    private AnimationState _animationstate;
    private AudioSource attackaudio;
    private AudioSource hitudio;
    private AudioSource jumpaudio;
    /// <summary>
    /// Action codes are short strings: "ID" idle, "ML" and "MR" moving, "AK" attack, "SK" and "SK2"
    /// skills, "VC" victory, "DD" dead, or a buff name during a self-buff. sendAll sends onact to
    /// the other players.
    /// </summary>
    private string prevact = "ID";
    private string onact = "ID";
    private string prevdir = "ID";
    bool isOngame = true;
    private Ray ray;
    private RaycastHit hit;
    private Transform Joystick_Base;
    private Transform Joystick_Stick;
    private Camera uiCamera;
    private bool isInit;
    List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>();
    /// <summary>
    /// Child sprite renderers named "L", collected by Update. They blink while unbeatabletime runs
    /// and are hidden otherwise.
    /// </summary>
    List<SpriteRenderer> srs = new List<SpriteRenderer>();
    private bool isClks;
    /// <summary>
    /// Name of the skill or buff currently being cast, set by SkillAttack and UserSkill. Update
    /// compares it against buff names such as "Skill2", "Shiled" or "AtkUp".
    /// </summary>
    private string buff;
    int nextcombo;
    private bool isswim;
    /// <summary>
    /// Ice setting the scene started with. Update and FixedUpdate restore isonice to it after pet
    /// or buff effects that clear ice.
    /// </summary>
    private bool isoriginice;
    private float prevx;
    private float prevy;
    /// <summary>
    /// State code read by every input method as a guard. Values above 1000 lock out movement,
    /// values above 10 block jumping and melee attacks, and 4 to 6 mark attack or skill animations.
    /// </summary>
    private int playerstate;
    /// <summary>
    /// Seconds of immunity after a shield hit. It is set to 1 and is separate from the inherited
    /// unbeatabletime, which guards hit point damage.
    /// </summary>
    private float unbeatabletime2;
    /// <summary>
    /// Seconds of breath left underwater. It is refilled to breathtimer on leaving water.
    /// </summary>
    private float breathtime;
    private Color playercolor;
    private int joysticktouch;
    private float delta;
    /// <summary>
    /// Jump power in use. setSwim swaps it between playerJumpPower and waterJumpPower.
    /// </summary>
    private float playerjmp;
    /// <summary>
    /// True from a jump until OnCollisionStay finds ground within 0.1 below RayBottom. While it is
    /// set, Jump is refused and footsteps stay off.
    /// </summary>
    private bool isjumping;
    private Ray jumpray;
    private RaycastHit outjumpray;
    private Ray upray;
    private RaycastHit uprayhit;
    private Ray shadowray;
    private RaycastHit shadowhit;
    private Transform RayBottom;
    /// <summary>
    /// currenttime, changetime, lostcontrolltime and doortime are millisecond countdowns. Each
    /// frame they lose the wall-clock milliseconds since starttime, which is reset at the end of
    /// Update.
    /// </summary>
    private long currenttime;
    private long starttime;
    private long changetime;
    private bool bclk;
    private Rigidbody _rigidbody;
    private bool isskill;
    /// <summary>
    /// Flat damage reduction from the Defence buff. It is subtracted from most incoming hits and
    /// reset to 0 when the buff expires.
    /// </summary>
    private int armor;
    /// <summary>
    /// Ice setting remembered at Start, restored by setSwim when the player leaves water.
    /// </summary>
    private bool tempisonice;
    private long lostcontrolltime;
    /// <summary>
    /// Velocity forced on the rigidbody while playerstate is 1001. The clear trigger sets its x
    /// toward the walk-off direction.
    /// </summary>
    private Vector3 dir;
    private CNextScene next;
    private long checkcurrent;
    /// <summary>
    /// Remaining shield points absorb damage before hit points. fshield keeps the starting amount
    /// so the shield bar can show shiled divided by fshield.
    /// </summary>
    private int shiled;
    private int fshield;
    /// <summary>
    /// Attack value saved before AtkUp raises it, so FixedUpdate can restore it when the buff
    /// expires.
    /// </summary>
    private int prevatk;
    private CPlayerSkillBullet useskill;
    /// <summary>
    /// Estimated horizontal push speed. While it is above 0.1, moving, idling and jumping are
    /// refused, and FixedUpdate decays it.
    /// </summary>
    private float pushvelocity;
    public Transform skills;
    /// <summary>
    /// Millisecond cooldown between MoveDoor teleports.
    /// </summary>
    private long doortime;
    private Vector3 prevpos;


    void Start()
    {

        // The body, weapon and pet are only rebuilt when the prefab manager is not in setting
        // mode. The existing Body child is destroyed and replaced with the default clone at the
        // same local position that setDead restores later.
        if (!CPrefabManager.Instance.isSetting)
        {
            if (transform.FindChild("Body") != null)
            {
                Destroy(transform.FindChild("Body").gameObject);


                GameObject bodys = (GameObject)Instantiate(CPrefabManager.Instance.default_body_clone);
                bodys.name = "Body";
                bodys.transform.parent = transform;
                bodys.transform.localPosition = new Vector3(-4.06f, 1.776f, 0);

                // The default weapon is placed under Body/Body/Weapon. The inherited weapon and
                // weaponecollision fields point at its WeaponArea, which all attack, skill and
                // buff code relies on.
                GameObject instanttiatew = (GameObject)Instantiate(CPrefabManager.Instance.weapone[CPrefabManager.Instance.default_w_idx]);
                instanttiatew.transform.parent = bodys.transform.FindChild("Body").FindChild("Weapon");
                instanttiatew.transform.localPosition = Vector3.zero;
                instanttiatew.transform.localRotation = Quaternion.identity;
                instanttiatew.transform.localScale = new Vector3(1, 1, 1);
                weapon = instanttiatew.transform.FindChild("WeaponArea");
                weaponecollision = instanttiatew.transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>();
                // A pet is only spawned if a default pet prefab exists and the pet still has hit
                // points. Its type, 0, 1 or 2, picks the local transform used to seat it under the
                // player.
                if (CPrefabManager.Instance.default_pet != null)
                {
                    if (CPlayerData.Instance.petHitPoint > 0)
                    {
                        GameObject go = (GameObject)Instantiate(CPrefabManager.Instance.default_pet);
                        go.transform.parent = transform;
                        if (go.GetComponent<CPetFollowplayer>().type == 0)
                        {
                            go.transform.localPosition = new Vector3(0, 0.173f, 0);
                            go.transform.localEulerAngles = new Vector3(25.6884f, 90, 0);
                            go.transform.localScale = new Vector3(0.007864715f, 0.09094495f, 0.09094495f);
                        }
                        else if (go.GetComponent<CPetFollowplayer>().type == 1)
                        {
                            go.transform.localPosition = new Vector3(-0.107f, 0.039f, 0);
                            go.transform.localEulerAngles = new Vector3(0, 90, 0);
                            go.transform.localScale = new Vector3(0.007864715f, 2f, 2f);
                        }
                        else if (go.GetComponent<CPetFollowplayer>().type == 2)
                        {
                            go.transform.localPosition = new Vector3(0, 0.04f, 0);
                            go.transform.localEulerAngles = new Vector3(0, 90, 0);
                            go.transform.localScale = new Vector3(0.007864715f, 2f, 2f);
                        }
                        go.name = "Pet";
                        go.GetComponent<Animation>().Play("idle");
                        go.SetActive(true);
                    }
                }
            }
        }
        playerjmp = playerJumpPower;


        // Body is looked up again here, because in the rebuild path it is the freshly instantiated
        // clone.
        _animation = transform.FindChild("Body").GetComponent<Animation>();
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];
        currenttime = 0;
        playerstate = 0;
        // Only r, g and b are set; alpha stays at the Color struct default of 0.
        playercolor.r = 1;
        playercolor.g = 1;
        playercolor.b = 1;

        System.GC.Collect();
        RayBottom = transform.FindChild("Jump");

        _rigidbody = GetComponent<Rigidbody>();


        System.DateTime epoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        System.DateTime net = epoch.AddMilliseconds(1438210800000.0).ToLocalTime();




        // Sounds are matched by clip name. Sources whose clip has another name are left
        // unassigned.
        AudioSource[] audios = GetComponents<AudioSource>();

        for (int i = 0; i < audios.Length; i++)
        {
            if (audios[i].clip.name.Equals("SMS02"))
            {
                attackaudio = audios[i];
            }
            else if (audios[i].clip.name.Equals("SCF03"))
            {
                hitudio = audios[i];

            }
            else if (audios[i].clip.name.Equals("jump2"))
            {
                jumpaudio = audios[i];
            }
        }
        // The coroutine is started by name and restarts itself every 0.03 seconds. It only starts
        // when a realtime manager exists.
        if (CRealTimeManager.Instance != null)
        {
            StartCoroutine("sendAll");
        }
        breathtime = breathtimer;
        CPlayerData.Instance.addgold = 0;
        // On a restart the player is put back at the position saved in CPlayerData.
        if (CPlayerData.Instance.isre)
        {
            transform.position = CPlayerData.Instance.prevpos;
        }
        dir = Vector3.zero;
        // starttime is the wall clock in milliseconds, because DateTime ticks are 100 nanoseconds
        // and dividing by 10000 gives milliseconds.
        checkcurrent = 1000;
        starttime = (System.DateTime.Now.Ticks / 10000);
        isoriginice = isonice;
        tempisonice = isonice;
        // The shared buff list is emptied, so FixedUpdate and the buff checks start from nothing
        // in this scene.
        CPlayerData.Instance.buff.Clear();
    }

    void Update()
    {


        // In scene index 0 the pet is destroyed and the rest of this frame is skipped. In other
        // scenes an active pet lifts the body and grants its skills.
        if (transform.FindChild("Pet") != null)
        {
            if (Application.loadedLevel == 0)
            {
                Destroy(transform.FindChild("Pet").gameObject);
                return;
            }
            else
            {

                if (transform.FindChild("Pet").gameObject.activeInHierarchy)
                {
                    // The body is raised by a per-type height so it rides on the pet. The check on
                    // local y below 2 makes the lift repeat each frame only while the body is
                    // still low.
                    Vector3 pp = transform.FindChild("Body").localPosition;
                    if (pp.y < 2)
                    {
                        if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 0)
                        {
                            transform.FindChild("Body").position += Vector3.up * 0.556f;
                        }
                        else if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 1)
                        {
                            transform.FindChild("Body").position += Vector3.up * 0.792f;
                        }
                        else if (transform.FindChild("Pet").GetComponent<CPetFollowplayer>().type == 2)
                        {
                            transform.FindChild("Body").position += Vector3.up * 0.664f;
                        }
                        transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
                        // Pet skills: "Speed" adds 0.02 to move speed and "Jump" adds 0.02 to jump
                        // power, through petspeed and petjump. "IceBreak" turns off ice sliding.
                        for (int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++)
                        {
                            if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("Speed"))
                            {
                                petspeed = 0.02f;
                            }
                            else if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("Jump"))
                            {
                                petjump = 0.02f;
                            }
                            else if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("IceBreak"))
                            {
                                isonice = false;
                            }
                        }
                    }
                }
                // IceBreak from the pet is applied every frame, even while the pet is inactive, so
                // ice stays off while a pet with that skill is attached.
                for (int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++)
                {
                    if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("IceBreak"))
                    {
                        isonice = false;
                    }
                }
            }
        }
        // Once the pet is gone, for example after setDead destroys it, its speed and jump bonuses
        // are dropped.
        if (petspeed > 0 && transform.FindChild("Pet") == null)
        {
            petspeed = 0;
        }
        if (petjump > 0 && transform.FindChild("Pet") == null)
        {
            petjump = 0;
        }
        // On land, ice is first restored to the scene's setting when there is no pet, and then any
        // running IceBreak buff turns it off again. The restore has to come first or the buff
        // would be undone.
        if (!isswim)
        {
            if (!isonice)
            {
                if (transform.FindChild("Pet") == null)
                {
                    isonice = isoriginice;
                }
            }
            for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
            {
                if (CPlayerData.Instance.buff[i].currenttime > 0)
                {
                    if (CPlayerData.Instance.buff[i].buff.Equals("IceBreak"))
                    {
                        isonice = false;
                    }
                }
            }
        }
        // Once the match is cleared or won, the character, option and info UI is disabled and the
        // option popup closed on every frame.
        if (playerstate >= 1000)
        {
            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Cha_Icon").GetComponent<Button>().enabled = false;
            uiCamera.transform.FindChild("PopUpUI/Info").gameObject.SetActive(false);
            uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Option/Button").GetComponent<Button>().enabled = false;
            uiCamera.transform.FindChild("PopUpUI/OptionPopup/Option/Button_Close/Button").GetComponent<CCloseAnimation>().close();
        }
        // The shadow sits at the nearest solid, non-enemy surface below. The ray starts one unit
        // above the player, so a hit at distance 4 places the shadow 3 below the player's
        // position. With no hit, distance stays 100000 and the shadow drops far below.
        if (_shadow != null)
        {
            shadowray.origin = transform.position + Vector3.up;
            shadowray.direction = Vector3.down;

            RaycastHit[] hits = Physics.RaycastAll(shadowray);
            float distance = 100000;
            for (int i = 0; i < hits.Length; i++)
            {
                if (!hits[i].transform.tag.Equals("Enemy") && !hits[i].collider.isTrigger && hits[i].distance < distance)
                {
                    distance = hits[i].distance;
                }
            }
            _shadow.transform.position = transform.position + Vector3.down * (distance - 1);
        }

        // Renderers named "L" are hidden and collected until 9 are held. The scan repeats every
        // frame while fewer are found.
        if (srs.Count < 9)
        {
            SpriteRenderer[] srArr = GetComponentsInChildren<SpriteRenderer>();

            for (int i = 0; i < srArr.Length; i++)
            {
                if (srArr[i].name.Equals("L"))
                {
                    srArr[i].gameObject.SetActive(false);
                    if (!srs.Contains(srArr[i]))
                        srs.Add(srArr[i]);
                }
            }
        }

        if (playerstate == 1001)
        {
            GetComponent<Rigidbody>().velocity = dir;

        }


        // Victory countdown from 5000 ms. When it runs out, the result popup opens with 80 percent
        // of the manager's total gold, so 1000 gold gives 800.
        if (playerstate == 1010)
        {
            if (currenttime > 0)
            {
                currenttime -= ((System.DateTime.Now.Ticks / 10000) - starttime);
            }
            else
            {
                playerstate = 1011;
                GameObject.Find("UICamera").transform.FindChild("PopUpUI/Result").GetComponent<CRealTimeSetResult>()._total = (int)((float)CRealTimeManager.Instance.totalgold * 0.8f);
                GameObject.Find("UICamera").transform.FindChild("PopUpUI/Result").gameObject.SetActive(true);
                ///결과창을 끄우세요
            }
            // Resetting starttime here means the millisecond timers later in this frame subtract
            // only the time since this line.
            starttime = (System.DateTime.Now.Ticks / 10000);
        }

        if (_animation == null)
        {
            _animation = transform.FindChild("Body").GetComponent<Animation>();

            _animation.Play("Idle");
            _animationstate = _animation["Idle"];
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
            }
        }


        // setInit runs once, on the first frame, to look up the UI camera and joystick.
        if (!isInit)
        {
            setInit();
        }
        //눈이왈강왈강 했을 때 캐릭터가 컨트롤이 안되도록
        if (lostcontrolltime > 0)
        {
            lostcontrolltime -= ((System.DateTime.Now.Ticks / 10000) - starttime);
        }

        if (unbeatabletime2 > 0)
        {
            unbeatabletime2 -= Time.deltaTime;
        }
        // While hit immunity lasts, the "L" renderers are toggled every 100 ms to make the player
        // blink. The 1.5 seconds set on a hit gives about 15 toggles.
        if (unbeatabletime > 0)
        {
            unbeatabletime -= Time.deltaTime;

            if (changetime > 0)
            {
                changetime -= ((System.DateTime.Now.Ticks / 10000) - starttime);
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
            for (int i = 0; i < srs.Count; i++)
            {
                // Destroyed renderers are dropped from the list; the others are kept hidden.
                if (srs[i] == null)
                {
                    srs.Remove(srs[i]);
                }
                else
                {
                    srs[i].transform.gameObject.SetActive(false);
                }
            }
        }
        ///리얼타임
        if (_current <= 0)
        {
            GetComponent<Rigidbody>().useGravity = true;
        }
        else
        {
            _current -= ((System.DateTime.Now.Ticks / 10000) - starttime);
        }


        ///swim
        if (isswim)
        {
            if (breathtime > 0)
            {
                bool islongbreath = false;
                float breathrate = 1;
                for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                {
                    if (CPlayerData.Instance.buff[i].buff.Equals("LongBreath"))
                    {
                        islongbreath = true;
                        breathrate = CPlayerData.Instance.buff[i].value;
                    }
                }
                if (!islongbreath)
                {
                    breathtime -= Time.deltaTime;
                }
                else
                {
                    breathtime -= Time.deltaTime * breathrate;
                }
                breath.GetComponent<Image>().fillAmount = breathtime / breathtimer;
            }
            else
            {
                // Out of breath: the player drowns. Physics and the collider are disabled and hit
                // points set to 0. This branch runs on every frame while swimming with no breath
                // left.
                breath.GetComponent<Image>().fillAmount = 0;
                _animation.Play("Swim_Dead");
                _animationstate = _animation["Swim_Dead"];
                GetComponent<Rigidbody>().isKinematic = true;
                GetComponent<CapsuleCollider>().enabled = false;
                CPlayerData.Instance.playerHitPoint = 0;
                breatheffect.gameObject.SetActive(false);
                uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
            }
        }

        // Ground friction when idle and not on ice: x velocity keeps 90 percent each frame, so 5
        // becomes 4.5 and then 4.05.
        if (!isonice && playerstate == 0)
        {
            Vector3 pp = GetComponent<Rigidbody>().velocity;
            pp.x *= 0.9f;
            GetComponent<Rigidbody>().velocity = pp;
        }


        // During attacks and skills, x velocity is cut to 30 percent each frame unless a push is
        // still carrying the player.
        if (playerstate >= 4 && playerstate <= 6)
        {
            if (pushvelocity <= 0.1f)
            {
                Vector2 vvv = (Vector2)GetComponent<Rigidbody>().velocity;
                vvv.x *= 0.3f;
                GetComponent<Rigidbody>().velocity = vvv;
            }

            // In a melee attack the weapon's hit area only becomes active after the first 5
            // percent of the animation. The swing sound plays at most once at a time.
            if (playerstate == 4)
            {
                if (_animationstate.normalizedTime < 0.05f)
                {
                    weaponecollision.gameObject.SetActive(false);
                }
                else
                {
                    weaponecollision.gameObject.SetActive(true);
                }
                if (_animationstate.normalizedTime > 0.05f)
                {
                    if (attackaudio.isPlaying == false)
                    {
                        attackaudio.Play();
                    }
                }
            }
            // A weapon skill fires once per cast, at 52 percent of the Skill2 animation or 80
            // percent of other skill animations, and isskill is then cleared.
            if (isskill)
            {
                if (buff.Equals("Skill2"))
                {


                    if (_animationstate.normalizedTime > 0.52f)
                    {

                        if (weaponecollision.skillbullet != null)
                        {
                            weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().removecolls();
                            weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().isskilluse = true;
                            // Skill damage is the weapon attack times skilldmg, truncated to int,
                            // so 40 times 1.5 gives 60. It is written to the sibling
                            // Iamge/WeaponArea and sent to the manager, and the normal weapon area
                            // is switched off.
                            weaponecollision.transform.parent.FindChild("Iamge/WeaponArea").GetComponent<CCheckWeapontoMob>().atk = (int)((float)weaponecollision.atk * useskill.skilldmg);
                            CRealTimeManager.Instance.setaAtkSkill(weaponecollision.atk, useskill.skilldmg);
                            weaponecollision.removecolls();

                            weaponecollision.gameObject.SetActive(false);

                            GameObject instantiateSkill = (GameObject)GameObject.Instantiate(useskill.gameObject);
                            instantiateSkill.transform.position = weaponecollision.transform.parent.FindChild("Point").position;
                            if (instantiateSkill.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
                            {
                                instantiateSkill.transform.position = weaponecollision.transform.parent.FindChild("Point_L").position;
                            }
                            instantiateSkill.transform.eulerAngles = transform.eulerAngles;
                            // Facing decides the bullet direction: moveright sets yaw 0, giving x
                            // = 1, and moveleft sets yaw 180, giving x = -1. Lazer bullets spawn
                            // from Point_L instead of Point.
                            if (transform.eulerAngles.y <= 0)
                            {
                                instantiateSkill.GetComponent<CPlayerSkillBullet>().dir.x = 1;
                            }
                            else if (transform.eulerAngles.y >= 90)
                            {
                                instantiateSkill.GetComponent<CPlayerSkillBullet>().dir.x = -1;
                            }
                            instantiateSkill.GetComponent<CPlayerSkillBullet>().power = weaponecollision.power;
                            instantiateSkill.GetComponent<CPlayerSkillBullet>().weaponedmg = weaponecollision.atk;
                            instantiateSkill.SetActive(true);
                            instantiateSkill.GetComponent<CRealTimePlayerSkillBullet>().isorigin = true;

                        }
                        isskill = false;
                        attackaudio.Play();
                    }
                }
                else
                {
                    if (_animationstate.normalizedTime > 0.8f)
                    {
                        transform.FindChild("Skill").gameObject.SetActive(true);
                        transform.FindChild("Skill").GetComponent<Animation>().Play();
                        GameObject instantiateSkill1 = (GameObject)GameObject.Instantiate(weaponecollision.skilleffect);
                        instantiateSkill1.transform.position = weapon.position;
                        instantiateSkill1.transform.parent = transform;
                        instantiateSkill1.transform.localEulerAngles = Vector3.zero;

                        // Rotate skills put the boosted attack on the spinning effect's hit area
                        // instead of spawning a bullet. Other types spawn a copy of useskill, as
                        // the Skill2 branch does.
                        if (weaponecollision.skillbullet != null)
                        {
                            if (weaponecollision.skillbullet[0].GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Rotate)
                            {
                                instantiateSkill1.transform.FindChild("spark 08s/effect").GetComponent<CCheckWeapontoMob>().atk = (int)((float)weaponecollision.atk * useskill.skilldmg);
                                CRealTimeManager.Instance.setaAtkSkill(weaponecollision.atk, useskill.skilldmg);
                                weaponecollision.removecolls();
                                weaponecollision.gameObject.SetActive(false);
                            }
                            else
                            {
                                GameObject instantiateSkill = (GameObject)GameObject.Instantiate(useskill.gameObject);
                                instantiateSkill.transform.position = weaponecollision.transform.parent.FindChild("Point").position;
                                if (instantiateSkill.GetComponent<CPlayerSkillBullet>().Type == CPlayerSkillBullet.SkillType.Lazer)
                                {
                                    instantiateSkill.transform.position = weaponecollision.transform.parent.FindChild("Point_L").position;
                                }
                                instantiateSkill.transform.eulerAngles = transform.eulerAngles;
                                if (transform.eulerAngles.y <= 0)
                                {
                                    instantiateSkill.GetComponent<CPlayerSkillBullet>().dir.x = 1;
                                }
                                else if (transform.eulerAngles.y >= 90)
                                {
                                    instantiateSkill.GetComponent<CPlayerSkillBullet>().dir.x = -1;
                                }
                                instantiateSkill.GetComponent<CPlayerSkillBullet>().power = weaponecollision.power;
                                instantiateSkill.GetComponent<CPlayerSkillBullet>().weaponedmg = weaponecollision.atk;
                                instantiateSkill.SetActive(true);
                                instantiateSkill.GetComponent<CRealTimePlayerSkillBullet>().isorigin = true;
                            }
                        }

                        isskill = false;
                        attackaudio.Play();
                    }
                }
            }

            // A disabled animation state means the non-looping attack or skill clip has finished.
            // The weapon is cleared, the manager's attack multiplier goes back to 1, and the
            // player returns to Idle, or Swim in water, in state 0.
            if (!_animationstate.enabled)
            {
                weaponecollision.removecolls();
                weapon.gameObject.SetActive(false);
                if (weaponecollision.transform.parent.FindChild("Effect") != null)
                {
                    weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(false);
                }
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                onact = "ID";
                CRealTimeManager.Instance.setaAtkSkill(weaponecollision.atk, 1f);
                if (isswim)
                {
                    _animation.Play("Swim");
                    _animationstate = _animation["Swim"];
                }
                playerstate = 0;
            }
        }

        // Self-buff cast, state 20. The player is held still horizontally and the buff use is
        // broadcast on every frame of the animation.
        if (playerstate == 20)
        {
            if (pushvelocity <= 0.1f)
            {
                Vector3 vvv =  GetComponent<Rigidbody>().velocity ;
                vvv.x=0;
                GetComponent<Rigidbody>().velocity = vvv;
            }

            CRealTimeManager.Instance.sendAll(false, "use:" + buff + ":" + useskill.range);



            // When the cast animation ends, the buff is applied. The HUD timer and translated text
            // get [time] and [value] filled from range and power, the Effect/<buff> object is
            // shown, and a UserBuff is added for FixedUpdate to expire.
            if (!_animationstate.enabled)
            {


                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff/Shadow").GetComponent<CUITimerFillAmount>().settime(useskill.range, useskill._skillIcon);
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(true);
                uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation(useskill.skilltext).Replace("[time]", useskill.range.ToString()).Replace("[value]", useskill.power.ToString());
                uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/SkillToggle").GetComponent<Animation>().Play();
                transform.FindChild("Effect/" + buff).gameObject.SetActive(true);
                transform.FindChild("Effect/" + buff).GetComponent<CTimerEmit>().timer = useskill.range;
                CPlayerData.Instance.buff.Add(new UserBuff(this.buff, useskill.range, useskill.power));
                if (buff.Equals("Shiled"))
                {
                    // A shield of max hit points times power is created, so 200 times 0.3 gives
                    // 60. fshield keeps the full value for the bar ratio.
                    fshield = shiled = (int)((float)CPlayerData.Instance.playerMaxHitPoint * useskill.power);
                    uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 1;
                }
                else if (buff.Equals("Defence"))
                {
                    // Defence armor comes from the power of the weapon's second skill bullet, not
                    // from useskill.
                    armor =(int) weaponecollision.skillbullet[1].GetComponent<CPlayerSkillBullet>().power;
                }
                else if (buff.Equals("AddAtk"))
                {
                    weaponecollision.addatk = (int)((float)weaponecollision.atk * useskill.power);
                }
                else if (buff.Equals("AtkUp"))
                {
                    // AtkUp keeps the old attack in prevatk and raises attack by attack times
                    // power, so 40 with power 0.5 becomes 60. FixedUpdate restores prevatk at
                    // expiry.
                    prevatk = weaponecollision.atk;
                    weaponecollision.atk += (int)((float)weaponecollision.atk * useskill.power);
                    CRealTimeManager.Instance.setaAtkSkill(weaponecollision.atk, useskill.skilldmg);

                }
                else if (buff.Equals("AntiRegiest"))
                {
                    weaponecollision.regiest = (int)useskill.power;
                }
                else if (buff.Equals("Unbeatable"))
                {
                    unbeatabletime = useskill.range;
                }
                else if (buff.Equals("IceBreak"))
                {
                    isonice = false;
                }
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                if (isswim)
                {
                    _animation.Play("Swim");
                    _animationstate = _animation["Swim"];
                }
                playerstate = 0;
            }
        }

        if (doortime > 0)
        {
            doortime -= ((System.DateTime.Now.Ticks / 10000) - starttime);
        }
        starttime = (System.DateTime.Now.Ticks / 10000);
    }
    float petspeed;
    float petjump;
    /// <summary>
    /// Moving is refused while the match is cleared, while a push is still active, or when dead.
    /// From idle it starts the run or swim animation and footsteps, unless the player is in the
    /// air.
    /// </summary>
    public override void moveleft()
    {

      

        if (playerstate > 1000)
        {
            return;
        }
        if (pushvelocity > 0.1f)
        {
            return;
        }

        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }
        if (playerstate == 0)
        {
            playerstate = 1;
            if (!isjumping)
            {
                transform.FindChild("FootStep").gameObject.SetActive(true);
            }
            if (isswim)
            {
                _animation.CrossFade("Swim");
                _animationstate = _animation["Swim"];
            }
            else
            {

                _animation.CrossFade("Run");
                _animationstate = _animation["Run"];
            }

            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
            }
            onact = "ML";
            prevdir = "ML";
        }
        if (playerstate == 1)
        {
            if (isswim)
            {
                if (!(_animationstate.clip.name.Equals("Swim")))
                {
                    _animation.CrossFade("Swim");
                    _animationstate = _animation["Swim"];
                }
            }
            else
            {
                if (!_animationstate.clip.name.Equals("Run"))
                {
                    _animation.CrossFade("Run");
                    _animationstate = _animation["Run"];
                }
            }
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
            }

            onact = "ML";
            prevdir = "ML";
        }
        // Facing left is a 180 degree yaw. The breath bar gets a positive x scale here and a
        // negative one in moveright.
        transform.eulerAngles = Vector3.up * 180;

        breath.transform.localScale = new Vector3(1.763097f, 0.1552903f, 0.7752128f);
        Vector2 velocity = GetComponent<Rigidbody>().velocity;

        // On ice, each call adds half the run speed until x velocity passes -4, and then it is set
        // to full speed. Off ice it is set straight to 5 times (playerSpeed + petspeed); with 1
        // and 0.02 that is -5.1.
        if (isonice)
        {
            if (velocity.x < -4)
            {
                velocity.x = (playerSpeed + petspeed) * -5;
            }

            else
            {
                velocity.x += (playerSpeed + petspeed) * -0.5f;
            }

        }
        else
        {
            velocity.x = (playerSpeed + petspeed) * -5;
        }
        {

            if (isnonecontroll)
            {
                velocity = Vector3.zero;
            }
            GetComponent<Rigidbody>().velocity = velocity;
        }

    }


    public override void moveright()
    {
        if (playerstate > 1000)
        {
            return;
        }
        if (pushvelocity > 0.1f)
        {
            return;
        }

        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }
        if (playerstate == 0)
        {
            playerstate = 1;
            if (!isjumping)
            {
                transform.FindChild("FootStep").gameObject.SetActive(true);
            }
            if (isswim)
            {
                _animation.CrossFade("Swim");
                _animationstate = _animation["Swim"];
            }
            else
            {

                _animation.CrossFade("Run");
                _animationstate = _animation["Run"];
            }

            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
            }
            onact = "MR";
            prevdir = "MR";
        }
        if (playerstate == 1)
        {
            if (isswim)
            {
                if (!(_animationstate.clip.name.Equals("Swim")))
                {
                    _animation.CrossFade("Swim");
                    _animationstate = _animation["Swim"];
                }
            }
            else
            {
                if (!(_animationstate.clip.name.Equals("Run")))
                {
                    _animation.CrossFade("Run");
                    _animationstate = _animation["Run"];
                }
            }
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("run");
            }
            onact = "MR";
            prevdir = "MR";
        }

        transform.eulerAngles = Vector3.zero;

        breath.transform.localScale = new Vector3(-1.763097f, 0.1552903f, 0.7752128f);
        Vector2 velocity = GetComponent<Rigidbody>().velocity;
        // Ice speed-up to the right: half-speed steps until x passes 5, then full speed. The
        // threshold is +5 here, while moveleft uses -4.
        if (isonice)
        {
            if(velocity.x > 5)
            {
                velocity.x =( playerSpeed+petspeed)*  5;
            }
            else
            {
                velocity.x += (playerSpeed + petspeed)* 0.5f;
            }
            
        }
        else
        {
            velocity.x = (playerSpeed + petspeed) * 5 ;
        }
        {

            if (isnonecontroll)
            {
                velocity = Vector3.zero;
            }
            GetComponent<Rigidbody>().velocity = velocity;
        }
    }

    /// <summary>
    /// Stops running, but only from state 1. On ice the x velocity is kept, so the player slides
    /// on.
    /// </summary>
    public override void setIdle()
    {
        if (playerstate > 1000)
        {
            return;
        }
        if (pushvelocity > 0.1f)
        {
            return;
        }
        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }
        if (playerstate == 1)
        {
            if (isswim)
            {
                if (!(_animationstate.clip.name.Equals("Swim")))
                {
                    _animation.CrossFade("Swim");
                    _animationstate = _animation["Swim"];
                }
            }
            else
            {
                if (!_animationstate.clip.name.Equals("Idle"))
                {
                    _animation.CrossFade("Idle");
                    _animationstate = _animation["Idle"];
                }
            }
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
            }
            Vector3 vc = GetComponent<Rigidbody>().velocity;
            vc.x = 0;
            if (!isonice)
            {
                GetComponent<Rigidbody>().velocity = vc;
            }
            playerstate = 0;
            onact = "ID";
            prevdir = "ID";
            transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
            transform.FindChild("FootStep").gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Broadcasts "set:pos:yaw:x:y:state:action:hp", with positions to two decimals, every 0.03
    /// seconds. Each run starts a new copy of itself, and the chain stops once the realtime manager
    /// is gone.
    /// </summary>
    IEnumerator sendAll()
    {
        if (CRealTimeManager.Instance != null)
        {
            if (CPlayerData.Instance.playerHitPoint <= 0)
            {
                onact = "DD";
            }
            CRealTimeManager.Instance.sendAll(false, "set:pos:" + transform.eulerAngles.y + ":" + transform.position.x.ToString("F2") + ":" + transform.position.y.ToString("F2") + ":" + playerstate + ":" + onact + ":" + CPlayerData.Instance.playerHitPoint);
            prevact = onact;
            prevpos = transform.position;
            yield return new WaitForSeconds(0.03f);
            StartCoroutine("sendAll");

        }
        else
        {
            yield return null;
        }
    }


    void FixedUpdate()
    {
        // Push decay: x velocity keeps 90 percent per physics step, and pushvelocity follows its
        // size. A push of 6 drops below the 0.1 movement lock after 39 steps.
        if (pushvelocity > 0)
        {
           Vector3 vv= GetComponent<Rigidbody>().velocity;
            vv.x *= 0.9f;
            GetComponent<Rigidbody>().velocity = vv;

            pushvelocity = Mathf.Abs(vv.x);

        }
        // Buff timers lose fixedDeltaTime times 1000 per step, so 20 per step at 0.02. When one
        // reaches zero, its effect is undone, its Effect object hidden and it is removed.
        for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
        {
            if (CPlayerData.Instance.buff[i].currenttime > 0)
            {
                CPlayerData.Instance.buff[i].currenttime -= (long)(Time.fixedDeltaTime * 1000);

            }
            else
            {
                if (CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
                {
                    shiled = 0;
                    uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0;
                }
                else if (CPlayerData.Instance.buff[i].buff.Equals("Defence"))
                {
                    armor = 0;
                }
                else if (CPlayerData.Instance.buff[i].buff.Equals("AddAtk"))
                {
                    weaponecollision.addatk = 0;
                }
                else if (CPlayerData.Instance.buff[i].buff.Equals("AtkUp"))
                {
                    weaponecollision.atk = prevatk;
                    CRealTimeManager.Instance.setaAtkSkill(weaponecollision.atk, 1);
                }
                else if (CPlayerData.Instance.buff[i].buff.Equals("AntiRegiest"))
                {
                    weaponecollision.regiest = 0;
                }
                else if (CPlayerData.Instance.buff[i].buff.Equals("IceBreak"))
                {
                    isonice = isoriginice;
                }
                transform.FindChild("Effect/" + CPlayerData.Instance.buff[i].buff).gameObject.SetActive(false);
                CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
            }
        }
    }

    /// <summary>
    /// Looks up the UI camera and joystick. Outside scene 0 it shows one skill button per weapon
    /// skill bullet, up to two, and the pet's hit point bar when a pet is present.
    /// </summary>
    void setInit()
    {
        uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").gameObject.SetActive(true);
        Joystick_Base = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base");
        Joystick_Stick = GameObject.Find("UICamera").transform.FindChild("HUD").FindChild("Joystick").FindChild("Base").FindChild("Addtive");
        uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(false);
        uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(false);
        if (Application.loadedLevel > 0)
        {
            if (weaponecollision.skillbullet.Length > 0)
            {
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").GetComponent<CButtonGetEventRight>().setSkill2(this);
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill").gameObject.SetActive(true);
            }

            if (weaponecollision.skillbullet.Length > 1)
            {
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").GetComponent<CButtonGetEventRight>().setSkill2(this);
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Skill2").gameObject.SetActive(true);
            }
            if (transform.FindChild("Pet") != null)
            {
                uiCamera.GetComponent<CUIController>().setPetHitPoint();
            }
        }
        _animation = transform.FindChild("Body").GetComponent<Animation>();
        _animationstate = _animation["Idle"];
        isInit = true;

    }

    /// <summary>
    /// Knockback force (300f, 200). pushvelocity estimates the speed one physics step of that force
    /// adds: with f = 1, a 0.02 step and mass 1 it is 6, which locks movement until FixedUpdate
    /// decays it.
    /// </summary>
    public void setpush(float f)
    {
        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().AddForce((new Vector3(300 * f, 200f, 0)));
        pushvelocity = Mathf.Abs(300 * f * Time.fixedDeltaTime / GetComponent<Rigidbody>().mass);


    }
    #region 조종키

    public override void setJump(bool b)
    {
        isjumping = b;
        transform.FindChild("FootStep").gameObject.SetActive(false);
    }

    /// <summary>
    /// Jumping needs the player to be alive, not stunned, in a state of 10 or lower, grounded and
    /// not being pushed. y velocity is zeroed first so every jump gets the same lift.
    /// </summary>
    public override void Jump()
    {
        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }
        if (CPlayerData.Instance.issturn)
        {
            return;
        }

        if (playerstate > 10)
        {
            return;
        }

        if (!isjumping && pushvelocity <= 0.1f)
        {
            Vector3 vv =  GetComponent<Rigidbody>().velocity ;
            vv.y=0;

            GetComponent<Rigidbody>().velocity = vv;

            // The jump sound only plays at low drag, so not in water, where setSwim sets drag near
            // 20.
            if (GetComponent<Rigidbody>().drag <= 1)
            {

                jumpaudio.Play();
            }

            GetComponent<Rigidbody>().AddForce(new Vector3(0, 500f * (playerjmp+petjump), 0));
            isjumping = true;
            transform.FindChild("FootStep").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Adds a DeBuff to the player data only when on the ground, so jumping avoids the earthquake.
    /// </summary>
    public void checkEarthquke()
    {
        if (!isjumping)
        {
            CPlayerData.Instance.addDeBuff(new DeBuff(1, 2));
        }
    }

    /// <summary>
    /// Damage of d from the remote player senderid, with push strength f. A shield takes the hit
    /// first. After a shield hit, unbeatabletime2 blocks further damage for one second.
    /// </summary>
    public void damage(string senderid, int d, float f)
    {
        if (unbeatabletime2 > 0)
        {
            return;
        }
        if (shiled > 0)
        {
            GameObject fonts = Instantiate(shiledefonts);
            fonts.transform.position = transform.position + Vector3.up * 2;

            // The digit popup covers places 1 through 10000 and shows child <place>/<digit> for
            // each nonzero leading place. For 345 it shows 5, 4 and 3. The shield popup shows the
            // smaller of the damage and the remaining shield.
            for (int i = 1; i < 100000; i *= 10)
            {
                if (d >= shiled)
                {
                    if (shiled / i > 0)
                    {
                        int value = (shiled / i) % 10;
                        fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                    }
                }
                else
                    if (d / i > 0)
                    {
                        int value = (d / i) % 10;
                        fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                    }
            }
            unbeatabletime2 = 1;
            shiled -= d;
            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled / (float)fshield;

            // A broken shield removes the Shiled buff, its HUD icon, its effect and its bar.
            if (shiled <= 0)
            {
                for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                {
                    if (CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
                    {
                        uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
                        transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
                        CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
                        uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0;
                    }
                }
            }
        }
        // A shield that survived the hit ends the damage here.
        if (shiled > 0)
        {
            return;
        }
        if (unbeatabletime <= 0)
        {
            if (!hitudio.isPlaying)
            {
                hitudio.Play();
            }
            Camera.main.GetComponent<Animation>().Play("damaged");
            
            CPlayerData.Instance.vibe();
            unbeatabletime = 1.5f;
            changetime = 0;
            playercolor.r = 1f;
            playercolor.g = 1f;
            playercolor.b = 1f;
            GameObject instantiateFire = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
            instantiateFire.transform.parent = transform;
            instantiateFire.transform.localPosition = new Vector3(0, 0, 0);
            instantiateFire.SetActive(true);

            delta = 0;
            Vector3 veloccity = GetComponent<Rigidbody>().velocity;
            veloccity.x = 0;

            GetComponent<Rigidbody>().velocity = veloccity;
            weapon.gameObject.SetActive(false);

            int dfa = 0;
            // If the hit broke the shield, only the overflow minus armor reaches hit points: 20
            // shield against 50 damage with 5 armor costs 25. Otherwise the cost is d minus armor,
            // never below 0.
            if (shiled < 0)
            {
                dfa = Mathf.Max(0, -shiled - armor);
                CPlayerData.Instance.playerHitPoint -= dfa;
                shiled = 0;

            }
            else
            {
                dfa = d - armor + shiled;
                if (dfa < 0)
                {
                    dfa = 0;
                }
                CPlayerData.Instance.playerHitPoint -= dfa;
            }

            setpush(f);
            GameObject fonts = Instantiate(damagefonts);
            fonts.transform.position = transform.position + Vector3.up * 1.6f;

            for (int i = 1; i < 100000; i *= 10)
            {
                if (dfa / i > 0)
                {
                    int value = (dfa / i) % 10;
                    fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                }

            }
            uiCamera.GetComponent<CUIController>().setPlayerHitPoint();

            // The final damage is reported to the others as "set:damage:sender:self:amount".
            CRealTimeManager.Instance.sendAll(true, "set:damage:" + senderid + ":" + CRealTimeManager.Instance.getSelfID() + ":" + dfa);


        }
    }

    public override void MeleeAttack()
    {
        if (playerstate > 10)
        {
         
            return;
        }

        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return;
        }

        // A melee swing only starts from idle or moving, below state 4, and not while the same
        // clip is already playing. Swim attacks set no "AK" action code.
        if (playerstate < 4)
        {
            if (isswim)
            {
                if (!(_animationstate.clip.name.Equals("Swim_Attack")))
                {
                    weapon.gameObject.SetActive(true);
                    playerstate = 4;
                    _animation.Play("Swim_Attack");
                    _animationstate = _animation["Swim_Attack"];
                }
            }
            else
            {
              
                if (_animationstate == null)
                {
                    weapon.gameObject.SetActive(true);
                    playerstate = 4;
                    _animation.Play("Attack");
                    _animationstate = _animation["Attack"];
                    if (CRealTimeManager.Instance != null)
                    {

                        onact = "AK";

                    }
                    return;
                }
              

                if (!(_animationstate.clip.name.Equals("Attack")))
                {

                    weapon.gameObject.SetActive(true);
                    playerstate = 4;
                    _animation.Play("Attack");
                    _animationstate = _animation["Attack"];
                    if (CRealTimeManager.Instance != null)
                    {

                        onact = "AK";

                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts skill i from the weapon's skill lists. It is refused above state 4 or when dead, and
    /// returns true even when that clip is already playing and nothing new starts. useskill is
    /// taken from the child of skills whose name matches the weapon's bullet; with no match it
    /// keeps its earlier value.
    /// </summary>
    public override bool SkillAttack(string s, int i)
    {
        if (playerstate > 4)
        {
            return false;
        }
        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return false;
        }
        isskill = true;
        if (!(_animationstate.clip.name.Equals(weaponecollision.callSkillAnimation[i])))
        {
            weapon.gameObject.SetActive(true);
            playerstate = 6;
            this.buff = s;
            for (int a = 0; a < skills.childCount; a++)
            {
                if (skills.GetChild(a).name.Equals(weaponecollision.skillbullet[i].name))
                {
                    useskill = skills.GetChild(a).GetComponent<CPlayerSkillBullet>();
                }
            }
            _animation.Play(weaponecollision.callSkillAnimation[i]);
            _animationstate = _animation[weaponecollision.callSkillAnimation[i]];
            if (weaponecollision.callSkillAnimation[i].Equals("Skill2"))
            {
                weaponecollision.gameObject.SetActive(true);
                weapon.parent.parent.gameObject.SetActive(true);
                weapon.parent.gameObject.SetActive(true);
               
                weapon.parent.GetComponent<Animation>().Play();
                onact = "SK2";
              
            }
            else if (weaponecollision.callSkillAnimation[i].Equals("Skill"))
            {

                weaponecollision.transform.parent.FindChild("Effect").gameObject.SetActive(true);
                weaponecollision.transform.parent.FindChild("Effect").GetComponent<Animation>().Play();
                onact = "SK";
            }
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().skillbullet();
            }
        }
        return true;
    }

    /// <summary>
    /// Starts a self-buff cast in state 20 with the weapon's skill bullet i. It is allowed up to
    /// state 5 and returns true even if UserSkill2 is already playing.
    /// </summary>
    public override bool UserSkill(string s, int i)
    {
        if (playerstate > 5)
        {
            return false;
        }
        if (CPlayerData.Instance.playerHitPoint <= 0)
        {
            return false;
        }
            if (!(_animationstate.clip.name.Equals("UserSkill2")))
            {
                playerstate = 20;
                useskill = weaponecollision.skillbullet[i].GetComponent<CPlayerSkillBullet>();
                _animation.Play("UserSkill2");
                _animationstate = _animation["UserSkill2"];
                this.buff = s;
                onact = buff;
            }
        
        return true;
    }

    public override void clearsrs()
    {
        srs.Clear();
    }
    void OnCollisionEnter(Collision coll)
    {
    }

    /// <summary>
    /// Contact clears a loss of control once 600 ms or less remain, so an 800 ms push lasts about
    /// 200 ms after landing. While jumping, any solid hit within 0.1 below RayBottom counts as
    /// landing.
    /// </summary>
    void OnCollisionStay(Collision coll)
    {
        if (lostcontrolltime > 0)
        {
            if (lostcontrolltime <= 600)
            {

                lostcontrolltime = 0;
            }
        }
        if (isjumping)
        {


            jumpray.direction = Vector3.down;
            jumpray.origin = RayBottom.position;
            RaycastHit[] hits = Physics.RaycastAll(jumpray);

            for (int i = 0; i < hits.Length; i++)
            {
                if (!hits[i].collider.isTrigger)
                {
                    if(hits[i].distance <= 0.1f)
                    {
                        isjumping = false; 
                    }
                }
            }
        }

    }

    /// <summary>
    /// Only in scene 0: the mailbox trigger opens the mission popup and stops the player.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        if (Application.loadedLevel == 0)
        {

            if (collider.name.Equals("MailBoxTrigger"))
            {

                uiCamera.transform.FindChild("MissionPopup").gameObject.SetActive(true);
                GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Leaving water removes the water drag. Leaving a camera zone returns the follow camera to
    /// state 0.
    /// </summary>
    void OnTriggerExit(Collider collider)
    {
        if (collider.tag.Equals("WaterZone"))
        {
            GetComponent<Rigidbody>().drag = 0;
        }
        if (collider.tag.Equals("ObjectTrigger"))
        {
            if(collider.GetComponent<CDontFollow>() != null)
            {
                Camera.main.GetComponent<CFollowCamera>().state = 0;
            }
        }
    }

    /// <summary>
    /// Runs only once, since it needs a state below 1010. It starts the 5000 ms countdown that
    /// Update uses to open the result popup.
    /// </summary>
    public void setVictory()
    {
        if (playerstate < 1010)
        {
            playerstate = 1010;
            _animation.CrossFade("Victory");

            _animationstate = _animation["Victory"];
            GetComponent<Rigidbody>().velocity = Vector3.zero;
            onact = "VC";
            currenttime = 5000;
            if (transform.FindChild("Pet") != null)
            {
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().setAnimation("idle");
            }

        }
    }

    /// <summary>
    /// Ends the match for this player: hit points 0, manager Finished, physics frozen, state 100.
    /// That state blocks jumps and attacks, and the zero hit points block movement. A pet is
    /// destroyed and the body returns to its standing position.
    /// </summary>
    public void setDead()
    {

        CPlayerData.Instance.playerHitPoint = 0;
        CRealTimeManager.Instance.state = CRealTimeManager.State.Finished;
        transform.FindChild("FootStep").gameObject.SetActive(false);
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        GetComponent<Rigidbody>().isKinematic = true;
        playerstate = 100;
        if(transform.FindChild("Pet")!= null)
        {
            transform.FindChild("Body").localPosition = new Vector3(-4.06f, 1.776f, 0);
            Destroy(transform.FindChild("Pet").gameObject);
        }
        _animation.Play("Dead");
        _animationstate = _animation["Dead"];
        uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
        onact = "DD";
    }
    void OnTriggerStay(Collider collider)
    {
        if (collider.name.Equals("Switch"))
        {
            if (collider.GetComponent<CSimpleLock>() != null)
            {
                if (playerstate >= 4)
                {
                    collider.GetComponent<CSimpleLock>().lockobject.SetActive(true);
                    weapon.gameObject.SetActive(false);
                    idleset();
                }
            }
        }
        // Poison fog kills once. The Finished check and the disabled collider keep it from firing
        // again.
        if (collider.tag.Equals("PoisionFog"))
        {
            if (CRealTimeManager.Instance.state != CRealTimeManager.State.Finished)
            {
                CPlayerData.Instance.playerHitPoint = 0;
                setDead();
                CRealTimeManager.Instance.state = CRealTimeManager.State.Finished;
                collider.enabled = false;
            }
        }
        // While swimming, water drag is 20 minus a FastSwim power. The buff's value is applied
        // after the pet's, so it wins here. A pet without FastSwim leaves drag as setSwim set it.
        if (collider.tag.Equals("WaterZone"))
        {
            if (isswim)
            {
                if (transform.FindChild("Pet") != null)
                {
                    for (int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++)
                    {
                        if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim"))
                        {
                            GetComponent<Rigidbody>().drag = 20 - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
                        }
                    }
                }
                else
                {
                    GetComponent<Rigidbody>().drag = 20;
                }
                for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                {
                    if (CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
                    {
                        GetComponent<Rigidbody>().drag = 20 - CPlayerData.Instance.buff[i].value;
                    }
                }
                isonice = false;
            }
        }

        // Attacking a MoveDoor teleports to its target, with a 1000 ms cooldown, and resets the
        // player to idle or swim.
        if (collider.name.Equals("MoveDoor"))
        {
            if (playerstate == 4)
            {
                if (collider.GetComponent<CNextMoveTarget>() != null)
                {
                    if (doortime <= 0)
                    {
                        doortime = 1000;
                        transform.position = collider.GetComponent<CNextMoveTarget>().target.transform.position;


                        weaponecollision.gameObject.SetActive(false);
                        if (isswim)
                        {
                            if (!(_animationstate.clip.name.Equals("Swim")))
                            {
                                _animation.CrossFade("Swim");
                                _animationstate = _animation["Swim"];
                            }
                        }
                        else
                        {
                            if (!_animationstate.clip.name.Equals("Idle"))
                            {
                                _animation.CrossFade("Idle");
                                _animationstate = _animation["Idle"];
                            }
                        }
                        Vector3 vc = GetComponent<Rigidbody>().velocity;
                        vc.x = 0;
                        if (!isonice)
                        {
                            GetComponent<Rigidbody>().velocity = vc;
                        }
                        playerstate = 0;
                        onact = "ID";
                        prevdir = "ID";
                        transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
                        transform.FindChild("FootStep").gameObject.SetActive(false);
                    }
                }
            }
        }
        if (collider.name.Equals("PrincessColl"))
        {
            collider.transform.root.GetComponent<CPrincessInGame>().setstate();
            collider.gameObject.SetActive(false);
        }
        // Reaching the clear point pauses play, records the lap time and sets state 1000. dir is
        // aimed right when the trigger's local x is 0 or less and left otherwise, then fireworks,
        // sound and the next scene's clear are triggered.
        if (collider.name.Equals("Clear_DStart"))
        {
            CPlayerData.Instance.ispause = true;
            playerstate = 1000;
            _animation.CrossFade("Idle");
            _animationstate = _animation["Idle"];
            CPlayerData.Instance.finishlaptime = CPlayerData.Instance.laptime;
            Vector3 vv =  GetComponent<Rigidbody>().velocity ;
            vv.x = 0;
            GetComponent<Rigidbody>().velocity = vv;

            transform.FindChild("FootStep").GetComponent<AudioSource>().Stop();
            transform.FindChild("FootStep").gameObject.SetActive(false);

            if (collider.transform.localPosition.x <= 0)
            {
                dir.x = (playerSpeed+petspeed)* 5;
            }
            else
            {
                dir.x = (playerSpeed + petspeed) * -5;
            }
            uiCamera.transform.FindChild("FireWork").gameObject.SetActive(true);
            collider.transform.root.FindChild("ClearSound").gameObject.SetActive(true);

            collider.gameObject.SetActive(false);

            next = collider.transform.root.GetComponent<CNextScene>();
            next.setclear();

        }
        if (collider.tag.Equals("ObjectTrigger"))
        {
            if (collider.GetComponent<CDontFollow>() != null)
            {
                Camera.main.GetComponent<CFollowCamera>().state = collider.GetComponent<CDontFollow>().x;
            }
            // Attacking a Shop or Hospital trigger opens its popup and pauses play.
            if (playerstate == 4)
            {
                if (collider.name.Equals("Shop"))
                {
                    uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
                    uiCamera.transform.FindChild("PopUpUI").FindChild("Shop").gameObject.SetActive(true);

                    uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
                    collider.transform.parent.FindChild("Sound/Open").GetComponent<AudioSource>().Play();
                    CPlayerData.Instance.ispause = true;
                    playerstate = 0;
                    _animation.CrossFade("Idle");
                    _animationstate = _animation["Idle"];
                }
                else if (collider.name.Equals("Hospital"))
                {
                    uiCamera.transform.FindChild("PopUpUI").gameObject.SetActive(true);
                    uiCamera.transform.FindChild("PopUpUI").FindChild("Hospital").gameObject.SetActive(true);
                    uiCamera.transform.FindChild("HUD/Canvas2/Resource_tap/Complete").gameObject.SetActive(false);
                    CPlayerData.Instance.ispause = true;
                    playerstate = 0;
                    _animation.CrossFade("Idle");
                    _animationstate = _animation["Idle"];
                }

            }
        }
        // Traps send a hit message on every frame of contact, even during immunity. Damage comes
        // from an InterfaceTrap on the parent or grandparent. Outside the shield-overflow case
        // armor is not applied and there is no push.
        if (collider.tag.Equals("Trap"))
        {
            CRealTimeManager.Instance.sendAll(false, "hit:" + CRealTimeManager.Instance.getSelfID() + ":1:" + 0);
            if (unbeatabletime2 > 0)
            {
                return;
            }
            if (shiled > 0)
            {
                int dmg = 0;

                if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
                {
                    dmg = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
                }
                else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null)
                {
                    dmg = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
                }
                GameObject fonts = Instantiate(shiledefonts);
                fonts.transform.position = transform.position + Vector3.up * 2;

                for (int i = 1; i < 100000; i *= 10)
                {
                    if (dmg >= shiled)
                    {
                        if (shiled / i > 0)
                        {
                            int value = (shiled / i) % 10;
                            fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                        }
                    }
                    else
                        if (dmg / i > 0)
                        {
                            int value = (dmg / i) % 10;
                            fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                        }
                }
                unbeatabletime2 = 1;
                shiled -= dmg;
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled / (float)fshield;

                if (shiled <= 0)
                {
                    for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                    {
                        if (CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
                        {
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
                            transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
                            CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0;
                        }
                    }
                }
            }
            if (shiled > 0)
            {
                return;
            }
            if (unbeatabletime <= 0)
            {
                if (!hitudio.isPlaying)
                {
                    hitudio.Play();
                }

                CPlayerData.Instance.vibe();
                Camera.main.GetComponent<Animation>().Play("damaged");
                unbeatabletime = 1.5f;
                changetime = 0;
                playercolor.r = 1f;
                playercolor.g = 1f;
                playercolor.b = 1f;
                GameObject instantiateFire = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
                instantiateFire.transform.parent = transform;
                instantiateFire.transform.parent = transform;
                instantiateFire.transform.localPosition = new Vector3(0, 0, 0);
                instantiateFire.SetActive(true);

                delta = 0;

                int dfa = 0;
                if (shiled < 0)
                {
                    dfa = Mathf.Max(0, -shiled - armor);
                    CPlayerData.Instance.playerHitPoint -= dfa;
                    shiled = 0;

                }
                else
                {
                    if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
                    {
                        dfa = collider.transform.parent.GetComponent<InterfaceTrap>().damage;
                    }
                    else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>())
                    {
                        dfa = collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
                    }
                    if (collider.transform.parent.GetComponent<InterfaceTrap>() != null)
                    {
                        CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceTrap>().damage;
                    }
                    else if (collider.transform.parent.parent.GetComponent<InterfaceTrap>() != null)
                    {
                        CPlayerData.Instance.playerHitPoint -= collider.transform.parent.parent.GetComponent<InterfaceTrap>().damage;
                    }
                }
                GameObject fonts = Instantiate(damagefonts);
                fonts.transform.position = transform.position + Vector3.up * 1.6f;

                for (int i = 1; i < 100000; i *= 10)
                {
                    if (dfa / i > 0)
                    {
                        int value = (dfa / i) % 10;
                        fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                    }

                }
                uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
            }
        }
        else if (collider.tag.Equals("Enemy"))
        {
            // Enemy contact is ignored for TedColl and for enemies with no hit points left. Past
            // the shield, a pet takes the hit instead of the player, and the player's immunity
            // timer is not used.
            if (collider.name.Equals("TedColl"))
            {
                return;
            }
            if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
            {
                if (collider.transform.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <= 0)
                {
                    return;
                }
            }
            if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
            {
                if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().getHitPoint() <= 0)
                {
                    return;
                }
            }
            if (unbeatabletime2 > 0)
            {
                return;
            }
            if (shiled > 0)
            {
                int dmg = 0;

                if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
                {
                    dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
                }
                else if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
                {
                    dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk;
                }
                GameObject fonts = Instantiate(shiledefonts);
                fonts.transform.position = transform.position + Vector3.up * 2;

                for (int i = 1; i < 100000; i *= 10)
                {
                    if (dmg >= shiled)
                    {
                        if (shiled / i > 0)
                        {
                            int value = (shiled / i) % 10;
                            fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                        }
                    }
                    else
                        if (dmg / i > 0)
                        {
                            int value = (dmg / i) % 10;
                            fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                        }
                }
                unbeatabletime2 = 1;
                shiled -= dmg;
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled / (float)fshield;

                if (shiled <= 0)
                {
                    for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                    {
                        if (CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
                        {
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
                            transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
                            CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0;
                        }
                    }
                }
            }
            if (shiled > 0)
            {
                return;
            }
            if (transform.FindChild("Pet") != null)
            {
                int dmg = 0;

                if (shiled < 0)
                {
                    dmg = Mathf.Abs(shiled);
                    shiled = 0;
                }
                else if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
                {
                    dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk + shiled;
                    if (dmg < 0)
                    {
                        dmg = 0;
                    }
                }
                else if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
                {
                    dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk + shiled;
                    if (dmg < 0)
                    {
                        dmg = 0;
                    }
                }
                transform.FindChild("Pet").GetComponent<CPetFollowplayer>().hit(dmg,damagefonts);
            }
            else
            {
                if (unbeatabletime <= 0)
                {
                    if (!hitudio.isPlaying)
                    {
                        hitudio.Play();
                    }
                    Camera.main.GetComponent<Animation>().Play("damaged");

                    CPlayerData.Instance.vibe();
                    unbeatabletime = 1.5f;
                    changetime = 0;
                    playercolor.r = 1f;
                    playercolor.g = 1f;
                    playercolor.b = 1f;
                    GameObject instantiateFire = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
                    instantiateFire.transform.parent = transform;
                    instantiateFire.transform.parent = transform;
                    instantiateFire.transform.localPosition = new Vector3(0, 0, 0);
                    instantiateFire.SetActive(true);

                    delta = 0;
                    Vector3 vv =  GetComponent<Rigidbody>().velocity;
                    vv.x = 0;
                    GetComponent<Rigidbody>().velocity = vv;
                    weapon.gameObject.SetActive(false);

                    // Enemy damage is attack minus armor, not below 0, or the shield overflow
                    // minus armor. It is reported as "set:damage:self:amount".
                    int dmg = 0;
                    if (shiled < 0)
                    {
                        dmg = Mathf.Max(0, -shiled - armor);
                        CPlayerData.Instance.playerHitPoint -= dmg;
                        shiled = 0;
                    }
                    else
                    {

                        if (collider.transform.parent.GetComponent<InterfaceNonePlayer>() != null)
                        {
                            dmg = collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
                            if (dmg < 0)
                            {
                                dmg = 0;
                            }

                            CPlayerData.Instance.playerHitPoint -= dmg;
                        }
                        else if (collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>() != null)
                        {
                            dmg = collider.transform.parent.parent.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
                            if (dmg < 0)
                            {
                                dmg = 0;
                            }
                            CPlayerData.Instance.playerHitPoint -= dmg;
                        }
                    }
                    GameObject fonts = Instantiate(damagefonts);
                    fonts.transform.position = transform.position + Vector3.up * 1.6f;

                    for (int i = 1; i < 100000; i *= 10)
                    {
                        if (dmg / i > 0)
                        {
                            int value = (dmg / i) % 10;
                            fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                        }

                    }
                    CRealTimeManager.Instance.sendAll(true, "set:damage:" + CRealTimeManager.Instance.getSelfID() + ":" + dmg);
                    uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
                }
            }
        }
        else if (collider.tag.Equals("Boss"))
        {
            if (unbeatabletime <= 0)
            {
                if (!hitudio.isPlaying)
                {
                    hitudio.Play();
                }
                unbeatabletime = 1.5f;
                changetime = 0;
                playercolor.r = 1f;
                playercolor.g = 1f;
                playercolor.b = 1f;
                GameObject instantiateFire = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
                instantiateFire.transform.parent = transform;
                instantiateFire.transform.parent = transform;
                instantiateFire.transform.localPosition = new Vector3(0, 0, 0);
                instantiateFire.SetActive(true);

                delta = 0;

                Vector3 vvv = GetComponent<Rigidbody>().velocity;
                vvv.x = 0;
                GetComponent<Rigidbody>().velocity = vvv;
                float knockback = collider.transform.parent.GetComponent<InterfaceNonePlayer>().knockbackpower;
                if (transform.FindChild("bottom").position.x - collider.transform.position.x < 0)
                {
                    GetComponent<Rigidbody>().AddForce(new Vector2(-250 * knockback, 0));
                }
                else if (transform.FindChild("bottom").position.x - collider.transform.position.x > 0)
                {
                    GetComponent<Rigidbody>().AddForce(new Vector2(250 * knockback, 0));
                }

                CPlayerData.Instance.playerHitPoint -= collider.transform.parent.GetComponent<InterfaceNonePlayer>().atk;
                uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
            }
        }
        else if (collider.tag.Equals("EnemyBullet"))
        {
            if (unbeatabletime2 > 0)
            {
                return;
            }
            if (shiled > 0)
            {
                int dmg = 0;

                dmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk;

                GameObject fonts = Instantiate(shiledefonts);
                fonts.transform.position = transform.position + Vector3.up * 1.6f;

                for (int i = 1; i < 100000; i *= 10)
                {
                    if (dmg / i > 0)
                    {
                        int value = (dmg / i) % 10;
                        fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                    }
                }
                unbeatabletime2 = 1;
                shiled -= dmg;
                uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = (float)shiled / (float)fshield;

                if (shiled <= 0)
                {
                    for (int i = 0; i < CPlayerData.Instance.buff.Count; i++)
                    {
                        if (CPlayerData.Instance.buff[i].buff.Equals("Shiled"))
                        {
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Image/Buff").gameObject.SetActive(false);
                            transform.FindChild("Effect/Shiled").gameObject.SetActive(false);
                            CPlayerData.Instance.buff.Remove(CPlayerData.Instance.buff[i]);
                            uiCamera.transform.FindChild("HUD/Joystick/Canvas/Hpbar/Shiled_Bar").GetComponent<Image>().fillAmount = 0;
                        }
                    }
                }
            }
            if (shiled > 0)
            {
                return;
            }

            if (unbeatabletime <= 0)
            {
                if (collider.transform.GetComponent<InterfaceNonePlayer>() == null)
                {
                    return;
                }
                if (!hitudio.isPlaying)
                {
                    hitudio.Play();
                }
                CPlayerData.Instance.vibe();
                Camera.main.GetComponent<Animation>().Play("damaged");
                unbeatabletime = 1.5f;
                changetime = 0;
                GameObject instantiateFire = (GameObject)Instantiate(transform.FindChild("Effect").FindChild("Effect1").gameObject);
                instantiateFire.transform.parent = transform;
                instantiateFire.transform.localPosition = new Vector3(0, 0, 0);
                instantiateFire.SetActive(true);

                delta = 0;

                Vector3 hp = GetComponent<Rigidbody>().velocity;
                hp.x = 0;
                GetComponent<Rigidbody>().velocity = hp;

                int dmg = 0;
                if (shiled < 0)
                {
                    dmg = Mathf.Max(0, -shiled - armor);
                    CPlayerData.Instance.playerHitPoint -= dmg;
                    shiled = 0;
                }
                else
                {
                    dmg = collider.transform.GetComponent<InterfaceNonePlayer>().atk - armor + shiled;
                    if (dmg < 0)
                    {
                        dmg = 0;
                    }
                    CPlayerData.Instance.playerHitPoint -= dmg;
                }
                GameObject fonts = Instantiate(damagefonts);
                fonts.transform.position = transform.position + Vector3.up * 1.6f;

                for (int i = 1; i < 100000; i *= 10)
                {
                    if (dmg / i > 0)
                    {
                        int value = (dmg / i) % 10;
                        fonts.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
                    }

                }


                // A "Push" bullet removes control for 800 ms and throws the player along the
                // bullet's direction. Non-looping bullets are switched off after they hit.
                if (collider.transform.name.Equals("Push"))
                {
                    lostcontrolltime = 800;
                    GetComponent<Rigidbody>().AddForce(new Vector2(300 * collider.GetComponent<InterfaceNonePlayer>().direction.x, 500));
                }
                CRealTimeManager.Instance.sendAll(true, "set:damage:" + CRealTimeManager.Instance.getSelfID() + ":" + dmg);
                uiCamera.GetComponent<CUIController>().setPlayerHitPoint();
                if (!collider.transform.GetComponent<InterfaceNonePlayer>().isloop)
                {

                    collider.gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Hides the player by turning off physics, the collider and every child sprite; setSpriteOn
    /// reverses all three.
    /// </summary>
    public override void setSpriteOff()
    {
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<CapsuleCollider>().enabled = false;

        SpriteRenderer[] sprender = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprender.Length; i++)
        {
            sprender[i].enabled = false;

        }
    }

    public override void setSpriteOn()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        GetComponent<CapsuleCollider>().enabled = true;
        SpriteRenderer[] sprender = GetComponentsInChildren<SpriteRenderer>();
        for (int i = 0; i < sprender.Length; i++)
        {
            sprender[i].enabled = true;

        }
    }

    #endregion


    /// <summary>
    /// Entering water switches to swim mode. The animation changes only below state 2, so attacks
    /// are not cut. Breath UI appears, drag becomes 20 minus FastSwim power (the pet's skill is
    /// applied after the buff and wins), ice is off, and a jump is allowed at once.
    /// </summary>
    public override void setSwim(bool b)
    {
        isswim = b;

        if (b)
        {
            if (playerstate < 2)
            {
                _animation.Play("Swim");
                _animationstate = _animation["Swim"];
            }
            breath.transform.parent.gameObject.SetActive(true);
            breatheffect.emit = true;

            int power = 0;

            for(int i = 0; i < CPlayerData.Instance.buff.Count;i++)
            {
                if (CPlayerData.Instance.buff[i].buff.Equals("FastSwim"))
                {
                    power = (int)CPlayerData.Instance.buff[i].value;
                }
            }

            GetComponent<Rigidbody>().drag = 20-power;


            if (transform.FindChild("Pet") != null)
            {
                for (int i = 0; i < transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings.Length; i++)
                {
                    if (transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skillstrings[i].Equals("FastSwim"))
                    {
                        GetComponent<Rigidbody>().drag = 20 - transform.FindChild("Pet").GetComponent<CPetPrebfSettingData>().skills[i].power;
                    }
                }
            }

            playerjmp = waterJumpPower;
            isonice = false;
            isjumping = false;

        }
        else
        {
            if (playerstate < 2)
            {
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
                playerstate = 0;
            }
            breath.transform.parent.gameObject.SetActive(false);
            breatheffect.emit = false;
            breathtime = breathtimer;

            playerjmp = playerJumpPower;
            isonice = tempisonice;
            GetComponent<Rigidbody>().drag = 0;
        }
    }
}
