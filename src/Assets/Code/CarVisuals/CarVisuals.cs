/*
 * Keeps car sprite assets and a base behaviour for Spine-animated cars. On each Update it checks
 * every listed car and calls the subclass's ground animation setter when any wheel touches
 * something, otherwise its in-air setter.
 */
using Assets.Code.Cars;
using com.beltelor.LORVARELLib.Components.Interfaces;
using Spine.Unity;
using UnityEngine;

namespace Assets.Code.CarVisuals {
  public class CarSprites : ScriptableObject {}

  public class CarSpritesReference : MonoBehaviour {
    public CarSprites reference;
  }

  public abstract class MultipleCarAnimationsBase : MonoBehaviour, IMB_Update {
    public SkeletonAnimation skeletonAnimation;
    public BaseCar[] cars;

    protected abstract void setInAirAnimation(BaseCar car);
    protected abstract void setGroundAnimation(BaseCar car);

    public void Update() {
      foreach (var car in cars) {
        if (car.grounded) setGroundAnimation(car);
        else setInAirAnimation(car);
      }
    }
  }
}
