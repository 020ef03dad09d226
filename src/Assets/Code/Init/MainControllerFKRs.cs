/*
 * Sets up startup for this game type: local notifications are wired to analytics, a coin state
 * model and cloned currency UI are created, and the lottery button's enabled state is derived.
 * Notification scheduling follows the settings toggle. Everything is then passed to the base
 * MainController init through factory lambdas for the ads, screens and purchases parts. The
 * objects built here (game state, coins view, cloned screens) are shared by those parts. The
 * screens part receives the promise behind inBuyCoinsScreen, which reads false until that promise
 * completes.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using Code.Screens.Forwarded;
using Common.Menu;
using UnityEngine;
using Assets.Code.Configuration;

namespace Assets.Code.Init {
  /// <summary>
  /// Specialises the generic MainController with this game type's ads, screens and purchases init
  /// parts.
  /// </summary>
  public class MainControllerFKRs :
    MainController<AdsInitPartFKRs, ScreensInitPartFKR, PurchasesInitPartFKRs> {

    /// <summary>
    /// Returns the IEnumerator from the base init, so callers can drive it as a coroutine once the
    /// local setup below has run synchronously.
    /// </summary>
    public static IEnumerator init(
      MainControllerInitArgs args,
      FKRsGameConfig gameConfig,
      DataForGameTypeFKR gameData
    ) {
      #region Notifications
      var notifications = new LocalNotifications();
      // Every received notification is logged in debug builds, but only those whose userData the
      // scheduler recognises as its own are reported as opened.
      notifications.receivedNotifications.subscribe(notification => {
        if (Log.isDebug) Log.rdebug(
          $"Notification received: {notification.asString()}"
        );
        if (
          LocalNotificationScheduler.checkUserDataIsLocalNotification(notification.userData)
        ) {
          args.analytics.report(
            new AE_LocalNotificationOpened(
              new LocalNotificationId(notification.id), DateTime.Now, notification.userData
            )
          );
        }
      });
      #endregion

      // Assigned through the out parameter of Future.async below, then handed to the screens part.
      Promise<IRxVal<bool>> inBuyCoinsScreenPromise;
      // Rewarded-ad availability is mapped from the ads future and reads false until ads finish
      // loading.
      var gameState = new FKRsStateModel(
        args.ads.future
        .map(ads => ads.rewardedAdAvailable)
        .toRxVal(false),
        args.analytics
      );
      // Billing counts as supported only when the nested option flattens to a defined value; it is
      // false while unknown.
      var billingSupported = args.iab.billingSupported.toRxVal().map(opt => opt.flatten().isDefined);
      var inBuyCoinsScreen = Future<IRxVal<bool>>.async(out inBuyCoinsScreenPromise).toRxVal(false);
      // Enabled only when billing is supported and the buy-coins screen is not showing: (true,
      // false) gives true, while (true, true) or (false, anything) gives false.
      var lotteryButtonEnabled = billingSupported.zip(inBuyCoinsScreen)
        .map(t => t.ua((bs, ibcs) => bs && !ibcs));
      var gameCoinsView = gameData.currencyModule.gameCoinsView
        .clone(parent: args.additionalButtonsPanel)
        .init(gameState.gameCoins.rx, lotteryButtonEnabled);
      var buyCoinsScreen = gameData.currencyModule.buyCoinsScreen.clone();
      var buyBoxScreen = gameData.currencyModule.buyBoxScreen.clone();
      var buyBoxButton = gameData.currencyModule.lotteryButton.clone(parent: args.additionalButtonsPanel);
      // Without the new car unlocking model, the box button is re-anchored to the top-right corner
      // and its Y offset is mirrored, so 40 becomes -40. A comment component records the override
      // on the object.
      if (!gameConfig.carSelectCfg.newCarUnlockingModelEnabled.isDefined) {
        var rt = buyBoxButton.GetComponent<RectTransform>();
        var anchorForce = Vector2.one;
        buyBoxButton.addCommentComponent(
          $"Anchor of this {nameof(RectTransform)} has been forced " +
          $"to {anchorForce} from " +
          $"{nameof(MainControllerFKRs)}. I am so sorry :("
        );
        rt.anchorMin = rt.anchorMax = anchorForce;
        rt.anchoredPosition = rt.anchoredPosition.withY(-rt.anchoredPosition.y);
      }

      // The button sees the live coin balance, the configured box price and the free-box count.
      var buyBoxButtonInit = new BuyBoxButton.Init(
        buyBoxButton, gameState.gameCoins.rx,
        price: gameConfig.coins.lottery.boxPrice,
        freeBoxesModel: gameState.gameFreeBoxes.rxBoxes
      );
      var dailyRewardsModel = gameState.dailyRewardsModel;
      var dailyRewards = gameData.currencyModule.dailyRewards.clone(parent: args.screens.transform);
      var lotteryScreen = gameData.currencyModule.lotteryScreen.clone();
      var wModels = args.commonArgs.modelsInitPart.wModels;
      // Runs before the settings subscription below, which reads the same world models to decide
      // which unlock notifications to schedule.
      WorldUnlocker.unlockWorldIfNeeded(wModels);

      // When enabled, both scheduled IDs are cancelled first, then rescheduled for each world
      // still awaiting unlock and for the next daily reward. When disabled, every notification is
      // cleared.
      Settings.localNotificationsEnabled.subscribe(on => {
        if (on) {
          notifications.cancelNotification(LocalNotificationId.DAILY_REWARD);
          notifications.cancelNotification(LocalNotificationId.WORLD_UNLOCK);
          foreach (var locked in WorldUnlocker.needNotification(wModels)) {
            locked.ua((unlockTime, unlockWorld) => {
              LocalNotificationScheduler.scheduleUnlockWorldNotification(
                notifications, unlockTime,
                unlockWorld.binding.notificationTexts,
                Log.defaultLogger, args.analytics
              );
            });
          }
          LocalNotificationScheduler.scheduleDailyRewardNotification(
            notifications,
            dailyRewardsModel.nextRewardAvailableAt,
            dailyRewards.notificationTexts,
            Log.defaultLogger,
            args.analytics
          );
        }
        else {
          notifications.cancelAll();
        }
      });

      // Evaluated on each call, so it reflects unlock state at that moment rather than at startup.
      Func<bool> thereIsAtLeastOneLockedCar = () =>
        args.commonArgs.modelsInitPart.wModels.Any(worlds => worlds.carsSkinModels.Any(car => !car.isUnlocked.value));
      // An optional value: the controller exists only when the new unlocking model is configured.
      var carUnlocksController =
        gameConfig.carSelectCfg.newCarUnlockingModelEnabled.map(val =>
          new CarUnlocksController(val, thereIsAtLeastOneLockedCar, notifications, args.analytics)
        );

      // The base init invokes these factories. The purchases factory takes the built screens part
      // and uses its buy-coins and buy-box screens, so the screens part must exist first.
      return init(
        args.commonArgs,
        () => new AdsInitPartFKRs(
          new AdsInitPartArgs(
            args.offerwall,
            args.ads,
            args.analytics,
            args.gameConfigCommon,
            args.greedyGameManager
          ),
          args.commonArgs.modelsInitPart.wModels,
          gameConfig
        ),
        CreateScreensPart((selectedWorld, ads) => new ScreensInitPartFKR(
          new ScreensInitPartArgs(
            gameData,
            GameFlavor.main,
            args.commonArgs.modelsInitPart.wModels,
            args.commonArgs.modelsInitPart.gamePrefs,
            args.screens,
            args.rateUs,
            args.additionalButtonsPanel,
            selectedWorld: selectedWorld,
            ads: ads,
            menuTerrain: args.commonArgs.menuTerrain,
            analytics: args.analytics,
            iab: args.iab,
            lorvarelConfig: args.lorvarelConfig,
            gameConfig: args.gameConfigCommon,
            carsGameConfig: gameConfig,
            dialogFactory: args.dialogFactory,
            mainLogoTextureReplacement: args.mainLogoTextureReplacement,
            lorvarelXPromoConfig: args.lorvarelXPromoConfig,
            carUnlockController: carUnlocksController,
            needOverrideCarUnlockedTexts: true,
            needCarIsLockedInUnblockScreenTexts: true,
            worldSwitcherBannerCoinSound: args.coinCollectSound,
            eventStream: args.eventStream
          ),
          gameData, gameConfig, gameState, gameCoinsView, lotteryScreen, buyCoinsScreen, buyBoxScreen,
          dailyRewards, inBuyCoinsScreenPromise, buyBoxButtonInit, args.noAdsDisabled
        )),
        CreatePurchasesPart(screensPart => new PurchasesInitPartFKRs(
          new PurchasesInitPartArgs(
            args.commonArgs.modelsInitPart.cModels,
            args.commonArgs.modelsInitPart.wModels,
            args.commonArgs.modelsInitPart.somethingEverPurchased,
            args.unlockedAll,
            args.ads.future,
            gameData.gameIAPs,
            args.iab,
            screensPart,
            args.analytics,
            args.dialogFactory,
            args.noAdsDisabled
          ),
          gameConfig,
          gameState.gameCoins,
          gameCoinsView,
          gameData.currencyModule.buyCoins,
          screensPart.buyCoinsScreen,
          screensPart.buyBoxScreen,
          gameState.gameFreeBoxes
        ))
      );
    }
  }
}
