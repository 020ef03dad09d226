/*
 * Declares the asset a game flavor starts from and the game config records. The asset bundles the
 * currency module (coin view, coin and box shops, buy-box button, daily rewards, lottery screen
 * and coin IAPs) with the game's IAP list. In the config, LotteryConfig holds the coin price of a
 * box.
 */
using System;
using Assets.Code.Currency;
using Assets.Code.Daily;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Lottery;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace Assets.Code.GameType {
  public enum GameFlavor { main }

  public class DataForGameTypeFKR : ScriptableObject {
    public CurrencyModule currencyModule;
    public IAP[] gameIAPs;
  }
}

namespace Assets.Code.Currency {
  [Serializable]
  public class CurrencyModule {
    public GameCoinsView gameCoinsView;
    public BuyCoinsScreen buyCoinsScreen;
    public BuyBoxScreen buyBoxScreen;
    public BuyBoxButton lotteryButton;
    public DailyRewards dailyRewards;
    public LotteryScreen lotteryScreen;
    public IAP[] buyCoins;
  }
}

namespace Assets.Code.Configuration {
  public record FKRsGameConfig(CarSelectConfig carSelectCfg, CoinsConfig coins);
  /// <summary>
  /// None means the setting was not given at all, which is not the same as Some(false).
  /// </summary>
  public record CarSelectConfig(Option<bool> newCarUnlockingModelEnabled);
  public record CoinsConfig(LotteryConfig lottery);
  public record LotteryConfig(int boxPrice);
}
