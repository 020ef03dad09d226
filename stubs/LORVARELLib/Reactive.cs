// Stand-in for the maker's reactive library over System.IObservable: subjects and values that notify on change.
using System;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;

namespace com.beltelor.LORVARELLib.Reactive {
  public interface IRxVal<out A> : IObservable<A> {
    A value { get; }
  }

  public interface IRxRef<A> : IRxVal<A> {
    new A value { get; set; }
  }

  public class Subject<A> : IObservable<A> {
    readonly List<IObserver<A>> observers = new List<IObserver<A>>();

    public virtual IDisposable Subscribe(IObserver<A> observer) {
      observers.Add(observer);
      return new Subscription(() => observers.Remove(observer));
    }

    public void push(A value) {
      foreach (var o in observers.ToArray()) o.OnNext(value);
    }
  }

  /// <summary>Notifies only when the value changes; a new subscriber gets the current value at once.</summary>
  public class RxRef<A>(A initial) : Subject<A>, IRxRef<A> {
    A current = initial;

    public A value {
      get => current;
      set {
        if (EqualityComparer<A>.Default.Equals(current, value)) return;
        current = value;
        push(value);
      }
    }

    public override IDisposable Subscribe(IObserver<A> observer) {
      var subscription = base.Subscribe(observer);
      observer.OnNext(current);
      return subscription;
    }
  }

  public static class RxRef {
    public static IRxRef<A> a<A>(A initial) => new RxRef<A>(initial);
  }

  class Subscription(Action dispose) : IDisposable {
    public void Dispose() => dispose();
  }

  class Observer<A>(Action<A> onNext) : IObserver<A> {
    public void OnNext(A value) => onNext(value);
    public void OnError(Exception error) {}
    public void OnCompleted() {}
  }

  class Observable<A>(Func<Action<A>, IDisposable> subscribe) : IObservable<A> {
    public IDisposable Subscribe(IObserver<A> observer) => subscribe(observer.OnNext);
  }

  public static class RxExts {
    public static IDisposable subscribe<A>(this IObservable<A> o, Action<A> onNext) => o.Subscribe(new Observer<A>(onNext));

    public static IRxVal<B> map<A, B>(this IRxVal<A> rx, Func<A, B> f) {
      var mapped = new RxRef<B>(default);
      rx.subscribe(a => mapped.value = f(a));
      return mapped;
    }

    public static IRxVal<Tpl<A, B>> zip<A, B>(this IRxVal<A> a, IRxVal<B> b) {
      var zipped = new RxRef<Tpl<A, B>>(null);
      a.subscribe(_ => zipped.value = F.t(a.value, b.value));
      b.subscribe(_ => zipped.value = F.t(a.value, b.value));
      return zipped;
    }

    /// <summary>(None, current) at once, then (Some(previous), new) on each change.</summary>
    public static IObservable<Tpl<Option<A>, A>> changesOpt<A>(this IRxVal<A> rx) =>
      new Observable<Tpl<Option<A>, A>>(push => {
        var previous = F.none<A>();
        return rx.subscribe(a => {
          push(F.t(previous, a));
          previous = a.some();
        });
      });
  }
}
