// Stand-ins for analytics, which keeps and logs what is reported, and for the services the game only hands on to its parts.
using System.Collections.Generic;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Tracking {
  public class Analytics {
    public readonly List<object> events = new List<object>();

    public void report(object analyticsEvent) {
      events.Add(analyticsEvent);
      Debug.Log($"Analytics: {analyticsEvent}");
    }
  }
}

namespace Code.Screens.Forwarded {
  public class Offerwall {}
  public class GreedyGameManager {}
  public class GameConfigCommon {}
  public class RateUs {}
  public class DialogFactory {}
  public class LorvarelConfig {}
  public class LorvarelXPromoConfig {}
  public class EventStream {}
}
