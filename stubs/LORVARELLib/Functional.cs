// Stand-in for the maker's functional library: Option, tuples, lazy values and Unit.
using System;
using System.Collections.Generic;

namespace com.beltelor.LORVARELLib.Functional {
  public readonly record struct Option<A> {
    readonly A value;
    public readonly bool isDefined;

    public Option(A value) {
      this.value = value;
      isDefined = true;
    }

    public bool isEmpty => !isDefined;
    public A get => isDefined ? value : throw new InvalidOperationException("Option is empty");
    public Option<B> map<B>(Func<A, B> f) => isDefined ? f(value).some() : F.none<B>();

    public IEnumerator<A> GetEnumerator() {
      if (isDefined) yield return value;
    }
  }

  public record Tpl<A, B>(A _1, B _2) {
    public R ua<R>(Func<A, B, R> f) => f(_1, _2);
    public void ua(Action<A, B> f) => f(_1, _2);
  }

  public struct Unit {}

  public class LazyVal<A>(Func<A> compute) {
    readonly Lazy<A> lazy = new Lazy<A>(compute);
    public A get => lazy.Value;
  }

  public static class F {
    public static Option<A> none<A>() => default;
    public static Option<A> some<A>(this A value) => new Option<A>(value);
    public static Option<A> flatten<A>(this Option<Option<A>> opt) => opt.isDefined ? opt.get : none<A>();
    public static LazyVal<A> lazy<A>(Func<A> compute) => new LazyVal<A>(compute);
    public static Tpl<A, B> t<A, B>(A _1, B _2) => new Tpl<A, B>(_1, _2);
  }
}
