using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The HUD buttons, the cameras and the scene helpers.</summary>
public class ControlTests
{
	[Fact]
	public void SpeedAndPauseButtonsSetTheGameSpeedAndSettingsOpensItsPanel()
	{
		LevelMaster levelMaster = Play.Started();
		GameObject speed = GameObject.Find("SpeedButton"), pause = GameObject.Find("PauseButton");
		Sprite[] sprites = speed.GetComponent<GameSpeed>().sprite;
		// Each speed click steps the time scale 1, 2, 3 and back to 1, and the button shows the
		// sprite at the same index in its sprite array.
		Play.Click(speed);
		Assert.Equal(2, Time.timeScale);
		Assert.Same(sprites[1], speed.GetComponent<Image>().sprite);
		Play.Click(speed);
		Assert.Equal(3, Time.timeScale);
		Assert.Same(sprites[2], speed.GetComponent<Image>().sprite);
		// Pausing sets the scale to 0 and shows the pause button's second sprite; the next click
		// restores the speed held before the pause, here 3, not 1.
		Play.Click(pause);
		Assert.Equal(0, Time.timeScale);
		Assert.Same(sprites[1], pause.GetComponent<Image>().sprite);
		Play.Click(pause);
		Assert.Equal(3, Time.timeScale);
		Play.Click(speed);
		Assert.Equal(1, Time.timeScale);
		Assert.Same(sprites[0], speed.GetComponent<Image>().sprite);

		Play.Click(GameObject.Find("SettingsButton"));
		Assert.True(levelMaster.mainCamera.GetComponent<Level_CameraMove>().settingsPanel.activeSelf);

		// A BtnMouseClick on a GUITexture shows hoverColor while the mouse is over its pixelInset
		// and normalColor otherwise; with turretSelected set it stays at normalColor even under
		// the mouse.
		GameObject own = new GameObject("Btn_Own");
		own.AddComponent<GUITexture>().pixelInset = new Rect(300, 400, 100, 50);
		BtnMouseClick button = own.AddComponent<BtnMouseClick>();
		button.normalColor = levelMaster.onColor;
		button.hoverColor = levelMaster.offColor;
		Engine.SetMouse(Play.Centre(own), false);
		Engine.Frame(0.02f);
		Assert.Equal(button.hoverColor, own.GetComponent<GUITexture>().color);
		Engine.SetMouse(Vector3.zero, false);
		Engine.Frame(0.02f);
		Assert.Equal(button.normalColor, own.GetComponent<GUITexture>().color);
		button.turretSelected = true;
		Engine.SetMouse(Play.Centre(own), false);
		Engine.Frame(0.02f);
		Assert.Equal(button.normalColor, own.GetComponent<GUITexture>().color);
	}

	[Fact]
	public void ABlockedPauseButtonIgnoresClicksAndPauseOnSettingsNeverResumes()
	{
		Play.Started();
		GameObject pause = GameObject.Find("PauseButton");
		// While blocked, a click leaves the scale at 1. PauseOnSettings only ever pauses, so a
		// second call keeps 0 instead of toggling back. After ReleaseBlock, a click resumes at
		// speed 1.
		pause.SendMessage("SetBlock");
		Play.Click(pause);
		Assert.Equal(1, Time.timeScale);
		pause.SendMessage("PauseOnSettings");
		Assert.Equal(0, Time.timeScale);
		pause.SendMessage("PauseOnSettings");
		Assert.Equal(0, Time.timeScale);
		pause.SendMessage("ReleaseBlock");
		Play.Click(pause);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void OneFingerPansTwoFingersTiltOrZoomAndTheHazeFollows()
	{
		LevelMaster levelMaster = Play.Started();
		Camera camera = levelMaster.mainCamera;
		Transform haze = GameObject.Find("HazeLine").transform;
		Vector3 start = camera.transform.position;
		// One finger whose last pair is (20, 0), for one frame, shifts the camera by -1 in x; the
		// haze keeps the camera's x and z but stays at height 0.
		Engine.SetTouches(Play.Finger(500, 400, 20, 0));
		Engine.Frame(0.02f);
		Play.At(start + new Vector3(-1, 0, 0), camera.transform.position);
		Play.At(new Vector3(start.x - 1, 0, start.z), haze.position);

		// Both fingers moving the same way tilt the camera to 70 degrees about x, with no yaw or
		// roll.
		Engine.SetTouches(Play.Finger(400, 400, 0, -5), Play.Finger(600, 400, 0, -5));
		Engine.Frame(0.02f);
		Assert.Equal(70, camera.transform.eulerAngles.x, 2);
		Assert.Equal((0f, 0f), (camera.transform.eulerAngles.y, camera.transform.eulerAngles.z));

		// Fingers moving apart in x are read as a zoom, and the field of view becomes 50.
		Engine.SetTouches(Play.Finger(400, 400, -10, 0), Play.Finger(600, 400, 10, 0));
		Engine.Frame(0.02f);
		Assert.Equal(50, camera.fieldOfView, 3);

		// While the settings panel is open, the same one-finger drag leaves the camera where it
		// was.
		camera.GetComponent<Level_CameraMove>().settingsPanel.SetActive(true);
		Vector3 still = camera.transform.position;
		Engine.SetTouches(Play.Finger(500, 400, 20, 0));
		Engine.Frame(0.02f);
		Play.At(still, camera.transform.position);
	}

	[Fact]
	public void TheLevelCameraKeepsItsTiltZoomAndPanWithinBounds()
	{
		LevelMaster levelMaster = Play.Started();
		Camera camera = levelMaster.mainCamera;
		Vector3 start = camera.transform.position;
		// A 200-unit drag held over Play.Seconds(0.1f) is expected to stop at start - 30 in x, the
		// pan bound.
		Engine.SetTouches(Play.Finger(500, 400, 200, 0));
		Play.Seconds(0.1f);
		Play.At(start + new Vector3(-30, 0, 0), camera.transform.position);

		// The angle between world forward and the camera's forward is held between 25 and 90
		// degrees: a large tilt one way stops at 90, a large tilt the other way stops at 25.
		Engine.SetTouches(Play.Finger(400, 400, 0, -20), Play.Finger(600, 400, 0, -20));
		Engine.Frame(0.02f);
		Assert.Equal(90, Vector3.Angle(Vector3.forward, camera.transform.forward), 2);
		Engine.SetTouches(Play.Finger(400, 400, 0, 50), Play.Finger(600, 400, 0, 50));
		Engine.Frame(0.02f);
		Assert.Equal(25, Vector3.Angle(Vector3.forward, camera.transform.forward), 2);

		// Fingers closing in x stop the field of view at 60; spreading them over several frames
		// stops it at 15.
		Engine.SetTouches(Play.Finger(400, 400, 50, 0), Play.Finger(600, 400, -50, 0));
		Engine.Frame(0.02f);
		Assert.Equal(60, camera.fieldOfView);
		Engine.SetTouches(Play.Finger(300, 400, -100, 0), Play.Finger(700, 400, 100, 0));
		Play.Seconds(0.1f);
		Assert.Equal(15, camera.fieldOfView);
	}

	[Fact]
	public void TheMainMenuZoomsOnOppositeFingersAndRotatesOnParallelOnes()
	{
		Engine.Reset();
		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraObject.transform.position = new Vector3(0, 0, -10);
		Camera camera = cameraObject.AddComponent<Camera>();
		MainMenuScript menu = cameraObject.AddComponent<MainMenuScript>();
		menu.rotationCenter = new GameObject("Center");
		// On the main menu, opposite finger motion zooms: the field of view is 20 after one frame
		// and 5 after the second.
		Engine.SetTouches(Play.Finger(400, 400, -10, 1), Play.Finger(600, 400, 10, 1));
		Engine.Frame(0.02f);
		Assert.Equal(20, camera.fieldOfView, 3);
		Engine.Frame(0.02f);
		Assert.Equal(5, camera.fieldOfView);

		// Fingers lifted, the next gesture picks its mode again.
		Engine.SetTouches();
		Engine.Frame(0.02f);
		// Near-parallel motion, (0, 10) and (1, 10), switches the menu to rotating. The camera
		// then orbits the Center object at the origin by -20 degrees about x, and the zoom stays
		// at 5.
		Engine.SetTouches(Play.Finger(400, 400, 0, 10), Play.Finger(600, 400, 1, 10));
		Engine.Frame(0.02f);
		Assert.True(menu.isRotating);
		Play.At(Quaternion.AngleAxis(-20, Vector3.right) * new Vector3(0, 0, -10), cameraObject.transform.position);
		Assert.Equal(5, camera.fieldOfView);
	}

	[Fact]
	public void SceneHelpersFollowRotateRollAndCleanUp()
	{
		Engine.Reset();
		var cameraObject = new GameObject("Main Camera");
		cameraObject.transform.position = new Vector3(3, 10, -10);
		cameraObject.transform.rotation = Quaternion.Euler(45, 30, 0);
		Camera camera = cameraObject.AddComponent<Camera>();
		ObliqueNear oblique = cameraObject.AddComponent<ObliqueNear>();
		oblique.plane = new GameObject("Water").transform;
		oblique.plane.position = new Vector3(0, 2, 0);
		GameObject haze = new GameObject("HazeLine");
		haze.AddComponent<HazePositionScriptJS>();

		Transform target = new GameObject("Target").transform;
		FollowTransform follow = new GameObject("Follower").AddComponent<FollowTransform>();
		follow.targetTransform = target;
		follow.faceForward = true;
		target.position = new Vector3(1, 2, 3);
		target.forward = new Vector3(1, 0, 0);

		FixedAxisRotation axes = new GameObject("Body").AddComponent<FixedAxisRotation>();
		axes.body = axes.transform;
		axes.compas = new GameObject("Compass");
		axes.compas.transform.rotation = Quaternion.Euler(20, 40, 0);
		axes.moveByX = true;

		YAxisRotation spin = new GameObject("Spinner").AddComponent<YAxisRotation>();
		spin.rotationSpeed = 90;

		GameObject ball = new GameObject("Ball");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<SphereCollider>();
		ball.AddComponent<RollABall>().speed = 10;
		Engine.SetAcceleration(new Vector3(1, 0, 0));

		GameObject spark = new GameObject("Spark");
		spark.AddComponent<ParticleSystem>().duration = 0.5f;
		spark.AddComponent<ElectricitySparkDestroy>();

		Engine.Frame(0.02f);
		// ObliqueNear bends the projection so that its near plane passes through the water plane.
		// A point on that plane therefore lands at clip-space depth z / w = -1, the near end of
		// the OpenGL-style depth range.
		Vector3 onPlane = camera.worldToCameraMatrix.MultiplyPoint(oblique.plane.position);
		Vector4 clip = camera.projectionMatrix * new Vector4(onPlane.x, onPlane.y, onPlane.z, 1);
		Assert.Equal(-1, clip.z / clip.w, 3);
		// Together with the first frame this makes 1 s of game time. The haze is expected to sit
		// under the camera at height 0 and to take on the camera's 30-degree yaw.
		Play.Seconds(0.98f);
		Play.At(new Vector3(3, 0, -10), haze.transform.position);
		Assert.Equal(30, haze.transform.eulerAngles.y, 2);
		Play.At(target.position, follow.transform.position);
		Play.At(target.forward, follow.transform.forward);
		// With moveByX set, only the compass's 40-degree yaw is copied to the body; its 20-degree
		// pitch is dropped.
		Play.At(new Vector3(0, 40, 0), axes.body.localEulerAngles);
		// eulerAngles reads back in 0..360, so a 270 reading is also how a -90 degree turn shows.
		Assert.Equal(270, spin.transform.eulerAngles.y, 1);
		// A device tilt of (1, 0, 0) is expected to roll the ball along +z only, leaving x at 0
		// and turning the ball about its x axis.
		Assert.True(ball.transform.position.z > 0.05f);
		Assert.Equal(0, ball.transform.position.x, 3);
		Assert.NotEqual(0, ball.transform.eulerAngles.x);
		// The particle system lasts 0.5 s, so by 1 s the spark has been destroyed, and Object's ==
		// reports a destroyed object as null.
		Assert.True(spark == null);
	}
}
