/*
 * Drives a training-mode enemy through an integer state machine that Update advances each frame,
 * with timers in milliseconds scaled by the global game speed. Contact from the player's trigger
 * starts an attack loop that alternates the Attack animation with an Idle cooldown. shot() is the
 * firing hook: ranged mobs launch a pooled arrow at once, while bubble mobs hand off to states 4
 * to 6, which aim a pooled projectile at the player. When hit() takes hit points to zero, it plays
 * Dead, drops gold and resumes the player. Once that animation ends, Update raises the strength of
 * the player's default weapon, by rules that depend on the mob's object name, and then deactivates
 * the mob.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CMob_Training : InterfaceNonePlayer
{
    public enum WeaponeType {Mele, Range, Bubble}
    /// <summary>
    /// Horizontal facing used by shot(): only the sign of x matters, picking the arrow's rotation,
    /// and x is copied into the arrow's direction.
    /// </summary>
    public Vector3 dir;
    public WeaponeType Type = WeaponeType.Mele;
    public GameObject effect;
    public GameObject coll;
    /// <summary>
    /// Parent of a pool of projectiles; shot() and state 4 each reuse the first inactive child and
    /// never create new ones.
    /// </summary>
    public Transform bullet;
    public Transform startingpoint;

    /// <summary>
    /// Gold total written into every CTrainingGoldController under the gold drop spawned on death.
    /// </summary>
    public int igold;

    private int hitpoint;
    private float speed = 1.0f;
    private Animation _animation;
    private AnimationState _animationstate;
    /// <summary>
    /// Milliseconds left on the current timer (cooldown in state 2, post-shot wait in state 5).
    /// </summary>
    private long currenttime;
    /// <summary>
    /// Millisecond timestamp of the previous frame, from DateTime ticks divided by 10000 (one tick
    /// is 100 ns), so the difference to now is that frame's length in ms.
    /// </summary>
    private long starttime;
    private CPlayer_Training player;
    private Vector3 collsize;
    private Vector3 dsize;
	// Use this for initialization
	void Start () {
        // Full health at spawn; hit() subtracts from this copy and compares it with maxhitpoint
        // for the health bar.
        hitpoint = maxhitpoint;
        state = 0;

        _animation = transform.FindChild("Body").GetComponent<Animation>();
        _animation.Play("Idle");
        _animationstate = _animation["Idle"];

		CPlayerData.Instance.istrainning = true;

        // Seeds the frame timestamp so the first timer step does not measure from zero.
        this.starttime = DateTime.Now.Ticks/10000;
        if (transform.FindChild("Coll") != null)
            collsize = transform.FindChild("Coll").GetComponent<BoxCollider>().size;

        if (transform.FindChild("Detected") != null)
            dsize = transform.FindChild("Detected").GetComponent<BoxCollider>().size;

	}
	// Update is called once per frame
	void Update () 
    {
        if (player == null)
        {
            player = GameObject.Find("Player").GetComponent<CPlayer_Training>();
        }

        // Reapplied only when the global speed changes, so the per-frame cost is a single
        // comparison.
        if (speed != CGameSystemManager.Instance.gamespeed)
        {
            speed = CGameSystemManager.Instance.gamespeed;
            // The detection box is widened along x by the speed factor from its size at Start,
            // e.g. width 3 at speed 2 becomes 6, so the mob notices the player earlier when
            // everything moves faster.
            Vector3 vsize = dsize;
            vsize.x = dsize.x * speed;
            _animation["Attack"].speed = _animation["Dead"].speed = _animation["Idle"].speed = speed;
            
            // Any speed above 1 fixes animation playback at 2.5 instead of the raw factor.
            if (speed > 1.0f)
            {
                _animation["Attack"].speed = _animation["Dead"].speed = _animation["Idle"].speed = 2.5f;
            }
            if (transform.FindChild("Detected") != null)
            {
            transform.FindChild("Detected").GetComponent<BoxCollider>().size = vsize;
            }
        }
		// State 20 is set by hit() on death; this block runs only after the Dead animation has
		// finished playing.
		if (state == 20 && !_animationstate.enabled)
        {
			// The five smith names differ only in the strength cap: BlackSmith below 3, SiverSmith
			// below 4, both also below maxstrength; GoldSmith and Artisan up to maxstrength;
			// TubalCain while strength is at most maxstrength + 2, e.g. max 5 still allows 7 to
			// become 8.
			if(this.transform.name.Equals("BlackSmith"))
			{ 
                // For these two default weapon names the method returns before any upgrade and
                // before the deactivation at the end of the block.
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0057")){
                    return;
                }
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0058")){
                    return;
                }
                // Every owned weapon entry whose itemindex matches the default weapon's name and
                // passes the cap is upgraded, not only the first.
                for(int i=0;i<CPrefabManager.Instance.userweapons.Count;i++){
                    if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name) && CPrefabManager.Instance.userweapons[i].strength<3 && CPrefabManager.Instance.userweapons[i].strength<CPrefabManager.Instance.userweapons[i].maxstrength)
                    {
                        Camera.main.transform.FindChild("Canvas/StrengthTost").gameObject.SetActive(true);
                        // The toast text swaps the "[s]" placeholder for the current strength and
                        // "[ns]" for the next one.
                        string tx = Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text.Replace("[s]", CPrefabManager.Instance.userweapons[i].strength.ToString());
                        string ntx = tx.Replace("[ns]", (CPrefabManager.Instance.userweapons[i].strength+1).ToString());
                        Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text = ntx;
                        // The bonus is computed from the weapon's base attack and the strength
                        // before the increment, kept in CPlayerData.addatk and added to the
                        // weapon's atk.
                        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatTrainningStrength(CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name), CPrefabManager.Instance.userweapons[i].strength);
                        CPrefabManager.Instance.userweapons[i].strength++;
                        CPrefabManager.Instance.userweapons[i].atk += CPlayerData.Instance.addatk;
                    }
                }
			}
			else if(this.transform.name.Equals("SiverSmith"))
			{ 
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0057")){
                    return;
                }
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0058")){
                    return;
                }
                for(int i=0;i<CPrefabManager.Instance.userweapons.Count;i++){
                    if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name) && CPrefabManager.Instance.userweapons[i].strength<4 && CPrefabManager.Instance.userweapons[i].strength<CPrefabManager.Instance.userweapons[i].maxstrength)
                    {
                        Camera.main.transform.FindChild("Canvas/StrengthTost").gameObject.SetActive(true);
                        string tx = Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text.Replace("[s]", CPrefabManager.Instance.userweapons[i].strength.ToString());
                        string ntx = tx.Replace("[ns]", (CPrefabManager.Instance.userweapons[i].strength+1).ToString());
                        Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text = ntx;
                        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatTrainningStrength(CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name), CPrefabManager.Instance.userweapons[i].strength);
                        CPrefabManager.Instance.userweapons[i].strength++;
                        CPrefabManager.Instance.userweapons[i].atk += CPlayerData.Instance.addatk;
                    }
                }
			}
            else if (this.transform.name.Equals("GoldSmith"))
            {
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0057")){
                    return;
                }
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0058")){
                    return;
                }
                for(int i=0;i<CPrefabManager.Instance.userweapons.Count;i++){
                    if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name) && CPrefabManager.Instance.userweapons[i].strength<CPrefabManager.Instance.userweapons[i].maxstrength)
                    {
                        Camera.main.transform.FindChild("Canvas/StrengthTost").gameObject.SetActive(true);
                        string tx = Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text.Replace("[s]", CPrefabManager.Instance.userweapons[i].strength.ToString());
                        string ntx = tx.Replace("[ns]", (CPrefabManager.Instance.userweapons[i].strength+1).ToString());
                        Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text = ntx;
                        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatTrainningStrength(CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name), CPrefabManager.Instance.userweapons[i].strength);
                        CPrefabManager.Instance.userweapons[i].strength++;
                        CPrefabManager.Instance.userweapons[i].atk += CPlayerData.Instance.addatk;
                    }
                }
            }
			else if(this.transform.name.Equals("Artisan"))
			{
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0057")){
                    return;
                }
                if(CPrefabManager.Instance.default_weapone.name.Equals("sw_0058")){
                    return;
                }
                for(int i=0;i<CPrefabManager.Instance.userweapons.Count;i++){
                    if(CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name) && CPrefabManager.Instance.userweapons[i].strength<CPrefabManager.Instance.userweapons[i].maxstrength)
                    {
                        Camera.main.transform.FindChild("Canvas/StrengthTost").gameObject.SetActive(true);
                        string tx = Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text.Replace("[s]", CPrefabManager.Instance.userweapons[i].strength.ToString());
                        string ntx = tx.Replace("[ns]", (CPrefabManager.Instance.userweapons[i].strength+1).ToString());
                        Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text = ntx;
                        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatTrainningStrength(CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name), CPrefabManager.Instance.userweapons[i].strength);
                        CPrefabManager.Instance.userweapons[i].strength++;
                        CPrefabManager.Instance.userweapons[i].atk += CPlayerData.Instance.addatk;
                    }
                }
			}

            else if (this.transform.name.Equals("TubalCain"))
            {
                if (CPrefabManager.Instance.default_weapone.name.Equals("sw_0057"))
                {
                    return;
                }
                if (CPrefabManager.Instance.default_weapone.name.Equals("sw_0058"))
                {
                    return;
                }
                for (int i = 0; i < CPrefabManager.Instance.userweapons.Count; i++)
                {
                    if (CPrefabManager.Instance.userweapons[i].itemindex.Equals(CPrefabManager.Instance.default_weapone.name) && CPrefabManager.Instance.userweapons[i].strength <= (CPrefabManager.Instance.userweapons[i].maxstrength + 2))
                    {
                        Camera.main.transform.FindChild("Canvas/StrengthTost").gameObject.SetActive(true);
                        string tx = Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text.Replace("[s]", CPrefabManager.Instance.userweapons[i].strength.ToString());
                        string ntx = tx.Replace("[ns]", (CPrefabManager.Instance.userweapons[i].strength + 1).ToString());
                        Camera.main.transform.FindChild("Canvas/StrengthTost/Text").GetComponent<Text>().text = ntx;
                        CPlayerData.Instance.addatk = CGameSystemManager.Instance.getGreatTrainningStrength(CGameSystemManager.Instance.getWeaponAttack(CPrefabManager.Instance.default_weapone.name), CPrefabManager.Instance.userweapons[i].strength);
                        CPrefabManager.Instance.userweapons[i].strength++;
                        CPrefabManager.Instance.userweapons[i].atk += CPlayerData.Instance.addatk;
                    }
                }
            }
			// Deactivating the mob ends its Update calls, so the upgrade above runs once per
			// death.
			this.gameObject.SetActive(false);
		}
        // While paused, a living mob whose player has died returns to idle, and the timestamp is
        // refreshed so the paused time is not charged against a timer after resuming.
        if (CPlayerData.Instance.ispause)
        {
            if (!player.isAllive() && hitpoint > 0)
            {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
            this.starttime = DateTime.Now.Ticks/10000;
            return;
        }
		// State 1: the Attack animation is playing; when it ends, the mob idles for movespeed
		// seconds, e.g. movespeed 1.5 gives 1500 ms.
		if (state == 1)
		{
			if (!_animationstate.enabled)
			{
				state = 2;
				_animation.Play("Idle");
				_animationstate = _animation["Idle"];
                currenttime = (long)(movespeed*1000f);
			}
		}
        else if (state == 2)
        {
            // Each frame subtracts the elapsed milliseconds times game speed, e.g. a 16 ms frame
            // at speed 2 removes 32 ms, so the cooldown ends twice as fast.
            if (currenttime > 0)
                currenttime -= (long)(((DateTime.Now.Ticks / 10000) - starttime) * CGameSystemManager.Instance.gamespeed);
            else
            {
                // The cooldown has run out, so the mob attacks again; this repeats for as long as
                // the player lives, without the trigger being needed.
                state = 1;
                _animation.Play("Attack");
                _animationstate = _animation["Attack"];
                if (transform.FindChild("Body").FindChild("NewEffect") != null)
                {
                    transform.FindChild("Body").FindChild("NewEffect").gameObject.SetActive(true);
                }
				// If the player has died, the attack just started is replaced by Idle and the mob
				// returns to state 0, which only OnTriggerStay leaves.
				if (!player.isAllive())
				{
					state = 0;
					_animation.Play("Idle");
					_animationstate = _animation["Idle"];
				}
            }
        }
        else if (state == 10)
        {
            if (!_animationstate.enabled)
            {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
        }
        else if (state == 4)
        {
            for (int i = 0; i < this.bullet.childCount; i++)
            {
                if (!this.bullet.GetChild(i).gameObject.activeInHierarchy)
                {
                    // The aim is normalized in 3D and then reduced to its x part, e.g. an offset
                    // of (3,4,0) becomes (0.6,0,0), so the projectile travels horizontally at less
                    // than unit speed when the player is above or below.
                    Vector3 d = player.transform.position - this.transform.FindChild("Body").FindChild("Coll").position;
                    d.Normalize();
                    d.z = 0;
                    d.y = 0;
                    this.bullet.GetChild(i).GetComponent<InterfaceNonePlayer>().direction = d;
                    this.bullet.GetChild(i).position = this.transform.FindChild("Body").FindChild("Coll").position;
                    this.bullet.GetChild(i).gameObject.SetActive(true);
                    state = 5;
                    // After firing, the mob waits 2000 ms of game-speed-scaled time in state 5,
                    // then in state 6 waits for the animation before idling.
                    currenttime = 2000;
                    break;
                }
            }
        }
        else if (state == 5)
        {
            if (currenttime > 0)
                currenttime -= (long)(((DateTime.Now.Ticks / 10000) - starttime) * CGameSystemManager.Instance.gamespeed);
            else
            {
                state = 6;
            }
        }
        else if (state == 6)
        {
            if (!_animationstate.enabled)
            {
                state = 0;
                _animation.Play("Idle");
                _animationstate = _animation["Idle"];
            }
        }

        // Updated at the end of every unpaused frame, so each timer step covers a single frame.
        this.starttime = DateTime.Now.Ticks/10000;
	}
	/// <summary>
	/// Buffs and debuffs have no effect on this mob.
	/// </summary>
	public override void addBuff(int i)
	{

	}
	public override void addDeBuff(int i)
	{

	}
	public override void reset()
	{

	}
	/// <summary>
	/// Melee mobs do nothing here; ranged mobs fire immediately, and bubble mobs defer firing to
	/// Update via state 4.
	/// </summary>
	public void shot()
	{
        if (Type == WeaponeType.Range)
        {
            for (int i = 0; i < this.bullet.childCount; i++)
            {
                if (!this.bullet.GetChild(i).gameObject.activeInHierarchy)
                {
                    this.bullet.GetChild(i).position = startingpoint.position;
                    this.bullet.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().direction.x = dir.x;
                    // An arrow with no speed yet gets 4 times the game speed; one that already has
                    // a speed has it multiplied by the current game speed.
                    if (this.bullet.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().movespeed <= 0)
                    {
                        this.bullet.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().movespeed = 4.0f * CGameSystemManager.Instance.gamespeed;
                    }
                    else
                    {
                        this.bullet.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().movespeed *= CGameSystemManager.Instance.gamespeed;
                    }
                    this.bullet.GetChild(i).FindChild("Image").GetComponent<CArrowComponent>().atk = this.atk;
                    this.bullet.GetChild(i).gameObject.SetActive(true);

                    // Arrows moving right are turned 180 degrees about Y; moving left resets their
                    // rotation; a dir.x of 0 leaves the rotation unchanged.
                    if (dir.x > 0)
                    {
                        bullet.GetChild(i).eulerAngles = Vector3.up * 180;
                    }
                    if (dir.x < 0)
                    {
                        bullet.GetChild(i).eulerAngles = Vector3.zero;
                    }
                    // At most one arrow per call; if every pooled arrow is active, nothing is
                    // fired.
                    break;
                }
            }
        }
        else if (Type == WeaponeType.Bubble)
        {
            state = 4;
            currenttime = 0;
        }
	}
    public override void hit(int a, float x, float s, float r)
    {
        // A dying mob (state 20) and state 10 take no damage, so the death sequence cannot start
        // twice.
        if (state >= 10)
            return;
        this.hitpoint -= a;
        GameObject ht = (GameObject)Instantiate(font);
        ht.transform.position = this.transform.FindChild("Body").position + Vector3.up * 1.6f;
        // Shows the damage as digits: i steps 1, 10, 100, 1000, 10000, and each place with a
        // nonzero quotient lights the child named i, then the child named by that digit; e.g. 345
        // lights 1/5, 10/4 and 100/3. Damage of 0 shows no digit, and only five places are
        // covered.
        for (int i = 1; i < 100000; i *= 10)
        {
            if (a / i > 0)
            {
                int value = (a / i) % 10;
                ht.transform.FindChild(i.ToString()).FindChild(value.ToString()).gameObject.SetActive(true);
            }
        }
        if (this.hitpoint <= 0)
        {
            // Death sets state 20, which Update finishes once the Dead animation ends.
            state = 20;
            _animation.Play("Dead");
            _animationstate = _animation["Dead"];
            if (transform.FindChild("Body").FindChild("NewEffect") != null)
            {
                transform.FindChild("Body").FindChild("NewEffect").gameObject.SetActive(false);
            }

            GameObject go = (GameObject)Instantiate(gold);
            for(int i=0;i<go.transform.childCount;i++){
                go.transform.GetChild(i).GetComponent<CTrainingGoldController>().totalgold = igold;
            }
            // Gold spawns at the mob's x, 1.5 units above the player's feet, at depth 0.
            go.transform.position = new Vector3(this.transform.position.x,player.transform.position.y + 1.5f,0);
            go.SetActive(true);
            // Disabling this collider object and calling player.goOn() happen once, since further
            // hits return early in state 20.
            coll.SetActive(false);
			player.goOn();
        }
        // The hit effect and health bar update run for every accepted hit, including the fatal
        // one.
        GameObject g = (GameObject)Instantiate(effect);
        g.transform.position = this.transform.FindChild("Body").position;
        g.SetActive(true);
        this.hpbar.fillAmount = (float)this.hitpoint / (float)this.maxhitpoint;
    }
    public override int getHitPoint()
    {
        // Remaining hit points; this can be zero or negative after death.
        return this.hitpoint;
    }
	/// <summary>
	/// Fires every physics step while the player's trigger overlaps, but starts an attack only from
	/// idle state 0, so a running cycle is not restarted.
	/// </summary>
	void OnTriggerStay(Collider collider)
	{
        if (CPlayerData.Instance.ispause)
            return;
		if (collider.tag.Equals("PlayerTrigger"))
		{
			if (state == 0)
			{
				state = 1;
				_animation.Play("Attack");
				_animationstate = _animation["Attack"];
                if (transform.FindChild("Body").FindChild("NewEffect") != null)
                {
                    transform.FindChild("Body").FindChild("NewEffect").gameObject.SetActive(true);
                }
			}
		}
	}
}
