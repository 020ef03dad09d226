// Stand-in for the device's local notifications: it keeps what is scheduled, and the host pushes the notifications the player opens.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Reactive;

namespace Assets.Code.Init.LocalNotification {
  public record Notification(int id, DateTime fireDate, string title, string body, string userData) {
    public string asString() => ToString();
  }

  public class LocalNotifications {
    public static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();
    public static readonly Subject<Notification> opened = new Subject<Notification>();

    public IObservable<Notification> receivedNotifications => opened;
    public void schedule(Notification notification) => scheduled[notification.id] = notification;
    public void cancelNotification(LocalNotificationId id) => scheduled.Remove(id.id);
    public void cancelAll() => scheduled.Clear();
  }
}
