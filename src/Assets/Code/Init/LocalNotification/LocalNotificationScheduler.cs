/*
 * Schedules the game's local notifications for world unlocks and daily rewards. Each kind has a
 * fixed id (1 for the daily reward, 2 for a world unlock), and its title and body come from the
 * caller's texts. Every notification carries the same marker string as user data, which
 * checkUserDataIsLocalNotification compares against to tell the game's own notifications from any
 * others.
 */
using System;
using com.beltelor.LORVARELGame.Tracking;
using com.beltelor.LORVARELLib.Logger;

namespace Assets.Code.Init.LocalNotification {
  public record NotificationTexts(string title, string body);

  public record LocalNotificationId(int id) {
    public static readonly LocalNotificationId DAILY_REWARD = new LocalNotificationId(1), WORLD_UNLOCK = new LocalNotificationId(2);
  }

  public record AE_LocalNotificationOpened(LocalNotificationId id, DateTime openedAt, string userData);

  public static class LocalNotificationScheduler {
    const string MARKER = "game-local-notification";

    /// <summary>
    /// A plain ordinal string equality, so null or any other text gives false.
    /// </summary>
    public static bool checkUserDataIsLocalNotification(string userData) => userData == MARKER;

    public static void scheduleUnlockWorldNotification(
      LocalNotifications notifications, DateTime at, NotificationTexts texts, ILog log, Analytics analytics
    ) => schedule(notifications, LocalNotificationId.WORLD_UNLOCK, at, texts, log);

    public static void scheduleDailyRewardNotification(
      LocalNotifications notifications, DateTime at, NotificationTexts texts, ILog log, Analytics analytics
    ) => schedule(notifications, LocalNotificationId.DAILY_REWARD, at, texts, log);

    static void schedule(LocalNotifications notifications, LocalNotificationId id, DateTime at, NotificationTexts texts, ILog log) {
      notifications.schedule(new Notification(id.id, at, texts.title, texts.body, MARKER));
      log.info($"Local notification {id.id} scheduled for {at}");
    }
  }
}
