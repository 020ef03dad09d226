namespace Assets.Code.Utils {
  public static class TestingShortcuts {
    /// <summary>Whether the testing shortcuts are on in this build.</summary>
    public static bool enabled;
  }
}
