/*
 * Chooses the Spine animation of a skateboard rider from its movement and from obstacle hits. The
 * base class reports air or ground updates, which are pushed through two subjects. An Init
 * instance subscribes to them and turns each update into a SkateboardAnimState. Whenever that
 * state changes, the matching clip, looping flag and time scale are applied to skeletonAnimation.
 * A hit starts a timed sequence of sway, knockdown and standing up, tracked by two optional
 * timestamps.
 */
using System;
using AdvancedInspector;
using Assets.Code.CarVisuals;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Utilities;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState=Spine.AnimationState;

namespace Assets.Code.Cars {
  public class SkateboardAnimations : MultipleCarAnimationsBase {
    /// <summary>
    /// Clip name plus the looping flag and playback speed applied with it.
    /// </summary>
    [Serializable]
    private class AnimationData {
      [SpineAnimation] public string animation;
      public bool isLooping;
      public float timeScale = 1f;
    }

    [SerializeField] private AnimationData jumpAnimation;
    [SerializeField] private AnimationData fallAnimation;
    [SerializeField] private AnimationData rideAnimation;
    [SerializeField] private AnimationData railingAnimation;
    [SerializeField] private AnimationData kickAnimation;
    [SerializeField] private AnimationData idleAnimation;
    [SerializeField] private AnimationData knockDownAnimation;
    [SerializeField] private AnimationData standUpAnimation;
    [SerializeField] private AnimationData afterHitSwayAnimation;
    /// <summary>
    /// One of these is picked at random each time the state becomes Trick.
    /// </summary>
    [SerializeField] private AnimationData[] trickAnimations;
    [SerializeField] private RCTurboParticles invulnerabilityParticles;

    protected override void setInAirAnimation(BaseCar car) => setAir.push(car);
    protected override void setGroundAnimation(BaseCar car) => setGround.push(car);

    /// <summary>
    /// Vertical speed magnitude below which an airborne rider counts as doing a trick.
    /// </summary>
    [SerializeField] private float trickVerticalVelocityThreshold = .2f;
    [SerializeField] private float swayAfterHitMinimalDuration = 0.5f;
    [SerializeField] private float waitToStandUpDur = 1f;
    /// <summary>
    /// With these defaults, velocity 0 gives a 0.5 s delay between kicks and velocity 60 gives 2 s;
    /// see calculateGroundAnim.
    /// </summary>
    [SerializeField, Help(HelpType.Info, "Change these to adjust how often the player kicks when accelerating depending on velocity")]
    private FRange kickDelayRange = new FRange(.5f, 2f);
    [SerializeField, Help(HelpType.Info, "Change these to adjust how often the player kicks when accelerating depending on velocity")]
    private FRange velocityKickRange = new FRange(0, 60);

    private readonly Subject<BaseCar> setGround = new Subject<BaseCar>();
    private readonly Subject<BaseCar> setAir = new Subject<BaseCar>();
    
    public class Init {
      private readonly SkateboardAnimations backing;
      private readonly IRxVal<bool> goPressed;
      private readonly IRxVal<bool> isRailing;
      private readonly IRxVal<float> velocity;
      private const float fallDownAnimDur = 0.5f; // Duration of fall down animation
      private const float standUpAnimDur = 0.6f; // Duration of stand up animation

      #region Reactive state
      
      private readonly IRxRef<SkateboardAnimState> _animState = 
        RxRef.a(SkateboardAnimState.Idle);
      public IRxVal<SkateboardAnimState> animState => _animState;

      /// <summary>
      /// fallDownStartTime is set by a hit and marks the sway phase, and knockDownAnimStartTime is
      /// set once the rider goes down. Both empty means normal riding.
      /// </summary>
      private Option<float> 
        knockDownAnimStartTime = F.none<float>(),
        fallDownStartTime = F.none<float>()
      ;
      private float nextKickTime;
      /// <summary>
      /// With the defaults this is 0.5 + 0.6 + 1 = 2.1 s from the knockdown start until the
      /// sequence ends.
      /// </summary>
      private float totalKnockDownAnimDur => 
          fallDownAnimDur + standUpAnimDur + backing.waitToStandUpDur;
      #endregion

      public Init(
        SkateboardAnimations backing, IRxVal<bool> goPressed, IRxVal<bool> isRailing, 
        IObservable<Unit> obstacleHit, IRxVal<float> velocity, IRxVal<bool> isInvulnerable
      ) {
        this.backing = backing;
        this.goPressed = goPressed;
        this.isRailing = isRailing;
        this.velocity = velocity;

        obstacleHit.subscribe(
          _ => {
            // A hit counts only when no sequence is running and the rider is not invulnerable, so
            // repeated hits do not restart the sequence.
            if (fallDownStartTime.isEmpty && !isInvulnerable.value) {
              fallDownStartTime = Time.time.some();
              knockDownAnimStartTime = F.none<float>();
            }
          }
        );

        backing.setAir.subscribe(setInAirAnimation);
        backing.setGround.subscribe(setGroundAnimation);

        // Invulnerability particle emission follows isInvulnerable.
        isInvulnerable.subscribe(
          inv => backing.invulnerabilityParticles.setEmission(inv)
        );

        _animState.changesOpt().subscribe(t => {
          SkateboardAnimState state = t._2;
          AnimationData data = getAnimData(state);

          // loop is set before AnimationName because assigning the name starts the clip on track 0
          // with the current loop flag.
          backing.skeletonAnimation.loop = data.isLooping;
          backing.skeletonAnimation.AnimationName = data.animation;
          backing.skeletonAnimation.timeScale = data.timeScale;
        });
      }

      private AnimationData getAnimData(SkateboardAnimState state) {
        switch (state) {
          case SkateboardAnimState.Idle: return backing.idleAnimation;
          case SkateboardAnimState.Kicking: return backing.kickAnimation;
          case SkateboardAnimState.Riding: return backing.rideAnimation;
          case SkateboardAnimState.Railing: return backing.railingAnimation;
          case SkateboardAnimState.Jumping: return backing.jumpAnimation;
          case SkateboardAnimState.Falling: return backing.fallAnimation;
          // If random yields nothing, as with an empty array, the break falls through to
          // idleAnimation.
          case SkateboardAnimState.Trick:
            foreach (var anim in backing.trickAnimations.random()) return anim;
            break;
          case SkateboardAnimState.AfterHitSway: return backing.afterHitSwayAnimation;
          case SkateboardAnimState.KnockedDown: return backing.knockDownAnimation;
          case SkateboardAnimState.StandingUp: return backing.standUpAnimation;
        }
        
        return backing.idleAnimation;
      }

      protected void setInAirAnimation(BaseCar car) {
        // During a hit before knockdown the air state is AfterHitSway, and once knockdown has
        // started the current state is kept. Otherwise, with threshold 0.2, velocity.y 0.1 gives
        // Trick, 3 gives Jumping and -3 gives Falling.
        _animState.value = 
          fallDownStartTime.isDefined ? 
          knockDownAnimStartTime.isDefined ? _animState.value : SkateboardAnimState.AfterHitSway :
          Math.Abs(car.body.velocity.y) < backing.trickVerticalVelocityThreshold ? 
            SkateboardAnimState.Trick :
            car.body.velocity.y > 0 ? SkateboardAnimState.Jumping : 
            SkateboardAnimState.Falling
        ; 
      }
      
      protected void setGroundAnimation(BaseCar car) {
        _animState.value = calculateGroundAnim(car);
      }

      private SkateboardAnimState calculateGroundAnim(BaseCar car) {
        // Phase changes happen only on ground updates. Example: a hit at t=10 with a sway minimum
        // of 0.5; a call at 10.6 starts the knockdown, and the first call after 10.6 + 2.1 = 12.7
        // clears both timestamps.
        if (fallDownStartTime.isDefined && knockDownAnimStartTime.isEmpty && 
            fallDownStartTime.get + backing.swayAfterHitMinimalDuration < Time.time) {
          knockDownAnimStartTime = Time.time.some();
        } else if (knockDownAnimStartTime.isDefined && knockDownAnimStartTime.get + totalKnockDownAnimDur < Time.time) {
          knockDownAnimStartTime = fallDownStartTime = F.none<float>();
        }

        if (fallDownStartTime.isDefined) {
          if (knockDownAnimStartTime.isDefined) {
            // Continuing the example, KnockedDown lasts until 10.6 + 0.5 + 1 = 12.1, then
            // StandingUp lasts until the sequence is cleared.
            return knockDownAnimStartTime.get + fallDownAnimDur + backing.waitToStandUpDur > Time.time ? 
              SkateboardAnimState.KnockedDown : SkateboardAnimState.StandingUp;
          } else return SkateboardAnimState.AfterHitSway;
        }
        
        if (isRailing.value) {
          return SkateboardAnimState.Railing;
        } else if (_animState.value == SkateboardAnimState.Kicking && 
                   !isAnimationProgressDone(backing.skeletonAnimation.state)) {
          return SkateboardAnimState.Kicking;
        } else if (goPressed.value && nextKickTime < Time.time) {
          // Schedules the next kick by mapping current velocity through the two ranges, so with
          // the defaults faster riding kicks less often.
          nextKickTime = Time.time + velocity.value.remap(
            fromLow: backing.velocityKickRange.from, fromHigh: backing.velocityKickRange.to,
            toLow: backing.kickDelayRange.from, toHigh: backing.kickDelayRange.to
          );
          return SkateboardAnimState.Kicking;
        } else
          return Mathf.Abs(car.body.velocity.x) <= 0.5f ? 
            SkateboardAnimState.Idle : SkateboardAnimState.Riding;
      }

      private static bool isAnimationProgressDone(AnimationState state) {
        // A missing track 0 entry counts as finished.
        var track = state.GetCurrent(0);
        return track == null || track.IsComplete;
      }
    }
  }
}
