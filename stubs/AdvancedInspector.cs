// Stand-in for the AdvancedInspector editor attributes.
using System;

namespace AdvancedInspector {
  public enum HelpType { Info }

  public class GroupAttribute(string name) : Attribute {
    public string name = name;
  }

  public class HelpAttribute(HelpType type, string message) : Attribute {
    public HelpType type = type;
    public string message = message;
  }
}
