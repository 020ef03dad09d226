using System.Collections.Generic;
using UnityEngine;

namespace Assets {
  public static class WindySpriteHelper {
    public record WindySpriteData(Sprite sprite, WindySprite.Type type, byte shift);

    static Material defaultMaterial;
    static readonly Dictionary<WindySpriteData, Mesh> meshes = new Dictionary<WindySpriteData, Mesh>();

    public static Material getDefaultMaterial() =>
      defaultMaterial ? defaultMaterial : defaultMaterial = new Material(Shader.Find("Custom/WindySprite"));

    /// <summary>
    /// A quad of the sprite's rect with its texture coordinates; the second UV set carries (shift, type)
    /// for the wind shader. Built once per data unless forced.
    /// </summary>
    public static Mesh getModifiedMesh(WindySpriteData data, bool force) {
      if (!force && meshes.TryGetValue(data, out var cached) && cached) return cached;
      var r = data.sprite.rect;
      var tex = data.sprite.texture;
      float w = r.width / 100, h = r.height / 100, u0 = r.x / tex.width, v0 = r.y / tex.height,
        u1 = (r.x + r.width) / tex.width, v1 = (r.y + r.height) / tex.height;
      var wind = new Vector2(data.shift, (int) data.type);
      return meshes[data] = new Mesh {
        vertices = new[] { new Vector3(-w / 2, -h / 2, 0), new Vector3(w / 2, -h / 2, 0), new Vector3(-w / 2, h / 2, 0), new Vector3(w / 2, h / 2, 0) },
        uv = new[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) },
        uv2 = new[] { wind, wind, wind, wind },
        triangles = new[] { 0, 2, 1, 2, 3, 1 }
      };
    }
  }
}
