/*
 * Turns on-screen touch buttons into driving inputs on the CarControl component of the same
 * object, and switches between start, about, controls and pause screens by moving their objects
 * along x, with 0 shown and -10 hidden. Awake fetches CarControl. Start sets its brake and
 * handbrake to 0 and gear to 1, silences audio, and stretches four full-screen images to the
 * Android display size read through JNI. Each Update first eases throttle, brake and steering
 * toward targets set by held-button flags. It then scans the touches: some buttons act on Began,
 * others record a fingerId and act when that finger Ends. pauseGame is shared by the Escape/Menu
 * keys and the pause button.
 */
using System;
using UnityEngine;

[System.Serializable]

public class CarExternalInput : MonoBehaviour {
	
	//define publicly exposed GUI objects
	public GameObject touchControls;
	
	public GUITexture leftButton; 
	public GUITexture rightButton;
	public GUITexture cam1Button;
	public GUITexture breakButton;
	public GUITexture eBreakButton;
	public GUITexture goButton;
	public GUITexture reverseButton;
	public GUITexture flipButton;
	public GUITexture pauseButton;
	public GUITexture muteButton;
	
	
	public GameObject startScreen;
	public GUITexture startImage;
	public GUITexture startButton;
	public GUITexture aboutButton;
	public GUITexture controlsButton;
	
	public GameObject pauseScreen;
	public GUITexture pauseImage;
	public GUITexture resumeButton;
	public GUITexture resetButton;
	public GUITexture exitButton;
	public GUITexture controls2Button;
	
	public GameObject aboutScreen;
	public GUITexture aboutImage;
	
	public GameObject controlsScreen;
	public GUITexture controlsImage;
	
	
	public CameraControl MainCamera;
	public Camera MapCamera;
	public Camera fixedCam1;
	public Camera fixedCam2;
	
	public GUIText output;
	
	/// <summary>
	/// Set in Awake by GetComponent. Start and Update dereference it without a check, so this
	/// object must carry a CarControl.
	/// </summary>
	protected CarControl m_CarControl; // Reference to CarControl
	
	private bool displayOptions = false;	
	
	/// <summary>
	/// 6 is a first-frame marker: the first Update replaces it with 1 and switches the main camera.
	/// </summary>
	private int curCam = 6;
	private int curFixedCam = 0;
	
	/// <summary>
	/// Smoothed inputs stepped once per frame, not scaled by deltaTime, so ramp times depend on
	/// frame rate. goVal needs 20 frames to go from 0 to 1, and breakVal needs 10.
	/// </summary>
	private float goVal = 0;
	private float breakVal = 0;
	private float steerVal = 0;
	
	private bool muted = false;
	
	/// <summary>
	/// tc counts frames once Time.time passes 0.5, so tc == 1 holds on exactly one frame.
	/// </summary>
	private int restarts = 0;
	private int tc = 0;
	
	private bool isGo = false;
	private bool isRev = false;
	private bool isBreak = false;
	private bool isLeft = false;
	private bool isRight = false;
	
	/// <summary>
	/// Each holds the fingerId of the touch that began on its button, or -1 when none is tracked.
	/// Only an Ended touch with that id releases it.
	/// </summary>
	private int goFid = -1;
	private int brFid = -1;
	private int ebrFid = -1;
	private int revFid = -1;
	private int leftFid = -1;
	private int rightFid = -1;
	private int startFid = -1;
	private int resumeFid = -1;
	
	private int aboutFid = -1;
	private int controlsFid = -1;
	
	/// <summary>
	/// csFid stores fingerId + 200, and the release test adds the same offset, so matching still
	/// works per finger.
	/// </summary>
	private int asFid = -1;
	private int csFid = -1;
	
	//INITIALIZE
	public virtual void Awake ()
	{
		m_CarControl = GetComponent (typeof(CarControl)) as CarControl;
	}
	
	public virtual void Start ()
	{
		m_CarControl.brakeInput = 0;
		m_CarControl.handbrakeInput = 0;
		m_CarControl.gearInput = 1;
		// Audio stays silent until the start button, or the restart path after a reset, raises it.
		AudioListener.volume = 0;
		
		
		// Reads the current activity's default display metrics through JNI. Only widthPixels and
		// heightPixels are used below.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaClass dm = new AndroidJavaClass("android.util.DisplayMetrics");
		AndroidJavaObject d = new AndroidJavaObject("android.util.DisplayMetrics");
		AndroidJavaObject obj_Activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
	 
		AndroidJavaObject obj_WindowManager = obj_Activity.Call<AndroidJavaObject>("getWindowManager");
   		AndroidJavaObject obj_Display = obj_WindowManager.Call<AndroidJavaObject>("getDefaultDisplay");
    
    	obj_Display.Call("getMetrics", d);
    
    	float density = d.Get<float>("density");
    	float dpi = d.Get<int>("densityDpi");
    	int height = d.Get<int>("heightPixels");
    	int width = d.Get<int>("widthPixels");
    	float sdensity = d.Get<float>("scaledDensity");
    	float xdpi = d.Get<float>("xdpi");
    	float ydpi = d.Get<float>("ydpi");
    	
    	// Pixels divided by dots per inch: 1080 px at 440 xdpi is about 2.45 inches.
    	float x = width / xdpi; // physical width in inches
    	float y = height / ydpi; // physical height in inches
    	float su = Mathf.Sqrt(x * x + y * y); //physical size in inches
		
		Rect inset;
		
		// pixelInset is a struct property, so each field is copied, edited and assigned back. The
		// result is a width×height inset centred on the texture's position. For 1920×1080 that is
		// (-960, -540, 1920, 1080). width/2 is integer division, so an odd 1081 gives 540.
		inset = startImage.pixelInset;
		inset.width = width;
		startImage.pixelInset = inset;
		inset = startImage.pixelInset;
		inset.height = height;
		startImage.pixelInset = inset;
		inset = startImage.pixelInset;
		inset.x = -1*(width/2);
		startImage.pixelInset = inset;
		inset = startImage.pixelInset;
		inset.y = -1*(height/2);
		startImage.pixelInset = inset;
		
		
		inset = pauseImage.pixelInset;
		inset.width = width;
		pauseImage.pixelInset = inset;
		inset = pauseImage.pixelInset;
		inset.height = height;
		pauseImage.pixelInset = inset;
		inset = pauseImage.pixelInset;
		inset.x = -1*(width/2);
		pauseImage.pixelInset = inset;
		inset = pauseImage.pixelInset;
		inset.y = -1*(height/2);
		pauseImage.pixelInset = inset;
		
		inset = aboutImage.pixelInset;
		inset.width = width;
		aboutImage.pixelInset = inset;
		inset = aboutImage.pixelInset;
		inset.height = height;
		aboutImage.pixelInset = inset;
		inset = aboutImage.pixelInset;
		inset.x = -1*(width/2);
		aboutImage.pixelInset = inset;
		inset = aboutImage.pixelInset;
		inset.y = -1*(height/2);
		aboutImage.pixelInset = inset;
		
		inset = controlsImage.pixelInset;
		inset.width = width;
		controlsImage.pixelInset = inset;
		inset = controlsImage.pixelInset;
		inset.height = height;
		controlsImage.pixelInset = inset;
		inset = controlsImage.pixelInset;
		inset.x = -1*(width/2);
		controlsImage.pixelInset = inset;
		inset = controlsImage.pixelInset;
		inset.y = -1*(height/2);
		controlsImage.pixelInset = inset;
	}
	
	public virtual void OnEndGame ()
	{
		// Disabling the component stops Unity calling Update and OnGUI, so the car inputs are no
		// longer written.
		enabled = false;
	}
	

	
	
	//DRAW GUI
	public virtual void OnGUI ()
	{
		

		//media button displays
		if (displayOptions)  {
		// The button is drawn only while displayOptions is true, and clicking it clears the flag.
		if(  GUILayout.Button("Multitouch: ", GUILayout.MinHeight(40))  ){
	    	displayOptions = false;
		}
		}
		
	}
	
	
	
	
	
	public virtual void Update ()
	{
		
		// Time.time counts from game start and is not reset by LoadLevel. After a reset reload,
		// the first Update already sees restarts = 1 and tc = 1, skips the first-run branch and
		// takes the restart branch.
		if(Time.time > 0.5f)
		{
			restarts = 1;
			tc += 1;
		}
		
    	// First run: show the start screen and hide the touch controls.
    	if(restarts == 0){
    		SetPositionX(startScreen, 0);
    		SetPositionX(touchControls, -10);
    		restarts += 1;
    		output.text = "FirstRun";
    	}else if(restarts == 1 && tc == 1){
    		// On a reload the start screen does not sit at x = 0, so the game resumes straight
    		// into driving with normal time and sound.
    		if(startScreen.transform.position.x != 0){
    			SetPositionX(touchControls, 0);
    			Time.timeScale = 1.0f;
    			AudioListener.volume = 1;
    			output.text = "Restart";
    		}
    	}
    	
    	// Gear is forced to 1 every frame; reverse is done through a negative motorInput instead.
    	m_CarControl.gearInput = 1;
		if(curCam == 6)
		{
			curCam = 1;
			MainCamera.SwitchTo(curCam);
		}
		
		
		if(isGo)
		{
			goVal += 0.05f;
			if(goVal >= 1) goVal = 1;
		}else
		{
			goVal -= 0.05f;
			if(goVal <= 0) goVal = 0;
		}
		
		// While reverse is held the motor is -1 whatever goVal is, and goVal keeps ramping
		// underneath.
		if(!isRev) m_CarControl.motorInput = goVal;
		else m_CarControl.motorInput = -1;
		
		if(isBreak)
		{
			breakVal += 0.1f;
			if(breakVal >= 1) breakVal = 1;
		}
		else
		{
			breakVal -= 0.1f;
			if(breakVal <= 0) breakVal = 0;
		}
		
		m_CarControl.brakeInput = breakVal;
		
		// Pressing a direction snaps any opposite lock to 0 before stepping 0.05. With both held
		// from 0, left gives -0.05, then right resets it to 0 and adds 0.05. It stays at 0.05 each
		// frame after that, so right wins.
		if(isLeft)
		{
			if(steerVal > 0) steerVal = 0;
			steerVal -= 0.05f;
			if(steerVal <= -1) steerVal = -1;
		}
		
		if(isRight)
		{
			if(steerVal < 0) steerVal = 0;
			steerVal += 0.05f;
			if(steerVal >= 1) steerVal = 1;
		}
		
		// Returns to centre at 0.08 per frame and snaps to 0 within 0.03: 0.1 becomes 0.02, then
		// 0. Zero goes through the else branch: 0 + 0.08 ≥ -0.03 gives 0 again.
		if(!isLeft && !isRight)
			if(steerVal > 0)
			{
				steerVal -= 0.08f;
				if(steerVal <= 0.03f) steerVal = 0;
			}
			else
			{
				steerVal += 0.08f;
				if(steerVal >= -0.03f) steerVal = 0;
			}
		
		m_CarControl.steerInput = Mathf.Clamp(steerVal, -1, 1);
		
		
		// Both keys go through pauseGame, which quits instead of pausing while the start screen is
		// shown.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			pauseGame();
		}
		
		//Touch Controls
		if(Input.touchCount > 0)
		{
			// Every touch is tested against every button in one pass. Exit, reset, pause, mute,
			// flip and camera act on Began. About, controls, resume and start act when the same
			// finger Ends, wherever it lifts. The driving buttons set a flag on Began and clear it
			// on Ended.
			for(var i =0; i < Input.touches.Length; i++)
			{
				if(Input.touches[i].phase == TouchPhase.Began && exitButton.HitTest(Input.touches[i].position))
				{	
					Application.Quit();
				}
				if(Input.touches[i].phase == TouchPhase.Began && resetButton.HitTest(Input.touches[i].position))
				{
					resetButton.gameObject.active = false;
					// Reloads the scene; the new instance's first Update then takes the restart
					// branch.
					Application.LoadLevel("Driftkhana-001-optim");
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && aboutButton.HitTest(Input.touches[i].position))
				{
					aboutFid = Input.touches[i].fingerId;
				}else if(Input.touches[i].fingerId == aboutFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					SetPositionX(aboutScreen, 0);
					SetPositionX(startScreen, -10);
					
					aboutFid = -1;
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && aboutImage.HitTest(Input.touches[i].position))
				{
					asFid = Input.touches[i].fingerId;
				}else if(Input.touches[i].fingerId == asFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					SetPositionX(aboutScreen, -10);
					SetPositionX(startScreen, 0);
					
					asFid = -1;
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && controlsButton.HitTest(Input.touches[i].position))
				{
					controlsFid = Input.touches[i].fingerId;
				}else if(Input.touches[i].fingerId == controlsFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					SetPositionX(controlsScreen, 0);
					SetPositionX(startScreen, -10);
					
					controlsFid = -1;
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && controlsImage.HitTest(Input.touches[i].position))
				{
					csFid = Input.touches[i].fingerId + 200;
				}else if(Input.touches[i].fingerId+200 == csFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					SetPositionX(controlsScreen, -10);
					SetPositionX(startScreen, 0);
					
					csFid = -1;
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && pauseButton.HitTest(Input.touches[i].position))
				{
					pauseGame();
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && muteButton.HitTest(Input.touches[i].position))
				{
					// Toggles between exactly 0 and 1. muted records the player's choice so that
					// pause and resume leave a muted game silent.
					if(AudioListener.volume == 1)
					{AudioListener.volume = 0; muted = true;}
					else
					{AudioListener.volume = 1; muted = false;}
				}
				
				
				if(Input.touches[i].phase == TouchPhase.Began && resumeButton.HitTest(Input.touches[i].position))
				{
					resumeFid = Input.touches[i].fingerId;
				}else if(Input.touches[i].fingerId == resumeFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					// Resume restores normal time and brings sound back only if the player had not
					// muted it.
					Time.timeScale = 1;
					if(!muted) AudioListener.volume = 1;
					SetPositionX(pauseScreen, -10);
					SetPositionX(touchControls, 0);
					resumeFid = -1;
				}	
				
				if(Input.touches[i].phase == TouchPhase.Began && startButton.HitTest(Input.touches[i].position))
				{
					startFid = Input.touches[i].fingerId;
				}else if(Input.touches[i].fingerId == startFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					Time.timeScale = 1;
					SetPositionX(startScreen, -10);
					SetPositionX(touchControls, 0);
					// Start raises the volume unconditionally.
					AudioListener.volume = 1;
					startFid = -1;
				}	
				
				
				if(Input.touches[i].phase == TouchPhase.Began && flipButton.HitTest(Input.touches[i].position))
				{
					// Clears motion and pitch/roll while keeping yaw, then moves the car 1.6 up
					// and 1.6 along world x.
					this.gameObject.rigidbody.velocity = Vector3.zero;
					this.gameObject.rigidbody.angularVelocity = Vector3.zero;
					Vector3 angles = this.gameObject.transform.localEulerAngles;
					angles.x = 0;
					this.gameObject.transform.localEulerAngles = angles;
					angles = this.gameObject.transform.localEulerAngles;
					angles.z = 0;
					this.gameObject.transform.localEulerAngles = angles;
					this.gameObject.transform.position = this.gameObject.transform.position + new Vector3(1.6f, 1.6f, 0);
				}
				
				
				if(Input.touches[i].phase == TouchPhase.Began && leftButton.HitTest(Input.touches[i].position))
				{
					leftFid = Input.touches[i].fingerId;
					isLeft = true;
				}else if(Input.touches[i].fingerId == leftFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					isLeft = false;
					leftFid = -1;
				}
							
				if(Input.touches[i].phase == TouchPhase.Began && rightButton.HitTest(Input.touches[i].position))
				{
					rightFid = Input.touches[i].fingerId;
					isRight = true;
				}else if(Input.touches[i].fingerId == rightFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					isRight = false;
					rightFid = -1;
				}
				
				if(Input.touches[i].phase == TouchPhase.Began && goButton.HitTest(Input.touches[i].position))
				{
					goFid = Input.touches[i].fingerId;
					isGo = true;
				}else if(Input.touches[i].fingerId == goFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					isGo = false;
					goFid = -1;
				}
				
				if(Input.touches[i].phase == TouchPhase.Began && breakButton.HitTest(Input.touches[i].position))
				{
					brFid = Input.touches[i].fingerId;
					isBreak = true;
				}else if(Input.touches[i].fingerId == brFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					isBreak = false;
					brFid = -1;
				}
				
				if(Input.touches[i].phase == TouchPhase.Began && eBreakButton.HitTest(Input.touches[i].position))
				{
					ebrFid = Input.touches[i].fingerId;
					// The handbrake is not ramped: 1 while held, 0 on release.
					m_CarControl.handbrakeInput = 1;
				}else if(Input.touches[i].fingerId == ebrFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					m_CarControl.handbrakeInput = 0;
					ebrFid = -1;
				}
				
				if(Input.touches[i].phase == TouchPhase.Began && reverseButton.HitTest(Input.touches[i].position))
				{
					revFid = Input.touches[i].fingerId;
					isRev = true;
				}else if(Input.touches[i].fingerId == revFid && Input.touches[i].phase == TouchPhase.Ended)
				{
					isRev = false;
					revFid = -1;
				}
				
				if(Input.touches[i].phase == TouchPhase.Began && cam1Button.HitTest(Input.touches[i].position))
				{
					// Cycles 1→2→3, and 4 becomes 0 with the map camera on. The next press gives
					// 1, turns the map off and switches the main camera.
					curCam += 1;
					if(curCam == 4)
					{
						MapCamera.enabled = true;
						curCam = 0;
					}else
					{
						MapCamera.enabled = false;
						MainCamera.SwitchTo(curCam);
					}
				}
				
				
			}
		}
		
		//End Touch Controls
		
		
	}
	
	
	public virtual void pauseGame()
	{
		// A start screen at x = 0 means the start menu is showing, so pause requests there quit
		// the app.
		if(startScreen.transform.position.x == 0)
		{
			Application.Quit();
		}else{
		// Time is slowed to 0.000001 rather than stopped. Volume is dropped only if not already
		// muted.
		Time.timeScale = 0.000001f;
		if(!muted) AudioListener.volume = 0;
		SetPositionX(touchControls, -10);
		SetPositionX(pauseScreen, 0);
		}
	}
	
	/// <summary>
	/// Moves only the world x coordinate. The start screen's x also serves as state that Update and
	/// pauseGame read.
	/// </summary>
	private void SetPositionX(GameObject target, float x)
	{
		Vector3 position = target.transform.position;
		position.x = x;
		target.transform.position = position;
	}
	
}
