/*
 * Builds the start scene with Scene.build and checks what GameStart sets up: its init parts and
 * their order, the placed views, world unlocks, reminders and the button rules. run steps the init
 * enumerator and returns what it yields, the parts, so the tests read each part's arguments from
 * that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Code;
using Assets.Code.Daily;
using Assets.Code.Init;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using Xunit;

public class StartTests {
  static List<object> run(IEnumerator routine) {
    var frames = new List<object>();
    while (routine.MoveNext()) frames.Add(routine.Current);
    return frames;
  }

  /// <summary>
  /// Single fails unless exactly one such component is in the tree, so each call also checks that
  /// the view was placed once.
  /// </summary>
  static T one<T>(Transform root) => root.gameObject.GetComponentsInChildren<T>().Single();

  static GameStart scene() {
    PlayerPrefs.SetString("first-launch", DateTime.Now.Ticks.ToString());
    return Scene.build(out _);
  }

  [Fact]
  public void gameStartPlacesTheViewsUnlocksWorldsAndStartsThePartsInOrder() {
    var start = scene();
    var parts = run(start.init());
    Assert.Equal(new[] { typeof(AdsInitPartFKRs), typeof(ScreensInitPartFKR), typeof(PurchasesInitPartFKRs) }, parts.Select(p => p.GetType()));
    var screens = ((ScreensInitPartFKR) parts[1]).args;
    Assert.Equal(new[] { true, false }, screens.wModels.Select(w => w.isUnlocked.value));
    Assert.Same(screens.wModels[0], screens.selectedWorld);
    Assert.True(screens.carUnlockController.isEmpty);
    one<GameCoinsView>(start.buttonsPanel);
    one<DailyRewards>(start.screens.transform);
    var buyBox = one<BuyBoxButton>(start.buttonsPanel).GetComponent<RectTransform>();
    // Both anchors at (1,1) pin the box to the top-right corner, offset 80 to the left and 40
    // down.
    Assert.Equal((Vector2.one, Vector2.one, new Vector2(-80, -40)), (buyBox.anchorMin, buyBox.anchorMax, buyBox.anchoredPosition));
    Assert.NotNull(buyBox.GetComponent<CommentComponent>());

    start = scene();
    start.newCarUnlockingModelSet = true;
    // With the new unlocking model the controller exists but is disabled, and the box moves to
    // anchorMax (0,0) at (-80,40).
    Assert.True(((ScreensInitPartFKR) run(start.init())[1]).args.carUnlockController.get.enabled == false);
    buyBox = one<BuyBoxButton>(start.buttonsPanel).GetComponent<RectTransform>();
    Assert.Equal((default(Vector2), new Vector2(-80, 40)), (buyBox.anchorMax, buyBox.anchoredPosition));
  }

  [Fact]
  public void remindersFollowTheSettingAndOnlyTheGamesOpenedNotificationsAreReported() {
    var start = scene();
    start.Start();
    var scheduled = LocalNotifications.scheduled;
    // The daily reward fires at the next midnight, and the world unlock names the locked world.
    // Switching the setting off cancels both, and switching it on schedules both again.
    Assert.Equal(DateTime.Today.AddDays(1), scheduled[LocalNotificationId.DAILY_REWARD.id].fireDate);
    Assert.Equal("Desert is open", scheduled[LocalNotificationId.WORLD_UNLOCK.id].title);
    Settings.localNotificationsEnabled.value = false;
    Assert.Empty(scheduled);
    Settings.localNotificationsEnabled.value = true;
    Assert.Equal(2, scheduled.Count);

    var game = scheduled[LocalNotificationId.DAILY_REWARD.id];
    // Only the notification matching what the game scheduled is reported; the copy with other
    // userData is not.
    LocalNotifications.opened.push(game);
    LocalNotifications.opened.push(game with { userData = "other" });
    Assert.Equal(game.userData, start.analytics.events.OfType<AE_LocalNotificationOpened>().Single().userData);
  }

  [Fact]
  public void lotteryButtonNeedsBillingAndAClosedScreenAndBuyBoxNeedsCoinsOrAFreeBox() {
    var start = scene();
    var state = ((ScreensInitPartFKR) run(start.init())[1]);
    var view = one<GameCoinsView>(start.buttonsPanel);
    var buyBox = one<BuyBoxButton>(start.buttonsPanel).button;
    var coins = state.gameState.gameCoins.rx;
    var boxes = state.gameState.gameFreeBoxes.rxBoxes;
    (coins.value, boxes.value) = (0, 0);
    Assert.True(view.lotteryButton.interactable);
    Assert.False(buyBox.interactable);
    state.buyCoinsScreen.isOpen.value = true;
    Assert.False(view.lotteryButton.interactable);
    coins.value = 100;
    Assert.Equal(("100", true), (view.coinsText.text, buyBox.interactable));
    (coins.value, boxes.value) = (99, 1);
    Assert.True(buyBox.interactable);

    start = scene();
    // Billing that resolves to none keeps the lottery button disabled.
    start.iab = new IAB { billingSupported = Future<Option<Unit>>.async(p => p.complete(F.none<Unit>())) };
    run(start.init());
    Assert.False(one<GameCoinsView>(start.buttonsPanel).lotteryButton.interactable);
  }

  [Fact]
  public void worldsUnlockTheirHoursAfterTheKeptFirstLaunch() {
    var worlds = Scene.build(out _).worlds.Select(w => new WorldModel(w)).ToArray();
    // Thirty hours after first launch, a 48-hour world stays locked with a reminder due at first
    // launch plus 48 hours; once lowered to 24 hours, it unlocks and no reminder is needed.
    var firstLaunch = DateTime.Now.AddHours(-30);
    PlayerPrefs.SetString("first-launch", firstLaunch.Ticks.ToString());
    worlds[1].binding.unlockAfterHours = 48;
    WorldUnlocker.unlockWorldIfNeeded(worlds);
    Assert.Equal(new[] { true, false }, worlds.Select(w => w.isUnlocked.value));
    var next = WorldUnlocker.needNotification(worlds).get;
    Assert.Equal((firstLaunch.AddHours(48), worlds[1]), (next._1, next._2));
    worlds[1].binding.unlockAfterHours = 24;
    WorldUnlocker.unlockWorldIfNeeded(worlds);
    Assert.True(WorldUnlocker.needNotification(worlds).isEmpty);
  }
}
