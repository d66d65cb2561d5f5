/*
 * Runs the bowling game's main menu scene. Awake caches panel and button objects, fills the stats
 * page and removes several buttons. Start then runs Init, copies text resources into PlayerPrefs,
 * additively loads the last selected level scene as a backdrop and brings in the main panel. Most
 * shared state lives in PlayerPrefs rather than fields: player slots (PlayerNOn, PlayerNBall,
 * PlayerNName), per-level data keyed by level name, and the golden-pin counters. The selected
 * level is an index into LevelKeys; UpdateSelectedLevel persists it and refreshes the icon strip
 * and buttons, LateUpdate turns drags into index changes, and InitPlayerScreen rebuilds the player
 * roster after each add, edit or delete.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;
using UnityEngine;

public class Main_Menu : MonoBehaviour
{

	/// <summary>
	/// Prefab cloned once per level by CreateLevelIcons to build the indicator row; each clone is
	/// named after its level key so Init can find it again with transform.Find.
	/// </summary>
	public GameObject LevelIndicatorRef;

	/// <summary>
	/// Index into LevelKeys. Init restores it from the "CurrentSelectedLevel" pref when present;
	/// NextLevel, PrevLevel and LateUpdate's clamp keep it between 0 and LevelKeys.Length - 1.
	/// </summary>
	public int CurrentSelectedLevel = 0;

	public bool AlwaysResetStats = false;

	public int StartGoldenPins = 0;

	/// <summary>
	/// Played once by Unlock after a successful purchase, and only when the SOUND pref is nonzero.
	/// </summary>
	public AudioClip sfx_unlock_alley;

	/// <summary>
	/// Played by PlayKaching under the same SOUND check.
	/// </summary>
	public AudioClip sfx_show_buy_gp;

	/// <summary>
	/// Scratch string for swapping ball and name prefs between player slots in DeletePlayer2 and
	/// DeletePlayer3.
	/// </summary>
	private string tempBall;
	/// <summary>
	/// Found on "Menu System" in Awake; LateUpdate checks it for null before each use.
	/// </summary>
	private UIPanelManager PanelMgr;
	private UIPanelManager LvlPanelMgr;
	private BallSelection BallSelectionPanel;
	/// <summary>
	/// Parent of the level icon planes; moving its x slides the whole strip, and its own parent
	/// holds BowlBtn and UnlockBtn.
	/// </summary>
	private GameObject LvlPanel;
	/// <summary>
	/// X position of LvlPanel when level 0 is selected. The panel's target x is
	/// DefaultPanelPosition + LevelIconSpacing * index, so index 2 gives -50 + 1200 = 1150.
	/// </summary>
	private float DefaultPanelPosition;
	/// <summary>
	/// Shows the cost of the selected level while it is locked; emptied and hidden once it is
	/// purchased.
	/// </summary>
	private SpriteText LevelCostText;
	/// <summary>
	/// Drag state for LateUpdate: position and time are recorded on the frame the press starts, and
	/// isMouseDown marks a drag in progress.
	/// </summary>
	private Vector2 LastMousePosition = new Vector2();
	private bool isMouseDown = false;
	private float MouseTimeInput;
	private string[] LevelData;
	/// <summary>
	/// Level names in the order of lines in the Levels resource; every level lookup in this class
	/// goes through this array.
	/// </summary>
	private string[] LevelKeys;
	/// <summary>
	/// Resources path of the level data text file parsed by ParseData.
	/// </summary>
	private string LevelDataLocation = "Levels";
	/// <summary>
	/// Local x distance between neighbouring level icons, and also the distance the panel travels
	/// per level step.
	/// </summary>
	private float LevelIconSpacing = 600;
	private float LevelIconScale = 30;
	/// <summary>
	/// Uniform scale and horizontal spacing of the indicator clones placed by CreateLevelIcons.
	/// </summary>
	private float LevelIndScale = 0.500f;
	private float LevelIndSpacing = 30;
	private GameObject PrevButton;
	private GameObject NextButton;
	private CamController CamMgr;
	private AssetBundle AppAssetBundle;
	/// <summary>
	/// Holds "Menu", "BallSelection" or "LevelSelection", set by ShowBannerAd, EditPlayerN and
	/// InitPlayerScreen; CloseGPPanel reads it to decide which panel to reopen.
	/// </summary>
	private string Mode = "";
	/// <summary>
	/// Roster slot labels; the first free slot shows "Add Player".
	/// </summary>
	public DynamicFontSizeSpriteText NameText1;
	public DynamicFontSizeSpriteText NameText2;
	public DynamicFontSizeSpriteText NameText3;
	public DynamicFontSizeSpriteText NameText4;
	/// <summary>
	/// Stat labels filled once by InitStatsPage from the "st" prefs.
	/// </summary>
	public SpriteText AveScore;
	public SpriteText AveGP;
	public SpriteText HighScore;
	public SpriteText GPHighScore;
	public SpriteText TotalStrikes;
	public SpriteText TotalSpares;
	public SpriteText SplitPickups;
	/// <summary>
	/// Both are hidden by SetMenuGraphics; only the HD sprite is shown again, for the HD game tags.
	/// </summary>
	public GameObject FreeSprite;
	public GameObject HDSprite;
	/// <summary>
	/// Fallback link used when neither a localized nor a stored upgrade URL is found.
	/// </summary>
	public string UpsellURL = "http://www.example-games.example/";
	/// <summary>
	/// Candidate URL; it replaces UpsellURL only when it is non-empty.
	/// </summary>
	public string tURL;
	/// <summary>
	/// Shown in place of the unlock button for locked levels past index 2 in the free build.
	/// </summary>
	public GameObject UpsellObject;
	public GameObject ExitButton;
	public GameObject GameCenterButton;
	public GameObject LeaderboardsBtn;
	public GameObject StatsButtons;
	public GameObject AchievementBtn;
	public GameObject GPBtn;
	public GameObject EditNameBtn;
	public GameObject MenuBtns;
	public GameObject MenuUpsell;
	
	/// <summary>
	/// Runs before Start, so the references cached here and the hidden cost label are ready when
	/// Init reaches UpdateSelectButtons.
	/// </summary>
	public virtual void Awake()
	{
		PanelMgr = GameObject.Find("Menu System").GetComponent<UIPanelManager>();
		BallSelectionPanel = GameObject.Find("BallSelect_Panel").GetComponent<BallSelection>();
		LvlPanel = GameObject.Find("LevelSelectPanel");
		LevelCostText = GameObject.Find("LevelCost_Text").GetComponent<SpriteText>();
		NextButton = GameObject.Find("NextLevelButtonBtn");
		PrevButton = GameObject.Find("PrevLevelButtonBtn");
		LevelCostText.Text = "";
		LevelCostText.gameObject.SetActiveRecursively(false);
		DefaultPanelPosition = -50;
		InitStatsPage();
		// Game center - remove
		Destroy(ExitButton);
		Destroy(GameCenterButton);
		Destroy(AchievementBtn);
		Destroy(LeaderboardsBtn);
		Destroy(GPBtn.collider);
		Destroy(EditNameBtn);
		// Sets the button group's world y to 0 while keeping its x and z.
		Vector3 pos = MenuBtns.transform.position;
		pos.y = 0;
		MenuBtns.transform.position = pos;
		// Pin purchase not activated yet
		if (PlayerPrefs.GetInt("pinPurchase") == 0)
		{
			Destroy(GPBtn.collider);
		}
	}
	
	/// <summary>
	/// Reads the AppData text resource line by line. Each line with exactly one colon, "Key:Value",
	/// becomes the pref "lang_Key" = Value; for example "Play:Bowl" stores lang_Play = "Bowl".
	/// Lines with no colon or several colons are skipped, so values cannot contain colons, and any
	/// trailing carriage return stays in the stored value.
	/// </summary>
	private void ParseLanguage()
	{
		TextAsset targetFile = Resources.Load("AppData", typeof( TextAsset )) as TextAsset;
		string[] vars = targetFile.text.Split('\n');
		int i = 0;
		Debug.Log("Language strings:");
		for (i = 0; i < vars.Length; i = checked(i + 1))
		{
			string[] keyDataVal = vars[i].Split(':');
			if (null != keyDataVal && keyDataVal.Length == 2)
			{
				string Key = keyDataVal[0];
				string DataVal = keyDataVal[1];
				PlayerPrefs.SetString(RuntimeServices.op_Addition("lang_", Key), DataVal);
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(i, " String Added : "), Key), " "), DataVal));
			}
		}
	}
	
	/// <summary>
	/// Same line format as ParseLanguage, but the key is stored with no prefix, so these entries
	/// share the pref namespace with every other key and overwrite any key of the same name.
	/// </summary>
	private void ParseAchievementNames()
	{
		TextAsset targetFile = Resources.Load("AchievementNames", typeof( TextAsset )) as TextAsset;
		string[] vars = targetFile.text.Split('\n');
		int i = 0;
		Debug.Log("Language strings:");
		for (i = 0; i < vars.Length; i = checked(i + 1))
		{
			string[] keyDataVal = vars[i].Split(':');
			if (null != keyDataVal && keyDataVal.Length == 2)
			{
				string Key = keyDataVal[0];
				string DataVal = keyDataVal[1];
				PlayerPrefs.SetString(Key, DataVal);
			}
		}
	}
	
	public virtual void DownloadUpdates()
	{
		if (PlayerPrefs.GetInt("DownloadUpdate") == 0)
		{
		}
	}
	
	/// <summary>
	/// Unity runs this coroutine after Awake. Init must come first, because it writes the
	/// "SelectedLevel" pref that is read a few lines below.
	/// </summary>
	public virtual IEnumerator Start()
	{
		Init();
		ParseLanguage();
		ParseAchievementNames();
		// Frees assets no longer referenced now that the text resources have been parsed into
		// prefs.
		Resources.UnloadUnusedAssets();
		string LevelSel = PlayerPrefs.GetString("SelectedLevel");
		Debug.Log(RuntimeServices.op_Addition(LevelSel, " LEVEL CURRENT"));
		// In the free build these two level names are swapped for 05_Mine_Lane before the backdrop
		// is loaded.
		if (PlayerPrefs.GetInt("gameFree") == 1)
		{
			if (LevelSel == "03_Barnyard_Lane" || LevelSel == "02_Cosmic_Alley")
				LevelSel = "05_Mine_Lane";
		}
		// Adds the level scene on top of the menu scene; yielding the operation waits until
		// loading finishes, so the finds below can see that scene's objects.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(LevelSel);
		yield return async;
		LevelSettings Settings = null;
		if (GameObject.Find("Menu"))
		{
			// Copies the skybox and ambient light from the loaded level's LevelSettings into the
			// render settings.
			if (GameObject.Find("LevelSettings"))
				Settings = GameObject.Find("LevelSettings").GetComponent<LevelSettings>();
			if (Settings.Skybox)
				RenderSettings.skybox = Settings.Skybox;
			RenderSettings.ambientLight = Settings.AmbientLight;
			CamMgr = GameObject.Find("Menu").GetComponent<CamController>();
			CamMgr.SetCurrentCamera(-1);
			GameObject go = GameObject.Find("PinSetup");
			// Disables the whole PinSetup hierarchy in the backdrop scene.
			if (go)
				go.SetActiveRecursively(false);
		}
		PanelMgr.BringIn("Main_Menu");
		// The flag is cleared before the song is broadcast, so the intro plays only once per time
		// it is set.
		if (PlayerPrefs.GetInt("PlayIntro") == 1)
		{
			PlayerPrefs.SetInt("PlayIntro", 0);
			PanelMgr.BroadcastMessage("PlaySound", "IntroSong", SendMessageOptions.DontRequireReceiver);
		}
		ShowBannerAd();		
	}
	
	/// <summary>
	/// Setting Mode to "Menu" makes CloseGPPanel return to the main panel. The banner is created
	/// only when the gameFree pref is 1.
	/// </summary>
	public virtual void ShowBannerAd()
	{
		Mode = "Menu";
		SetMenuGraphics();
		if (PlayerPrefs.GetInt("gameFree") == 1)
		{
			Debug.Log("Creating iAd now... ");
			AdBinding.createAdBanner(true);
		}
		else
		{
			Debug.Log("Full Game, no iAds");
		}
	}
	
	/// <summary>
	/// On iPhone it looks up a localized string keyed "APPURL" + gameTag for the current language
	/// and only logs the result. On web players and other platforms it uses the stored upgrade_URL
	/// pref when non-empty and opens the link.
	/// </summary>
	public virtual void Upsell()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string curLang = EtceteraBinding.getCurrentLanguage();
			string gameType = PlayerPrefs.GetString("gameTag");
			tURL = EtceteraBinding.getLocalizedString(RuntimeServices.op_Addition("APPURL", gameType), curLang);
			if (tURL != string.Empty)
				UpsellURL = tURL;
		}
		else
		{
			if (Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
			{
				tURL = PlayerPrefs.GetString("upgrade_URL");
				if (tURL != string.Empty)
					UpsellURL = tURL;
				Application.OpenURL(UpsellURL);
			}
			else
			{
				tURL = PlayerPrefs.GetString("upgrade_URL");
				if (tURL != string.Empty)
					UpsellURL = tURL;
				Application.OpenURL(UpsellURL);
			}
		}
		Debug.Log(RuntimeServices.op_Addition("Opening URL: ", UpsellURL));
	}
	
	/// <summary>
	/// FreeSprite is always left hidden here; HDSprite is shown again only for the "_HD" and
	/// "_HD_Free" game tags.
	/// </summary>
	public virtual void SetMenuGraphics()
	{
		FreeSprite.renderer.enabled = false;
		HDSprite.renderer.enabled = false;
		Debug.Log(RuntimeServices.op_Addition("Main Menu Tags: ", PlayerPrefs.GetString("gameTag")));
		if (PlayerPrefs.GetString("gameTag") == "_HD" || PlayerPrefs.GetString("gameTag") == "_HD_Free")
		{
			HDSprite.renderer.enabled = true;
		}
	}
	
	public virtual void LaunchLeaderboards()
	{
		Debug.Log("LaunchLeaderboards");
	}
	
	/// <summary>
	/// Skips everything when the SOUND pref is 0. Otherwise it broadcasts PlaySound("Click") to
	/// every GUI-tagged object and its children; objects without a receiver ignore it.
	/// </summary>
	public virtual void PlayClickSound()
	{
		if (PlayerPrefs.GetInt("SOUND") == 0)
			return;
		GameObject[] guiImages = GameObject.FindGameObjectsWithTag("GUI");
		foreach (GameObject guiImage in guiImages)
		{
			guiImage.BroadcastMessage("PlaySound", "Click", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Same as PlayClickSound but requests the "Button" clip.
	/// </summary>
	public virtual void PlayButtonSound()
	{
		if (PlayerPrefs.GetInt("SOUND") == 0)
			return;
		GameObject[] guiImages = GameObject.FindGameObjectsWithTag("GUI");
		foreach (GameObject guiImage in guiImages)
		{
			guiImage.BroadcastMessage("PlaySound", "Button", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Builds level data, level icons and the player roster, then restores the selected level.
	/// Sound and commentator volumes use the SOUND and COMM prefs directly as volume, so 1 is full
	/// and 0 is muted; music is set to a fixed 0.5 or 0.
	/// </summary>
	public virtual void Init()
	{
		Debug.Log("Init Main Menu");
		Debug.Log(RuntimeServices.op_Addition(LevelDataLocation, " file loaded, parsing data now"));
		GameObject[] objSounds = GameObject.FindGameObjectsWithTag("Sound");
		foreach (GameObject objSound in objSounds)
		{
			objSound.audio.volume = PlayerPrefs.GetInt("SOUND");
		}
		objSounds = GameObject.FindGameObjectsWithTag("Commentators");
		foreach (GameObject objSound in objSounds)
		{
			objSound.audio.volume = PlayerPrefs.GetInt("COMM");
		}
		objSounds = GameObject.FindGameObjectsWithTag("Music");
		foreach (GameObject objSound in objSounds)
		{
			if (PlayerPrefs.GetInt("MUSIC") != 0)
				objSound.audio.volume = 0.5f;
			else
				objSound.audio.volume = 0;
		}
		// Caps the stored player count at four, the number of roster slots.
		if (PlayerPrefs.GetInt("NumberPlayers") > 4)
			PlayerPrefs.SetInt("NumberPlayers", 4);
		// Parsing must come before CreateLevelIcons: the icons and indicators are built from
		// LevelKeys, and lock overlays depend on the Purchased keys ParseData sets for zero-cost
		// levels.
		TextAsset targetFile = Resources.Load(LevelDataLocation, typeof( TextAsset )) as TextAsset;
		ParseData(targetFile.text);
		CreateLevelIcons();
		// Pushes the RemovePlayer2 to RemovePlayer4 buttons to z 10000; InitPlayerScreen then sets
		// local z 20 on the buttons of active slots.
		int z = 10000;
		Vector3 pos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 2), "Btn")).transform.position;
		pos.z = z;
		GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 2), "Btn")).transform.position = pos;
		pos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 3), "Btn")).transform.position;
		pos.z = z;
		GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 3), "Btn")).transform.position = pos;
		pos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 4), "Btn")).transform.position;
		pos.z = z;
		GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", 4), "Btn")).transform.position = pos;
		InitPlayers();
		if (PlayerPrefs.HasKey("CurrentSelectedLevel"))
			CurrentSelectedLevel = PlayerPrefs.GetInt("CurrentSelectedLevel");
		Debug.Log(RuntimeServices.op_Addition("Current selected level: ", CurrentSelectedLevel));
		Debug.Log(RuntimeServices.op_Addition("Last selected level: ", LevelKeys[CurrentSelectedLevel]));
		// Written here so Start, which runs after Init returns, loads this level as the backdrop.
		PlayerPrefs.SetString("SelectedLevel", LevelKeys[CurrentSelectedLevel]);
		PlayerPrefs.SetInt("CurrentPlayer", 1);
		GameObject indicators = GameObject.Find("LevelIndicators");
		// Registers each indicator in the static IndSelectLevel.LevelInd list. LevelIndex is the
		// list count before the add, so indices 0, 1, 2 line up with LevelKeys only if the list
		// starts empty. The Find relies on CreateLevelIcons having named each clone after its key.
		for (int i = 0; i < LevelKeys.Length; i = checked(i + 1))
		{
			IndSelectLevel lvlSel = indicators.transform.Find(LevelKeys[i]).GetComponent<IndSelectLevel>();
			lvlSel.LevelIndex = IndSelectLevel.LevelInd.Count;
			IndSelectLevel.LevelInd.Add(lvlSel.GetComponent<UIStateToggleBtn>());
		}
		UpdateSelectedLevel();
		SetSelectedLevelInd();
		UpdateSelectButtons();
	}
	
	/// <summary>
	/// Only logs. Calls such as Destroy(ball) elsewhere pass an argument, so they resolve to
	/// UnityEngine.Object.Destroy rather than this method.
	/// </summary>
	public virtual void Destroy()
	{
		Debug.Log("Clean menu");
	}
	
	/// <summary>
	/// Turns slot 4 off, removes its display ball, moves its remove button to z -10000 away from
	/// the local z 20 that InitPlayerScreen gives active ones, and rebuilds the roster.
	/// </summary>
	public virtual void DeletePlayer4()
	{
		Debug.Log("Delete Player 4");
		PlayerPrefs.SetInt("Player4On", 0);
		GameObject oldBall = GameObject.Find("4UP_DisplayBall");
		if (oldBall)
			Destroy(oldBall);
		Vector3 pos = GameObject.Find("RemovePlayer4Btn").transform.position;
		pos.z = -10000;
		GameObject.Find("RemovePlayer4Btn").transform.position = pos;
		InitPlayerScreen();
	}
	
	/// <summary>
	/// Copies the On flag of the last active slot into slot 3 and then clears that last slot. With
	/// four players, Player3On takes Player4On's 1, Player4On becomes 0, and the ball and name of
	/// slots 3 and 4 are swapped, so the old player 4 moves into slot 3. With three players, slot 3
	/// simply ends up off.
	/// </summary>
	public virtual void DeletePlayer3()
	{
		Debug.Log("Delete Player 3");
		int numPlayers = PlayerCountCheck();
		PlayerPrefs.SetInt("Player3On", PlayerPrefs.GetInt("Player" + numPlayers + "On"));
		PlayerPrefs.SetInt("Player" + numPlayers + "On", 0);
		if (numPlayers == 1)
			return;
		// All four display balls are destroyed because InitPlayerScreen recreates one for each
		// active slot.
		for (int i = 1; i < 5; i = checked(i + 1))
		{
			GameObject oldBall = GameObject.Find(RuntimeServices.op_Addition(i, "UP_DisplayBall"));
			if (oldBall)
				Destroy(oldBall);
		}
		if (numPlayers == 4)
		{
			tempBall = PlayerPrefs.GetString("Player3Ball");
			PlayerPrefs.SetString("Player3Ball", PlayerPrefs.GetString("Player4Ball"));
			PlayerPrefs.SetString("Player4Ball", tempBall);
			tempBall = PlayerPrefs.GetString("Player3Name");
			PlayerPrefs.SetString("Player3Name", PlayerPrefs.GetString("Player4Name"));
			PlayerPrefs.SetString("Player4Name", tempBall);
		}
		// The remove button of the slot that was last before the deletion is moved to z -10000.
		Vector3 pos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", numPlayers), "Btn")).transform.position;
		pos.z = -10000;
		GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", numPlayers), "Btn")).transform.position = pos;
		InitPlayerScreen();
	}
	
	/// <summary>
	/// Uses the same last-slot flag shuffle as DeletePlayer3. With exactly two players, slots 2 and
	/// 3 swap ball and name, so the deleted player's data sits in the now inactive slot 3.
	/// </summary>
	public virtual void DeletePlayer2()
	{
		Debug.Log("Delete Player 2");
		int numPlayers = PlayerCountCheck();
		PlayerPrefs.SetInt("Player2On", PlayerPrefs.GetInt("Player" + numPlayers + "On"));
		PlayerPrefs.SetInt("Player" + numPlayers + "On", 0);
		if (numPlayers == 1)
			return;
		for (int i = 1; i < 5; i = checked(i + 1))
		{
			GameObject oldBall = GameObject.Find(RuntimeServices.op_Addition(i, "UP_DisplayBall"));
			if (oldBall)
				Destroy(oldBall);
		}
		if (numPlayers == 2)
		{
			tempBall = PlayerPrefs.GetString("Player2Ball");
			PlayerPrefs.SetString("Player2Ball", PlayerPrefs.GetString("Player3Ball"));
			PlayerPrefs.SetString("Player3Ball", tempBall);
			tempBall = PlayerPrefs.GetString("Player2Name");
			PlayerPrefs.SetString("Player2Name", PlayerPrefs.GetString("Player3Name"));
			PlayerPrefs.SetString("Player3Name", tempBall);
		}
		else
		{
			// With three or four players, this rotates the values 2←3, 3←4, 4←old 2, so the
			// remaining players shift down one slot.
			if (numPlayers >= 3)
			{
				tempBall = PlayerPrefs.GetString("Player2Ball");
				PlayerPrefs.SetString("Player2Ball", PlayerPrefs.GetString("Player3Ball"));
				PlayerPrefs.SetString("Player3Ball", PlayerPrefs.GetString("Player4Ball"));
				PlayerPrefs.SetString("Player4Ball", tempBall);
				tempBall = PlayerPrefs.GetString("Player2Name");
				PlayerPrefs.SetString("Player2Name", PlayerPrefs.GetString("Player3Name"));
				PlayerPrefs.SetString("Player3Name", PlayerPrefs.GetString("Player4Name"));
				PlayerPrefs.SetString("Player4Name", tempBall);
			}
		}
		Vector3 pos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", numPlayers), "Btn")).transform.position;
		pos.z = -10000;
		GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", numPlayers), "Btn")).transform.position = pos;
		InitPlayerScreen();
	}
	
	/// <summary>
	/// Records which slot the ball selection panel edits through the CurrentPlayer pref. Setting
	/// Mode makes CloseGPPanel reopen the ball panel; EditPlayer2 to EditPlayer4 differ only in the
	/// slot number.
	/// </summary>
	public virtual void EditPlayer1()
	{
		Debug.Log("Edit Player 1");
		PlayerPrefs.SetInt("CurrentPlayer", 1);
		Mode = "BallSelection";
		BallSelectionPanel.SetPanel();
	}
	
	public virtual void EditPlayer2()
	{
		Debug.Log("Edit Player 2");
		PlayerPrefs.SetInt("CurrentPlayer", 2);
		Mode = "BallSelection";
		BallSelectionPanel.SetPanel();
	}
	
	public virtual void EditPlayer3()
	{
		Debug.Log("Edit Player 3");
		PlayerPrefs.SetInt("CurrentPlayer", 3);
		Mode = "BallSelection";
		BallSelectionPanel.SetPanel();
	}
	
	public virtual void EditPlayer4()
	{
		Debug.Log("Edit Player 4");
		PlayerPrefs.SetInt("CurrentPlayer", 4);
		Mode = "BallSelection";
		BallSelectionPanel.SetPanel();
	}
	
	/// <summary>
	/// Applies the same four-player cap as Init, then builds the roster.
	/// </summary>
	public virtual void InitPlayers()
	{
		if (PlayerPrefs.GetInt("NumberPlayers") > 4)
			PlayerPrefs.SetInt("NumberPlayers", 4);
		InitPlayerScreen();
	}
	
	/// <summary>
	/// Commits the ball choice through BallSelection, then rebuilds the roster so the new ball is
	/// displayed.
	/// </summary>
	public virtual void PlayerSelect()
	{
		BallSelectionPanel.SelectBall();
		InitPlayerScreen();
	}
	
	/// <summary>
	/// Takes the count from the highest active flag rather than summing flags. It checks slot 4,
	/// then 3, then 2, so Player2On = 0 with Player3On = 1 still gives 3. Slot 1 is assumed active,
	/// and every call also writes the result to the NumberPlayers pref.
	/// </summary>
	public virtual int PlayerCountCheck()
	{
		int numPlayers = 1;
		if (PlayerPrefs.GetInt("Player4On") == 1)
			numPlayers = 4;
		else
		{
			if (PlayerPrefs.GetInt("Player3On") == 1)
				numPlayers = 3;
			else
			{
				if (PlayerPrefs.GetInt("Player2On") == 1)
					numPlayers = 2;
			}
		}
		PlayerPrefs.SetInt("NumberPlayers", numPlayers);
		Debug.Log(RuntimeServices.op_Addition("Number of Players: ", numPlayers));
		return numPlayers;
	}
	
	/// <summary>
	/// Rebuilds the roster panel from prefs. Slot numPlayers + 1 shows "Add Player", while slots
	/// beyond that keep showing whatever name is stored for them.
	/// </summary>
	public virtual void InitPlayerScreen()
	{
		Debug.Log("InitPlayerScreen");
		int numPlayers = PlayerCountCheck();
		Mode = "LevelSelection";
		if (numPlayers == 1)
		{
			NameText1.Text = PlayerPrefs.GetString("Player1Name");
			NameText2.Text = "Add Player";
			NameText3.Text = PlayerPrefs.GetString("Player3Name");
			NameText4.Text = PlayerPrefs.GetString("Player4Name");
		}
		else
		{
			if (numPlayers == 2)
			{
				NameText1.Text = PlayerPrefs.GetString("Player1Name");
				NameText2.Text = PlayerPrefs.GetString("Player2Name");
				NameText3.Text = "Add Player";
				NameText4.Text = PlayerPrefs.GetString("Player4Name");
			}
			else
			{
				if (numPlayers == 3)
				{
					NameText1.Text = PlayerPrefs.GetString("Player1Name");
					NameText2.Text = PlayerPrefs.GetString("Player2Name");
					NameText3.Text = PlayerPrefs.GetString("Player3Name");
					NameText4.Text = "Add Player";
				}
				else
				{
					NameText1.Text = PlayerPrefs.GetString("Player1Name");
					NameText2.Text = PlayerPrefs.GetString("Player2Name");
					NameText3.Text = PlayerPrefs.GetString("Player3Name");
					NameText4.Text = PlayerPrefs.GetString("Player4Name");
				}
			}
		}
		// Edit buttons 2 to 4 are first pushed to z 10000. The loop below pulls active slots to
		// local z -290, and the first free slot is set to local z 0 after the loop.
		int hiddenZ = 10000;
		Vector3 pos = GameObject.Find("2PlayerEdit").transform.position;
		pos.z = hiddenZ;
		GameObject.Find("2PlayerEdit").transform.position = pos;
		pos = GameObject.Find("3PlayerEdit").transform.position;
		pos.z = hiddenZ;
		GameObject.Find("3PlayerEdit").transform.position = pos;
		pos = GameObject.Find("4PlayerEdit").transform.position;
		pos.z = hiddenZ;
		GameObject.Find("4PlayerEdit").transform.position = pos;
		GameObject panOpt = GameObject.Find("Options_Panel");
		GameObject ball = null;
		int i = 0;
		// The golden-pin balance is derived, not stored: purchased + earned - spent. The regex
		// inserts a comma after every digit followed by whole groups of three digits up to the
		// end, so 1234567 becomes "1,234,567".
		int totalSP = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		SpriteText spNum = GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
		spNum.Text = Regex.Replace(RuntimeServices.op_Addition(totalSP, ""), "(\\d)(?=(\\d{3})+$)", "$1,");
		LevelCostText.gameObject.SetActiveRecursively(false);
		for (i = 0; i < numPlayers; i = checked(i + 1))
		{
			ball = GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "UP_DisplayBall"));
			if (ball)
				Destroy(ball);
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player ", checked(i + 1)), " haSelectBalls "), PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", checked(i + 1)), "Ball"))));
			// Slot 1 has no remove button; remove buttons for slots 2 and up are set to local z
			// 20.
			if (i > 0)
			{
				Vector3 removePos = GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", checked(i + 1)), "Btn")).transform.localPosition;
				removePos.z = 20;
				GameObject.Find(RuntimeServices.op_Addition(RuntimeServices.op_Addition("RemovePlayer", checked(i + 1)), "Btn")).transform.localPosition = removePos;
			}
			// An empty or single-space ball name is replaced by BowlingBall_1 and saved, so the
			// Resources load below always gets a name.
			if (PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", checked(i + 1)), "Ball")) == "" || PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", checked(i + 1)), "Ball")) == " ")
				PlayerPrefs.SetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", checked(i + 1)), "Ball"), "BowlingBall_1");
			// Loads the prefab from Resources/BowlingBalls/<ball>. Gravity is turned off and the
			// collider and any Shadow child are removed, so the ball is display-only; it is scaled
			// to 65 and moved to the UI layer.
			ball = (GameObject)Instantiate(Resources.Load(RuntimeServices.op_Addition("BowlingBalls/", PlayerPrefs.GetString(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Player", checked(i + 1)), "Ball"))), typeof( GameObject )));
			ball.rigidbody.useGravity = false;
			ball.rigidbody.isKinematic = false;
			ball.name = RuntimeServices.op_Addition(checked(i + 1), "UP_DisplayBall");
			ball.BroadcastMessage("ScaleParticles", 2f, SendMessageOptions.DontRequireReceiver);
			(ball.GetComponent("BallController") as BallController).InitUI();
			Destroy(ball.collider);
			if (ball.transform.Find("Shadow"))
			{
				GameObject shadow = ball.transform.Find("Shadow").gameObject;
				if (shadow)
					Destroy(shadow);
			}
			ball.transform.localScale = new Vector3(65, 65, 65);
			ball.transform.Rotate(new Vector3(0, 250, 20));
			Vector3 editPos = GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "PlayerEdit")).transform.localPosition;
			editPos.z = -290;
			GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "PlayerEdit")).transform.localPosition = editPos;
			GameObject plyr = GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "UP_Ball"));
			ball.transform.parent = panOpt.transform;
			// Parented to Options_Panel and offset by -43 in x and +36 in y from the slot's
			// "NUP_Ball" marker, keeping the marker's z.
			ball.transform.position = new Vector3(plyr.transform.position.x - 43, plyr.transform.position.y + 36, plyr.transform.position.z);
			ball.layer = LayerMask.NameToLayer("UI");
			// Runs once per active slot; because there is always at least one slot, opening the
			// roster always removes the banner.
			Debug.Log("Destroy iAd...");
			AdBinding.destroyAdBanner();
		}
		// After the loop, i equals the player count, so slot i + 1 is the first free slot; the
		// check holds only with fewer than four players. For example, with two players
		// "3PlayerEdit" is brought to local z 0.
		if (checked(i + 1) < 5)
		{
			Vector3 addPos = GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "PlayerEdit")).transform.localPosition;
			addPos.z = 0;
			GameObject.Find(RuntimeServices.op_Addition(checked(i + 1), "PlayerEdit")).transform.localPosition = addPos;
		}
		SetSelectedLevelInd();
		UpdateSelectButtons();
		// Handle next/prev buttons
		if (CurrentSelectedLevel == 0)
			PrevButton.active = false;
		else
			PrevButton.active = true;
		if (CurrentSelectedLevel == checked(LevelKeys.Length - 1))
			NextButton.active = false;
		else
			NextButton.active = true;
	}
	
	public virtual void RemoveAdBanner()
	{
		Debug.Log("Destroy iAd...");
		AdBinding.destroyAdBanner();
	}
	
	/// <summary>
	/// A level counts as unlocked when its "Purchased" key exists, whatever its value. Unlocked
	/// levels show BowlBtn and hide the lock overlay, upsell, unlock button and cost. Locked levels
	/// hide BowlBtn and show the lock overlay, the cost, and either the unlock button or, in the
	/// free build past index 2, the upsell.
	/// </summary>
	public virtual void UpdateSelectButtons()
	{
		GameObject panel = null;
		string lvlName = LevelKeys[CurrentSelectedLevel];
		string cost = PlayerPrefs.GetString(RuntimeServices.op_Addition(lvlName, "Cost"));
		// Trimming strips whitespace, such as a trailing carriage return left by ParseData, before
		// the cost is comma-formatted.
		cost = cost.Trim();
		// Level selected is purchased
		if (PlayerPrefs.HasKey(RuntimeServices.op_Addition(LevelKeys[CurrentSelectedLevel], "Purchased")))
		{
			panel = LvlPanel.transform.parent.Find("BowlBtn").gameObject;
			panel.SetActiveRecursively(true);
			UpsellObject.SetActiveRecursively(false);
			panel = LvlPanel.transform.Find(lvlName).gameObject;
			// The overlay exists only if the level was locked when CreateLevelIcons ran; a level
			// bought later keeps the object, with its renderer turned off here.
			if (panel.transform.Find(RuntimeServices.op_Addition(lvlName, "lock")))
			{
				panel = panel.transform.Find(RuntimeServices.op_Addition(lvlName, "lock")).gameObject;
				panel.renderer.enabled = false;
			}
			panel = LvlPanel.transform.parent.Find("UnlockBtn").gameObject;
			panel.SetActiveRecursively(false);
			LevelCostText.gameObject.SetActiveRecursively(false);
			LevelCostText.Text = "";
		}
		else
		{
			panel = LvlPanel.transform.parent.Find("BowlBtn").gameObject;
			panel.SetActiveRecursively(false);
			panel = LvlPanel.transform.Find(lvlName).gameObject;
			if (panel.transform.Find(RuntimeServices.op_Addition(lvlName, "lock")))
			{
				panel = panel.transform.Find(RuntimeServices.op_Addition(lvlName, "lock")).gameObject;
				panel.renderer.enabled = true;
			}
			if (PlayerPrefs.GetInt("gameFree") == 1 && CurrentSelectedLevel > 2)
			{
				UpsellObject.SetActiveRecursively(true);
				LvlPanel.transform.parent.Find("UnlockBtn").gameObject.SetActiveRecursively(false);
			}			
			else
			{
				UpsellObject.SetActiveRecursively(false);
				panel = LvlPanel.transform.parent.Find("UnlockBtn").gameObject;
				panel.SetActiveRecursively(true);
			}
			LevelCostText.gameObject.SetActiveRecursively(true);
			LevelCostText.Text = Regex.Replace(cost, "(\\d)(?=(\\d{3})+$)", "$1,");
		}
	}
	
	/// <summary>
	/// Reopens the panel that matches Mode and reruns its setup: the ball panel, the roster, or the
	/// main menu with its banner.
	/// </summary>
	public virtual void CloseGPPanel()
	{
		if (Mode == "BallSelection")
		{
			PanelMgr.BringInImmediate("BallSelect_Panel");
			BallSelectionPanel.SetPanel();
		}
		else
		{
			if (Mode == "LevelSelection")
			{
				PanelMgr.BringInImmediate("Options_Panel");
				InitPlayerScreen();
			}
			else
			{
				PanelMgr.BringInImmediate("Main_Menu");
				ShowBannerAd();
			}
		}
	}
	
	/// <summary>
	/// Persists both the index and the level name, then tweens LvlPanel's x to DefaultPanelPosition
	/// + LevelIconSpacing * index over 0.5 s with spring easing, ignoring time scale. Index 3 gives
	/// -50 + 1800 = 1750. The tween also snaps the panel back after a drag.
	/// </summary>
	public virtual void UpdateSelectedLevel()
	{
		PlayerPrefs.SetInt("CurrentSelectedLevel", CurrentSelectedLevel);
		PlayerPrefs.SetString("SelectedLevel", LevelKeys[CurrentSelectedLevel]);
		SetSelectedLevelInd();
		iTween.MoveTo(LvlPanel, new Hashtable(){{"x", DefaultPanelPosition + LevelIconSpacing * CurrentSelectedLevel}, {"time", 0.5f}, {"easetype", "spring"}, {"ignoretimescale", true}});
		UpdateSelectButtons();
		SetSelectedLevelInd();
		if (CurrentSelectedLevel == 0)
			PrevButton.active = false;
		else
			PrevButton.active = true;
		if (CurrentSelectedLevel == checked(LevelKeys.Length - 1))
			NextButton.active = false;
		else
			NextButton.active = true;
	}
	
	public virtual void SetSelectedLevelInd()
	{
		// Finds every active IndSelectLevel each call and has each one refresh its own selection
		// state.
		IndSelectLevel[] indSel = UnityEngine.Object.FindObjectsOfType(typeof(IndSelectLevel)) as IndSelectLevel[];
		foreach (IndSelectLevel ind in indSel)
		{
			ind.UpdateSelection();
		}
	}
	
	public virtual void CancelReturn()
	{
		Debug.Log("Cancel Return");
		PanelMgr.BringInImmediate("Options_Panel");
		InitPlayerScreen();
	}
	
	/// <summary>
	/// At either end of the list, NextLevel and PrevLevel change nothing and skip the refresh.
	/// </summary>
	public virtual void NextLevel()
	{
		if (CurrentSelectedLevel < checked(LevelKeys.Length - 1))
		{
			CurrentSelectedLevel = checked(CurrentSelectedLevel + 1);
			UpdateSelectedLevel();
		}
	}
	
	public virtual void PrevLevel()
	{
		if (CurrentSelectedLevel > 0)
		{
			CurrentSelectedLevel = checked(CurrentSelectedLevel - 1);
			UpdateSelectedLevel();
		}
	}
	
	/// <summary>
	/// Each line has the form "LevelKey:name=value,name=value", and each pair becomes the pref
	/// LevelKey+name with no separator, so "04_Lane:Cost=250" stores "04_LaneCost" = "250". Every
	/// line, including any trailing blank one, needs a colon and every pair an equals sign, or the
	/// indexing throws. LevelKeys gets one entry per line.
	/// </summary>
	public virtual void ParseData(string data)
	{
		string[] vars = data.Split('\n');
		int i = 0;
		LevelKeys = new string[vars.Length];
		for (i = 0; i < vars.Length; i = checked(i + 1))
		{
			string[] keyDataVal = vars[i].Split(':');
			string Key = keyDataVal[0];
			LevelKeys[i] = Key;
			string[] DataVal = keyDataVal[1].Split(',');
			int j = 0;
			for( ; j < DataVal.Length; j = checked(j + 1))
			{
				string[] KeyName = DataVal[j].Split('=');
				PlayerPrefs.SetString(RuntimeServices.op_Addition(Key, KeyName[0]), KeyName[1]);
				// A cost of exactly "0" marks the level as purchased. Keys set by Unlock persist
				// in prefs and are never cleared here.
				if (KeyName[0] == "Cost" && KeyName[1] == "0")
				{
					Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Set purchased '", Key), "'"));
					PlayerPrefs.SetString(RuntimeServices.op_Addition(Key, "Purchased"), "1");
				}
				Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Set Data Pref: ", Key), " "), KeyName[0]), " = "), KeyName[1]));
			}
		}
	}
	
	/// <summary>
	/// Spending is recorded by raising skPinsSpent, never by lowering the other counters. For
	/// example, with purchased 0, earned 1500, spent 200 and cost 1000, the balance is 1300 ≥ 1000,
	/// so spent becomes 1200 and the balance shows 300.
	/// </summary>
	public virtual void Unlock()
	{
		int totalPoints = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
		string cost = PlayerPrefs.GetString(RuntimeServices.op_Addition(LevelKeys[CurrentSelectedLevel], "Cost"));
		int costAmount = UnityScript.Lang.UnityBuiltins.parseInt(cost);
		if (totalPoints >= costAmount)
		{
			int spent = PlayerPrefs.GetInt("skPinsSpent");
			PlayerPrefs.SetInt("skPinsSpent", checked(costAmount + spent));
			PlayerPrefs.SetString(RuntimeServices.op_Addition(LevelKeys[CurrentSelectedLevel], "Purchased"), "1");
			SpriteText spNum = GameObject.Find("GoldpinTotal_Text").GetComponent<SpriteText>();
			int currentSP = PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned") - PlayerPrefs.GetInt("skPinsSpent");
			spNum.Text = Regex.Replace(RuntimeServices.op_Addition(currentSP, ""), "(\\d)(?=(\\d{3})+$)", "$1,");
			UpdateSelectButtons();
			SetSelectedLevelInd();
			GameObject titleText = spNum.gameObject;
			iTween.PunchScale(titleText, new Hashtable(){{"amount", new Vector3(0.5f, 0.5f, 0.5f)}, {"time", 0.5f}, {"ignoretimescale", true}});
			if (PlayerPrefs.GetInt("SOUND") != 0)
				audio.PlayOneShot(sfx_unlock_alley);
		}
		else
		{
			// With too few pins, the Confirm_NoGP panel is brought in and no prefs change.
			PanelMgr.BringInImmediate("Confirm_NoGP");
		}
	}
	
	public virtual void PlayKaching()
	{
		if (PlayerPrefs.GetInt("SOUND") != 0)
			audio.PlayOneShot(sfx_show_buy_gp);
	}
	
	/// <summary>
	/// For each level, creates a plane with an unlit transparent material textured from
	/// Resources/LevelIcons/&lt;key&gt;, placed at local x index * 600 with euler angles (0, 180,
	/// 0). The plane is named after the key so UpdateSelectButtons can find it by name.
	/// </summary>
	public virtual void CreateLevelIcons()
	{
		GameObject indicators = GameObject.Find("LevelIndicators");
		for( int lvlIterate = 0; lvlIterate < LevelKeys.Length; lvlIterate = checked(lvlIterate + 1) )
		{
			GameObject plane = null;
			GameObject lock_lrg = null;
			GameObject indPlane = null;
			plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
			plane.renderer.material = new Material(Shader.Find("Unlit/Transparent"));
			plane.renderer.material.mainTexture = (Texture2D)Resources.Load(RuntimeServices.op_Addition("LevelIcons/", LevelKeys[lvlIterate]), typeof( Texture2D ));
			plane.transform.parent = LvlPanel.transform;
			plane.transform.localScale = new Vector3(LevelIconScale, LevelIconScale, LevelIconScale);
			plane.transform.localPosition = new Vector3(lvlIterate * LevelIconSpacing, 0, 0);
			Vector3 angles = plane.transform.localEulerAngles;
			angles.x = 0;
			plane.transform.localEulerAngles = angles;
			angles = plane.transform.localEulerAngles;
			angles.y = 180;
			plane.transform.localEulerAngles = angles;
			angles = plane.transform.localEulerAngles;
			angles.z = 0;
			plane.transform.localEulerAngles = angles;
			plane.layer = LayerMask.NameToLayer("UI");
			plane.name = LevelKeys[lvlIterate];
			// Locked levels get a child overlay named key + "lock", at half scale and raised 0.2
			// in local y. It uses the store texture for free-build levels past index 2 and the
			// lock icon otherwise.
			if (!PlayerPrefs.HasKey(RuntimeServices.op_Addition(plane.name, "Purchased")))
			{
				lock_lrg = GameObject.CreatePrimitive(PrimitiveType.Plane);
				lock_lrg.renderer.material = new Material(Shader.Find("Unlit/Transparent"));
				if (PlayerPrefs.GetInt("gameFree") == 1 && lvlIterate > 2)
					lock_lrg.renderer.material.mainTexture = (Texture2D)Resources.Load("Textures/App_Store_lg", typeof( Texture2D ));
				else
					lock_lrg.renderer.material.mainTexture = (Texture2D)Resources.Load("Textures/lock_icon_kw", typeof( Texture2D ));
				lock_lrg.transform.parent = plane.transform;
				lock_lrg.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				lock_lrg.transform.localPosition = new Vector3(0, 0.2f, 0);
				Vector3 lockAngles = lock_lrg.transform.localEulerAngles;
				lockAngles.x = 0;
				lock_lrg.transform.localEulerAngles = lockAngles;
				lockAngles = lock_lrg.transform.localEulerAngles;
				lockAngles.y = 0;
				lock_lrg.transform.localEulerAngles = lockAngles;
				lockAngles = lock_lrg.transform.localEulerAngles;
				lockAngles.z = 0;
				lock_lrg.transform.localEulerAngles = lockAngles;
				lock_lrg.layer = LayerMask.NameToLayer("UI");
				lock_lrg.name = RuntimeServices.op_Addition(plane.name, "lock");
			}
			indPlane = (GameObject)Instantiate(LevelIndicatorRef, indicators.transform.position, indicators.transform.rotation);
			indPlane.name = LevelKeys[lvlIterate];
			indPlane.transform.parent = indicators.transform;
			// Centres the indicator row on its parent: x = i * 30 - 30 * (n - 1) / 2, so five
			// levels give -60, -30, 0, 30 and 60.
			indPlane.transform.localPosition = new Vector3(lvlIterate * LevelIndSpacing - LevelIndSpacing * (LevelKeys.Length - 1) / 2, 0, 0);
			indPlane.layer = LayerMask.NameToLayer("UI");
			indPlane.transform.localScale = new Vector3(LevelIndScale, LevelIndScale, LevelIndScale);
		}
	}
	
	/// <summary>
	/// Handles drags only while Options_Panel is current. A press counts when it is above the
	/// bottom 35% of the screen and right of the left 17%, with Input.mousePosition measured from
	/// the bottom-left corner.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (!PanelMgr)
			return;
		if (!PanelMgr.CurrentPanel)
			return;
		if (PanelMgr.CurrentPanel.name != "Options_Panel")
			return;
		if (Input.GetMouseButton(0))
		{
			if (!(Input.mousePosition.y < Camera.main.pixelHeight * 0.35f))
			{
				if (!(Input.mousePosition.x < Camera.main.pixelWidth * 0.17f))
				{
					if (!isMouseDown)
					{
						isMouseDown = true;
						LastMousePosition = Input.mousePosition;
						MouseTimeInput = Time.time;
					}
					else
					{
						// While held, the panel follows the finger: dif is the horizontal travel
						// as a fraction of screen width, so dragging a quarter of the screen to
						// the right shifts x by -125 from the selected level's rest position.
						float dif = (Input.mousePosition.x - LastMousePosition.x) / Camera.main.pixelWidth;
						float newMove = DefaultPanelPosition + LevelIconSpacing * CurrentSelectedLevel - dif * 500;
						Vector3 pos = LvlPanel.transform.position;
						pos.x = newMove;
						LvlPanel.transform.position = pos;
					}
					// Returning here keeps the release code below from running while the drag
					// continues.
					return;
				}
			}
		}
		// Runs on release, or when a held pointer leaves the drag zone. Velocity is the net travel
		// divided by the whole drag duration, in pixels per second, and its speed is clamped to
		// 0–4000.
		if (isMouseDown)
		{
			float mouseVelocity = (Input.mousePosition.x - LastMousePosition.x) / (Time.time - MouseTimeInput);
			float speed = Mathf.Clamp(Mathf.Abs(mouseVelocity), 0, 4000);
			int changeBy = CurrentSelectedLevel;
			// Slow drags step by floor((|dx| * 0.85 + 300) / 600): dx = 300 gives 0.925, so no
			// move; dx = 500 gives 1.2, so one level. Fast drags step by (speed / 4000) * 5
			// truncated, so up to 5; a speed of 2000 gives 2.
			if (!(speed >= 500))
				changeBy = checked((int)((Mathf.Abs(Input.mousePosition.x - LastMousePosition.x) * 0.85f + LevelIconSpacing * 0.5f) / LevelIconSpacing));
			else
				changeBy = checked((int)((speed / 4000f) * 5));
			// A leftward drag, with negative velocity, raises the index and a rightward drag
			// lowers it; the result is clamped to the valid range before the refresh.
			if (!(mouseVelocity >= 0))
				changeBy = checked(CurrentSelectedLevel + changeBy);
			else
				changeBy = checked(CurrentSelectedLevel - changeBy);
			CurrentSelectedLevel = Mathf.Clamp(changeBy, 0, checked(LevelKeys.Length - 1));
			UpdateSelectedLevel();
			isMouseDown = false;
		}
	}
	
	/// <summary>
	/// Fills the stat labels from "st" prefs, comma-formatting the gold-pin and strike/spare
	/// totals.
	/// </summary>
	public virtual void InitStatsPage()
	{
		AveScore.Text = RuntimeServices.op_Addition("Average Score: ", PlayerPrefs.GetInt("stScoreAverage"));
		AveGP.Text = RuntimeServices.op_Addition("Average GP Earned: ", Regex.Replace(RuntimeServices.op_Addition(PlayerPrefs.GetInt("stGPAverage"), ""), "(\\d)(?=(\\d{3})+$)", "$1,"));
		HighScore.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Highest Score: ", PlayerPrefs.GetInt("stHighScore")), "");
		GPHighScore.Text = RuntimeServices.op_Addition("Highest GP Score: ", Regex.Replace(RuntimeServices.op_Addition(PlayerPrefs.GetInt("stGPHigh"), ""), "(\\d)(?=(\\d{3})+$)", "$1,"));
		TotalStrikes.Text = RuntimeServices.op_Addition("Total Strikes: ", Regex.Replace(RuntimeServices.op_Addition(PlayerPrefs.GetInt("stStrikesTotal"), ""), "(\\d)(?=(\\d{3})+$)", "$1,"));
		TotalSpares.Text = RuntimeServices.op_Addition("Total Spares: ", Regex.Replace(RuntimeServices.op_Addition(PlayerPrefs.GetInt("stSparesTotal"), ""), "(\\d)(?=(\\d{3})+$)", "$1,"));
		float splitTotal = UnityScript.Lang.UnityBuiltins.parseFloat(PlayerPrefs.GetInt("stSplitTotal"));
		float splitPicks = UnityScript.Lang.UnityBuiltins.parseFloat(PlayerPrefs.GetInt("stSplitPicksTotal"));
		// A zero split count gets a fixed text instead of a division. Otherwise the percentage is
		// picks / total * 100 truncated, so 3 of 8 shows 37%.
		if (splitTotal == 0)
		{
			SplitPickups.Text = "Split Pickups: 0%  (0/0)";
		}
		else
		{
			int pickupPercent = checked((int)(splitPicks / splitTotal * 100f));
			SplitPickups.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Split Pickups: ", pickupPercent), "%  ("), splitPicks), "/"), splitTotal), ")");
		}
	}
	
	public virtual void ExitGame()
	{
		// Application.Quit has no effect in the editor or web players.
		Application.Quit();
	}
	
	public virtual void Main()
	{
	}
}
