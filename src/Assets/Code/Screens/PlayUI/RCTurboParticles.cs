/*
 * Turns a particle system's emission on or off through its emission module.
 */
using UnityEngine;

namespace Assets.Code.Screens.PlayUI {
  public class RCTurboParticles : MonoBehaviour {
    public ParticleSystem particles;

    public void setEmission(bool enabled) {
      var emission = particles.emission;
      emission.enabled = enabled;
    }
  }
}
