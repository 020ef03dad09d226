/*
 * Exposes player settings as reactive boolean references, each built from a player preference with
 * a string key and an initial value.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELGame.Data;
namespace Assets.Code {
  static class Settings {
    public static IRxRef<bool> soundsEnabled =
      PrefVal.player.boolean("sounds-enabled", initial: true).toRxRef();
    public static IRxRef<bool> musicEnabled =
      PrefVal.player.boolean("music-enabled", initial: true).toRxRef();
    public static IRxRef<bool> localNotificationsEnabled =
      PrefVal.player.boolean("local-notifications-enabled", initial: true).toRxRef();
    /// <summary>
    /// Unlike the other toggles here, this one starts off.
    /// </summary>
    public static IRxRef<bool> accelerometerControls =
      PrefVal.player.boolean("accelerometer-controls", initial: false).toRxRef();
    /// <summary>
    /// This is the user's own choice; the age check below is separate and passes only for Age._13
    /// or values ordered after it.
    /// </summary>
    public static IRxRef<bool> userAllowsDataCollection =
      PrefVal
        .player.boolean("data-collection", initial: true).toRxRef();

    /// <summary>Due to COPPA https://en.wikipedia.org/wiki/Children%27s_Online_Privacy_Protection_Act</summary>
    public static bool dataCollectionAllowed(Age age) => age >= Age._13;
  }
}
