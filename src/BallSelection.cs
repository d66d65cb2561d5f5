/*
 * Runs a bowling-ball shop and selection menu, with PlayerPrefs as the shared state. Init loads a
 * text resource, and ParseData writes each ball's fields to PlayerPrefs under the ball key plus
 * the field name. It then builds one page object per six keys, fills the pages with icon models
 * and lock planes, makes page indicator dots and shows the current player's ball large.
 * SetDisplayBall, UpdateSelectButtons and Unlock read the "DisplayBall" key, the per-ball
 * Purchased and Cost keys, and the goldpin counters. LateUpdate turns horizontal drags into page
 * changes, and UpdateSelectedPage animates the pages to the chosen one.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text.RegularExpressions;

[Serializable]
public class BallSelection : MonoBehaviour{
	public LevelController LevelControl;
	public GameObject PageIndicatorRef;
	public GameObject BallIconRef;
	public Texture2D SphereMap;
	public UIPanelManager PanelMgr;
	public GameObject BallPages;
	public GameObject ParentPanel;
	
	private float DefaultBallPagePosition = 150;
	
	/// <summary>
	/// Drag state. isMouseDown stays true from a press inside the drag area until release, and the
	/// position and time recorded at the press give both the live drag offset and the release
	/// speed.
	/// </summary>
	private bool isMouseDown = false;
	private Vector2 LastMousePosition = new Vector2();
	private float MouseTimeInput;
	
	public GameObject BallLock;
	/// <summary>
	/// Holds the text after the first colon of each data line, at the same index as its key in
	/// BallKeys.
	/// </summary>
	private String[] BallData;
	/// <summary>
	/// Has one entry per line of the data resource, including empty keys from blank lines. Its
	/// length alone sets PageCount.
	/// </summary>
	public String[] BallKeys;
	private String BallDataLocation = "BowlingBalls";
	
	/// <summary>
	/// Icons sit on a grid of three columns by two rows per page, this many local units apart.
	/// </summary>
	private float BallIconSpacing = 90;
	private float BallIconScale = 65;
	
	/// <summary>
	/// Equals BallKeys.Length divided by six, rounded up; set in CreateBallPages.
	/// </summary>
	private int PageCount;
	
	private float BallIndScale = 1.5f;
	private float BallIndSpacing = 10;
	
	public GameObject DisplayBallParent;
	/// <summary>
	/// Is the large instance currently shown. Its name is the ball key that UpdateSelectButtons,
	/// Unlock and InitSelection read back.
	/// </summary>
	private GameObject DisplayBall;
	
	public SpriteText BallCostText;
	public DynamicFontSizeSpriteText PlayerNameText;
	public SpriteText BallNameText;
	public SpriteText BallTypeText;
	
	/// <summary>
	/// Page i sits at local x = 800 * i under BallPages, and BallPages is moved to x = 800 * page -
	/// 150 to show a page.
	/// </summary>
	private float PageSpacing = 800;
	
	/// <summary>
	/// Is zero-based and restored from the "SelectedPage" pref in CreateBallPages.
	/// </summary>
	public int CurrentSelectedPage = 0;
	
	/// <summary>
	/// Gives the scale and gap of the page indicator dots made in CreateBallPages.
	/// </summary>
	private float LevelIndScale = 0.5f;
	private float LevelIndSpacing = 30;
	
	public GameObject PrevButton;
	public GameObject NextButton;
	
	public UIStateToggleBtn[] SpeedStars;
	public UIStateToggleBtn[] SpinStars;
	/// <summary>
	/// Is the icon button that last chose the display ball. It is null when the ball is set from
	/// code, and then no lock plane is toggled.
	/// </summary>
	GameObject CurrentSelButton;
	
	public SpriteText GoldpinTotal;
	
	public AudioClip sfx_unlock_ball;
	public AudioClip sfx_show_buy_gp;

    /// <summary>
    /// Init shows the player's ball as part of its work, so the ball is hidden only once everything
    /// is built.
    /// </summary>
    public void Start() {
        Init();

        DisplayBall.SetActiveRecursively(false);
    }

    /// <summary>
    /// Returns at once when this ball is already shown or the name is empty. This lets the repeated
    /// calls from SetPanel and InitSelection avoid building a new instance each time.
    /// </summary>
    public void SetDisplayBall(string ballname, GameObject btn) {
        if ((((DisplayBall) != null) && ((DisplayBall.name == ballname))) || (ballname == String.Empty)) {
            return;
        }
        if (((DisplayBall) != null)) {
            UnityEngine.Object.Destroy(DisplayBall);
            DisplayBall = null;
        }
        CurrentSelButton = btn;
        PlayerPrefs.SetString("DisplayBall", ballname);
        // Needs a prefab named after the key under Resources/BowlingBalls.
        DisplayBall = UnityEngine.Object.Instantiate(Resources.Load((("BowlingBalls/" + ballname)), typeof(GameObject))) as GameObject;
        DisplayBall.transform.parent = DisplayBallParent.transform;
        DisplayBall.transform.localPosition = new Vector3();
        DisplayBall.transform.localScale = new Vector3(150, 150, 150);
        // Gravity is turned off, a RotateDrag component is added and BallController is removed, so
        // the shown model is a display copy and not a gameplay ball.
        DisplayBall.rigidbody.useGravity = false;
        DisplayBall.rigidbody.isKinematic = false;
        DisplayBall.AddComponent("RotateDrag");
        UnityEngine.Object.Destroy(DisplayBall.GetComponent("BallController"));
        DisplayBall.name = ballname;
        DisplayBall.layer = LayerMask.NameToLayer("UI");
        // Is sent to the ball and all its children. DontRequireReceiver means no error when none
        // of them handles ScaleParticles.
        DisplayBall.BroadcastMessage("ScaleParticles", 4.5f, SendMessageOptions.DontRequireReceiver);
        // The Speed and Spin strings come from ParseData. If a ball's line lacks one, GetString
        // yields an empty string and int.Parse throws.
        int speed = int.Parse(PlayerPrefs.GetString((ballname + "Speed")));
        int spin = int.Parse(PlayerPrefs.GetString((ballname + "Spin")));
        int i = 0;
        // Each row has exactly five stars, so SpinStars must hold at least five. For example, spin
        // 3 puts stars 0 to 2 in state 0 and stars 3 to 4 in state 1.
        while (i < 5) {
           
            if (i < spin) {
                SpinStars[i].SetToggleState(0); 
            } else {
                SpinStars[i].SetToggleState(1);
            }
            i++;
        }
        i = 0;
        while (i < 5) {
            if (i < speed) {
                SpeedStars[i].SetToggleState(0);
                
            } else {
                SpeedStars[i].SetToggleState(1);
            }
            i++;
        }
        // Uses the scene's LevelSettings sphere map when that object exists, otherwise this
        // component's own SphereMap; with neither, the texture is left as it is.
        ChangeCubemap cube = ((ChangeCubemap)(DisplayBall.GetComponent("ChangeCubemap")));
        if (((cube) != null)) {
            GameObject levelobj = GameObject.Find("LevelSettings");
            if (((levelobj) != null)) {
                LevelSettings levelSetting = ((LevelSettings)(levelobj.GetComponent("LevelSettings")));
                cube.changeTexture(levelSetting.SphereMap);
            } else {
                if (((SphereMap) != null)) {
                    cube.changeTexture(SphereMap);
                }
            }
        }
        // Both calls read DisplayBall or its name, so they must run after the new instance is
        // named.
        UpdateSelectButtons();
        UpdateBallSelection(ballname);
    }

    public void SelectBall() {
        string ballname = PlayerPrefs.GetString("DisplayBall");
        int i = PlayerPrefs.GetInt("CurrentPlayer");
        Debug.Log(("Select ball " + ballname));
        PlayerPrefs.SetString(("Player" + i) + "Ball", ballname);
        PlayerPrefs.SetInt(("Player" + i) + "On", 1);
    }

    public void UpdateSelectButtons() {

        GameObject obj = null;
        String ballname = DisplayBall.name;
        // Balance is purchased plus earned minus spent, and a missing key counts as 0.
        int playerPinTotal = ((PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned")) - PlayerPrefs.GetInt("skPinsSpent"));
        SpriteText gpText = ((SpriteText)(GameObject.Find("GoldpinTotal_Text").GetComponent("SpriteText")));
        // The pattern puts a comma after each digit that is followed by whole groups of three
        // digits up to the end, so 1234567 becomes "1,234,567".
        gpText.Text = Regex.Replace((playerPinTotal + string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");
        BallLock.active = false;
        // The presence of the Purchased key decides ownership; its value is never read.
        if (PlayerPrefs.HasKey((ballname + "Purchased"))) {
            obj = transform.Find("SelectBtn").gameObject;
            obj.SetActiveRecursively(true);
            
            obj = transform.Find("UnlockBtn").gameObject;
            obj.SetActiveRecursively(false);

            BallCostText.gameObject.SetActiveRecursively(false);
            
            BallCostText.Text = string.Empty;
            // The "<ball>lock" plane exists only on icons that were locked when CreateBallIcons
            // ran.
            if (((CurrentSelButton) != null) && ((CurrentSelButton.transform.Find((ballname + "lock"))) != null)) {
                obj = CurrentSelButton.transform.Find(((DisplayBall.name) + "lock")).gameObject;
                obj.renderer.enabled = false;
            }
        } else {
            obj = transform.Find("SelectBtn").gameObject;
            obj.SetActiveRecursively(false);
          
            obj = transform.Find("UnlockBtn").gameObject;
            obj.SetActiveRecursively(true);
            
            BallCostText.gameObject.SetActiveRecursively(true);
            if (((CurrentSelButton) != null) && ((CurrentSelButton.transform.Find((ballname + "lock"))) != null)) {
                obj = CurrentSelButton.transform.Find(((DisplayBall.name) + "lock")).gameObject;
                obj.renderer.enabled = true;
            }
            BallLock.active = true;
        }
    }

    /// <summary>
    /// Parses the Cost string, so a missing or non-numeric cost throws. For example, with purchased
    /// 500, earned 800 and spent 300 the balance is 1000; a cost of 750 raises spent to 1050,
    /// leaving 250.
    /// </summary>
    public void Unlock() {
        int playerPinTotal = ((PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned")) - PlayerPrefs.GetInt("skPinsSpent"));
        string ballname = DisplayBall.name;
        string cost = PlayerPrefs.GetString((ballname + "Cost"));
        int value = int.Parse(cost);
        if ((playerPinTotal >= value)) {
            Debug.Log((((("Unlock " + ballname) + " ") + cost)));
            int i = PlayerPrefs.GetInt("skPinsSpent");
            PlayerPrefs.SetInt("skPinsSpent", (value + i));
            // Must be written before UpdateSelectButtons, so the refresh swaps Unlock for Select
            // and hides the icon's lock plane.
            PlayerPrefs.SetString((ballname + "Purchased"), "1");
            UpdateSelectButtons();
            SpriteText gpText = ((SpriteText)(GameObject.Find("GoldpinTotal_Text").GetComponent("SpriteText")));
            int j = ((PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned")) - PlayerPrefs.GetInt("skPinsSpent"));
            gpText.Text = Regex.Replace((j + string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");

			GameObject gpTextObj = gpText.gameObject;
			// ignoretimescale lets iTween run the punch even while Time.timeScale is 0.
			Hashtable punchArgs = new Hashtable();
			punchArgs.Add("amount", new Vector3(0.5f, 0.5f, 0.5f));
			punchArgs.Add("time", 0.5f);
			punchArgs.Add("ignoretimescale", true);
            iTween.PunchScale(gpTextObj, punchArgs);

			if (PlayerPrefs.GetInt("SOUND") != 0)
				audio.PlayOneShot(sfx_unlock_ball);
			
        } else {

            UpdateSelectButtons();
            // Without enough pins nothing is charged; the buttons are refreshed and the
            // "Confirm_NoGP" panel is brought in.
            PanelMgr.BringInImmediate("Confirm_NoGP");
        }
    }
    
    public void Update() {
        if (((DisplayBallParent) != null)) {
            // Turns the parent of the display ball 7 degrees per second about y, frame-rate
            // independent.
            DisplayBallParent.transform.Rotate(0, ((Time.deltaTime * 7)), 0);
        }
    }

	/// <summary>
	/// Plays only when the SOUND pref is nonzero, on this object's AudioSource.
	/// </summary>
	public void PlayKaching()
	{
		if (PlayerPrefs.GetInt("SOUND") != 0)
			audio.PlayOneShot(sfx_show_buy_gp);
	}
    
    public void Init() {

        // Replaces any inspector value with the parent's UIPanelManager, and InitSelection reads
        // PanelMgr.CurrentPanel, so the parent must have one.
        PanelMgr = ((UIPanelManager)(transform.parent.GetComponent("UIPanelManager")));
		BallLock.active = false;

        Debug.Log("Init Ball Selection");
        Debug.Log((((BallDataLocation)) + " file loaded, parsing data now"));
        TextAsset file = Resources.Load(BallDataLocation, typeof(TextAsset)) as TextAsset;
        // Must run first. CreateBallPages counts BallKeys, and SetDisplayBall needs the Speed,
        // Spin, Name and Cost prefs it writes.
        ParseData(file.text);

        // Must come before the icon and indicator steps, which look up the "Page_i" objects it
        // creates.
        CreateBallPages();
        CreateBallIcons();
        CreateIndicators();

        SetPanel();

        InitSelection();
    }
    
    /// <summary>
    /// The current player's ball becomes the displayed ball. A player with none yet is shown the
    /// default ball, as the menu gives it.
    /// </summary>
    public void SetPanel() {
        if (((LevelControl) != null)) {
            LevelControl.HLBtn1();
        }
        int player = PlayerPrefs.GetInt("CurrentPlayer");
        String ballname = PlayerPrefs.GetString(("Player" + player) + "Ball");
        if ((ballname == String.Empty)) {
            ballname = "BowlingBall_1";
        }
        // Is written here as well, because SetDisplayBall returns without writing the pref when
        // the same ball is already shown.
        PlayerPrefs.SetString("DisplayBall", ballname);
        SetDisplayBall(ballname, null);
        InitSelection();
        // Is repeated here so the sphere map is applied even when SetDisplayBall returned early
        // for an unchanged ball.
        ChangeCubemap cube = ((ChangeCubemap)(DisplayBall.GetComponent("ChangeCubemap")));
        if (((cube) != null)) {
            GameObject levelobj = GameObject.Find("LevelSettings");
            if (((levelobj) != null)) {
                LevelSettings levelSetting = ((LevelSettings)(levelobj.GetComponent("LevelSettings")));
                cube.changeTexture(levelSetting.SphereMap);
            } else {
                if (((SphereMap) != null)) {
                    cube.changeTexture(SphereMap);
                }
            }
        }
    }

    public void InitSelection() {
        // Runs only when no panel is current or the ball panel is current.
        if (((PanelMgr.CurrentPanel) != null) && (PanelMgr.CurrentPanel.name != "BallSelect_Panel")) {
            return;
        }
        SetSelectedBallInd();
        UpdateBallSelectionName();
        GameObject obj = null;
        Vector3 posit = BallPages.transform.position;
        // Snaps the pages without animation. For example, page 2 gives x = -150 + 800 * 2 = 1450,
        // and y is always -75.
        posit.y = -75;
        BallPages.transform.position = posit;
        float newX = -150 + PageSpacing * CurrentSelectedPage;
        Vector3 pos = BallPages.transform.position;
        pos.x = newX;
        BallPages.transform.position = pos;
        // With a single page, both Prev and Next end up hidden.
        if ((CurrentSelectedPage == 0)) {
            PrevButton.active = false;
        } else {
            PrevButton.active = true;
        }
        if ((CurrentSelectedPage == (PageCount - 1))) {
            NextButton.active = false;
        } else {
            NextButton.active = true;
        }

        obj = null;
        BallLock.active = false;
        if (PlayerPrefs.HasKey((DisplayBall.name + "Purchased"))) {
            obj = transform.Find("SelectBtn").gameObject;
            obj.SetActiveRecursively(true);

            obj = transform.Find("UnlockBtn").gameObject;
            obj.SetActiveRecursively(false);

            BallCostText.gameObject.SetActiveRecursively(false);
            BallCostText.Text = string.Empty;
        } else {
            obj = transform.Find("SelectBtn").gameObject;
            obj.active = false;

            obj = transform.Find("UnlockBtn").gameObject;
            obj.active = true;

            BallLock.active = true;

            BallCostText.gameObject.SetActiveRecursively(true);
        }
        int player = PlayerPrefs.GetInt("CurrentPlayer");
        int playerPinTotal = ((PlayerPrefs.GetInt("skPinsPurchased") + PlayerPrefs.GetInt("skPinsEarned")) - PlayerPrefs.GetInt("skPinsSpent"));
        // Uses the same comma grouping as UpdateSelectButtons, written to the inspector-linked
        // GoldpinTotal text.
        GoldpinTotal.Text = Regex.Replace((playerPinTotal + string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");

    }
    
    /// <summary>
    /// Each dot must already exist as a child named "Page_i" under PageIndicators. It gets its
    /// index and adds its toggle button to the static IndSelectPage.PageInd collection, which all
    /// instances share.
    /// </summary>
    public void CreateIndicators() {
        GameObject parentObj = GameObject.Find("PageIndicators");
        int i = 0;
        for (i = 0; (i < PageCount); i++) {
            IndSelectPage indSelP = ((IndSelectPage)(parentObj.transform.Find(("Page_" + i)).GetComponent("IndSelectPage")));
            indSelP.PageIndex = i;
            IndSelectPage.PageInd.Add((indSelP.GetComponent("UIStateToggleBtn") as UIStateToggleBtn));
        }
    }
    
public void CreateBallPages() {

        // Rounds up. For 13 keys, 13 / 6 = 2 and 13 / 6f - 2 = 0.17 > 0, so there are 3 pages; 12
        // keys give exactly 2, and 0 keys give 0.
        PageCount = (BallKeys.Length / 6);
        if (!(((BallKeys.Length / 6f) - PageCount <= 0))) {
            PageCount = (PageCount + 1);
        }
        GameObject parentObj = GameObject.Find("PageIndicators");
        String spage;
        spage = PlayerPrefs.GetString("SelectedPage");
        int page = 0;
        for (page = 0; (page < PageCount); page++) {
            GameObject pageobj = new GameObject();
            pageobj.transform.parent = BallPages.transform;
            pageobj.name = ("Page_" + page);
            // Restores the saved page when its stored name matches, so the last viewed page
            // survives a reload.
            if ((spage == pageobj.name)) {
                CurrentSelectedPage = page;
            }
            pageobj.transform.localPosition = new Vector3((PageSpacing * page), 40, 0);

            GameObject indpageobj = UnityEngine.Object.Instantiate(PageIndicatorRef, parentObj.transform.position, parentObj.transform.rotation) as GameObject;
            indpageobj.name = pageobj.name;
            indpageobj.transform.parent = parentObj.transform;
            // Centres the dots on the parent. With 3 pages and spacing 30, the offset is 30 and
            // the x values are -30, 0 and 30.
            indpageobj.transform.localPosition = new Vector3((((page * LevelIndSpacing)) - ((LevelIndSpacing * (PageCount - 1)) / 2)), 0, 0);
            indpageobj.layer = LayerMask.NameToLayer("UI");
            indpageobj.transform.localScale = new Vector3(LevelIndScale, LevelIndScale, LevelIndScale);
        } 
    }
    
    /// <summary>
    /// Besides the player name, it re-shows the ball named in the "DisplayBall" pref, which is
    /// usually a no-op because that ball is already displayed.
    /// </summary>
    public void UpdateBallSelectionName() {
        if (((PlayerNameText) != null)) {
            PlayerNameText.Text = PlayerPrefs.GetString("Player" + PlayerPrefs.GetInt("CurrentPlayer") + "Name");
        }
        Debug.Log(("UpdateBallSelectionName - " + PlayerPrefs.GetInt("CurrentPlayer") + " : "+PlayerPrefs.GetString("Player" + PlayerPrefs.GetInt("CurrentPlayer") + "Name")));
        String ballname = PlayerPrefs.GetString("DisplayBall");
        SetDisplayBall(ballname, null);
    }
    
    public void UpdateBallSelection(string ballname) {
        Debug.Log(((PlayerPrefs.GetString((ballname + "Name")) + " ") + PlayerPrefs.GetInt((ballname + "Cost"))));
        BallNameText.Text = PlayerPrefs.GetString((ballname + "Name"));
        // Shows the cost with comma grouping, such as "12,500"; an owned ball's cost text is
        // hidden by the button refresh.
        BallCostText.Text = Regex.Replace((PlayerPrefs.GetString((ballname + "Cost")) + string.Empty), "(\\d)(?=(\\d{3})+$)", "$1,");
        BallTypeText.Text = ("TYPE: " + PlayerPrefs.GetString((ballname + "Type")));
    }
    
    /// <summary>
    /// Saves the page, marks its dot and springs BallPages to the same x that InitSelection snaps
    /// to, over 0.5 seconds.
    /// </summary>
    public void UpdateSelectedPage() {
        PlayerPrefs.SetString("SelectedPage", "Page_" + CurrentSelectedPage);
        SetSelectedBallInd();
        Hashtable moveArgs = new Hashtable();
        moveArgs.Add("x", (((PageSpacing * CurrentSelectedPage)) - 150));
        moveArgs.Add("time", 0.5f);
        moveArgs.Add("easetype", "spring");
        moveArgs.Add("ignoretimescale", true);
        iTween.MoveTo(BallPages, moveArgs);
        if ((CurrentSelectedPage == 0)) {
            PrevButton.active = false;
        } else {
            PrevButton.active = true;
        }
        if ((CurrentSelectedPage == (PageCount - 1))) {
            NextButton.active = false;
        } else {
            NextButton.active = true;
        }
    }
    
    public void SetSelectedBallInd() {
        // Finds the current dot by its name, "Page_<n>", which CreateBallPages gave it, and resets
        // every other dot.
        IndSelectPage[] inds = (IndSelectPage[])(UnityEngine.Object.FindObjectsOfType(typeof(IndSelectPage)));

        foreach(IndSelectPage ind in inds) {
            if ((ind.name == "Page_" + CurrentSelectedPage)) {
                ind.UpdateSelection();
            } else {
                ind.ResetPage();
            }
        }
    }
    
    /// <summary>
    /// Steps one page and does nothing on the last page.
    /// </summary>
    public void NextBallPage() {
        if ((CurrentSelectedPage < (PageCount - 1))) {
            CurrentSelectedPage = (CurrentSelectedPage + 1);
            UpdateSelectedPage();
        }
    }
    
    /// <summary>
    /// Steps one page and does nothing on page 0.
    /// </summary>
    public void PrevBallPage() {
        if ((CurrentSelectedPage > 0)) {
            CurrentSelectedPage = (CurrentSelectedPage - 1);
            UpdateSelectedPage();
        }
    }
    
    /// <summary>
    /// Expects lines such as "BowlingBall_1:Cost=0,Speed=3". That line writes the prefs
    /// BowlingBall_1Cost, BowlingBall_1Speed and BowlingBall_1Purchased.
    /// </summary>
    public void ParseData(string data) {
        String[] lines = data.Split("\n"[0]);
        int i = 0;
        BallKeys = new String[lines.Length];
        BallData = new String[lines.Length];
        for (i = 0; (i < lines.Length); i++) {
            // Splits on every colon but reads only the first two parts, so text after a second
            // colon is dropped.
            String[] line = lines[i].Split(":"[0]);
            String key = line[0];
            BallKeys[i] = key;
            // A blank line keeps its empty key, which CreateBallIcons skips, and holds no data.
            if ((line.Length < 2)) {
                continue;
            }
            BallData[i] = line[1];
            String[] data1 = BallData[i].Split(","[0]);
            int j;
            for (j = 0; (j < data1.Length); j++) {
                // Each pair needs an "=". Without one, dataline[1] is out of range and throws.
                String[] dataline = data1[j].Split("="[0]);
                if ((dataline[0] == "Cost")) {
                    // A cost of "0" marks the ball as owned. Purchased is only ever set here,
                    // never cleared, so an earlier unlock survives a reload.
                    if ((dataline[1] == "0")) {
                        PlayerPrefs.SetString((key + "Purchased"), "1");
                    }
                }
                // Runs on every Init, so values from the data file overwrite earlier ones each
                // time.
                PlayerPrefs.SetString((key + dataline[0]), dataline[1]);
            }
        }
    }
    
    /// <summary>
    /// Makes one icon per non-empty key and places it in a 3 by 2 grid. After each sixth icon it
    /// moves to the next "Page_n" object.
    /// </summary>
    public void CreateBallIcons() {
        GameObject parentObj = GameObject.Find("BallIndicators");
        GameObject pageObj = BallPages.transform.Find("Page_0").gameObject;
        int l = 0;
        int row = 0;
        int page = 0;
        int i = 0;
        for (i = 0; (i < BallKeys.Length); i++) {
            if ((BallKeys[i] != string.Empty)) {
                GameObject ball = UnityEngine.Object.Instantiate(Resources.Load((("BowlingBalls/" + BallKeys[i])), typeof(GameObject))) as GameObject;
                ball.rigidbody.useGravity = false;
                ball.rigidbody.isKinematic = false;
                ((ball.GetComponent("BallController") as BallController)).InitUI();
                UnityEngine.Object.Destroy(ball.collider);
                UnityEngine.Object.Destroy(ball.GetComponent("BallController"));
                if (((ball.GetComponent("ChangeCubemap")) != null)) {
                    ((ball.GetComponent("ChangeCubemap") as ChangeCubemap)).changeTexture(SphereMap);
                }
                ball.transform.localScale = new Vector3(BallIconScale, BallIconScale, BallIconScale);
                ball.transform.localPosition = new Vector3(0, 0, 40);
                ball.transform.Rotate(new Vector3(0, 250, 20));
                GameObject icon = UnityEngine.Object.Instantiate(BallIconRef, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
                icon.name = BallKeys[i];
                ball.transform.parent = icon.transform;
                ball.BroadcastMessage("ScaleParticles", 2.0F, SendMessageOptions.DontRequireReceiver);
                // The model is turned off with all its children, inside an icon built from
                // BallIconRef and named by the key.
                ball.SetActiveRecursively(false);
                // Only balls without a Purchased key get a lock plane, named "<key>lock" so
                // UpdateSelectButtons can find and toggle it.
                if (!(PlayerPrefs.HasKey((icon.name + "Purchased")))) {
                    GameObject cubeObj = GameObject.CreatePrimitive(PrimitiveType.Plane);
                    cubeObj.renderer.material = new Material(Shader.Find("Unlit/Transparent"));
                    cubeObj.renderer.material.mainTexture = (Resources.Load("Textures/lock_icon_kw", typeof(Texture2D))as Texture2D);
                    cubeObj.transform.parent = icon.transform;
                    cubeObj.transform.localScale = new Vector3(7, 7, 7);
                    cubeObj.transform.localPosition = new Vector3(0, 0, 120);
					// Sets x, then y, then z, each in its own read-modify-write, so the plane ends
					// at about (90, 0, 0) in local Euler angles.
					Vector3 angles = cubeObj.transform.localEulerAngles;
					angles.x = 90;
					cubeObj.transform.localEulerAngles = angles;
                    angles = cubeObj.transform.localEulerAngles;
                    angles.y = 0;
                    cubeObj.transform.localEulerAngles = angles;
                    angles = cubeObj.transform.localEulerAngles;
                    angles.z = 0;
                    cubeObj.transform.localEulerAngles = angles;
                    cubeObj.layer = LayerMask.NameToLayer("UI");
                    cubeObj.name = icon.name + "lock";
                    UnityEngine.Object.Destroy(cubeObj.collider);
                }
                icon.transform.parent = pageObj.transform;
                // Places the icon at x = column * 90 and y = -row * 90.
                icon.transform.localPosition = new Vector3((l * BallIconSpacing), (row * BallIconSpacing * -1));
                l = (l + 1);
                // After the third icon of a row, the row advances. When it reaches 2 (six icons),
                // the page advances, the column resets to 0 and the row is reset below.
                if ((l == 3)) {
                    row = (row + 1);
                    if (((l == 3) && (row == 2))) {
                        page = (page + 1);
                        if (((BallPages.transform.Find(("Page_" + page))) != null)) {
                            pageObj = BallPages.transform.Find(("Page_" + page)).gameObject;
                        }
                    }
                    l = 0;
                }
                if ((row == 2)) {
                    row = 0;
                }
            }
        }
    }
    
    /// <summary>
    /// Acts only while the ball panel is current. A press counts only in the lower 55% of the
    /// screen and to the right of 17% of its width.
    /// </summary>
    public void LateUpdate() {
        if ((PanelMgr == null)) {
            return;
        }
        if (((PanelMgr.CurrentPanel) == null)) {
            return;
        }

        if (PanelMgr.CurrentPanel.name != "BallSelect_Panel") {
            return;
        }

        if (Input.GetMouseButton(0)) {
            if (Input.mousePosition.y <= Camera.main.pixelHeight * 0.55f)
            {
                if (Input.mousePosition.x >= Camera.main.pixelWidth * 0.17f)
                {
                    if (!isMouseDown) {
                        isMouseDown = true;
                        LastMousePosition = Input.mousePosition;
                        MouseTimeInput = Time.time;
                    } else {
                        // On a screen 1000 px wide, a drag 200 px to the right gives delta 0.2, so
                        // the pages move 100 units left of the page's resting x.
                        float delta = ((Input.mousePosition.x - LastMousePosition.x) / Camera.main.pixelWidth);
                        float newX = ((-150 + PageSpacing * CurrentSelectedPage) - delta * 500);
                        Vector3 pos = BallPages.transform.position;
                        pos.x = newX;
                        BallPages.transform.position = pos;
                    }
                    return;
                }
            }
        }
        // Is reached on release, and also while the button is still held once the pointer leaves
        // the drag area, which ends the drag early.
        if (isMouseDown) {
            float speed = ((Input.mousePosition.x - LastMousePosition.x) / (Time.time - MouseTimeInput));
            float dragspeed = (Mathf.Clamp(Mathf.Abs(speed), 0, 4000) ); // clamps between max drag speed and min drag speed
            int changeBy = CurrentSelectedPage;
            if (!(dragspeed >= 500)) {
                // A slow drag changes pages by distance. 600 px gives (450 + 400) / 800 = 1.06,
                // which truncates to 1, while 400 px gives 0.875, which truncates to 0.
                changeBy = (((int)((((Mathf.Abs((Input.mousePosition.x - LastMousePosition.x)) * 0.75f) + (PageSpacing * 0.50f))) / PageSpacing)));
            }// maximum drag distance at 4000 is equal to 5 page changes, used for fast swipes
            else {
                // A fast drag changes pages by speed. 2000 px/s gives 2.5, which truncates to 2,
                // and the 4000 cap gives 5.
                changeBy = (((int)(((dragspeed / 4000) * 5))));
            }
            // A leftward drag (negative speed) moves to later pages and a rightward one to earlier
            // pages. The result is clamped to 0 through PageCount - 1.
            if (!(speed >= 0)) {
                changeBy = (CurrentSelectedPage + changeBy);
            } else {
                changeBy = (CurrentSelectedPage - changeBy);
            }
            CurrentSelectedPage = Mathf.Clamp(changeBy, 0, PageCount - 1);
            UpdateSelectedPage();
            isMouseDown = false;
        }
    }
}
