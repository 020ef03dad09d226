/*
 * Tests settings persistence, the screenshot keys and the wind-animated sprite. Keys go through
 * press, which holds a key in Input.keysDown for one Update, and screenshots land in a fresh
 * temporary folder set as the data path. Shared static state, such as settings, platform flags and
 * play screens, is restored or cleared so that tests do not see each other's changes.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets;
using Assets.Code;
using Assets.Code.Screens.PlayScreen;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame.Data;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestUtil;

public class ScreenTests {
  [Fact]
  public void settingsKeepTheirKeysAndDefaultsAndWriteChangesBack() {
    var keys = new[] { "sounds-enabled", "music-enabled", "local-notifications-enabled", "accelerometer-controls", "data-collection" };
    var values = new[] { Settings.soundsEnabled, Settings.musicEnabled, Settings.localNotificationsEnabled, Settings.accelerometerControls, Settings.userAllowsDataCollection };
    Assert.Equal(new[] { true, true, true, false, true }, values.Select(v => v.value));
    // The defaults are already stored in PlayerPrefs, so the -1 fallback shows for none of the
    // five keys.
    Assert.Equal(new[] { 1, 1, 1, 0, 1 }, keys.Select(k => PlayerPrefs.GetInt(k, -1)));
    Settings.musicEnabled.value = false;
    Assert.Equal(0, PlayerPrefs.GetInt("music-enabled"));
    Settings.musicEnabled.value = true;
    Assert.True(Settings.dataCollectionAllowed(Age._13));
    Assert.False(Settings.dataCollectionAllowed((Age) 12));
  }

  static void press(TakeScreenshot ts, KeyCode key) {
    Input.keysDown.Add(key);
    ts.Update();
    Input.keysDown.Clear();
  }

  static TakeScreenshot screenshotTaker() {
    Application.dataPath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Assets");
    var ts = new GameObject().AddComponent<TakeScreenshot>();
    ts.Start();
    return ts;
  }

  [Fact]
  public void screenshotKeysSavePngsOfTheScreenAndEachSize() {
    new GameObject().AddComponent<Camera>();
    var ts = screenshotTaker();
    Screen.SetResolution(40, 30, false);
    // Each key press takes the next number. The two K presses give 40x30_1 and 40x30_2. The
    // portrait P press gives both 20x30_3 and 8x16_3, with each size turned upright. U then gives
    // 8x16_4 at the size P left the screen at.
    press(ts, KeyCode.K);
    press(ts, KeyCode.K);
    ts.portrait = true;
    ts.screenshotSizes = new List<Vector2> { new Vector2(30, 20), new Vector2(16, 8) };
    press(ts, KeyCode.P);
    Assert.Equal(1, Time.timeScale);

    var play = new GameObject().AddComponent<PlayScreen>();
    play.controls = new[] { new GameObject(), new GameObject(), new GameObject() };
    play.setControlsActive(true, false, true);
    play.playUIInit = new PlayUIInit { pauseButtonGO = new GameObject() };
    press(ts, KeyCode.U);
    Object.Destroy(play.gameObject);
    // After the shot without UI, the controls come back with their earlier mix of on and off, and
    // the pause button is active again.
    Assert.Equal(new[] { true, false, true }, play.getActiveControls);
    Assert.True(play.playUIInit.pauseButtonGO.activeSelf);

    var shots = Directory.GetFiles(Path.Combine(Application.dataPath, "../Screenshots")).Order().Select(f => {
      var png = File.ReadAllBytes(f);
      // Width and height are read from the IHDR chunk at bytes 16 and 20, after the 8-byte
      // signature, the chunk length and its type.
      return $"{Path.GetFileName(f)} {BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16))}x{BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))}";
    });
    Assert.Equal(new[] { "20x30_3.png 20x30", "40x30_1.png 40x30", "40x30_2.png 40x30", "8x16_3.png 8x16", "8x16_4.png 8x16" }, shots);
  }

  [Fact]
  public void screenshotWithoutUiNeedsThePlayScreenAndMobileBuildsDropTheTaker() {
    foreach (var play in PlayScreen.instance) Object.Destroy(play.gameObject);
    var ts = screenshotTaker();
    Assert.Contains("only available on PlayScreen", captureLog(() => press(ts, KeyCode.U)));
    Application.isMobilePlatform = true;
    // On a mobile platform the screenshot taker removes itself as soon as it is added, unless
    // TestingShortcuts is enabled.
    Assert.Null(new GameObject().AddComponent<TakeScreenshot>().GetComponent<TakeScreenshot>());
    TestingShortcuts.enabled = true;
    Assert.NotNull(new GameObject().AddComponent<TakeScreenshot>().GetComponent<TakeScreenshot>());
    (Application.isMobilePlatform, TestingShortcuts.enabled) = (false, false);
  }

  [Fact]
  public void windySpriteDrawsItsSpriteWithACachedWindMesh() {
    var texture = new Texture2D(64, 32);
    var go = new GameObject();
    // Adding the component to an inactive object defers Awake and OnEnable until SetActive(true),
    // after the sprite and type have been set.
    go.SetActive(false);
    var windy = go.AddComponent<WindySprite>();
    windy.sprite = Sprite.Create(texture, new Rect(0, 0, 32, 32), default);
    windy.type = WindySprite.Type.CIRCULAR;
    go.SetActive(true);
    var filter = go.GetComponent<MeshFilter>();
    var renderer = go.GetComponent<MeshRenderer>();
    var mesh = filter.sharedMesh;
    Assert.Contains(mesh.uv2[0].x, new[] { 0f, 63, 126, 189 });
    Assert.Equal(2, mesh.uv2[0].y);
    // The sprite spans 32 of the texture's 64 pixels across and all 32 down, so the top-right uv
    // is (.5, 1).
    Assert.Equal(new Vector2(.5f, 1), mesh.uv[3]);
    Assert.Same(WindySpriteHelper.getDefaultMaterial(), renderer.sharedMaterial);
    Assert.Same(texture, renderer.properties["_MainTex"]);
    windy.regenerate();
    Assert.Same(mesh, filter.sharedMesh);
    windy.regenerate(force: true);
    Assert.NotSame(mesh, filter.sharedMesh);

    // Disabling clears the mesh, and enabling again without a sprite builds none.
    go.SetActive(false);
    Assert.Null(filter.sharedMesh);
    windy.sprite = null;
    go.SetActive(true);
    Assert.Null(filter.sharedMesh);
  }
}
