/*
 * Holds the argument records for menu start-up and a generic base for starting a game flavor,
 * typed by its ads part A, screens part S and purchases part P. Its init enumerator chains three
 * factories: ads first, then screens made for the currently selected world from that ads part,
 * then purchases made from the screens part.
 */
using System;
using System.Collections;
using Assets.Code.Models;
using Code.Screens.Forwarded;
using com.beltelor.LORVARELGame.AdNetworks;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.Tracking;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Common.Menu {
  public record MainControllerCommonArgs(ModelsInitPart modelsInitPart, GameObject menuTerrain);

  public record MainControllerInitArgs(
    MainControllerCommonArgs commonArgs, Analytics analytics, AdsInit ads, IAB iab, Transform additionalButtonsPanel,
    GameObject screens, Offerwall offerwall, GameConfigCommon gameConfigCommon, GreedyGameManager greedyGameManager,
    RateUs rateUs, LorvarelConfig lorvarelConfig, DialogFactory dialogFactory, Option<Texture2D> mainLogoTextureReplacement,
    LorvarelXPromoConfig lorvarelXPromoConfig, AudioClip coinCollectSound, EventStream eventStream, bool noAdsDisabled,
    bool unlockedAll
  );

  /// <summary>Starts a game flavor's ads, screens and purchases parts, one a frame; each part is yielded when made.</summary>
  public class MainController<A, S, P> {
    /// <summary>
    /// Both helpers return the delegate unchanged. They only let a derived class write a lambda
    /// whose parameter types come from A, S and P.
    /// </summary>
    protected static Func<WorldModel, A, S> CreateScreensPart(Func<WorldModel, A, S> create) => create;
    protected static Func<S, P> CreatePurchasesPart(Func<S, P> create) => create;

    protected static IEnumerator init(
      MainControllerCommonArgs commonArgs, Func<A> createAdsPart, Func<WorldModel, A, S> createScreensPart,
      Func<S, P> createPurchasesPart
    ) {
      // Being an iterator, init runs nothing when called. createAdsPart first runs on the first
      // MoveNext, and each later factory runs only after the caller steps past the previous yield.
      var ads = createAdsPart();
      yield return ads;
      var models = commonArgs.modelsInitPart;
      // selectedWorld.value indexes wModels directly: 0 picks the first world, and an index
      // outside the array throws IndexOutOfRangeException after the ads part already exists.
      var screens = createScreensPart(models.wModels[models.gamePrefs.selectedWorld.value], ads);
      yield return screens;
      yield return createPurchasesPart(screens);
    }
  }
}
