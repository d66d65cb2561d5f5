/*
 * Runs one bowling turn from the player's side. Start loads the chosen level additively, then Init
 * finds the scene objects, and Ready/UnPause spawn a ball configured from PlayerPrefs and lift it
 * with a tween whose completion puts LevelController into "Hold". The entry methods Hold, Moving,
 * Aiming and Charging each put a per-frame handler into curFunctionUpdate, which Update invokes.
 * Those handlers read the pointer and request the next LevelController state with setState. Throw
 * turns the recorded drag into a speed and a spin for the ball's BallController, and LateUpdate
 * keeps the camera and aim arrows on the player's x.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PlayerController : MonoBehaviour 
{
	/// <summary>
	/// Found only after the additive level load in Start; Update and DrawDebugInfo return early
	/// while it is still null.
	/// </summary>
	private LevelController LevelControl;
	
	//camera view
	public Camera View;
	
	//boolean tests
	public bool FollowBall=true;
	/// <summary>
	/// Read through IsUIUp together with the level's pause flag; the entry methods and Throw do
	/// nothing while it is true.
	/// </summary>
	private bool UI_IsUp;
	
	//player ball dragging controller
	public GameObject BowlingBall;

	//collider
	private Collider BallDragPlaneCollider;
	
	//trail effect
	public TrailRenderer TrailEffect;
	
	//stop plane
	public GameObject BallStopPlane;
	
	//record arrow path
	public bool RecordingSet=false;
	
	//animation speed divisors
	private float MassRangeMin=35000;
	/// <summary>
	/// The mass and spin ranges are each split into five steps in Awake, and UnPause picks a step
	/// from the ball's stored speed and spin types.
	/// </summary>
	private float MassRangeMax=60000;
	private float MassRangeInc=0;
	private float SpinRangeMin=25;
	private float SpinRangeMax=200;
	private float SpinRangeInc=0;
	/// <summary>
	/// Seconds passed to Invoke before TurnOffMouseEffect hides the trail.
	/// </summary>
	private float TrailDelay=1;
	
	public Tutorial TutorialObj;
	//amount to move object to mouse point
	private float BallStartPositionZ=0;
	/// <summary>
	/// The ball's local rest offset under the player; liftBall starts it 50 lower and LowerBall
	/// sends it 50 lower before destroying it.
	/// </summary>
	private Vector3 BallOffsetPosition=new Vector3(0,-25,0);
	private Vector2 BallHoldOffsetPosition = new Vector2(4,4);
	private float BallHoldOffsetDim=100;
	/// <summary>
	/// World-x limit used both for the player's shuffle in onMoving and for the ball's drag in
	/// onCharging.
	/// </summary>
	private float MaxPlayerOffset=75;
	/// <summary>
	/// Units per second, multiplied by Time.deltaTime and by onMoving's small-movement scale.
	/// </summary>
	private float PlayerMovementSpeed=150;
	/// <summary>
	/// Ball position minus the drag-plane hit point, taken on press so the ball keeps its distance
	/// from the pointer instead of jumping onto it.
	/// </summary>
	private Vector3 BallDragOffset=new Vector3(0,0,0);
	
	private float CurSpeed;
	private float LiftedPos;
	private float LowerPos;

	//relation screen sizes
	private float CamWidth_Div2;
	/// <summary>
	/// The screen sizes are cached by updateScreenDim, which each entry method calls before its
	/// handler uses them.
	/// </summary>
	private float CamHeight_Div2;
	private float CamCushion = 0;
	private float CamWidth;
	private float CamHeight;
	/// <summary>
	/// Fractions of screen height used by onHold: presses up to 30% start Moving, presses from 30%
	/// up to half height plus 30% start Aiming.
	/// </summary>
	private float MovementScreenSpace=0.3f;
	private float AimScreenSpace=0.3f;
	
	//final aim
	private float MaxAngle=1;
	/// <summary>
	/// Quaternion-y change per pixel of horizontal pointer travel per second; onAiming lowers it to
	/// 0.005 on iPhone.
	/// </summary>
	private float PlayerAngleSpeed=0.05f;
	private float HandScaleSpeed=0.2f;
	private float DefaultAxis;
	
	//default cam settings
	private Vector3 DefCamPosition;
	/// <summary>
	/// The camera's transform is captured once in Init and restored by resetTranslations before
	/// each new ball.
	/// </summary>
	private Quaternion DefCamRotation;
	private Vector3 DefCamEuler;
	
	//special UI
	public UIBtnChangePanel PowerUpBtn;
	
	//player ID and in play balls
	public int InPlayBalls = 0;
	
	//mouse points
	private Vector2 heldMousePos = new Vector2();
	/// <summary>
	/// lastMousePos is the pointer from the previous handled frame, firedPoint the pointer at
	/// release, and firedTime the Time.time of the throw.
	/// </summary>
	private Vector2 lastMousePos = new Vector2();
	private Vector2 firedPoint = new Vector2();
	private float firedTime=0;
	
	//cam follow
	private Transform camFollow;
	
	//determine relative mouse change
	private Vector2 relMouseScale = new Vector2();
	/// <summary>
	/// Previous frame's button state; comparing it with the current state detects a press or
	/// release edge.
	/// </summary>
	private bool lastMouseButton = false;
	private Ray mouseClickRay;
	private RaycastHit mouseHit;
	
	//players look at limiter
	private float MaxPlayerLookAt=180;
	
	//arcs
	private GameObject Parent_Player_Arrows;
	private GameObject Parent_Dir_Arrow;
	/// <summary>
	/// Largest distance of the pointer from the aim line seen during the current charge, with
	/// MousePosArc the pointer position where it happened; Throw turns the maximum into spin.
	/// </summary>
	private float MousePosArcMax=0;
	private Vector2 MousePosArc = new Vector2();
	private bool MouseArcLeftSide = false;
	
	//bool update state system
	private System.Action curFunctionUpdate;
	
	//ball click
	public GameObject BallClick;
	
	//thrown state
	private bool Thrown;
	
	/// <summary>
	/// Game time starts frozen, so the tweens in Ready, liftBall, LowerBall and the arrow fades
	/// pass ignoretimescale to keep running.
	/// </summary>
	public void Awake()
	{
		//set time
		Time.timeScale=0;
		
		//set ball range
		MassRangeInc=(MassRangeMax-MassRangeMin)/5.0f;
		// With the defaults this gives steps of (60000-35000)/5 = 5000 for mass and (200-25)/5 =
		// 35 for spin.
		SpinRangeInc=(SpinRangeMax-SpinRangeMin)/5.0f;
	}
	
	/// <summary>
	/// Runs as a coroutine: Init and LevelController.Init start only after the level scene has
	/// finished loading, because both look up objects that belong to it.
	/// </summary>
	public IEnumerator Start()
	{
		//load the selecetd  level
		string LevelSel=PlayerPrefs.GetString("SelectedLevel");
		Debug.Log("Loading level complete: "+LevelSel);
		// The additive load keeps this object alive and adds the level's objects next to it.
		AsyncOperation async = Application.LoadLevelAdditiveAsync(LevelSel);
		yield return async;
				
		//initiate level controller and scripts
		LevelControl=GameObject.Find("LevelController").GetComponent(typeof(LevelController)) as LevelController;
		Init();
		LevelControl.StartCoroutine(LevelControl.Init());
	}
	
	/// <summary>
	/// Reads the selected level name and whether a "&lt;level&gt;Downloaded" key exists, and logs
	/// both.
	/// </summary>
	public void LoadLevelAsset()
	{
		string CurLevel=PlayerPrefs.GetString("SelectedLevel");
		bool Downloaded=PlayerPrefs.HasKey(CurLevel+"Downloaded");
		Debug.Log("Begin loading level complete: "+CurLevel+" Has Downloaded:"+Downloaded);
		if(Downloaded)
		{
		}
		
	}
	
	public void Init()
	{
		Debug.Log("Init Player Controller");
		// Stays disabled, so Update and LateUpdate do not run until UnPause turns it back on.
		enabled=false;
		View=GameObject.Find("Player_View").camera;
		TrailEffect.enabled=false;
		BallDragPlaneCollider=GameObject.Find("BallDragPlane").GetComponent("Collider") as Collider;
		BallStopPlane=GameObject.Find("BallStopPlane");
		// Places the player 50 below and 275 behind the camera on z; DefaultAxis then stores that
		// x for resetTranslations.
		transform.position=View.transform.position-new Vector3(0,50,275);
		DefCamPosition=View.transform.localPosition;
		DefCamEuler=View.transform.eulerAngles;
		DefCamRotation=View.transform.localRotation;
		DefaultAxis=transform.position.x;
		Parent_Player_Arrows=GameObject.Find("Parent_Aim").gameObject;
		Parent_Dir_Arrow=GameObject.Find("Player_Dir_Arrow").gameObject;
		hideAllArrows();
	}
	
	public bool IsUIUp(){return UI_IsUp || LevelControl.GetIsGamePaused();}
	public void StopCamFollow()
	{
		View.GetComponent<SmoothFollowLocked>().SetTarget(null);
		camFollow=null;
	}
	/// <summary>
	/// Restores the camera's saved transform, puts the player back on DefaultAxis, and zeroes the
	/// x, y and z components of the player's rotation quaternion one at a time. That removes the
	/// yaw added in onAiming.
	/// </summary>
	public void resetTranslations()
	{
		StopCamFollow();
		View.transform.localPosition=DefCamPosition;
		View.transform.eulerAngles=DefCamEuler;
		View.transform.localRotation=DefCamRotation;
		Vector3 PlayerPos=transform.position;
		PlayerPos.x=DefaultAxis;
		transform.position=PlayerPos;
		Quaternion PlayerRot=transform.rotation;
		PlayerRot.x=0;
		transform.rotation=PlayerRot;
		PlayerRot=transform.rotation;
		PlayerRot.y=0;
		transform.rotation=PlayerRot;
		PlayerRot=transform.rotation;
		PlayerRot.z=0;
		transform.rotation=PlayerRot;
	}
	
	public void updateScreenDim()
	{
		// pixelWidth and pixelHeight are integers, so the halves use integer division: a width of
		// 1025 gives 512.
		CamWidth_Div2=Camera.main.pixelWidth/2;
		CamCushion=Camera.main.pixelWidth*0.20f;
		CamWidth=Camera.main.pixelWidth;
		CamHeight_Div2=Camera.main.pixelHeight/2;
		CamHeight=Camera.main.pixelHeight;
	}
	
	public void ResetPlayer()
	{
		// Advances the tutorial counter before starting the next ball.
		TutorialObj.IncreaseCounter();
		Ready();
	}
	
	public void ResetFrame(){ResetPlayer();}
	
	/// <summary>
	/// Resets per-ball state and the camera, shows the power-up button, then calls UnPause, which
	/// spawns the new ball.
	/// </summary>
	public void Ready()
	{
			//update dims always
			updateScreenDim();
			
			//new vector pos
			MousePosArc=new Vector2(CamWidth_Div2,0);
			// The arc and held point start at the bottom centre of the screen until a charge
			// records a real press point.
			heldMousePos=MousePosArc;
			
			//set up state system
			UI_IsUp=false;
			
			//turn on the PowerUpBtn
			PowerUpBtn.gameObject.SetActiveRecursively(true);
			iTween.FadeTo(PowerUpBtn.gameObject,new Hashtable{{"alpha",1},{"time",0.5f},{"easetype","linear"},{"ignoretimescale",true}});
			
			//track rolls
			Debug.Log("Ready");
			
			//bool pausing vars
			hideAllArrows();
			// Clearing the handler first means no handler from the last ball runs while the new
			// one is spawning.
			curFunctionUpdate=null;
			resetTranslations();
			UnPause();
	}
	
	/// <summary>
	/// Fades the arrows, detaches BallClick so it is not destroyed with the ball, and tweens the
	/// ball down; BallLowered destroys it when the tween finishes.
	/// </summary>
	public void LowerBall()
	{
			fadeOutAllArrows();
			
			//reset parent of the click ball
			BallClick.transform.parent=null;
		
			//lower ball and destroy
			iTween.MoveTo(BowlingBall,new Hashtable{{"y",BallOffsetPosition.y-50},{"islocal",true},{"time",0.5f},{"easetype","spring"},{"ignoretimescale",true},{"oncomplete","BallLowered"},
													{"oncompletetarget",this.gameObject}});
	}
	public void BallLowered()
	{
			// The null check covers UnPause calling this before the first ball exists.
			if(BowlingBall)Destroy(BowlingBall.gameObject);
	}
	public void liftBall()
	{
			//reset ball position and lift
			BowlingBall.transform.localPosition=BallOffsetPosition;
			
			//lower ball orientation
			Vector3 LoweredPos=BowlingBall.transform.localPosition;
			// With the default offset the ball starts at local y -75 and springs up to -25.
			LoweredPos.y-=50;
			
			//apply new pos
			BowlingBall.transform.localPosition=LoweredPos;
			
			//reset controller
			(BowlingBall.GetComponent("BallController") as BallController).Player=this;
			
			//move the ball	
			iTween.MoveTo(BowlingBall,new Hashtable{{"y",BallOffsetPosition.y},{"islocal",true},{"time",0.5f},{"easetype","spring"},{"oncomplete","ReadyToThrow"},{"oncompletetarget",this.gameObject},{"ignoretimescale",true}});
	}
	public void ReadyToThrow()
	{
		fadeInAllArrows();
		// Saved so QuickReset can return the ball to the z it had when it became ready.
		BallStartPositionZ=BowlingBall.transform.localPosition.z;
		LevelControl.setState("Hold");
	}
	
	/// <summary>
	/// Puts the ball back at local x 0, centred on the player.
	/// </summary>
	public void updateBallPos()
	{
		//center the ball on the x axis
		Vector3 BallPos=BowlingBall.transform.localPosition;
		BallPos.x=0;
		BowlingBall.transform.localPosition=BallPos;
	}
	
	//this is the set up of the level
	public void UnPause()
	{
		UI_IsUp=false;
		Thrown = false;
		//start up all the controller
		int PlayerNum = PlayerPrefs.GetInt("CurrentPlayer");
		string BallType = PlayerPrefs.GetString("Player"+PlayerNum+"Ball");
		int speedType =
		int.Parse(PlayerPrefs.GetString(BallType+"Speed"));
		int spinType = int.Parse(PlayerPrefs.GetString(BallType+ "Spin"));
		
		// Destroys the previous ball, if any, before the field points at the new one.
		BallLowered();
		BowlingBall=Instantiate(Resources.Load("BowlingBalls/"+BallType,typeof(GameObject)),new Vector3(),transform.rotation) as GameObject;
		// BallClick follows the new ball at a fixed local offset; onHold raycasts against its
		// collider to decide whether a press grabs the ball.
		BallClick.transform.parent = BowlingBall.transform;
		BallClick.transform.localPosition = new Vector3(0.06519868f,-0.1791314f,0.0693828f);
		
		//assign to level control
		LevelControl.PlayerBall = BowlingBall;
		
		//one ball in play
		InPlayBalls=1;
		
		//load new components
		BallController TempBC = BowlingBall.GetComponent("BallController") as BallController;

		//disable gravity on rigidbody until thrown
		BowlingBall.rigidbody.useGravity = false;
		// Kinematic and without gravity, the ball moves only with its parent and tweens until the
		// throw.
		BowlingBall.rigidbody.isKinematic = true;
		
		//whole transition of balls
		BowlingBall.gameObject.layer=8;
		// As a child of the player, the ball follows the player's shuffle in onMoving and the yaw
		// in onAiming.
		BowlingBall.transform.parent=transform;
		BowlingBall.transform.Rotate(new Vector3(0,270,0));
		BowlingBall.name="BowlingBall";
		
		TempBC.UI_Ball=false;
		TempBC.enabled=true;
		TempBC.LevelControl=LevelControl;
		// The two types select steps of the ranges: speedType 3 gives 60000 - 5000*2 = 50000, and
		// spinType 2 gives 25 + 35*2 = 95.
		TempBC.Speed=MassRangeMax-MassRangeInc*(5-speedType);
		TempBC.Spin=SpinRangeMin+SpinRangeInc*spinType;
		TempBC.Init();
		
		ChangeCubemap CbSphere=BowlingBall.GetComponent("ChangeCubemap") as ChangeCubemap;
		// The level's sphere map is applied only if the ball prefab has a ChangeCubemap component.
		if(CbSphere)CbSphere.changeTexture(LevelControl.SphereMap);
		
		// Re-enables Update, so the state handlers start running.
		enabled=true;
		
		//lifted and lower ball position
		LiftedPos=BallOffsetPosition.y;
		// With the default offset this gives -25 lifted and -35 lowered.
		LowerPos=BallOffsetPosition.y-10;
		
		//find out if follow setting is on
		if(PlayerPrefs.GetInt("FOLLOW")==1){FollowBall=true;}else{FollowBall=false;}
		
		//check for power uop
		string CurPowerUp = PlayerPrefs.GetString("CurrentPowerUp");
		// The stored power-up is a component type name; it is added only when one is set and the
		// ball does not already carry it.
		if(CurPowerUp != string.Empty && BowlingBall.GetComponent(CurPowerUp)==null)BowlingBall.AddComponent(CurPowerUp);
		
		//lift ball
		liftBall();
	}
	public void Pause()
	{
		// Disabling stops Update and LateUpdate; LowerBall then removes the ball.
		enabled=false;
		LowerBall();
	}
	/// <summary>
	/// While FollowBall is set, LateUpdate moves the player to this transform every frame.
	/// </summary>
	public void followPath(Transform cam){camFollow=cam;}
	
	/// <summary>
	/// Sets both arrows' alpha to 0 at once, with no tween, so they are hidden before any fade-in.
	/// </summary>
	public void hideAllArrows()
	{
		Color ArrowColor=Parent_Player_Arrows.renderer.material.color;
		ArrowColor.a=0;
		Parent_Player_Arrows.renderer.material.color=ArrowColor;
		ArrowColor=Parent_Dir_Arrow.renderer.material.color;
		ArrowColor.a=0;
		Parent_Dir_Arrow.renderer.material.color=ArrowColor;
	}
	/// <summary>
	/// Over 0.25 s the aim arrows fade to full alpha and the direction arrow to 0.75.
	/// </summary>
	public void fadeInAllArrows()
	{
		iTween.FadeTo(Parent_Player_Arrows,new Hashtable{{"alpha",1},{"time",0.25f},{"easetype","linear"},{"ignoretimescale",true}});
		iTween.FadeTo(Parent_Dir_Arrow,new Hashtable{{"alpha",0.75f},{"time",0.25f},{"easetype","linear"},{"ignoretimescale",true}});
	}
	public void fadeOutAllArrows()
	{
		iTween.FadeTo(Parent_Player_Arrows,new Hashtable{{"alpha",0f},{"time",0.25f},{"easetype","linear"},{"ignoretimescale",true}});
		iTween.FadeTo(Parent_Dir_Arrow,new Hashtable{{"alpha",0f},{"time",0.25f},{"easetype","linear"},{"ignoretimescale",true}});
	}
	
	//bad bool state 
	public void Gutter()
	{
		// Acts only during "Rolling", so a repeated gutter event after scoring has no effect.
		if(LevelControl.getState()!="Rolling"){return;}
		LevelControl.determineScore();
		if(FollowBall)
		{
			iTween.Stop(View.gameObject);
			// Camera tweens and following stop only when the camera was following the ball.
			View.GetComponent<SmoothFollowLocked>().StopFollow(true);
		}
	}
	
	public void playerReachedPinArea(GameObject obj)
	{
		// Set before the state check, so it becomes true even when the ball is no longer rolling.
		RecordingSet=true;
		if(LevelControl.getState()!="Rolling"){return;}
		View.GetComponent<SmoothFollowLocked>().StopFollow(true);
		LevelControl.CamReachedEnd();
		enabled=false;
	}
	
	public void ballReachedPinArea(GameObject obj)
	{
		if(LevelControl.getState()!="Rolling"){return;}
		View.GetComponent<SmoothFollowLocked>().StopFollow(true);
		// Same steps as playerReachedPinArea, but it scores and leaves the component's enabled
		// state as it is.
		LevelControl.CamReachedEnd();
		LevelControl.determineScore();
	}

	/// <summary>
	/// Starts a charge: the arc is measured from the press point, the drag offset is taken from the
	/// drag plane, and onCharging then runs each frame.
	/// </summary>
	public void Charging()
	{
		//if the ui is off and theman is not holding nor throwing
		if(IsUIUp() || LevelControl.getState()=="Throw"||LevelControl.getState()=="Rolling"){return;}
		
		TutorialObj.HideTut();
		
		//reset arc dim
		MousePosArcMax=0;
		
		//and reset the mouse clicked value
		MousePosArc=Input.mousePosition;
		heldMousePos=Input.mousePosition;
		
		//update dims
		updateScreenDim();
		
		//hide arrows
		fadeOutAllArrows();
		
		//reset drag offset
		mouseClickRay=Camera.main.ScreenPointToRay(Input.mousePosition);
		// The drag plane is hit only within 500 units; on a miss the previous BallDragOffset is
		// kept.
		if(BallDragPlaneCollider.Raycast(mouseClickRay, out mouseHit, 500))
		{
			BallDragOffset=BowlingBall.transform.position-mouseHit.point;
		}
		
		curFunctionUpdate=()=>onCharging();
	}
	public void TurnOffMouseEffect(){TrailEffect.enabled=false;}
	
	/// <summary>
	/// GUI.matrix and GUI drawing only work during an OnGUI pass, so this has to be called from
	/// one; the identity matrix undoes any GUI scaling set before.
	/// </summary>
	public void DrawDebugInfo()
	{
		if(!LevelControl){return;}
		//debug lines
		if(LevelControl.getState()=="Aiming"||LevelControl.getState()=="Charging")
		{
		Vector3 position = new Vector3(0.0f, 0.0f, 0.0f);
		Quaternion rotation = Quaternion.identity;
		Vector3 scale = new Vector3(1.0f, 1.0f, 1.0f);
		Matrix4x4 svMat = Matrix4x4.TRS(position, rotation, scale);
		GUI.matrix = svMat;
		DebugDrawAimLine();
		DrawSpinFactor();
		DrawCurMouse();
		}
	}
		
	public void DebugDrawAimLine()
	{
		Vector3 Forward = transform.forward;
		Forward.Normalize();
		// Screen y is flipped into GUI space (origin top-left); the line runs from the held point
		// to the top edge, shifted sideways by the player's forward.x times twice the screen
		// width.
		GuiHelper.DrawLine(new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y),new Vector2(heldMousePos.x+Forward.x*CamWidth*2,0),Color.white,5);
	}
	
	public void DrawSpinFactor()
	{
		// Draws the red line from the held point to the furthest arc point only when the two are
		// apart.
		if(Vector2.Distance(new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y),new Vector2(MousePosArc.x,CamHeight-MousePosArc.y))!=0)
		GuiHelper.DrawLine(new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y),new Vector2(MousePosArc.x,CamHeight-MousePosArc.y),Color.red,2);
	}
	
	public void DrawCurMouse()
	{
		if(Vector2.Distance(new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y),new Vector2(Input.mousePosition.x,CamHeight-Input.mousePosition.y))!=0)
		GuiHelper.DrawLine(new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y),new Vector2(Input.mousePosition.x,CamHeight-Input.mousePosition.y),Color.green,1);
	}
	
	/// <summary>
	/// Measures the pointer's distance from the same aim line that DebugDrawAimLine draws, using
	/// Mathfx.segmentDistToVector2, and keeps the largest value together with where it occurred.
	/// </summary>
	public void DetermineArcSpin()
	{
		Vector3 Forward = transform.forward;
		Forward.Normalize();
		Vector2 ArrowLine1 = new Vector2(heldMousePos.x,Camera.main.pixelHeight-heldMousePos.y);
		Vector2 ArrowLine2 = new Vector2(heldMousePos.x+Forward.x*CamWidth*2,0);
		Vector2 refDist = new Vector2(Input.mousePosition.x,CamHeight-Input.mousePosition.y);
		float Distance = Mathfx.segmentDistToVector2(ArrowLine1,ArrowLine2,refDist);
		if(Distance>MousePosArcMax)
		{
			MousePosArcMax=Distance;
			MousePosArc=Input.mousePosition;
		}
	}
	
	/// <summary>
	/// While the pointer is over the drag plane the ball follows it, and a button edge cancels
	/// through QuickReset. Off the plane, leaving near the top or sides, or releasing at or above
	/// the held point, requests "Throw". DetermineArcSpin runs on every frame except the release
	/// frame that returns early.
	/// </summary>
	public void onCharging()
	{
		//ray cast
		mouseClickRay=Camera.main.ScreenPointToRay(Input.mousePosition);
		if(BallDragPlaneCollider.Raycast(mouseClickRay, out mouseHit, 500))
		{
			// lastMouseButton holds the previous frame's state, so a difference here means the
			// button changed while the pointer is still on the plane, and the drag is cancelled.
			if(lastMouseButton!=Input.GetMouseButton(0))
			{
				QuickReset();
			}
			//if the mouse is still dragging hold it
			else
			{
			lastMousePos=Input.mousePosition;//set last mouse pos
			
			// Only z is updated on every on-plane frame.
			BowlingBall.transform.position=new Vector3(BowlingBall.transform.position.x,BowlingBall.transform.position.y,mouseHit.point.z+BallDragOffset.z);
			
			// The ball's x only follows the pointer inside ±MaxPlayerOffset, the same range the
			// player may shuffle. Its z always follows.
			if(mouseHit.point.x+BallDragOffset.x>=-MaxPlayerOffset && mouseHit.point.x+BallDragOffset.x<=MaxPlayerOffset)
			{
			BowlingBall.transform.position=new Vector3(mouseHit.point.x+BallDragOffset.x,BowlingBall.transform.position.y,BowlingBall.transform.position.z);
			
			//overwrite arc if the mouse is going back
			if(Input.mousePosition.y < heldMousePos.y)
			{
			// Moving back below the held point restarts the arc from here, so spin is measured
			// only from the lowest point of the drag.
			heldMousePos=Input.mousePosition;
			MousePosArcMax=0;
			MousePosArc=Input.mousePosition;
			}
			}
			}
		}
		else	
		{
			//if the mouse leaves through the top or the sides of the screen
			if(Input.mousePosition.y>=CamHeight*0.40f && (Input.mousePosition.y>=CamHeight*0.95f || (Input.mousePosition.x>=CamWidth*0.95f || Input.mousePosition.x<=CamWidth*0.05f)))
			{
				// Reached when the pointer is at or above 40% of the height and either in the top
				// 5% or the outer 5% on a side; on a 1000x600 screen that means y ≥ 240 and (y ≥
				// 570, x ≥ 950 or x ≤ 50).
				TrailEffect.enabled=true;
		
				LevelControl.setState("Throw");
				
			}
			else
			{
			//if the mouse is no longer clicked throw
			if(lastMouseButton != Input.GetMouseButton(0)){if(Input.mousePosition.y>=heldMousePos.y){LevelControl.setState("Throw");TrailEffect.enabled=true;return;}}
				
				// The trail is turned on whenever the pointer is off the plane, even without a
				// throw.
				TrailEffect.enabled=true;
			}
		}
		
		//update final seter
		lastMouseButton=Input.GetMouseButton(0);
		
		//get current arc
		DetermineArcSpin();
	}
	
	/// <summary>
	/// Cancels a drag. Because the ball is the player's child, moving the player to the ball's
	/// world x while the ball's local x goes to 0 leaves the ball about where the drag put it, now
	/// centred on the player. The z returns to BallStartPositionZ, and ResetHelper then goes back
	/// to "Hold".
	/// </summary>
	public void QuickReset()
	{
		//set up player drag
		curFunctionUpdate=null;
		iTween.MoveTo(gameObject,new Hashtable{{"x",BowlingBall.transform.position.x},{"time",0.5f},{"easetype","easeOutSine"},{"oncomplete","ResetHelper"},{"oncompletetarget",this.gameObject}});
		iTween.MoveTo(BowlingBall.gameObject,new Hashtable{{"x",0},{"z",BallStartPositionZ},{"islocal",true},{"time",0.5f},{"easetype","easeOutSine"}});
	}
	
	public void ResetHelper(){LevelControl.setState("Hold");fadeInAllArrows();}
	
	/// <summary>
	/// Unlike the other entry methods it has no state guard; onAiming checks the state each frame
	/// instead.
	/// </summary>
	public void Aiming()
	{
		TutorialObj.HideTut();
			
		//refresh dimensions
		updateScreenDim();
		
		//disable effect
		if(TrailEffect.enabled){Invoke("TurnOffMouseEffect",TrailDelay);}
		
		//set up func
		curFunctionUpdate=()=>onAiming();
	}
	
	/// <summary>
	/// Pointer motion to the right adds to the rotation quaternion's y and motion to the left
	/// subtracts from it. The step is scaled by pixels moved; for example 20 px at 0.05 over a 1/60
	/// s frame adds about 0.0167. Afterwards y is clamped to ±0.05.
	/// </summary>
	public void onAiming()
	{
		//if the ui is off and theman is not holding nor throwing
		if(IsUIUp() || LevelControl.getState()=="Throw"||LevelControl.getState()=="Rolling"){return;}
				
		//while the mouse is held
		if(Input.GetMouseButton(0))
		{
			
		}
		else
		{
			LevelControl.setState("Hold");
			return;
		}	
		
		float CurMouseDistDif = Mathf.Abs(Input.mousePosition.x-lastMousePos.x);
		
		// The rate set here stays in the field for the rest of the session.
		if(Application.platform==RuntimePlatform.IPhonePlayer)
		{
			PlayerAngleSpeed=0.005f;
		}
       Quaternion PlayerRot=transform.rotation;
       if(Input.mousePosition.x > lastMousePos.x)
 	   {
        // The step is applied only while y is inside the limit; the clamp below removes any
        // overshoot from that step.
        if(PlayerRot.y<=0.05f)
        {
         PlayerRot.y+=CurMouseDistDif*PlayerAngleSpeed*Time.deltaTime;
         transform.rotation=PlayerRot;
        }
       }
       else if(Input.mousePosition.x < lastMousePos.x)
	   {
        if(PlayerRot.y>=-0.05f)
        {
         PlayerRot.y-=CurMouseDistDif*PlayerAngleSpeed*Time.deltaTime;
         transform.rotation=PlayerRot;
        }
       }	
	   PlayerRot=transform.rotation;
	   if(PlayerRot.y<-0.05f){PlayerRot.y=-0.05f;transform.rotation=PlayerRot;}
	   else if(PlayerRot.y>0.05f){PlayerRot.y=0.05f;transform.rotation=PlayerRot;}
      
		// These values become the reference for the next frame's pointer delta.
		lastMouseButton=Input.GetMouseButton(0);
		lastMousePos=Input.mousePosition;
	}
	
	/// <summary>
	/// Same guard and drag-offset capture as Charging, then onMoving runs each frame.
	/// </summary>
	public void Moving()
	{
		//if the ui is off and theman is not holding nor throwing
	    if(IsUIUp() || LevelControl.getState()=="Throw"||LevelControl.getState()=="Rolling"){return;}

		TutorialObj.HideTut();
		//disable effect
		if(TrailEffect.enabled){Invoke("TurnOffMouseEffect",TrailDelay);}

		//refresh dimensions
		updateScreenDim();

		//reset drag offset
		mouseClickRay=Camera.main.ScreenPointToRay(Input.mousePosition);
		if(BallDragPlaneCollider.Raycast(mouseClickRay, out mouseHit, 500))
		{
			BallDragOffset=BowlingBall.transform.position-mouseHit.point;
		}

		//set up func
		curFunctionUpdate=()=>onMoving();
	}
	
	/// <summary>
	/// Shuffles the player along x while the button is held and returns to "Hold" on release.
	/// </summary>
	public void onMoving()
	{
		//if the ui is off and theman is not holding nor throwing
		if(IsUIUp()){return;}
				
		//while the mouse is held
		if(Input.GetMouseButton(0))
		{
			
		}
		else
		{
			LevelControl.setState("Hold");
			return;
		}	
		
		//small mouse movements move the player slower
		float MouseScaleSlower = 1.0f;
		float CurMouseDistDif = Mathf.Abs(Input.mousePosition.x-lastMousePos.x);
		// Scale by pixels moved this frame: under 10 gives 0.1, under 15 gives 0.25, under 25
		// gives 0.5, and anything more gives 1. For example 12 px at deltaTime 0.02 moves
		// 150*0.02*0.25 = 0.75 units.
		if(CurMouseDistDif<10){MouseScaleSlower = 0.1f;}
		else if(CurMouseDistDif<15){MouseScaleSlower = 0.25f;}
		else if(CurMouseDistDif<25){MouseScaleSlower = 0.5f;}
        Vector3 PlayerPos;
        if(Input.mousePosition.x > lastMousePos.x)
 	    {
        // Pointer moving right lowers world x and moving left raises it; each step stops exactly
        // at -MaxPlayerOffset or +MaxPlayerOffset.
        if(transform.position.x>MaxPlayerOffset*-1)
        {
         PlayerPos=transform.position;
         if(PlayerPos.x-PlayerMovementSpeed*Time.deltaTime*MouseScaleSlower < MaxPlayerOffset*-1)
         {
          PlayerPos.x = MaxPlayerOffset*-1;
         }
         else
         {
          PlayerPos.x-=PlayerMovementSpeed*Time.deltaTime*MouseScaleSlower;
         }
         transform.position=PlayerPos;
        }
       }
       else if(Input.mousePosition.x < lastMousePos.x)
	   {
	    //dont go past this offset
        if(transform.position.x<MaxPlayerOffset)
        {
		 //player can shuffle until it reaches these speeds then it stops
         PlayerPos=transform.position;
         if(PlayerPos.x+PlayerMovementSpeed*Time.deltaTime*MouseScaleSlower > MaxPlayerOffset)
         {
           PlayerPos.x = MaxPlayerOffset;
         }
         else
         {
           PlayerPos.x+=PlayerMovementSpeed*Time.deltaTime*MouseScaleSlower;
         }
         transform.position=PlayerPos;
        }
       }	
	
		//update mouse drag
		lastMouseButton=Input.GetMouseButton(0);
		lastMousePos=Input.mousePosition;	
	}
	
	/// <summary>
	/// Stops per-frame input handling without changing any state.
	/// </summary>
	public void CleanUp(){curFunctionUpdate=null;}
	
	/// <summary>
	/// Shows the tutorial, clears the arc maximum and starts onHold, unless a throw is under way or
	/// the UI is up.
	/// </summary>
	public void Hold()
	{
		//if the ui is off and theman is not holding nor throwing
		if(IsUIUp() || LevelControl.getState()=="Throw"||LevelControl.getState()=="Rolling"){return;}
		
		TutorialObj.PlayTutorial();
		
		//reset arc
		MousePosArcMax=0;
		
		//disable effect
		if(TrailEffect.enabled){Invoke("TurnOffMouseEffect",TrailDelay);}
		
		//set up func
		curFunctionUpdate=()=>onHold();
	}
	
	/// <summary>
	/// A held press picks the next state: first a hit on the ball's click collider means
	/// "Charging". Otherwise, on a 1000-pixel-high screen, y ≤ 300 means "Moving" and y from 300 to
	/// 800 means "Aiming", with exactly 300 going to Moving because that test runs first. A press
	/// above 800 changes nothing.
	/// </summary>
	public void onHold()
	{
		//while the mouse is held
		if(Input.GetMouseButton(0))
		{
			mouseClickRay=Camera.main.ScreenPointToRay(Input.mousePosition);
			if(BallClick.collider.Raycast(mouseClickRay, out mouseHit, 500))
			{
				LevelControl.setState("Charging");
			}
			else if(Input.mousePosition.y<=MovementScreenSpace*CamHeight){LevelControl.setState("Moving");}
			else if(Input.mousePosition.y<=CamHeight_Div2+AimScreenSpace*CamHeight)
			{
			 if(Input.mousePosition.y>=AimScreenSpace*CamHeight){LevelControl.setState("Aiming");}
			}
		}
		
		//update final seter
		lastMouseButton=Input.GetMouseButton(0);
		lastMousePos=Input.mousePosition;
	}
	
	/// <summary>
	/// Spin grows with how far from centre the release was, signed by the drag direction's x: width
	/// 1000, firedPoint.x 750 gives 250/500 = 0.5, and a direction x of 0.6 gives 0.3.
	/// </summary>
	public void Spin()
	{
		Vector2 dif = firedPoint-lastMousePos;
		dif.Normalize();
		float MiddleDist = Mathf.Abs(firedPoint.x-CamWidth_Div2);
		(BowlingBall.GetComponent("BallController") as BallController).spinBall(Mathf.Clamp(((MiddleDist/CamWidth_Div2)*dif.x),-1,1));
	}
	
	public void Throw()
	{
		// The Thrown flag allows one throw per ball until UnPause clears it.
		if(IsUIUp() || LevelControl.getState()=="Rolling"||LevelControl.getState()=="Gutter" || Thrown){return;}
		
		//get the first thrown mouse pos 
		firedPoint=Input.mousePosition;
		
		//calculate time from holding mouse button to release
		float DeltaValue = Vector2.Distance(firedPoint,lastMousePos)/Time.deltaTime;
		if(DeltaValue <= 10)
		{
		  QuickReset();
		  return;
		}
		
		TutorialObj.Disable();
		
		//fade powerupbtn
		iTween.FadeTo(PowerUpBtn.gameObject,new Hashtable{{"alpha",0},{"time",0.25f},{"easetype","linear"},{"ignoretimescale",true}});
		PowerUpBtn.gameObject.SetActiveRecursively(false);
		
		//unlink mouse from obj
		BallClick.transform.parent=null;
		
		//turn off the trail effect		
		if(TrailEffect.enabled){Invoke("TurnOffMouseEffect",TrailDelay);}
		
		RecordingSet = false;
		//set thrown bool to true
		Thrown = true;
		
		curFunctionUpdate=null;
		
		// Disabling stops Update and LateUpdate for the rest of the roll.
		enabled=false;
		LevelControl.setState("Rolling");
		LevelControl.playSound("ThumbPop_SND");
		LevelControl.Message("StartRecording");
		
		//record fired time
		firedTime=Time.time;
		
		//determining arrow spin
		float TrueSpinFactorArc = Mathf.Clamp(MousePosArcMax/CamWidth_Div2,-1,1);
		if(TrueSpinFactorArc>0.08f||TrueSpinFactorArc<-0.08f)
		{
			TrueSpinFactorArc=Mathfx.Hermite(0,1,TrueSpinFactorArc);
		}
		else{TrueSpinFactorArc=0;}
		// Releasing to the left of the last drag position makes the spin negative.
		if(lastMousePos.x>firedPoint.x){TrueSpinFactorArc*=-1;}
		
		float MouseDifPressY = Mathf.Clamp(firedPoint.y/CamHeight,0,1);
		DeltaValue=Mathf.Clamp(DeltaValue/CamHeight,0,1);
		
		//throw ball forward
		float FiredSpeed = Mathf.Clamp(DeltaValue*MouseDifPressY,0.5f,1);
		
		Vector3 Forward = transform.forward;
		BallController TempController = BowlingBall.GetComponent("BallController") as BallController;
		TempController.fireBall(FiredSpeed,Forward);
		TempController.spinBall(TrueSpinFactorArc);
		
		// Turns the camera to Euler (5, 180, 0) over one second while following begins.
		iTween.RotateTo(View.gameObject,new Hashtable{{"x",5},{"y",180},{"z",0},{"time",1},{"easetype","easeInOutSine"}});
		TargetFollow(BowlingBall.transform);
	}

	public void TargetFollow(Transform obj)
	{
		// Following starts only when the FOLLOW setting was on at UnPause.
		if(FollowBall){View.GetComponent<SmoothFollowLocked>().SetTarget(obj);}
	}
	
	public Transform GetTargetFollow()
	{return View.GetComponent<SmoothFollowLocked>().GetTarget();}
	
	public bool GetTargetFollowLocked()
	{return View.GetComponent<SmoothFollowLocked>().IsLockedOn();}
	
	public void Update()
	{
		
		if(!LevelControl) { return; }
		
		//update func
		if(curFunctionUpdate != null) { curFunctionUpdate.Invoke(); }
		
		// In the editor only, D, S and A send pin test messages to the level; only one key is
		// handled per frame.
		if(Application.isEditor)
		{
			if(Input.GetKeyDown(KeyCode.D))
			{
			Debug.Log("Pressing the knockdown key.");
			LevelControl.Message("KnockDownPins");
			}
			//TEST PURPOSE
			else if(Application.isEditor&& Input.GetKeyDown(KeyCode.S))
			{
			Debug.Log("Pressing the split key.");
			LevelControl.Message("SplitPins");
			}
			else if(Application.isEditor&& Input.GetKeyDown(KeyCode.A))
			{
			Debug.Log("Pressing the drop 9 key.");
			LevelControl.Message("DropNine");
			}
		}
	}

	public void LateUpdate()
	{	
	// Runs only while the component is enabled, which is from UnPause until Throw, Pause or
	// playerReachedPinArea. Only x is copied to the camera and the aim arrows, so their height and
	// depth stay as they are.
	if(camFollow && FollowBall){transform.position=camFollow.position;}
	if(View)
	{
		Vector3 ViewPos=View.transform.position;
		ViewPos.x=transform.position.x;
		View.transform.position=ViewPos;
		Vector3 ArrowPos=Parent_Player_Arrows.transform.position;
		ArrowPos.x=transform.position.x;
		Parent_Player_Arrows.transform.position=ArrowPos;
	}
	
	}
}
