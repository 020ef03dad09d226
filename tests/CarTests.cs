/*
 * Exercises the car code: a car binding's resource paths, type snapshot, validation and sprite
 * loading; copying of speed parameters; the teleport trigger; and the skateboard rider's choice of
 * animation. Fields are set by name through TestUtil's set, and captureLog collects what is logged
 * while an action runs. Nothing runs a frame loop, so each test builds its objects by hand and
 * calls the Update, trigger and collision methods itself, moving the clock through Time.time.
 */
using System;
using System.Reflection;
using Assets.Code.Cars;
using Assets.Code.CarVisuals;
using Assets.Code.Models;
using Assets.Code.Screens.PlayUI;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELGame.unity_serialization;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using Spine.Unity;
using UnityEngine;
using Xunit;
using static TestUtil;

public class CarTests {
  static AdvancedCarBinding binding(string sku) {
    var b = ScriptableObject.CreateInstance<AdvancedCarBinding>();
    b.name = sku;
    set(b, "_iapData", new IAP { androidSku = sku });
    return b;
  }

  [Fact]
  public void carBindingGivesPathsBySkuAndASnapshotOfItsTypes() {
    var b = binding("car.red");
    b.OnValidate();
    // The editor path adds the generated Resources folder and the .prefab extension. The runtime
    // path names the same asset relative to Resources, with no extension, as Resources.Load
    // expects. The types do not follow later changes to _types: once the field is set to
    // Skateboard, types still gives Car.
    Assert.Equal("Assets/Generated/Resources/CarSprites/car.red.prefab", b.carSpritesEditorResourcePath.toUnityPath());
    Assert.Equal("CarSprites/car.red", b.carSpritesRuntimeResourcePath.toUnityPath());
    Assert.Equal(new[] { WorldCarType.Car }, b.types);
    set(b, "_types", new[] { WorldCarType.Skateboard });
    Assert.Equal(new[] { WorldCarType.Car }, b.types);
  }

  [Fact]
  public void carBindingValidationErrorIsLoggedWithTheNameAndRethrown() {
    // A SKU made of a single space fails validation; the ArgumentException reaches the caller, and
    // the logged message names the object as ' '.
    var b = binding(" ");
    var log = captureLog(() => Assert.Throws<ArgumentException>(b.OnValidate));
    Assert.Contains("For object ' '", log);
  }

  [Fact]
  public void carSpritesLoadBySkuOrReportTheMissingPath() {
    var sprites = ScriptableObject.CreateInstance<CarSprites>();
    var reference = new GameObject().AddComponent<CarSpritesReference>();
    reference.reference = sprites;
    // Registers the reference component in Resources.assets under the runtime path; the binding
    // loads that component and returns the CarSprites it points to.
    Resources.assets["CarSprites/car.blue"] = reference;
    Assert.Same(sprites, binding("car.blue").loadCarSprites());
    var (request, future) = binding("car.blue").loadCarSpritesAsync();
    Assert.Same(reference, request.asset);
    Assert.Same(sprites, future.toRxVal().value.get);

    // With nothing registered, the synchronous load throws with the path in its message, while the
    // asynchronous one logs the same message and completes empty.
    var missing = binding("car.none");
    Assert.Equal("Resource not found: CarSprites/car.none", Assert.Throws<Exception>(missing.loadCarSprites).Message);
    var log = captureLog(() => Assert.True(missing.loadCarSpritesAsync()._2.toRxVal().value.isEmpty));
    Assert.Contains("Resource not found: CarSprites/car.none", log);
  }

  [Fact]
  public void speedParametersAreCopiedFromOneCarToAnother() {
    var from = new GameObject().AddComponent<Car>();
    (from.maxSpeed, from.wheelSpeed, from.wheelForce, from.forceRight, from.rotationForce, from.relativeForce) =
      (1, 2, 3, 4, 5, new Vector2(6, 7));
    var to = new GameObject().AddComponent<Car>();
    new CarSpeedParameters(from).apply(to);
    Assert.Equal((1f, 2f, 3f, 4f, 5f, new Vector2(6, 7)),
      (to.maxSpeed, to.wheelSpeed, to.wheelForce, to.forceRight, to.rotationForce, to.relativeForce));
  }

  [Fact]
  public void teleportMovesOnlyBodiesOnTheBodyLayer() {
    var target = new GameObject();
    target.transform.position = new Vector3(10, 5, 0);
    var teleport = new GameObject().AddComponent<CarTeleport>();
    set(teleport, "target", target.transform);
    set(teleport, "setVelocityTo", new UnityOptionVector2 { isSome = true, someValue = new Vector2(3, 0) });
    // The car's root carries the body. The hull child is on the Body layer but has no body, and
    // the wheel child, one unit to the right, has a body of its own.
    var car = new GameObject();
    var body = car.AddComponent<Rigidbody2D>();
    var hull = new GameObject { layer = (int) SRLayers.Body };
    hull.transform.SetParent(car.transform);
    var wheel = new GameObject();
    wheel.transform.SetParent(car.transform);
    wheel.transform.localPosition = new Vector3(1, 0, 0);
    var wheelBody = wheel.AddComponent<Rigidbody2D>();
    var other = new GameObject();
    var otherBody = other.AddComponent<Rigidbody2D>();

    // Both triggers are ignored: the first collider is off the Body layer, and the second is on it
    // but has no Rigidbody2D above it.
    teleport.OnTriggerEnter2D(other.AddComponent<Collider2D>());
    teleport.OnTriggerEnter2D(new GameObject { layer = (int) SRLayers.Body }.AddComponent<Collider2D>());
    Assert.Equal((default(Vector3), default(Vector2)), (other.transform.position, otherBody.velocity));

    // The hull's collider reaches the car's body by walking up to the root. The root lands on the
    // target at (10,5,0), the wheel follows to (11,5,0) through its local offset, and both bodies
    // take the (3,0) velocity.
    teleport.OnTriggerEnter2D(hull.AddComponent<Collider2D>());
    Assert.Equal((new Vector3(10, 5, 0), new Vector3(11, 5, 0)), (car.transform.position, wheel.transform.position));
    Assert.Equal((new Vector2(3, 0), new Vector2(3, 0)), (body.velocity, wheelBody.velocity));
  }

  [Fact]
  public void skateboardRiderFollowsAirGroundHitsAndInvulnerability() {
    var go = new GameObject();
    var anims = go.AddComponent<SkateboardAnimations>();
    // Every AnimationData field, or single-item array of them, gets an animation named after the
    // field itself, so AnimationName shows which field the rider chose; only rideAnimation loops.
    foreach (var f in typeof(SkateboardAnimations).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) {
      var type = f.FieldType.GetElementType() ?? f.FieldType;
      if (type.Name != "AnimationData") continue;
      var data = Activator.CreateInstance(type);
      type.GetField("animation").SetValue(data, f.Name);
      type.GetField("isLooping").SetValue(data, f.Name == "rideAnimation");
      if (f.FieldType.IsArray) {
        var tricks = Array.CreateInstance(type, 1);
        tricks.SetValue(data, 0);
        f.SetValue(anims, tricks);
      }
      else f.SetValue(anims, data);
    }
    var particles = go.AddComponent<RCTurboParticles>();
    particles.particles = go.AddComponent<ParticleSystem>();
    set(anims, "invulnerabilityParticles", particles);
    var skeleton = anims.skeletonAnimation = go.AddComponent<SkeletonAnimation>();
    var car = go.AddComponent<Car>();
    car.body = go.AddComponent<Rigidbody2D>();
    car.wheels = new[] { go.AddComponent<Wheel>() };
    anims.cars = new BaseCar[] { car };
    var goPressed = RxRef.a(false);
    var hit = new Subject<Unit>();
    var (railing, invulnerable) = (RxRef.a(false), RxRef.a(false));
    new SkateboardAnimations.Init(anims, goPressed, railing, hit, RxRef.a(30f), invulnerable);
    string after(float time, float vx = 0, float vy = 0) {
      Time.time = time;
      car.body.velocity = new Vector2(vx, vy);
      anims.Update();
      return skeleton.AnimationName;
    }

    Assert.Equal("idleAnimation", skeleton.AnimationName);
    // Before any wheel collision, rising gives jump, falling gives fall and zero velocity gives
    // the trick.
    Assert.Equal("jumpAnimation", after(1, vy: 5));
    Assert.Equal("fallAnimation", after(1, vy: -5));
    Assert.Equal("trickAnimations", after(1));
    car.wheels[0].OnCollisionEnter2D(null);
    Assert.Equal("rideAnimation", after(1, vx: 3));
    Assert.True(skeleton.loop);
    railing.value = true;
    Assert.Equal("railingAnimation", after(1));
    railing.value = false;
    Assert.Equal("idleAnimation", after(1));

    // The kick stays while its track is incomplete. Once the current track is marked complete the
    // rider idles, and with the button still held a new kick starts at 3.3.
    goPressed.value = true;
    Assert.Equal("kickAnimation", after(2));
    Assert.Equal("kickAnimation", after(2.1f));
    skeleton.state.GetCurrent(0).IsComplete = true;
    Assert.Equal("idleAnimation", after(2.2f));
    Assert.Equal("kickAnimation", after(3.3f));
    goPressed.value = false;

    // A hit gives sway at 3.4 and knockdown at 3.9, and invulnerability switches particle emission
    // on. The rider stands up by 5.5 and idles by 6.1, a hit at 7 while still invulnerable leaves
    // it idle, and ending invulnerability switches emission off.
    hit.push(new Unit());
    Assert.Equal("afterHitSwayAnimation", after(3.4f));
    Assert.Equal("knockDownAnimation", after(3.9f));
    invulnerable.value = true;
    Assert.True(particles.particles.emission.enabled);
    hit.push(new Unit());
    Assert.Equal("standUpAnimation", after(5.5f));
    Assert.Equal("idleAnimation", after(6.1f));
    hit.push(new Unit());
    Assert.Equal("idleAnimation", after(7));
    invulnerable.value = false;
    Assert.False(particles.particles.emission.enabled);
  }
}
