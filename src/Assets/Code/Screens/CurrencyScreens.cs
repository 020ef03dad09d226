/*
 * Holds the coin-related views. GameCoinsView writes each coin count to its text and each enabled
 * flag to its lottery button, and BuyCoinsScreen exposes an open flag that starts false.
 * BuyBoxButton.Init ties the buy-box button to coins and free boxes, and the daily-rewards side
 * offers notification texts and the next reward time.
 */
using System;
using Assets.Code.Init.LocalNotification;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  public class GameCoinsView : MonoBehaviour {
    public Text coinsText;
    public Button lotteryButton;

    public GameCoinsView init(IRxVal<int> coins, IRxVal<bool> lotteryButtonEnabled) {
      coins.subscribe(c => coinsText.text = c.ToString());
      lotteryButtonEnabled.subscribe(enabled => lotteryButton.interactable = enabled);
      return this;
    }
  }

  public class BuyCoinsScreen : MonoBehaviour {
    public readonly IRxRef<bool> isOpen = RxRef.a(false);
  }
}

namespace Assets.Code.Screens.Lottery {
  public class LotteryScreen : MonoBehaviour {}
  public class BuyBoxScreen : MonoBehaviour {}

  public class BuyBoxButton : MonoBehaviour {
    public Button button;

    /// <summary>The button is interactable while the coins reach the price or a free box is left.</summary>
    public class Init {
      public Init(BuyBoxButton backing, IRxVal<int> coins, int price, IRxVal<int> freeBoxesModel) =>
        coins.zip(freeBoxesModel).subscribe(t => backing.button.interactable = t._1 >= price || t._2 > 0);
    }
  }
}

namespace Assets.Code.Daily {
  public class DailyRewards : MonoBehaviour {
    public NotificationTexts notificationTexts;
  }

  /// <summary>A new daily reward comes at each midnight.</summary>
  public class DailyRewardsModel {
    /// <summary>
    /// DateTime.Today is the local midnight that began today. At 23:59 the next reward is therefore
    /// one minute away, and at 00:01 almost a full day.
    /// </summary>
    public DateTime nextRewardAvailableAt => DateTime.Today.AddDays(1);
  }
}
