/*
 * Serializable snapshot of six tuning values of a Car. The constructor copies max speed, wheel
 * speed and force, side force, rotation force and relative force from a car. apply writes the same
 * values back onto any car.
 */
using System;
using UnityEngine;

namespace Assets.Code.Cars {
  [Serializable]
  public class CarSpeedParameters {
    [SerializeField] private float maxSpeed;
    [SerializeField] private float wheelSpeed;
    [SerializeField] private float wheelForce;
    [SerializeField] private float forceRight;
    [SerializeField] private float rotationForce;
    [SerializeField] private Vector2 relativeForce;

    public CarSpeedParameters(Car car) {
      maxSpeed = car.maxSpeed;
      wheelSpeed = car.wheelSpeed;
      wheelForce = car.wheelForce;
      forceRight = car.forceRight;
      rotationForce = car.rotationForce;
      relativeForce = car.relativeForce;
    }

    public void apply(Car car) {
      car.maxSpeed = maxSpeed;
      car.wheelSpeed = wheelSpeed;
      car.wheelForce = wheelForce;
      car.forceRight = forceRight;
      car.rotationForce = rotationForce;
      car.relativeForce = relativeForce;
    }
  }
}
