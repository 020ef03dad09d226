/*
 * Holds the game's models: a world binding asset, world and car models that wrap bindings with
 * unlock flags starting false, the init bundle listing every car of every world, and the state
 * model with saved coin and free-box counts. WorldUnlocker ties unlocking to a first-launch time
 * kept in PlayerPrefs. Worlds whose hours have passed get unlocked, and the earliest still-locked
 * world tells when the next unlock notification is due.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Cars;
using Assets.Code.Daily;
using Assets.Code.Init.LocalNotification;
using com.beltelor.LORVARELGame.Tracking;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Models {
  public class WorldBinding : ScriptableObject {
    public CarBinding[] cars;
    public float unlockAfterHours;
    public NotificationTexts notificationTexts;
  }

  public record CarModel(CarBinding binding) {
    public readonly IRxRef<bool> isUnlocked = RxRef.a(false);
  }

  public record WorldModel(WorldBinding binding) {
    /// <summary>
    /// Made once with the record, one car model per car of the binding, in order; a null cars array
    /// makes Select throw ArgumentNullException.
    /// </summary>
    public readonly CarModel[] carsSkinModels = binding.cars.Select(c => new CarModel(c)).ToArray();
    public readonly IRxRef<bool> isUnlocked = RxRef.a(false);
  }

  public record GamePrefs(IRxRef<int> selectedWorld);

  public record ModelsInitPart(WorldModel[] wModels, GamePrefs gamePrefs, IRxRef<bool> somethingEverPurchased) {
    /// <summary>
    /// Cars are flattened in world order: worlds with one and two cars give three car models, the
    /// first world's car first.
    /// </summary>
    public readonly CarModel[] cModels = wModels.SelectMany(w => w.carsSkinModels).ToArray();
  }

  public record GameCoins(IRxRef<int> rx);
  public record GameFreeBoxes(IRxRef<int> rxBoxes);

  public record FKRsStateModel(IRxVal<bool> rewardedAdAvailable, Analytics analytics) {
    public readonly GameCoins gameCoins = new GameCoins(PrefVal.player.integer("coins", 0).toRxRef());
    public readonly GameFreeBoxes gameFreeBoxes = new GameFreeBoxes(PrefVal.player.integer("free-boxes", 0).toRxRef());
    public readonly DailyRewardsModel dailyRewardsModel = new DailyRewardsModel();
  }

  /// <summary>A world unlocks its binding's hours after the first launch, which PlayerPrefs keeps.</summary>
  public static class WorldUnlocker {
    static DateTime firstLaunch {
      get {
        // A missing or unreadable value saves the current local time's ticks. The first read
        // therefore fixes the moment that every later read returns.
        if (!long.TryParse(PlayerPrefs.GetString("first-launch"), out var ticks))
          PlayerPrefs.SetString("first-launch", (ticks = DateTime.Now.Ticks).ToString());
        return new DateTime(ticks);
      }
    }

    /// <summary>
    /// unlockAfterHours 24 gives the same clock time one day after first launch; 0 gives the first
    /// launch itself, which is already past.
    /// </summary>
    static DateTime unlockTime(WorldModel world) => firstLaunch.AddHours(world.binding.unlockAfterHours);

    public static void unlockWorldIfNeeded(IEnumerable<WorldModel> worlds) {
      // Flags are only ever set to true here, so an unlocked world stays unlocked.
      foreach (var w in worlds) if (unlockTime(w) <= DateTime.Now) w.isUnlocked.value = true;
    }

    public static Option<Tpl<DateTime, WorldModel>> needNotification(IEnumerable<WorldModel> worlds) {
      // MinBy gives null when no world is locked, which becomes None. Otherwise it picks the
      // locked world with the earliest unlock time, the first of any tie.
      var next = worlds.Where(w => !w.isUnlocked.value).MinBy(unlockTime);
      return next == null ? F.none<Tpl<DateTime, WorldModel>>() : F.t(unlockTime(next), next).some();
    }
  }
}
