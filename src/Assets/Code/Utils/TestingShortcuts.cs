/*
 * One global switch, off by default, for testing shortcuts.
 */
namespace Assets.Code.Utils {
  public static class TestingShortcuts {
    public static bool enabled;
  }
}
