// The console host: plays Unity's part. It builds the scene, starts it, then runs a frame for each key given.
using System;
using Assets.Code.Cars;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using Assets.Code.Screens.PlayScreen;
using com.beltelor.LORVARELGame.Purchases;
using UnityEngine;
using UnityEngine.UI;

// build wires every object of the scene and returns the GameStart. It hands the TakeScreenshot
// back through out because only that component is stepped per key below.
var start = Scene.build(out var screenshots);
start.Start();
screenshots.Start();
foreach (var key in args) {
  // Each argument must name a KeyCode, matched without regard to case ("space" and "Space" both
  // give KeyCode.Space). Any other text makes Enum.Parse throw, which ends the run before later
  // keys.
  Input.keysDown.Add(Enum.Parse<KeyCode>(key, ignoreCase: true));
  screenshots.Update();
  // Clearing after the update makes each key count as pressed for one frame only, so a repeated
  // argument gives two separate presses.
  Input.keysDown.Clear();
  // Each argument is one frame at 60 frames a second: after three keys, Time.time has moved on by
  // 0.05.
  Time.time += 1 / 60f;
}

public static class Scene {
  /// <summary>
  /// Every prefab gets a RectTransform before its component, so it can be placed like a UI element;
  /// the buy-box button below is positioned through it.
  /// </summary>
  static T prefab<T>() where T : Component {
    var go = new GameObject(typeof(T).Name);
    go.AddComponent<RectTransform>();
    return go.AddComponent<T>();
  }

  /// <summary>
  /// Each world gets one blank car and texts built from its name, so world("Desert", 24) notifies
  /// with the title "Desert is open".
  /// </summary>
  static WorldBinding world(string name, float unlockAfterHours) {
    var world = ScriptableObject.CreateInstance<WorldBinding>();
    world.cars = new[] { ScriptableObject.CreateInstance<CarBinding>() };
    world.unlockAfterHours = unlockAfterHours;
    world.notificationTexts = new NotificationTexts($"{name} is open", "A new world waits for you");
    return world;
  }

  public static GameStart build(out TakeScreenshot screenshots) {
    var coins = prefab<GameCoinsView>();
    coins.coinsText = coins.gameObject.AddComponent<Text>();
    coins.lotteryButton = coins.gameObject.AddComponent<Button>();
    var buyBox = prefab<BuyBoxButton>();
    buyBox.button = buyBox.gameObject.AddComponent<Button>();
    buyBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(-80, 40);
    var daily = prefab<DailyRewards>();
    daily.notificationTexts = new NotificationTexts("Daily reward", "Your daily reward is ready");
    var gameData = ScriptableObject.CreateInstance<DataForGameTypeFKR>();
    gameData.gameIAPs = Array.Empty<IAP>();
    gameData.currencyModule = new CurrencyModule {
      gameCoinsView = coins, buyCoinsScreen = prefab<BuyCoinsScreen>(), buyBoxScreen = prefab<BuyBoxScreen>(),
      lotteryButton = buyBox, dailyRewards = daily, lotteryScreen = prefab<LotteryScreen>(), buyCoins = Array.Empty<IAP>()
    };

    var start = new GameObject("Start").AddComponent<GameStart>();
    start.gameData = gameData;
    // Counted in the hours WorldUnlocker adds to the saved first-launch time, City opens at first
    // launch and Desert 24 hours later.
    start.worlds = new[] { world("City", 0), world("Desert", 24) };
    start.buttonsPanel = new GameObject("Buttons").AddComponent<RectTransform>();
    start.screens = new GameObject("Screens");
    start.menuTerrain = new GameObject("MenuTerrain");
    start.coinCollectSound = new AudioClip();
    start.boxPrice = 100;

    new GameObject("Camera").AddComponent<Camera>();
    var play = new GameObject("PlayScreen").AddComponent<PlayScreen>();
    // The controls go in the order gas, brake, tilt, which is the order of the flags that
    // PlayScreen.setControlsActive takes.
    play.controls = new[] { new GameObject("Gas"), new GameObject("Brake"), new GameObject("Tilt") };
    play.playUIInit = new PlayUIInit { pauseButtonGO = new GameObject("Pause") };
    screenshots = new GameObject("Screenshots").AddComponent<TakeScreenshot>();
    return start;
  }
}
