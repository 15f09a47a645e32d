// Each test launches the example's scene afresh and plays it through the example's frame loop with
// taps at the buttons' pixel centres on a 1280 × 720 display.
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from a freshly launched scene, because xUnit builds a new instance of this
/// class for each test and the constructor relaunches.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Launch resets time, time scale, quit and level requests, touches and keys, and rebuilds the
	/// scene; it does not reset AudioListener.volume.
	/// </summary>
	public JobTests()
	{
		Host.Launch(1280, 720);
	}
	
	/// <summary>
	/// Runs the lines in order and stops at the first one that reports the game has quit. It
	/// returns false in that case and true otherwise.
	/// </summary>
	static bool Run(params string[] lines)
	{
		foreach (string line in lines)
		{
			if (!Host.Execute(line)) return false;
		}
		return true;
	}
	
	/// <summary>
	/// A full tap takes two frames: press, frame, release, frame. The release line gives no
	/// position, because Host reuses the one recorded when finger 0 began. The result is false if
	/// either frame quits.
	/// </summary>
	static bool Tap(int x, int y)
	{
		return Run("touch 0 began " + x + " " + y, "frame", "touch 0 ended", "frame");
	}
	
	/// <summary>
	/// The first frame brings up the start screen, and the tap then hits the start button.
	/// </summary>
	static void StartDriving()
	{
		Run("frame");
		// The start button sits at viewport (0.5, 0.4) with a 160-pixel inset, so its centre is at
		// 0.5 × 1280 = 640 and 0.4 × 720 = 288. HitTest spans x from 560 to 720. Every other tap
		// point below is derived the same way.
		Tap(640, 288);
	}
	
	/// <summary>
	/// Reads a panel's world x. The tests treat 0 as shown and -10 as moved aside.
	/// </summary>
	static float X(GameObject screen)
	{
		return screen.transform.position.x;
	}
	
	[Fact]
	public void StartSizesTheImagesToTheDisplay()
	{
		// Volume carries over between tests, so it is set to 1 here to show that Start itself sets
		// it to 0.
		AudioListener.volume = 1;
		Host.Launch(1920, 1080);
		CarExternalInput s = Host.input;
		foreach (GUITexture image in new[] { s.startImage, s.pauseImage, s.aboutImage, s.controlsImage })
			Assert.Equal(new Rect(-960, -540, 1920, 1080), image.pixelInset);
		Assert.Equal(0, AudioListener.volume);
	}
	
	[Fact]
	public void FirstFrameShowsTheStartScreen()
	{
		Run("frame");
		Assert.Equal(0, X(Host.input.startScreen));
		Assert.Equal(-10, X(Host.input.touchControls));
		Assert.Equal("FirstRun", Host.input.output.text);
		Assert.Equal(1, Host.input.MainCamera.currentView);
	}
	
	[Fact]
	public void StartButtonStartsDriving()
	{
		// Time scale is zeroed between press and release. The final assertion then shows that
		// releasing the start button sets it back to 1.
		Run("frame", "touch 0 began 640 288", "frame");
		Time.timeScale = 0;
		Run("touch 0 ended", "frame");
		Assert.Equal(-10, X(Host.input.startScreen));
		Assert.Equal(0, X(Host.input.touchControls));
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(1, Time.timeScale);
	}
	
	[Theory]
	[InlineData(384, "about")]
	[InlineData(896, "controls")]
	public void AboutAndControlsOpenAndCloseWithATap(int x, string screen)
	{
		GameObject shown = screen == "about" ? Host.input.aboutScreen : Host.input.controlsScreen;
		Run("frame");
		// About is at viewport x 0.3 and controls at 0.7, both at y 0.2, which gives x 384 or 896
		// and y 144.
		Tap(x, 144);
		Assert.Equal(0, X(shown));
		Assert.Equal(-10, X(Host.input.startScreen));
		Tap(1000, 600);
		Assert.Equal(-10, X(shown));
		Assert.Equal(0, X(Host.input.startScreen));
	}
	
	[Theory]
	[InlineData("touch 1 began 128 648")]
	[InlineData("key Escape")]
	[InlineData("key Menu")]
	public void PauseWhileDrivingStopsTheGame(string pause)
	{
		StartDriving();
		Run(pause, "frame");
		Assert.Equal(0.000001f, Time.timeScale);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal(0, X(Host.input.pauseScreen));
		Assert.Equal(-10, X(Host.input.touchControls));
	}
	
	[Fact]
	public void PauseOnTheStartScreenQuits()
	{
		Assert.False(Run("frame", "key Escape", "frame"));
	}
	
	[Fact]
	public void ResumeRunsTheGameAgain()
	{
		StartDriving();
		Run("key Escape", "frame");
		// Resume is at viewport (0.5, 0.7), so pixel (640, 504). Reset at 0.5 gives 360 and exit
		// at 0.3 gives 216.
		Tap(640, 504);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(-10, X(Host.input.pauseScreen));
		Assert.Equal(0, X(Host.input.touchControls));
	}
	
	[Fact]
	public void ResetLoadsTheLevelIntoDriving()
	{
		StartDriving();
		// Thirty frames advance time before the pause, since Frame carries time, time scale and
		// volume into the reloaded scene.
		Run("frame 30", "key Escape", "frame");
		CarExternalInput before = Host.input;
		Tap(640, 360);
		// Load builds a new scene, so a completed reset leaves a different CarExternalInput in
		// Host.input.
		Assert.NotSame(before, Host.input);
		Assert.Equal("Restart", Host.input.output.text);
		Assert.Equal(0, X(Host.input.touchControls));
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
	}
	
	[Fact]
	public void ExitQuits()
	{
		StartDriving();
		Run("key Escape", "frame");
		Assert.False(Tap(640, 216));
	}
	
	[Fact]
	public void MuteTogglesAndKeepsAMutedGameSilent()
	{
		StartDriving();
		Tap(320, 648);
		Assert.Equal(0, AudioListener.volume);
		// Mute is at viewport (0.25, 0.9), so pixel (320, 648). This test mutes, unmutes, mutes
		// again, then pauses and resumes.
		Tap(320, 648);
		Assert.Equal(1, AudioListener.volume);
		Tap(320, 648);
		Run("key Escape", "frame");
		Tap(640, 504);
		Assert.Equal(0, AudioListener.volume);
	}
	
	[Fact]
	public void GoRampsAndReverseDrivesBack()
	{
		StartDriving();
		// Go is at (1152, 108) and reverse at (1152, 288). The third argument of the assertions
		// below compares to three decimal places.
		Run("touch 1 began 1152 108", "frame", "frame");
		Assert.Equal(0.05, Host.car.motorInput, 3);
		Run("frame 25");
		Assert.Equal(1, Host.car.motorInput);
		Run("touch 2 began 1152 288", "frame", "frame");
		Assert.Equal(-1, Host.car.motorInput);
		Run("touch 1 ended", "touch 2 ended", "frame", "frame");
		Assert.Equal(0.95, Host.car.motorInput, 3);
	}
	
	[Fact]
	public void BrakeRampsAndHandbrakeHolds()
	{
		StartDriving();
		// Brake is at (960, 108) and the e-brake at (960, 288).
		Run("touch 1 began 960 108", "touch 2 began 960 288", "frame", "frame");
		Assert.Equal(0.1, Host.car.brakeInput, 3);
		Assert.Equal(1, Host.car.handbrakeInput);
		Run("frame 12", "touch 2 ended", "frame");
		Assert.Equal(1, Host.car.brakeInput);
		Assert.Equal(0, Host.car.handbrakeInput);
	}
	
	[Fact]
	public void SteeringRampsSnapsAndCentres()
	{
		StartDriving();
		Run("touch 1 began 128 108", "frame", "frame");
		Assert.Equal(-0.05, Host.car.steerInput, 3);
		Run("frame 25");
		Assert.Equal(-1, Host.car.steerInput);
		Run("touch 1 ended", "touch 2 began 320 108", "frame", "frame");
		Assert.Equal(0.05, Host.car.steerInput, 3);
		Run("frame 25");
		Assert.Equal(1, Host.car.steerInput);
		Run("touch 2 ended", "frame", "frame");
		Assert.Equal(0.92, Host.car.steerInput, 3);
		Run("touch 1 began 128 108", "frame", "frame");
		Assert.Equal(-0.05, Host.car.steerInput, 3);
		Run("touch 1 ended", "frame", "frame");
		Assert.Equal(0, Host.car.steerInput);
	}
	
	[Fact]
	public void FlipRightsTheCar()
	{
		StartDriving();
		Transform car = Host.input.transform;
		car.localEulerAngles = new Vector3(30, 90, 45);
		car.gameObject.rigidbody.velocity = new Vector3(1, 2, 3);
		car.gameObject.rigidbody.angularVelocity = new Vector3(4, 5, 6);
		// Flip is at viewport (0.5, 0.9), so pixel (640, 648).
		Tap(640, 648);
		Assert.Equal(Vector3.zero, car.gameObject.rigidbody.velocity);
		Assert.Equal(Vector3.zero, car.gameObject.rigidbody.angularVelocity);
		Assert.Equal(new Vector3(0, 90, 0), car.localEulerAngles);
		Assert.Equal(new Vector3(1.6f, 1.6f, 0), car.position);
	}
	
	[Fact]
	public void CameraButtonCyclesTheViews()
	{
		StartDriving();
		// Cam1 is at viewport (0.9, 0.9), so pixel (1152, 648).
		Tap(1152, 648);
		Assert.Equal(2, Host.input.MainCamera.currentView);
		Tap(1152, 648);
		Assert.Equal(3, Host.input.MainCamera.currentView);
		Tap(1152, 648);
		Assert.True(Host.input.MapCamera.enabled);
		Tap(1152, 648);
		Assert.Equal(1, Host.input.MainCamera.currentView);
		Assert.False(Host.input.MapCamera.enabled);
	}
	
	[Fact]
	public void EndGameStopsAllInput()
	{
		StartDriving();
		// OnEndGame is called directly, between frames, as no command triggers it.
		Host.input.OnEndGame();
		Run("touch 1 began 1152 108", "frame 5");
		Tap(320, 648);
		Assert.Equal(0, Host.car.motorInput);
		Assert.Equal(1, AudioListener.volume);
	}
	
	[Fact]
	public void AButtonActsOnlyOnThePressingFingersRelease()
	{
		// Finger 1 presses and releases away from the start button while finger 0 still holds it.
		Run("frame", "touch 0 began 640 288", "touch 1 began 1000 600", "frame", "touch 1 ended", "frame");
		Assert.Equal(0, X(Host.input.startScreen));
		Run("touch 0 ended", "frame");
		Assert.Equal(-10, X(Host.input.startScreen));
		Run("touch 1 began 1152 108", "touch 2 began 960 108", "frame", "touch 2 ended", "frame", "frame");
		Assert.Equal(0.1, Host.car.motorInput, 3);
	}
	
	[Fact]
	public void ATapOnNoButtonChangesNothing()
	{
		StartDriving();
		// The first field, time, is dropped because every frame of the tap advances it by 0.02.
		string before = Host.State().Split(' ', 2)[1];
		Tap(640, 450);
		Assert.Equal(before, Host.State().Split(' ', 2)[1]);
	}
}
