// Stand-in for the Spine animation runtime: it keeps the animation that is set; nothing is animated or drawn.
using System;
using UnityEngine;

namespace Spine {
  public class TrackEntry {
    public bool IsComplete { get; set; }
  }

  public class AnimationState {
    internal TrackEntry current;
    public TrackEntry GetCurrent(int trackIndex) => trackIndex == 0 ? current : null;
  }
}

namespace Spine.Unity {
  public class SpineAnimation : Attribute {}

  public class SkeletonAnimation : MonoBehaviour {
    public bool loop;
    public float timeScale = 1;
    public Spine.AnimationState state { get; } = new Spine.AnimationState();
    string animationName;

    public string AnimationName {
      get => animationName;
      set {
        animationName = value;
        state.current = value == null ? null : new Spine.TrackEntry();
      }
    }
  }
}
