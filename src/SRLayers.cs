/// <summary>The project's physics layers, as the TypeSafe generator names them.</summary>
public enum SRLayers {
  Default = 0,
  Body = 8
}
