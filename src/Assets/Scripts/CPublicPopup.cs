/*
 * A single shared modal popup shows a translated message, waits for accept or cancel, then acts on
 * the mode chosen by whichever set method opened it. Each set method writes the label text and may
 * store a callback target and method name (_scripts, func), a price and an extra argument. It also
 * picks a one-button or two-button layout, plays the "Start" clip and raises a mode flag. accept()
 * walks those flags in a fixed priority order to deduct gold, diamonds or claws, forward the call
 * through SendMessage, or run an exit, quit, share or invitation action; cancel() clears flags
 * instead. Both play "Out", and Update watches that clip so it can hide the popup and reset the
 * shared state once the clip ends.
 */
using UnityEngine;

public class CPublicPopup : MonoBehaviour {

	/// <summary>
	/// Receiver of the SendMessage call made on accept; func names the method to invoke on it.
	/// </summary>
	private MonoBehaviour _scripts;

	/// <summary>
	/// Method name sent to _scripts; in accept's generic path a name of one character or less
	/// (including empty) means nothing is sent.
	/// </summary>
	private string func;

	private string text; 


	/// <summary>
	/// Optional GameObject argument; when non-null, accept's generic path sends it with func
	/// instead of sendi. Only setTextobject sets it.
	/// </summary>
	private GameObject g;

	public Transform label;

	/// <summary>
	/// Cached instance, filled by Start in scene 0 or lazily by the Instance getter.
	/// </summary>
	private static CPublicPopup _instance;


	/// <summary>
	/// Mode flags read by accept in this order: makeswrod, game, isoverride, pvpinvite, isgold,
	/// isfull, isshare, isone, then payment, then isexit, isexit2, isquit. More than one can be set
	/// at once, and the earliest check wins.
	/// </summary>
	private bool isgold;
	private bool isexit;
	private bool isexit2;
	private bool isquit;
	private bool isone;
	private bool isfull;
	private bool isdia;
	private bool isoverride;
	private bool isshare;
	private bool pvpinvite;

	/// <summary>
	/// Set only by the six-argument setTextClaw; accept then subtracts _price from claws, sends
	/// func and returns before every other mode.
	/// </summary>
	private bool makeswrod;

	/// <summary>
	/// Integer forwarded with func when it is zero or more; -1 means func is sent without an
	/// argument.
	/// </summary>
	private int sendi = -1;



	/// <summary>
	/// Amount accept subtracts from gold, from diamonds when isdia is set, or from claws in claw
	/// mode. It is zero for message-only popups. setTextobject stores it negated.
	/// </summary>
	private int _price;

	private Animation _animation;
	/// <summary>
	/// State of the clip played last; Update reads its name and enabled flag to tell when "Out" has
	/// finished.
	/// </summary>
	private AnimationState _animationstate;

	void Start ()
	{
		// In scene 0 the popup registers itself by its scene path and hides both itself and its
		// parent container, so it starts closed until a set method reactivates it.
		if(Application.loadedLevel == 0)
		{
			_instance = GameObject.Find ("UICamera/PopUpUI/Public_Popup").GetComponent<CPublicPopup>();
			this.gameObject.transform.parent.gameObject.SetActive (false);
			this.gameObject.SetActive (false);
		}
	}
	void Update()
	{
		// While the top-level OneButton is showing, TwoButton is switched off every frame so both
		// rows never appear together.
		if(this.transform.FindChild("OneButton") != null && 
		   this.transform.FindChild("OneButton").gameObject.activeInHierarchy)
		{
			this.transform.FindChild("TwoButton").gameObject.SetActive(false);
		}

		// A legacy Animation disables a clip's state when the clip finishes. Deactivating the
		// object right after stops further Update calls, so this reset runs once per close.
		if (_animationstate.clip.name.Equals ("Out") &&
		    _animationstate.enabled == false) {
			this.gameObject.SetActive (false);

			// Clearing the saved-game metadata keeps a later accept from taking the load branch.
			game = null;
			
			// Restores the default two-button layout, both under Frame and at top level, for set
			// methods that don't choose a layout themselves.
			this.transform.FindChild("Frame/OneButton").gameObject.SetActive(false);
			this.transform.FindChild("Frame/TwoButton").gameObject.SetActive(true);
			this.transform.FindChild("OneButton").gameObject.SetActive(false);
			this.transform.FindChild("TwoButton").gameObject.SetActive(true);
			isone = false;
			isoverride = false;

			if(Application.loadedLevel == 0)
			{
				// An inventory-full or duplicate-item notice also closes the shop and the gacha
				// screen behind it, but only in scene 0.
				if(isfull)
				{
					this.transform.root.FindChild("PopUpUI/Shop").gameObject.SetActive(false);
					this.transform.root.FindChild("gacha").GetComponent<CUIWeaponGacha>().close();
					this.transform.root.FindChild("gacha").gameObject.SetActive(false);
					isfull = false;
				}
				// When the share prompt closes it is replaced at once by setTextShareDia. The
				// return skips the reset below, so that follow-up keeps its own callback.
				if(isshare)
				{
					isgold = false;
					isdia = false;
					g = null;
					setTextShareDia( AndroidManager.Instance, "getShareDia");
					isshare = false;
					return;
				}
			}
			// Clears payment and callback so the next popup starts with no price and no target.
			_price = 0;
			isgold = false;
			isdia = false;
			g = null;
			_scripts = null;
			func = string.Empty;
		}
		
	}

	public void onObject()
	{
		// Only activates the object; no text is set and no "Start" clip is played.
		this.gameObject.SetActive (true);
	}

	/// <summary>
	/// Gold confirmation: fills [weapon], [gold] and [action] in popup_0002 and parses the price
	/// for accept. For example, price "1500" gives _price 1500, and accept subtracts 1500 from
	/// gold. A non-numeric price makes int.Parse throw after the label is written but before the
	/// popup is activated.
	/// </summary>
	public void setText(MonoBehaviour m, string f, string target, string price, string action)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0002").Replace ("[weapon]", target).Replace ("[gold]", price).Replace ("[action]", action);
		this.text = text;

		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);

		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		// Only the top-level buttons are switched here; the Frame buttons keep their last state.
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		

	}

	/// <summary>
	/// Builds four lines: target, action with rate, cost in material count, and a confirmation
	/// line. With rate 30 and price "2", the second line ends in " : 30 %" and the third in " X2".
	/// makeswrod then makes accept take 2 claws and send func.
	/// </summary>
	public void setTextClaw(MonoBehaviour m, string f, string target, string price, string action,int rate)
	{
		string temp = target + "\n";
		temp += CTransLateSystemManager.Instance.getTransLation ("popup_0087").Replace ("[action]", action) + " : " + rate + " %\n";
		temp += CTransLateSystemManager.Instance.getTransLation ("popup_0084") + " : " + CTransLateSystemManager.Instance.getTransLation("material_0001") + " X" +  price + "\n";
		temp += CTransLateSystemManager.Instance.getTransLation ("popup_0092").Replace ("[action]", action);
		this.text = temp;
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];

		makeswrod = true;
	}

	/// <summary>
	/// Informational claw notice showing the player's current claw count in red. It uses the
	/// one-button layout, and isone makes accept simply close unless an earlier-checked flag is
	/// still set.
	/// </summary>
	public void setTextClaw(string target, string price, string action,int rate)
	{
		string temp = target + "\n";
		temp +=  CTransLateSystemManager.Instance.getTransLation ("popup_0087").Replace ("[action]", action) + " : " + rate + " %\n";
		temp += CTransLateSystemManager.Instance.getTransLation ("popup_0084") +" : " + CTransLateSystemManager.Instance.getTransLation("material_0001") + " X<color=red>" +  CPlayerData.Instance.claws + "</color>\n";
		temp += CTransLateSystemManager.Instance.getTransLation ("popup_0090").Replace("[type]",CTransLateSystemManager.Instance.getTransLation ("popup_0091"));
		this.text = temp;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		
		_price = 0;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isone = true;
	}

	/// <summary>
	/// Same flow as setText but uses popup_0034 and [dia]; isdia switches accept's deduction from
	/// gold to diamonds.
	/// </summary>
	public void setTextDia(MonoBehaviour m, string f, string target, string price, string action)
	{
		
		text = CTransLateSystemManager.Instance.getTransLation("popup_0034").Replace ("[weapon]", target).Replace ("[dia]", price).Replace ("[action]", action);
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		_scripts = m;
		func = f;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isdia = true;
		
	}

	/// <summary>
	/// Same message and isdia as setTextDia, but _price stays 0, so accept subtracts nothing and
	/// only forwards func.
	/// </summary>
	public void setTextsellDia(MonoBehaviour m, string f, string target, string price, string action)
	{
		
		text = CTransLateSystemManager.Instance.getTransLation("popup_0034").Replace ("[weapon]", target).Replace ("[dia]", price).Replace ("[action]", action);
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		_scripts = m;
		func = f;
		_price = 0;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isdia = true;
		
	}

	/// <summary>
	/// Gold confirmation that also fills and shows the Strength label, which accept and cancel hide
	/// again. It sets no button layout, so it shows whatever layout is current, normally the two
	/// buttons Update restored.
	/// </summary>
	public void setText(MonoBehaviour m, string f, string target, string price, string action, string strength)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0002").Replace ("[weapon]", target).Replace ("[gold]", price).Replace ("[action]", action);
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		_scripts = m;
		func = f;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);

		string info = strength;
		this.label.FindChild ("Strength").GetComponent<UnityEngine.UI.Text> ().text = info;
		
		
		_scripts = m;
		func = f;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		this.label.FindChild ("Strength").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		
	}

	/// <summary>
	/// Message-only notice: isgold makes accept hide the text and close. The callback is cleared,
	/// so nothing is sent.
	/// </summary>
	public void setTextGold()
	{
		text = CTransLateSystemManager.Instance.getTransLation("etc_0005");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		isgold = true;
		g = null;
		_scripts = null;
		func = string.Empty;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// Same text and isgold as setTextGold, but _scripts, func and g are left as they were.
	/// accept's isgold branch returns before it reads them.
	/// </summary>
	public void setInven()
	{
		text = CTransLateSystemManager.Instance.getTransLation("etc_0005");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		isgold = true;
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// Message-only notice that falls through to accept's payment branch. With isdia set and _price
	/// 0, it subtracts 0 diamonds, skips SendMessage because func is empty, and plays the accept
	/// sound.
	/// </summary>
	public void setTextDia()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("etc_0004");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		isdia = true;
		g = null;
		_scripts = null;
		func = string.Empty;
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// Same flow as the parameterless setTextDia, with [type] in popup_0090 replaced by popup_0091.
	/// </summary>
	public void setTextClaw()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0090");
		text = text.Replace ("[type]",CTransLateSystemManager.Instance.getTransLation ("popup_0091"));
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		isdia = true;
		g = null;
		_scripts = null;
		func = string.Empty;
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// isexit: after a zero-price pass through the payment branch, accept resets game speed and
	/// timeScale to 1, writes player data, clears training and loads scene 0. The parent is
	/// activated too because Start hides it.
	/// </summary>
	public void setExitText()
	{
		_price = 0;
		text = CTransLateSystemManager.Instance.getTransLation("popup_0001");
		label.FindChild("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		isexit = true;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		label.FindChild("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// isquit: accept calls Application.Quit once the zero-price payment step has run.
	/// </summary>
	public void setquite()
	{
		_price = 0;
		text = CTransLateSystemManager.Instance.getTransLation("etc_0003");
		label.FindChild("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		isquit = true;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		label.FindChild("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// isexit2: accept hands control to main() on the in-game ReGame button.
	/// </summary>
	public void setExitIngame()
	{
		_price = 0;
		text = CTransLateSystemManager.Instance.getTransLation("popup_0001");
		label.FindChild("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		isexit2 = true;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		label.FindChild("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// The price is stored negated, so accept's subtraction adds it. For example, price "300" gives
	/// _price -300, gold -= -300 raises gold by 300, and func is then sent with the stored
	/// GameObject.
	/// </summary>
	public void setTextobject(MonoBehaviour m, string f, GameObject g, string target, string price, string action)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0002").Replace ("[weapon]", target).Replace ("[gold]", price).Replace ("[action]", action);
		this.text = text;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		this.g = g;
		_price = int.Parse (price);
		_price *= -1;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// Keeps the saved-game metadata in game. accept's second check forwards it with func and
	/// clears ispause, ahead of every mode except claw mode.
	/// </summary>
	public void setTextload(MonoBehaviour m, string f, GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata g)
	{
		game = g;
		text = CTransLateSystemManager.Instance.getTransLation("popup_0051");
		this.text = text;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;

		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// isshare: accept calls shareSNS, and when "Out" ends Update opens the share-reward notice.
	/// cancel clears isshare and returns before the cancel sound and the "Out" clip.
	/// </summary>
	public void setTextshare(MonoBehaviour m, string f)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0053");
		this.text = text;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
	
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isshare = true;
	}

	/// <summary>
	/// isoverride: accept sends func and unpauses, while cancel calls savecancel on the play
	/// controller.
	/// </summary>
	public void setTextsave(MonoBehaviour m, string f)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0052");
		this.text = text;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isoverride = true;
	}

	/// <summary>
	/// Fixed, untranslated text in a one-button layout that raises no mode flag. accept therefore
	/// reaches the payment branch with _price 0 and, with sendi at -1, sends func to the given
	/// receiver; from Update that is getShareDia on AndroidManager.
	/// </summary>
	public void setTextShareDia(MonoBehaviour m, string f)
	{
		string temp = "다이아 1개";
		text = temp;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive(true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive(false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_price = 0;
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// Stores i for accept's generic path. For example, i = 3 with no GameObject set sends func
	/// with 3.
	/// </summary>
	public void setTextint(MonoBehaviour m, string f,int i, string target, string price, string action)
	{
		text = CTransLateSystemManager.Instance.getTransLation("popup_0002").Replace ("[weapon]", target).Replace ("[gold]", price).Replace ("[action]", action);
		this.text = text;
		
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = this.text;
		_scripts = m;
		func = f;
		sendi = i;
		_price = int.Parse (price);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
	}

	/// <summary>
	/// One-button notice: isone makes accept play "Out" and return without payment or callback.
	/// </summary>
	public void setTextOnebutton(string target)
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0013");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isone = true;
	}

	/// <summary>
	/// Same one-button notice flow, and it also activates the parent container so it can appear
	/// while the parent is hidden.
	/// </summary>
	public void setTextDissConnect()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0058");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;

		this.gameObject.transform.parent.gameObject.SetActive (true);
		
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isone = true;
	}

	/// <summary>
	/// Same one-button flow as setTextDissConnect, with the popup_0057 message.
	/// </summary>
	public void setTextEndMission()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0057");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		
		this.gameObject.transform.parent.gameObject.SetActive (true);
		
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isone = true;
	}

	/// <summary>
	/// isfull: accept only closes, and in scene 0 Update then also closes the shop and gacha
	/// screens.
	/// </summary>
	public void setTextInvenFull()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0050");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isfull = true;
	}

	/// <summary>
	/// Two-button prompt: accept calls AcceptInvitation and cancel calls DeclineInvitation on the
	/// play controller.
	/// </summary>
	public void setTextPvpInvite()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("popup_0076");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (true);
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		pvpinvite = true;
	}

	/// <summary>
	/// Shares pvpinvite with the PvP invite, so accept and cancel react the same way.
	/// </summary>
	public void setTextRaidInvite()
	{
		text = CTransLateSystemManager.Instance.getTransLation ("raid_004");
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.transform.parent.gameObject.SetActive (true);
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (true);
		this.transform.FindChild ("OneButton").gameObject.SetActive (false);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (true);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		pvpinvite = true;
	}

	/// <summary>
	/// Builds its message from a fixed literal with the target and price inserted, and reuses
	/// isfull so accept closes it and Update closes the shop and gacha.
	/// </summary>
	public void setTexSameItem(string target, int price)
	{
		text = "[" + target + "] 장비가 이미 소지중입니다. 해당 장비의 가격 ["+ price +"] 만큼을 얻고 장비는 상자로 돌아갑니다.";
		this.label.FindChild ("Text").GetComponent<UnityEngine.UI.Text> ().text = text;
		this.gameObject.SetActive (true);
		
		this.label.FindChild ("Text").gameObject.SetActive (true);
		if(_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
		this.transform.FindChild ("Frame/OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("Frame/TwoButton").gameObject.SetActive (false);
		this.transform.FindChild ("OneButton").gameObject.SetActive (true);
		this.transform.FindChild ("TwoButton").gameObject.SetActive (false);
		_animation.Play ("Start");
		_animationstate = _animation ["Start"];
		isfull = true;
	}

	public void accept()
	{
		// If the tutorial's step "3" is active, pressing accept also advances the tutorial before
		// any mode is handled.
		if(GameObject.Find("Tutorial") != null &&
		   GameObject.Find("Tutorial").transform.FindChild("3") != null &&
		   GameObject.Find("Tutorial").transform.FindChild("3").gameObject.activeInHierarchy)
		{
			GameObject.Find("Tutorial").transform.FindChild("3").GetComponent<CTutorialController>().nextStep();
		}
		// Claw mode comes first: it subtracts claws, sends func without an argument and clears the
		// callback right away instead of waiting for Update.
		if(makeswrod)
		{
			CPlayerData.Instance.claws -= _price;
			_scripts.SendMessage(func);
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];

			_price = 0;

			makeswrod = false;
			_scripts = null;
			func = string.Empty;
			return;
		}
		else if(game != null)
		{
			_scripts.SendMessage(func,game);
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			this.label.FindChild ("Text").gameObject.SetActive (false);
			CPlayerData.Instance.ispause = false;
			return;
		}
		else if(isoverride)
		{
			_scripts.SendMessage(func);
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			this.label.FindChild ("Text").gameObject.SetActive (false);
			CPlayerData.Instance.ispause = false;
			isoverride = false;
			return;
		}
		else if(pvpinvite)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			this.label.FindChild ("Text").gameObject.SetActive (false);
			CGooglePlayController.Instance.AcceptInvitation();
			pvpinvite = false;
			return;
		}
		else if(isgold)
		{
			this.label.FindChild ("Text").gameObject.SetActive (false);
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			isgold = false;
			return;
		}
		else if(isfull)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			this.label.FindChild ("Text").gameObject.SetActive (false);
			return;
		}
		else if(isshare)
		{
			AndroidManager.Instance.shareSNS();
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			return;
		}
		else if(isone)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			return;
		}
		else if(!isone)
		{
			if(!isdia)
			{
				CPlayerData.Instance.gold -= _price;
			}
			else
			{
				CPlayerData.Instance.dia -= _price;
			}
			isdia = false;
		}
		
		// Exit and quit modes are checked after payment, so any price they carry is deducted
		// first.
		if(isexit)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			CGameSystemManager.Instance.gamespeed = 1;
			Time.timeScale = 1;
			CGameSystemManager.Instance.writePlayerData();
			CPlayerData.Instance.istrainning = false;
			Application.LoadLevel(0);
			isexit = false;
			return;
		}
		else if(isexit2)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			GameObject.Find("UICamera/HUD/Buttons/ReGame").GetComponent<CInGameButtons>().main();
			
			isexit2 = false;
			return;
		}
		else if(isquit)
		{
			_animation.Play ("Out");
			_animationstate = _animation ["Out"];
			
			Application.Quit();
			return;
		}
		else if(g == null)
		{
			if(func.Length > 1)
			{
				if(sendi < 0)
					_scripts.SendMessage(func);
				else
					_scripts.SendMessage(func,sendi);
			}
		}
		else
		{
			_scripts.SendMessage(func,g);
		}
		
		// Hides the Strength label that only the six-argument setText shows.
		if(label.FindChild("Strength") != null)
			label.FindChild("Strength").gameObject.SetActive(false);
		
		// The accept sound plays only on this generic path; every earlier branch returns without
		// it.
		transform.root.FindChild("Sound/Accept").GetComponent<AudioSource>().Play();
		
		_animation.Play ("Out");
		_animationstate = _animation ["Out"];
	}
	

	/// <summary>
	/// Saved-game metadata set by setTextload; a non-null value selects accept's load branch, and
	/// Update clears it after closing.
	/// </summary>
	GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata game;
	GooglePlayGames.BasicApi.SavedGame.ISavedGameMetadata savegame;
	/// <summary>
	/// Cancel clears the payment, claw, gold and exit flags. isdia, isone, g and game are left for
	/// Update to reset once "Out" finishes.
	/// </summary>
	public void cancel()
	{
		isgold = false;
		makeswrod = false;
		isexit = false;
		isexit2 = false;
		isquit = false;
		_price = 0;
		// A save prompt tells the play controller the save was cancelled.
		if(isoverride)
		{
			isoverride = false;
			CGooglePlayController.Instance.savecancel();
		}
		// A share prompt closes its flag and returns early, so no cancel sound or "Out" clip is
		// played here.
		if(isshare)
		{
			isshare = false;
			return;
		}
		// An invitation prompt declines the invitation before closing.
		if(pvpinvite)
		{
			CGooglePlayController.Instance.DeclineInvitation();
			
			pvpinvite = false;
			
		}
		if(label.FindChild("Strength") != null)
			label.FindChild("Strength").gameObject.SetActive(false);
		
		// The cancel sound is looked up from the root of the hierarchy on every press.
		transform.root.FindChild("Sound/Cancel").GetComponent<AudioSource>().Play();
		
		_animation.Play ("Out");
		_animationstate = _animation ["Out"];
	}
	
	/// <summary>
	/// Lazy lookup: FindObjectOfType first, then the fixed scene path if that finds nothing.
	/// </summary>
	public static CPublicPopup Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(CPublicPopup)) as CPublicPopup;
				if (_instance == null) 
				{
					_instance = GameObject.Find("UICamera/PopUpUI/Public_Popup").GetComponent<CPublicPopup>();
				}
			}
			
			return _instance;
		}
	}
}
