// Stand-in for the Unity renderer: cameras, textures, meshes and materials hold their settings; nothing is drawn, so images stay blank.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine {
  /// <summary>
  /// Rendering types store whatever rendering code assigns to them, so tests can read meshes,
  /// materials and per-renderer textures back.
  /// </summary>
  public enum TextureFormat { RGB24 = 3 }

  public class Texture : Object {
    public int width, height;
  }

  public class Texture2D : Texture {
    public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipChain = true) {
      this.width = width;
      this.height = height;
    }

    public void ReadPixels(Rect source, int destX, int destY) {}
    public void Apply() {}

    public byte[] EncodeToPNG() {
      var pixels = new MemoryStream();
      using (var z = new ZLibStream(pixels, CompressionLevel.Fastest)) z.Write(new byte[(width * 3 + 1) * height]);
      var png = new MemoryStream();
      png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
      var header = new byte[13];
      BinaryPrimitives.WriteInt32BigEndian(header, width);
      BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
      header[8] = 8;
      header[9] = 2;
      chunk(png, "IHDR", header);
      chunk(png, "IDAT", pixels.ToArray());
      chunk(png, "IEND", Array.Empty<byte>());
      return png.ToArray();
    }

    static void chunk(Stream s, string type, byte[] data) {
      var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
      var crc = ~typed.Aggregate(0xFFFFFFFFu, (c, b) => {
        c ^= b;
        for (var k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320u & (0u - (c & 1)));
        return c;
      });
      var buf = new byte[4];
      BinaryPrimitives.WriteInt32BigEndian(buf, data.Length);
      s.Write(buf);
      s.Write(typed);
      BinaryPrimitives.WriteUInt32BigEndian(buf, crc);
      s.Write(buf);
    }
  }

  public class RenderTexture : Texture {
    public static RenderTexture active;
    public RenderTexture(int width, int height, int depth) {
      this.width = width;
      this.height = height;
    }
  }

  public class Camera : Component {
    static readonly List<Camera> cameras = new List<Camera>();
    public RenderTexture targetTexture;
    public Camera() => cameras.Add(this);
    public static Camera[] allCameras => cameras.Where(c => c).ToArray();
    /// <summary>
    /// Gives the first live camera, with no check of the MainCamera tag that Unity's Camera.main
    /// requires.
    /// </summary>
    public static Camera main => allCameras.FirstOrDefault();
    public void Render() {}
  }

  public class Sprite : Object {
    public Texture2D texture;
    public Rect rect;
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
  }

  public class Mesh : Object {
    public Vector3[] vertices;
    public Vector2[] uv, uv2;
    public int[] triangles;
  }

  public class Shader : Object {
    /// <summary>
    /// Returns a new shader for any name and never null, unlike Unity, which gives null for a
    /// shader it cannot find.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    public readonly Shader shader;
    public Material(Shader shader) => this.shader = shader;
  }

  public class MaterialPropertyBlock {
    internal readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    public void Clear() => textures.Clear();
    public void SetTexture(string name, Texture value) => textures[name] = value;
  }

  public class MeshFilter : Component {
    public Mesh sharedMesh;
  }

  public class MeshRenderer : Component {
    public Material sharedMaterial;
    internal Dictionary<string, Texture> properties = new Dictionary<string, Texture>();
    public void SetPropertyBlock(MaterialPropertyBlock block) => properties = new Dictionary<string, Texture>(block.textures);
  }
}

namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text;
  }

  public class Button : MonoBehaviour {
    public bool interactable = true;
  }
}
