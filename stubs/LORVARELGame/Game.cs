// Stand-in for the maker's game library: IAP data, serializable options and ages.
using System;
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
