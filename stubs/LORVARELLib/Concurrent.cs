// Stand-in for the maker's concurrency library: futures, promises and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace com.beltelor.LORVARELLib.Concurrent {
  public interface Promise<in A> {
    void complete(A value);
  }

  public class Future<A> : Promise<A> {
    Option<A> result;
    readonly List<Action<A>> listeners = new List<Action<A>>();

    public static Future<A> async(Action<Promise<A>> body) {
      var f = new Future<A>();
      body(f);
      return f;
    }

    public static Future<A> async(out Promise<A> promise) {
      var f = new Future<A>();
      promise = f;
      return f;
    }

    void Promise<A>.complete(A value) {
      result = value.some();
      foreach (var l in listeners) l(value);
      listeners.Clear();
    }

    public void onComplete(Action<A> f) {
      if (result.isDefined) f(result.get);
      else listeners.Add(f);
    }

    public Future<B> map<B>(Func<A, B> f) => Future<B>.async(p => onComplete(a => p.complete(f(a))));

    public IRxVal<A> toRxVal(A whileNotCompleted) {
      var rx = RxRef.a(whileNotCompleted);
      onComplete(a => rx.value = a);
      return rx;
    }

    public IRxVal<Option<A>> toRxVal() => map(a => a.some()).toRxVal(F.none<A>());
  }

  public static class ASync {
    public static Coroutine StartCoroutine(IEnumerator routine) => new Coroutine(routine);

    /// <summary>Follows a future of a value with that value, holding whileNotCompleted until then.</summary>
    public static IRxVal<A> toRxVal<A>(this Future<IRxVal<A>> future, A whileNotCompleted) {
      var rx = RxRef.a(whileNotCompleted);
      future.onComplete(inner => inner.subscribe(a => rx.value = a));
      return rx;
    }

    public static IEnumerator afterThis(this IEnumerator routine, Action action) {
      yield return routine;
      action();
    }
  }
}
