/*
 * Trigger that moves an entering body to target's position. Only colliders on the Body layer with
 * an attached Rigidbody2D count, and the rigidbody's object is the one moved.
 */
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Cars {
  class CarTeleport : MonoBehaviour, IMB_OnTriggerEnter2D {
    [SerializeField, UsedImplicitly] private Transform target;
    [SerializeField] private UnityOptionVector2 setVelocityTo;

    #region OnTriggerEnter2D

    public void OnTriggerEnter2D(Collider2D collision) {
      if (collision.gameObject.layer == (int)SRLayers.Body) {
        var rigidbody = collision.attachedRigidbody;
        if (!rigidbody) return;
        var go = rigidbody.gameObject;

        go.transform.position = target.position;
        // Looping over the option runs once when a velocity is set and not at all when it is
        // empty. Each run sets that velocity on every Rigidbody2D in the moved object and its
        // children.
        foreach (var v in setVelocityTo.value) {
          var rigidbodies = go.GetComponentsInChildren<Rigidbody2D>();
          foreach (var childRb in rigidbodies) {
            childRb.velocity = v;
          }
        }
      }
    }

    #endregion
  }
}
