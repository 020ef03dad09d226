using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Logger;
using UnityEngine;

public class TakeScreenshot : MonoBehaviour
, IMB_Update
, IMB_Awake
, IMB_Start {
	private int startNumber = 1;
	public bool portrait;
	public List<Vector2> screenshotSizes = new List<Vector2>(new [] {
		// iphone 6+
		new Vector2(2208, 1242),
		// iphone 6
		new Vector2(1334, 750), 
		// iphone 5
		new Vector2(1136, 640),
		new Vector2(1024, 768),
		// iphone 4
		new Vector2(960, 640), 
		new Vector2(1280, 800), 
		new Vector2(1024, 600),
		new Vector2(800, 480)
	});
	private bool takingScreenshot;

	public void Awake() {
		/* Screenshot taker makes the app quit without crash reports,
		 * so you cannot track down why it's crashing :( */
		if (
			!Application.isEditor && Application.isMobilePlatform && 
			!TestingShortcuts.enabled
		) Destroy(this);
	}

	public void Update() {
		// "k/K" is for take "kapture"
		if (Input.GetKeyDown(KeyCode.K)) {
			StartCoroutine(ScreenshotEncode(Screen.width, Screen.height));
		}
		if (Input.GetKeyDown(KeyCode.P) && !takingScreenshot) {
			StartCoroutine(ScreenshotMultiRes());
		}
		if (Input.GetKeyDown(KeyCode.U) && !takingScreenshot) {
			var instance = PlayScreen.instance;
			if (instance.isDefined) {
				// Only runs while PlayScreen is defined; otherwise the key just logs an info
				// message.
				var ps = instance.get;
				// Saved before hiding so the continuation can restore exactly the prior control
				// state.
				var lastControls = ps.getActiveControls;
				ps.setControlsActive(false, false, false);
				ps.playUIInit.pauseButtonGO.SetActive(false);
				// Controls and pause button come back only after the capture coroutine finishes,
				// so they never appear in the image.
				var routine = ScreenshotEncode(Screen.width, Screen.height).afterThis(() => {
					ps.setControlsActive(lastControls);
					ps.playUIInit.pauseButtonGO.SetActive(true);
				});
				StartCoroutine(routine);
			}
			else if (Log.isInfo) Log.info(
				$"Screenshots without UI is only available on {nameof(PlayScreen)}"
			);
		}
	}

	private IEnumerator ScreenshotMultiRes() {
		takingScreenshot = true;
		// Make sure everything is stopped from doing anything.
		var prevScale = Time.timeScale;
		// Pausing time freezes gameplay across the several frames the resolution loop spans; the
		// previous scale is restored afterwards.
		Time.timeScale = 0;
		foreach (var sz in screenshotSizes) {
			var w = Mathf.RoundToInt(sz.x);
			var h = Mathf.RoundToInt(sz.y);
			// Portrait swaps each size, so 2208x1242 is captured as 1242x2208.
			if (portrait) {
				var t = w; w = h; h = t;
			}
			Screen.SetResolution(w, h, false);
			// Wait 'till we receive resolution change event.
			yield return null;
			// Wait until all screenshot taking code finished.
			yield return StartCoroutine(ScreenshotEncodeV3(w, h));
			// So that we would override screenshot taken in current frame.
			startNumber--;
		}
		Time.timeScale = prevScale;
		takingScreenshot = false;
	}

	public void Start() {
		// Make sure directory exists.
		Directory.CreateDirectory(string.Format("{0}/../Screenshots", Application.dataPath));
	}

	public static string ScreenShotName(int width, int height) {
		return string.Format("{0}/../Screenshots/{1}x{2}_", Application.dataPath, width, height);
	}

	private IEnumerator ScreenshotEncode(int w, int h) {
		// wait for graphics to render
		yield return new WaitForEndOfFrame();

		// Reads the back buffer at w x h, so it needs the end-of-frame wait above and a size
		// matching the screen.
		var texture = new Texture2D(w, h, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(0, 0, w, h), 0, 0);
		texture.Apply();

		yield return 0; // workaround issue with Mono 2.6 for iOS release build

		var bytes = texture.EncodeToPNG();
		var filename = fileName(w, h);
		File.WriteAllBytes(filename, bytes);
		Debug.Log(string.Format("Took screenshot to: {0}", filename));

		DestroyObject(texture);
	}

	private IEnumerator ScreenshotEncodeV2(int w, int h, int superSize = 0) {
		var filename = fileName(w, h);
		Application.CaptureScreenshot(filename, superSize);
		Debug.Log(string.Format("Took screenshot to: {0}", filename));
		yield return null;
	}

	private IEnumerator ScreenshotEncodeV3(int w, int h) {
		var filePath = fileName(w, h);

		// wait for graphics to render
		yield return new WaitForEndOfFrame();

		var rt = new RenderTexture(w, h, 24);
		var screenShot = new Texture2D(w, h, TextureFormat.RGB24, false);
		// Every camera renders into the offscreen target at the requested size, in the order
		// allCameras returns them.
		foreach (var cam in Camera.allCameras) {
			cam.targetTexture = rt;
			cam.Render();
			cam.targetTexture = null;
		}
		RenderTexture.active = rt;
		screenShot.ReadPixels(new Rect(0, 0, w, h), 0, 0);
		Camera.main.targetTexture = null;
		RenderTexture.active = null;
		Destroy(rt);

		yield return 0; // workaround issue with Mono 2.6 for iOS release build

		var bytes = screenShot.EncodeToPNG();
		File.WriteAllBytes(filePath, bytes);
		DestroyObject(screenShot);
	}

	/// <summary>
	/// Picks the first free index at or above startNumber, so existing files are never overwritten;
	/// startNumber then moves past it.
	/// </summary>
	private String fileName(int w, int h) {
		var name = ScreenShotName(w, h);
		var num = startNumber;
		while (File.Exists(name + num + ".png")) num++;
		// With files 1 and 2 present and startNumber 1, this returns _3.png and sets startNumber
		// to 4.
		startNumber = num + 1;
		name += num + ".png";
		return name;
	}
}
