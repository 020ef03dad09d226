/*
 * Test helpers, run without test parallelization: one sets a field found anywhere in an object's
 * class chain, and one returns what an action writes to the console.
 */
using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestUtil {
  public static void set(object o, string field, object value) {
    var t = o.GetType();
    while (t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) t = t.BaseType;
    t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
  }

  public static string captureLog(Action action) {
    var console = Console.Out;
    var log = new StringWriter();
    Console.SetOut(log);
    // The finally restores the original writer even when the action throws.
    try { action(); }
    finally { Console.SetOut(console); }
    return log.ToString();
  }
}
