/*
 * Models a car as a 2D rigid body with wheels. Each Wheel counts its open physics contacts, adding
 * one on enter and taking one off on exit, and the car is grounded while any wheel's count is
 * above zero.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Assets.Code.Cars {
  public class BaseCar : MonoBehaviour {
    public Rigidbody2D body;
    public Wheel[] wheels;
    /// <summary>
    /// A car with an empty wheels array is never grounded.
    /// </summary>
    public bool grounded => wheels.Any(w => w.touching);
  }

  /// <summary>Counts the wheel's physics contacts.</summary>
  public class Wheel : MonoBehaviour {
    int contacts;
    public bool touching => contacts > 0;
    public void OnCollisionEnter2D(Collision2D collision) => contacts++;
    public void OnCollisionExit2D(Collision2D collision) => contacts--;
  }

  public class Car : BaseCar {
    public float maxSpeed, wheelSpeed, wheelForce, forceRight, rotationForce;
    public Vector2 relativeForce;
  }

  [Serializable]
  public class CarAdvancedStats {}

  public enum SkateboardAnimState {
    Idle, Kicking, Riding, Railing, Jumping, Falling, Trick, AfterHitSway, KnockedDown, StandingUp
  }
}
