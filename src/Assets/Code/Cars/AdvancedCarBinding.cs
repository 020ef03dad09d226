/*
 * Extends CarBinding with serialized advanced stats and an unlock star count, exposed read-only.
 */
using UnityEngine;

namespace Assets.Code.Cars {
  public class AdvancedCarBinding : CarBinding {
    [SerializeField] private CarAdvancedStats _stats;
    [SerializeField] private int _unlockStars;

    public CarAdvancedStats stats => _stats;
    
    public int unlockStars => _unlockStars;
  }
}
