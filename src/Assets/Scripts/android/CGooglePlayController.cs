/*
 * Wraps the Google Play Games platform in one object kept across scenes. Init configures and
 * activates the platform once, with saved games enabled and invitations sent to onInvitation, then
 * signs in and loads the best rating into totalrating. Cloud saves pack the two local save files
 * into one JSON object stored as one saved game. mSaving and isloading allow only one save or load
 * at a time, and popups answer the save and load questions. An invitation is held until
 * AcceptInvitation loads the match scene, whose room then calls joinInvitation.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;
using System.Text;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.BasicApi.Multiplayer;

public class CGooglePlayController : MonoBehaviour {

	public bool isloading = false;
	public bool mSaving = false;
	public string my_copy_of_email = string.Empty;
	/// <summary>
	/// Highest rating score loaded after sign-in; stays 0 until then.
	/// </summary>
	public long totalrating = 0;

	private const string SAVENAME = "SaveData";
	public const string RATINGBOARD = "LEADERBOARD_RATING_PLACEHOLDER";
	/// <summary>
	/// Files packed into and restored from the cloud save, with their names used as the JSON keys.
	/// </summary>
	private static readonly string[] SAVEFILES = { "Playerdata.dat", "VolatileData.dat" };

	private static CGooglePlayController _instance;

	/// <summary>
	/// Keeps the platform from being configured and activated more than once per instance.
	/// </summary>
	private bool isactivate = false;
	private ISavedGameMetadata savegame;
	// the match invitation the pvp / raid popup was shown for, its variant, and its match's scene once the player said yes
	private string invitationid = string.Empty;
	private uint invitationvariant;
	private string invitationscene = string.Empty;

	void Start () {
		DontDestroyOnLoad(this.gameObject);

		// A copy that finds another instance at Start destroys itself.
		if(FindObjectsOfType<CGooglePlayController>().Length > 1){
			Destroy(this.gameObject);
		}
	}

	public void Init(){
		if(!isactivate){
			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().EnableSavedGames().WithInvitationDelegate(onInvitation).Build();
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.Activate();
			isactivate = true;
		}
		// Already signed in, so nothing more is needed.
		if(isLogin())
			return;
		PlayGamesPlatform.Instance.Authenticate(onLogin);
	}

	void onLogin(bool success){
		if(!success){
			Debug.Log("Google Play : sign-in failed");
			return;
		}
		my_copy_of_email = PlayGamesPlatform.Instance.GetUserEmail();
		PlayGamesPlatform.Instance.LoadScores(RATINGBOARD, onRating);
	}

	void onRating(IScore[] scores){
		// Keeps the maximum and never lowers it: scores of 1200 and 1500 leave 1500.
		for(int i = 0; i < scores.Length; i++){
			if(scores[i].value > totalrating)
				totalrating = scores[i].value;
		}
	}

	public bool isLogin(){
		return PlayGamesPlatform.Instance.IsAuthenticated();
	}

	public void unLockAchievement(string id){
		if(!isLogin() || string.IsNullOrEmpty(id))
			return;
		// Progress 100 reports the achievement as fully unlocked.
		PlayGamesPlatform.Instance.ReportProgress(id, 100.0, (bool success) => {
			if(!success)
				Debug.Log("Google Play : achievement " + id + " not reported");
		});
	}

	public void posLeaderBoard(int score, string board){
		posLeaderBoardT((long)score, board);
	}

	public void posLeaderBoardT(long score, string board){
		if(!isLogin() || string.IsNullOrEmpty(board))
			return;
		PlayGamesPlatform.Instance.ReportScore(score, board, (bool success) => {
			if(!success)
				Debug.Log("Google Play : score " + score + " not posted to " + board);
		});
	}

	public void showLeaderBoard(){
		// When not signed in, sign-in starts instead and nothing is shown; the player has to ask
		// again.
		if(!isLogin()){
			Init();
			return;
		}
		PlayGamesPlatform.Instance.ShowLeaderboardUI();
	}

	public void showCompetiveLeaderBoard(){
		if(!isLogin()){
			Init();
			return;
		}
		// The board comes from the first row of the competitive table.
		PlayGamesPlatform.Instance.ShowLeaderboardUI(CGameSystemManager.Instance.CompetiveTableFile.Table.Rows[0].board);
	}

	public void ShowAchievement(){
		if(!isLogin()){
			Init();
			return;
		}
		PlayGamesPlatform.Instance.ShowAchievementsUI();
	}

	// the save button: a save already in the cloud is only overwritten when the player says yes
	public void SaveToCloud(){
		// Ignored while a save or a load is already running.
		if(mSaving || isloading)
			return;
		if(!isLogin()){
			Init();
			return;
		}
		mSaving = true;
		// Conflicting versions are resolved by keeping the one with the longest playtime.
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(SAVENAME, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, onSaveOpened);
	}

	void onSaveOpened(SavedGameRequestStatus status, ISavedGameMetadata game){
		if(status != SavedGameRequestStatus.Success){
			mSaving = false;
			return;
		}
		savegame = game;
		// A non-empty description marks an earlier save, written by overwrite, so the player is
		// asked before it is replaced.
		if(!string.IsNullOrEmpty(game.Description)){
			CPublicPopup.Instance.setTextsave(this, "overwrite");
			return;
		}
		// No earlier save, so it is written straight away.
		overwrite();
	}

	// the popup's yes on the save question
	public void overwrite(){
		// Nothing is open, so the save flag is released and nothing is written.
		if(savegame == null){
			mSaving = false;
			return;
		}
		// The description is the level plus the local date and time to the minute; its presence is
		// what the save and load paths test for.
		SavedGameMetadataUpdate update = new SavedGameMetadataUpdate.Builder()
			.WithUpdatedDescription("Lv." + CPlayerData.Instance.lv + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm"))
			.Build();
		PlayGamesPlatform.Instance.SavedGame.CommitUpdate(savegame, update, getSaveData(), onSaved);
	}

	void onSaved(SavedGameRequestStatus status, ISavedGameMetadata game){
		if(status != SavedGameRequestStatus.Success)
			Debug.Log("Google Play : cloud save failed " + status);
		// Cleared on success and failure alike, so another save can start.
		savegame = null;
		mSaving = false;
	}

	// the popup's no on the save question
	public void savecancel(){
		savegame = null;
		mSaving = false;
	}

	// after a purchase, a gacha, the forge or a stage clear: saved without asking
	public void AutoSaveToCloud(){
		// Silent: it neither starts sign-in nor asks the player.
		if(mSaving || isloading || !isLogin())
			return;
		mSaving = true;
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(SAVENAME, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata game) => {
				if(status != SavedGameRequestStatus.Success){
					mSaving = false;
					return;
				}
				savegame = game;
				// Always overwrites an existing save, without asking.
				overwrite();
			});
	}

	public void LoadFromCloud(){
		if(mSaving || isloading)
			return;
		if(!isLogin()){
			Init();
			return;
		}
		isloading = true;
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(SAVENAME, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, onLoadOpened);
	}

	void onLoadOpened(SavedGameRequestStatus status, ISavedGameMetadata game){
		// Cleared before the popup, so the popup's yes can start loadgame.
		isloading = false;
		// A game with an empty description has never been written by overwrite, so nothing is
		// offered.
		if(status != SavedGameRequestStatus.Success || string.IsNullOrEmpty(game.Description)){
			Debug.Log("Google Play : no saved game to load");
			return;
		}
		CPublicPopup.Instance.setTextload(this, "loadgame", game);
	}

	// the popup's yes on the load question
	public void loadgame(ISavedGameMetadata game){
		if(isloading)
			return;
		isloading = true;
		// An open game is read directly; otherwise it is first opened by its filename.
		if(game.IsOpen){
			PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(game, onRead);
			return;
		}
		PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(game.Filename, DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata opened) => {
				if(status != SavedGameRequestStatus.Success){
					isloading = false;
					return;
				}
				PlayGamesPlatform.Instance.SavedGame.ReadBinaryData(opened, onRead);
			});
	}

	void onRead(SavedGameRequestStatus status, byte[] data){
		isloading = false;
		if(status != SavedGameRequestStatus.Success || data == null || data.Length == 0){
			Debug.Log("Google Play : cloud load failed " + status);
			return;
		}
		// Each key with a non-null value is written back to the file of that name; missing keys
		// leave the local file untouched.
		Dictionary<string, object> dic = JsonParser.jsonReader(Encoding.UTF8.GetString(data));
		for(int i = 0; i < SAVEFILES.Length; i++){
			if(dic.ContainsKey(SAVEFILES[i]) && dic[SAVEFILES[i]] != null)
				CGameSystemManager.Instance.writeFileData(SAVEFILES[i], dic[SAVEFILES[i]].ToString());
		}
	}

	// the saved games screen (delete or pick one); a picked one is offered for loading
	public void ShowSelectUI(){
		if(!isLogin()){
			Init();
			return;
		}
		// Shows up to 4 saved games, with no create option and with deletion allowed.
		PlayGamesPlatform.Instance.SavedGame.ShowSelectSavedGameUI("Saved Games", 4, false, true,
			(SelectUIStatus status, ISavedGameMetadata game) => {
				if(status == SelectUIStatus.SavedGameSelected)
					CPublicPopup.Instance.setTextload(this, "loadgame", game);
			});
	}

	// a match invitation: the pvp or raid question, by the variant CRealTimeManager / CRealTimeRaidManager make rooms with
	void onInvitation(Invitation invitation, bool shouldAutoAccept){
		// A newer invitation replaces the one held.
		invitationid = invitation.InvitationId;
		invitationvariant = invitation.Variant;
		// The raid variant gets the raid question; every other variant gets the pvp one.
		if(invitationvariant == CGameSystemManager.Instance.raidver1)
			CPublicPopup.Instance.setTextRaidInvite();
		else
			CPublicPopup.Instance.setTextPvpInvite();
	}

	// the popup's yes: the match's scene loads, and its room joins the invitation (joinInvitation)
	public void AcceptInvitation(){
		if(string.IsNullOrEmpty(invitationid))
			return;
		// Variant to scene: raidver1 gives the raid scene, pvpver2 gives Level3, and any other
		// variant gives Level2.
		invitationscene = invitationvariant == CGameSystemManager.Instance.raidver1 ? "Raid1 Stage 1_0"
			: invitationvariant == CGameSystemManager.Instance.pvpver2 ? "Level3 Stage 1_0" : "Level2 Stage 1_0";
		Application.LoadLevel(invitationscene);
	}

	// the room of the match's scene: true when it joined the accepted invitation instead of looking for a quick game
	public bool joinInvitation(RealTimeMultiplayerListener room){
		// The scene is set only by AcceptInvitation, so without a yes the room falls back to a
		// quick game.
		if(string.IsNullOrEmpty(invitationscene))
			return false;
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitationid, room);
		// Both are cleared, so the next room of that scene looks for a quick game instead.
		invitationid = invitationscene = string.Empty;
		return true;
	}

	public void DeclineInvitation(){
		if(string.IsNullOrEmpty(invitationid))
			return;
		PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitationid);
		invitationid = string.Empty;
	}

	byte[] getSaveData(){
		Dictionary<string, object> dic = new Dictionary<string, object>();
		for(int i = 0; i < SAVEFILES.Length; i++){
			string s = CGameSystemManager.Instance.readStringFromFile(SAVEFILES[i]);
			// Files that read as null are left out, and onRead then skips them.
			if(s != null)
				dic.Add(SAVEFILES[i], s);
		}
		return Encoding.UTF8.GetBytes(JsonParser.jsonWriter(dic));
	}

	public static CGooglePlayController Instance{
		get {
			// Found in the scene or created on first use; a created object is kept across scenes
			// once its Start runs.
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(CGooglePlayController)) as CGooglePlayController;

				if (_instance == null) {
					var obj = new GameObject ("GooglePlayController");
					_instance = obj.AddComponent<CGooglePlayController> ();
				}
			}
			return _instance;
		}
	}
}
