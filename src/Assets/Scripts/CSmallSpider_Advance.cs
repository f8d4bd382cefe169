/*
 * Drives an enemy that faces the player once the player enters its trigger and fires one pooled
 * bullet per attack cycle on a millisecond countdown. Update runs a state machine on the inherited
 * state field. Idle counts down reloadtime, then Conugate plays the Attack animation and launches
 * the bullet partway through it. Hit fades the colour and returns to Idle or leads into
 * SuicideAttack, which spawns an explosion copy when its countdown ends. hit applies damage and
 * knockback, the trigger callbacks toggle isActive, and reset restores the starting values.
 */
using System;
using UnityEngine;

public class CSmallSpider_Advance : InterfaceNonePlayer
{
    /// <summary>
    /// Chooses the pool and launch force: Lerp uses the Bullet pool with an upward push, and any
    /// other value uses Bullet_G with a purely horizontal push.
    /// </summary>
    public WeaponeType Type;

    private Color colors;				// 스프라이트의 색상을 바꾸기 위해 필요한 변수
    private int hitpoint;				// 현재 체력 
    private bool isHit;					// 피격여부 확인을 위한 변수
    private bool isSudie;				// 자폭하기 위한 변수

    public float sucidetime = 2f;		// 폭탄 타이머
    private long currenttimer;			// 현재 타이머 
    private long starttimer;			// 타이머 시작
    private long endtimer;				// 타이머 끝
    private float delta;				// 타이머 변수

    public float reloadtime = 1f;		// 재장전 시간
    public int sucideHitPoint = 5;      // 자폭 체력
    public int minHitPoint = 1; 		// 피격스택
    public int sudieDamage = 2;			// 주변 몹에게 가하는 폭발데미지
    private Transform body;				// 바디 할당
    private Transform player;			// 플레이어 할당
    private Transform detectedarea;		// 감지 범위
    private Animator _animator;

    /// <summary>
    /// When true, every death path calls SetActive(false) instead of Destroy.
    /// </summary>
    public bool isSummon;				// 소환수 여부

    private void Start()   // 현재 스택은 스탯을 참고하여 모두 가지고 있도록 설정
    {
        hitpoint = maxhitpoint;
        state = (int)Z_State.Idle;
        body = transform.FindChild("Body");
        detectedarea = transform.FindChild("DetectedArea");
        _animator = body.GetComponent<Animator>();
        colors = new Color(1f, 1f, 1f, 1f);
        // Countdown is in milliseconds, so reloadtime 1 gives 1000; Update subtracts the
        // wall-clock milliseconds elapsed since starttimer.
        currenttimer = (long)(reloadtime * 1000);
        starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    void Update()   // 죽지 않음
    {
        // While paused, starttimer is kept at the current time so the pause length is not
        // subtracted from currenttimer on the first unpaused frame.
        if (CPlayerData.Instance.ispause)
        {
            starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            return;
        }

        // This block runs whether or not isActive is set, so an attack already under way still
        // finishes after the player leaves.
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("Attack"))  // 애니메이션 상태를 체크하여, 공격 종료시점인지 체크가능
        {
            // Checked before the firing test, so on the frame the animation reaches 1 the state is
            // already Idle and no bullet is launched.
            if (_animator.GetTime() >= 1f)  // 공격 애니메이션이 끝나면 Idle 상태로 돌아가도록 초기화
            {
                _animator.Play("Idle");
                state = (int)Z_State.Idle;
                currenttimer = (long)(reloadtime * 1000);
                starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            }
            // Fires at most once per attack because launching sets state to Idle. If every pooled
            // bullet is active, state stays Conugate and the search repeats each frame until the
            // animation end resets it.
            if (_animator.GetTime() >= 0.4f && state == (int)Z_State.Conugate)
            {
                if (Type == WeaponeType.Lerp) // 탄막을 플레이어의 방향을 추적하도록 설정
                {
                    // Takes the first inactive child of ObjectPool/Copyed/Bullet and places it at
                    // the body's point child. It sets speed and atk 1, calls its reset, activates
                    // it and makes its Rigidbody dynamic before applying force.
                    for (int i = 0; i < GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").childCount; ++i)
                    {
                        if (!GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).gameObject.active) // 비활성화 된 탄막이 있으면 해당 탄막을 참조하도록 설정
                        {
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).transform.position = body.FindChild("point").position;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).GetComponent<CObjects>().movespeed = movespeed;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).GetComponent<CObjects>().atk = 1;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).GetComponent<CObjects>().reset();
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).gameObject.SetActive(true);
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                            // The x force is opposite to direction.x: with direction.x 1 (player
                            // to the left) it is -500, pushing toward the player, while the 500 y
                            // component lobs it upward.
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet").GetChild(i).GetComponent<Rigidbody>().AddForce(-500 * direction.x, 500, 0);
                            state = (int)Z_State.Idle;
                            currenttimer = (long)(reloadtime * 1000);
                            starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                            break;
                        }
                    }

                }
                else // 탄막을 화면 밖으로 직선 발사
                {
                    for (int i = 0; i < GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").childCount; ++i)
                    {

                        if (!GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).gameObject.active) // 비활성화 된 탄막이 있으면 해당 탄막을 참조하도록 설정
                        {
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).transform.position = body.FindChild("point").position;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).GetComponent<CObjects>().movespeed = movespeed;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).GetComponent<CObjects>().atk = 1;
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).GetComponent<CObjects>().reset();
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).gameObject.SetActive(true);
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).GetComponent<Rigidbody>().isKinematic = false;
                            // Same launch from the Bullet_G pool, but with no vertical force.
                            GameObject.Find("ObjectPool").transform.FindChild("Copyed").FindChild("Bullet_G").GetChild(i).GetComponent<Rigidbody>().AddForce(-500 * direction.x, 0, 0);
                            state = (int)Z_State.Idle;
                            currenttimer = (long)(reloadtime * 1000);
                            starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                            break;
                        }
                    }
                }                
            }
        }

        if(isActive)	// 해당 몬스터가 화면의 영역에 들어왔을 때
        {
            // Keeps the detection area centred on the body, which knockback in hit can displace.
            if(Vector3.Distance(detectedarea.position, body.position) > 0.1f)   // 범위(1)에 대해 몬스터를 중심으로 지속적으로 바라봄
            {
                detectedarea.position = body.position;
            }

            // Turns only when the facing disagrees with the player's side, so rotation is not
            // rewritten every frame. A player to the left gives no rotation and direction.x 1; a
            // player to the right gives a 180 degree turn about y and direction.x -1.
            if(player.position.x  < body.position.x && direction.x < 0)    // 플레이어의 방향을 참조 방향 전환
            {
                body.rotation = Quaternion.identity;
                body.Rotate(0, 0, 0);
                direction.x = 1;
            }
            else if(player.position.x > body.position.x && direction.x > 0)
            {
                body.rotation = Quaternion.identity;
                body.Rotate(0, 180, 0);
                direction.x = -1;
            }

            if (state == (int)Z_State.Idle)
            {
                // Example: with currenttimer 1000 and frames 16 ms apart, each frame subtracts
                // about 16 and restamps starttimer. After roughly 63 frames it reaches 0 or below,
                // and the next frame starts the attack.
                if (currenttimer > 0)   // 타이머가 끝나면 공격 상태로 변경
                {
                    currenttimer -= (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - starttimer);
                    starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                }
                else
                {
                    // Resets the animation time to 0 before playing Attack and entering Conugate,
                    // the state the firing test checks.
                    _animator.SetTime(0);
                    _animator.Play("Attack");
                    state = (int)Z_State.Conugate;
                }
            }
            else if (state == (int)Z_State.Hit)
            {
                // g and b drop 0.3 per frame (1, 0.7, 0.4, 0.1, -0.2), so after four frames the
                // test fails. The next frame restores white, clears isHit and returns to Idle, and
                // until then hit deals no damage.
                if (!isSudie)   // 자폭 스킬이 아닐 경우
                {
                    if (colors.g > 0)
                    {
                        colors.g -= 0.3f;
                        colors.b -= 0.3f;
                    }
                    else // 원래 색상으로 돌아온 경우
                    {
                        isHit = false;
                        colors.r = 1;
                        colors.g = 1;
                        colors.b = 1;
                        state = (int)Z_State.Idle;
                    }
                }
                else // 자폭 스킬일 경우
                {
                    // Darkens all three channels the same way, but then moves into SuicideAttack
                    // instead of Idle.
                    if (colors.r > 0)
                    {
                        colors.r -= 0.3f;
                        colors.g -= 0.3f;
                        colors.b -= 0.3f;
                    }
                    else // 색상이 검은색으로 변한 경우
                    {
                        isHit = false;
                        colors.r = 1;
                        colors.g = 1;
                        colors.b = 1;
                        state = (int)Z_State.SuicideAttack;
                    }
                }
            }
            else if (state == (int)Z_State.SuicideAttack)
            {
                // Each frame delta grows by 0.1 and cos(delta) is subtracted from every channel.
                // The countdown continues from whatever currenttimer holds, because entering this
                // state does not reset it.
                if (sucideHitPoint > 0)
                {
                    delta += 0.1f;  // 폭파까지 남은 시간을 색상명도로 표시
                    colors.r -= Mathf.Cos(delta);
                    colors.g -= Mathf.Cos(delta);
                    colors.b -= Mathf.Cos(delta);
                    if (currenttimer > 0)
                    {
                        currenttimer -= (System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond - starttimer);
                        starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    }
                    else // 시간이 끝나면 폭파에 필요한 오브젝트를 생성시키고 자신을 파괴
                    {
                        // The explosion is an unparented copy of the Explosion child placed at the
                        // body, so it is not removed along with this object.
                        GameObject exp = Instantiate(transform.FindChild("Explosion").gameObject) as GameObject;
                        exp.transform.position = body.position;
                        exp.SetActive(true);
                        if(!isSummon)
                            Destroy(gameObject);
                        else
                            gameObject.SetActive(false);
                    }
                }
                else
                    if (!isSummon)
                        Destroy(gameObject);
                    else
                        gameObject.SetActive(false);
            }
        }
    }

    public override void reset()
    {
        // Undoes any knockback offset. Setting isActive false makes the enemy wait for the player
        // to re-enter the trigger before acting.
        body.localPosition = Vector3.zero;

        hitpoint = maxhitpoint;
        state = (int)Z_State.Idle;
        colors = new Color(1f, 1f, 1f, 1f);
        isHit = false;
        isActive = false;
        currenttimer = (long)(reloadtime * 1000);
        starttimer = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
    }

    /// <summary>
    /// Buffs and debuffs have no effect on this enemy.
    /// </summary>
    public override void addBuff(int i) { ; }
    public override void addDeBuff(int i) { ; }

    public override void hit(int i, float x, float s, float r)	// 피격판정
    {
        // isHit stays true until the Hit colour fade ends, so further hits in that window deal no
        // damage.
        if (!isHit) // 연속 공격에 의해 1이 아닌 다른 수치가 들어오는 것을 방지
        {
            hitpoint -= i;

            // Knockback of one unit away from the attacker's x; an equal x gives none.
            if (x - transform.position.x > 0)   // 피격에 대한 방향을 판정하여 좌우로 밀림
                body.transform.position += Vector3.left;
            else if (x - transform.position.x < 0)
                body.transform.position += Vector3.right;

            isHit = true;   // 피격여부에 대해 확인

            state = (int)Z_State.Hit;

        }

        // Runs on every call, including calls skipped by isHit. For example, maxhitpoint 3 and
        // three spaced hits of 1 reach 0 on the third hit.
        if (hitpoint <= 0)  // 체력이 0 이하일 경우 파괴됨
        {
            if (!isSummon)
                Destroy(gameObject);
            else
                gameObject.SetActive(false);
        }
    }

    public override int getHitPoint()
    {
        // Looks up Body and its Animator again before returning, so these references are set even
        // when this is called before Start.
        body = transform.FindChild("Body");
        _animator = body.GetComponent<Animator>();

        return hitpoint;
    }

    void OnTriggerStay(Collider collider)   //  트리거에 대한 정보
    {
        // Only contact while inactive activates the enemy. player stores the collider's root
        // transform, which Update uses for facing.
        if (collider.tag.Equals("Player") && isActive == false)
        {
            isActive = true;
            player = collider.transform.root;
            if (body != null)
                body.gameObject.SetActive(true);
        }
    }

    void OnTriggerExit(Collider collider)   //  트리거에 대한 정보
    {
        // Clearing isActive stops facing, the countdown and the suicide logic in Update.
        if (collider.tag.Equals("Player") && isActive == true)
        {
            isActive = false;
        }
    }

    public enum WeaponeType
    {
        MoveTowards, // 호도리 탄환
        Lerp // 나선형 탄환
    }
}
