// Does the engine's part for CarExternalInput: builds the scene in code, runs the frame loop, feeds it
// the touches and keys typed on standard input and prints what the player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Host
{
	public static CarExternalInput input;
	public static CarControl car;
	
	static List<Touch> touches = new List<Touch>();
	static Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
	
	public static void Main(string[] args)
	{
		if (args.Length == 2) Launch(int.Parse(args[0]), int.Parse(args[1]));
		else Launch(1280, 720);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (!Execute(line)) return;
		}
	}
	
	// Starts the engine's state afresh on a display of the given size and loads the scene.
	public static void Launch(int width, int height)
	{
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = 320;
		Time.time = 0;
		Time.timeScale = 1;
		Application.quitRequested = false;
		Application.levelRequested = null;
		touches.Clear();
		fingers.Clear();
		Input.keysDown.Clear();
		Load();
	}
	
	static void Load()
	{
		BuildScene();
		input.Awake();
		input.Start();
	}
	
	// Runs one input command; false once the game has quit.
	public static bool Execute(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		if (words[0] == "touch")
		{
			int finger = int.Parse(words[1]);
			if (words[2] == "began")
				fingers[finger] = new Vector2(float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture));
			touches.Add(new Touch { fingerId = finger, position = fingers.GetValueOrDefault(finger), phase = words[2] == "began" ? TouchPhase.Began : TouchPhase.Ended });
		}
		else if (words[0] == "key")
		{
			Input.keysDown.Add(Enum.Parse<KeyCode>(words[1]));
		}
		else if (words[0] == "frame")
		{
			for (int n = words.Length > 1 ? int.Parse(words[1]) : 1; n > 0; n--)
			{
				if (!Frame())
				{
					Console.WriteLine("quit");
					return false;
				}
			}
			Console.WriteLine(State());
		}
		return true;
	}
	
	// One frame as the engine runs it; false when the game asked to quit.
	public static bool Frame()
	{
		Input.touches = touches.ToArray();
		touches.Clear();
		if (input.enabled) input.Update();
		input.OnGUI();
		Time.time += 0.02f * Time.timeScale;
		Input.keysDown.Clear();
		if (Application.quitRequested) return false;
		if (Application.levelRequested != null)
		{
			// Time, time scale and volume carry over into the new scene.
			Console.WriteLine("load " + Application.levelRequested);
			Application.levelRequested = null;
			Load();
		}
		return true;
	}
	
	public static string State()
	{
		return string.Join(" ",
			"time=" + Number(Time.time),
			"output=" + input.output.text,
			"start=" + Number(input.startScreen.transform.position.x),
			"about=" + Number(input.aboutScreen.transform.position.x),
			"controls=" + Number(input.controlsScreen.transform.position.x),
			"pause=" + Number(input.pauseScreen.transform.position.x),
			"touch=" + Number(input.touchControls.transform.position.x),
			"timeScale=" + Number(Time.timeScale),
			"volume=" + Number(AudioListener.volume),
			"motor=" + Number(car.motorInput),
			"brake=" + Number(car.brakeInput),
			"handbrake=" + Number(car.handbrakeInput),
			"steer=" + Number(car.steerInput),
			"gear=" + car.gearInput,
			"camera=" + input.MainCamera.currentView,
			"map=" + (input.MapCamera.enabled ? "true" : "false"),
			"position=" + Vector(input.transform.position),
			"angles=" + Vector(input.transform.localEulerAngles),
			"velocity=" + Vector(input.gameObject.rigidbody.velocity));
	}
	
	static string Number(float value)
	{
		return value.ToString("0.######", CultureInfo.InvariantCulture);
	}
	
	static string Vector(Vector3 value)
	{
		return Number(value.x) + "," + Number(value.y) + "," + Number(value.z);
	}
	
	// The scene, built as loading the level would: the car, the five screens and the cameras.
	static void BuildScene()
	{
		GameObject carObject = new GameObject();
		carObject.AddComponent<Rigidbody>();
		car = carObject.AddComponent<CarControl>();
		input = carObject.AddComponent<CarExternalInput>();
		
		input.touchControls = Panel(0);
		input.leftButton = Element(input.touchControls, 0.1f, 0.15f, 128);
		input.rightButton = Element(input.touchControls, 0.25f, 0.15f, 128);
		input.breakButton = Element(input.touchControls, 0.75f, 0.15f, 128);
		input.goButton = Element(input.touchControls, 0.9f, 0.15f, 128);
		input.eBreakButton = Element(input.touchControls, 0.75f, 0.4f, 128);
		input.reverseButton = Element(input.touchControls, 0.9f, 0.4f, 128);
		input.pauseButton = Element(input.touchControls, 0.1f, 0.9f, 96);
		input.muteButton = Element(input.touchControls, 0.25f, 0.9f, 96);
		input.flipButton = Element(input.touchControls, 0.5f, 0.9f, 96);
		input.cam1Button = Element(input.touchControls, 0.9f, 0.9f, 96);
		
		input.startScreen = Panel(-10);
		input.startImage = Element(input.startScreen, 0.5f, 0.5f, 0);
		input.startButton = Element(input.startScreen, 0.5f, 0.4f, 160);
		input.aboutButton = Element(input.startScreen, 0.3f, 0.2f, 128);
		input.controlsButton = Element(input.startScreen, 0.7f, 0.2f, 128);
		
		input.pauseScreen = Panel(-10);
		input.pauseImage = Element(input.pauseScreen, 0.5f, 0.5f, 0);
		input.resumeButton = Element(input.pauseScreen, 0.5f, 0.7f, 96);
		input.resetButton = Element(input.pauseScreen, 0.5f, 0.5f, 96);
		input.exitButton = Element(input.pauseScreen, 0.5f, 0.3f, 96);
		input.controls2Button = Element(input.pauseScreen, 0.5f, 0.1f, 96);
		
		input.aboutScreen = Panel(-10);
		input.aboutImage = Element(input.aboutScreen, 0.5f, 0.5f, 0);
		input.controlsScreen = Panel(-10);
		input.controlsImage = Element(input.controlsScreen, 0.5f, 0.5f, 0);
		
		GameObject cameras = new GameObject();
		input.MainCamera = cameras.AddComponent<CameraControl>();
		input.MapCamera = cameras.AddComponent<Camera>();
		input.MapCamera.enabled = false;
		input.fixedCam1 = cameras.AddComponent<Camera>();
		input.fixedCam2 = cameras.AddComponent<Camera>();
		input.output = cameras.AddComponent<GUIText>();
	}
	
	static GameObject Panel(float x)
	{
		GameObject panel = new GameObject();
		panel.transform.position = new Vector3(x, 0, 0);
		return panel;
	}
	
	// A GUITexture child of the panel at a viewport position: a square of the given size in pixels,
	// centred on it. Size 0 gives an empty inset.
	static GUITexture Element(GameObject panel, float x, float y, float size)
	{
		GUITexture element = new GameObject().AddComponent<GUITexture>();
		element.transform.parent = panel.transform;
		element.transform.localPosition = new Vector3(x, y, 0);
		element.pixelInset = new Rect(-size / 2, -size / 2, size, size);
		return element;
	}
}
