/*
 * Collects the argument records for a flavor's ads, screens and purchases start-up parts, and the
 * GameStart behaviour that begins it all. GameStart builds the world models from its bindings,
 * game prefs with the selected world at index 0 and a saved something-ever-purchased flag. It
 * turns its inspector fields into the game config and hands all of it, with fresh service objects,
 * to MainControllerFKRs.init, whose enumerator runs as a coroutine. Once ScreensInitPartFKR is
 * built, it passes the buy-coins screen's open flag to whoever waits on inBuyCoinsScreen.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Daily;
using Assets.Code.GameType;
using Assets.Code.Init.LocalNotification;
using Assets.Code.Models;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Tracking;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Common.Menu;
using UnityEngine;

namespace Assets.Code.Init {
  public record AdsInitPartArgs(
    Offerwall offerwall, AdsInit ads, Analytics analytics, GameConfigCommon gameConfig, GreedyGameManager greedyGameManager
  );

  public record AdsInitPartFKRs(AdsInitPartArgs args, WorldModel[] wModels, FKRsGameConfig gameConfig);

  public record ScreensInitPartArgs(
    DataForGameTypeFKR gameData, GameFlavor flavor, WorldModel[] wModels, GamePrefs gamePrefs, GameObject screens,
    RateUs rateUs, Transform additionalButtonsPanel, WorldModel selectedWorld, AdsInitPartFKRs ads, GameObject menuTerrain,
    Analytics analytics, IAB iab, LorvarelConfig lorvarelConfig, GameConfigCommon gameConfig, FKRsGameConfig carsGameConfig,
    DialogFactory dialogFactory, Option<Texture2D> mainLogoTextureReplacement, LorvarelXPromoConfig lorvarelXPromoConfig,
    Option<CarUnlocksController> carUnlockController, bool needOverrideCarUnlockedTexts,
    bool needCarIsLockedInUnblockScreenTexts, AudioClip worldSwitcherBannerCoinSound, EventStream eventStream
  );

  public class ScreensInitPartFKR {
    public readonly ScreensInitPartArgs args;
    public readonly FKRsStateModel gameState;
    public readonly BuyCoinsScreen buyCoinsScreen;
    public readonly BuyBoxScreen buyBoxScreen;

    public ScreensInitPartFKR(
      ScreensInitPartArgs args, DataForGameTypeFKR gameData, FKRsGameConfig gameConfig, FKRsStateModel gameState,
      GameCoinsView gameCoinsView, LotteryScreen lotteryScreen, BuyCoinsScreen buyCoinsScreen, BuyBoxScreen buyBoxScreen,
      DailyRewards dailyRewards, Promise<IRxVal<bool>> inBuyCoinsScreen, BuyBoxButton.Init buyBoxButtonInit, bool noAdsDisabled
    ) {
      (this.args, this.gameState, this.buyCoinsScreen, this.buyBoxScreen) = (args, gameState, buyCoinsScreen, buyBoxScreen);
      // Because the promise is completed here, the open flag reaches the matching future only once
      // this part has been constructed.
      inBuyCoinsScreen.complete(buyCoinsScreen.isOpen);
    }
  }

  public record PurchasesInitPartArgs(
    CarModel[] cModels, WorldModel[] wModels, IRxRef<bool> somethingEverPurchased, bool unlockedAll, Future<Ads> ads,
    IAP[] gameIAPs, IAB iab, ScreensInitPartFKR screensPart, Analytics analytics, DialogFactory dialogFactory,
    bool noAdsDisabled
  );

  public record PurchasesInitPartFKRs(
    PurchasesInitPartArgs args, FKRsGameConfig gameConfig, GameCoins gameCoins, GameCoinsView gameCoinsView, IAP[] buyCoins,
    BuyCoinsScreen buyCoinsScreen, BuyBoxScreen buyBoxScreen, GameFreeBoxes gameFreeBoxes
  );

  /// <summary>
  /// thereIsAtLeastOneLockedCar is a function, so every call rechecks the cars instead of using a
  /// value fixed when the record was made.
  /// </summary>
  public record CarUnlocksController(
    bool enabled, Func<bool> thereIsAtLeastOneLockedCar, LocalNotifications notifications, Analytics analytics
  );

  public class GameStart : MonoBehaviour, IMB_Start {
    public DataForGameTypeFKR gameData;
    public WorldBinding[] worlds;
    public Transform buttonsPanel;
    public GameObject screens, menuTerrain;
    public AudioClip coinCollectSound;
    public int boxPrice;
    /// <summary>
    /// newCarUnlockingModelEnabled only counts when newCarUnlockingModelSet is true; see how init
    /// builds CarSelectConfig.
    /// </summary>
    public bool newCarUnlockingModelSet, newCarUnlockingModelEnabled;
    public Analytics analytics = new Analytics();
    public IAB iab = new IAB();

    public void Start() => StartCoroutine(init());

    /// <summary>
    /// init contains no yield, so it is a plain method. Start calls it at once, its models and
    /// config are made right away, and only the enumerator it returns runs as the coroutine.
    /// </summary>
    public IEnumerator init() {
      // World models keep the order of worlds, so selected world 0 means the first binding. The
      // selection starts at 0 in memory, while something-ever-purchased comes from a saved player
      // value that defaults to false.
      var models = new ModelsInitPart(
        worlds.Select(w => new WorldModel(w)).ToArray(), new GamePrefs(RxRef.a(0)),
        PrefVal.player.boolean("something-ever-purchased", false).toRxRef()
      );
      // If the setting is unset, the result is None whatever the enabled flag says. If it is set,
      // enabled false gives Some(false) and enabled true gives Some(true).
      var config = new FKRsGameConfig(
        new CarSelectConfig(newCarUnlockingModelSet ? newCarUnlockingModelEnabled.some() : F.none<bool>()),
        new CoinsConfig(new LotteryConfig(boxPrice))
      );
      // No logo replacement is given, and noAdsDisabled and unlockedAll are fixed to false here.
      return MainControllerFKRs.init(new MainControllerInitArgs(
        new MainControllerCommonArgs(models, menuTerrain), analytics, new AdsInit(), iab, buttonsPanel, screens,
        new Offerwall(), new GameConfigCommon(), new GreedyGameManager(), new RateUs(), new LorvarelConfig(),
        new DialogFactory(), F.none<Texture2D>(), new LorvarelXPromoConfig(), coinCollectSound, new EventStream(),
        noAdsDisabled: false, unlockedAll: false
      ), config, gameData);
    }
  }
}
