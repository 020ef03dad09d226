// Stand-in for the maker's game library: IAP data, serializable options, ages, and its ads and billing services.
using System;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;

namespace com.beltelor.LORVARELGame.Purchases {
  [Serializable]
  public class IAP {
    public string androidSku;

    public void onValidate() {
      if (string.IsNullOrWhiteSpace(androidSku)) throw new ArgumentException("IAP has no Android SKU");
    }
  }

  public class IAB {
    public Future<Option<Unit>> billingSupported = Future<Option<Unit>>.async(p => p.complete(new Unit().some()));
  }
}

namespace com.beltelor.LORVARELGame.AdNetworks {
  public class AdsInit {
    public readonly Future<Ads> future = Future<Ads>.async(p => p.complete(new Ads()));
  }

  public class Ads {
    public bool rewardedAdAvailable => false;
  }
}

namespace com.beltelor.LORVARELGame.unity_serialization {
  [Serializable]
  public class UnityOptionVector2 {
    public bool isSome;
    public Vector2 someValue;
    public Option<Vector2> value => isSome ? someValue.some() : F.none<Vector2>();
  }
}

namespace com.beltelor.LORVARELGame.Data {
  public enum Age { _13 = 13 }
}
