/*
 * Car asset holding in-app purchase data, world car types and the location of a generated sprite
 * prefab named after the purchase's Android SKU. Sprites load either synchronously or through a
 * Resources request whose result a coroutine feeds into a future. OnValidate runs the purchase
 * validation and keeps at least one type slot.
 */
using System;
using System.Collections;
using System.Collections.Immutable;
using AdvancedInspector;
using com.beltelor.LORVARELGame.Purchases;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Filesystem;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using Assets.Code.CarVisuals;
using Assets.Code.Models;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Cars {
  public class CarBinding : ScriptableObject, IMB_OnValidate {

    [UsedImplicitly]
    [SerializeField, Group(GROUP_IAPS), FormerlySerializedAs("iapData")]
    private IAP _iapData;

    [UsedImplicitly]
    [SerializeField, FormerlySerializedAs("types")]
    private WorldCarType[] _types;
    private readonly LazyVal<ImmutableArray<WorldCarType>> _typesLazy;

    public CarBinding() {
      // ScriptableObject constructors run before serialized fields are applied, so _types must be
      // read inside the lambda rather than here.
      _typesLazy = F.lazy(() => _types.createByMove());
    }

    public ImmutableArray<WorldCarType> types => _typesLazy.get;

    public IAP iapData => _iapData;

    private const string GROUP_IAPS = "In-App Purchases";

    private const string resourcesSubDir = "CarSprites";

    public static readonly PathStr generatedSubDir =
      PathStr.a("Assets") / "Generated" / "Resources" / resourcesSubDir;

    private string prefabName => $"{iapData.androidSku}.prefab";
    /// <summary>
    /// For SKU car1 the editor path is Assets/Generated/Resources/CarSprites/car1.prefab and the
    /// runtime path is CarSprites/car1. The runtime path is relative to a Resources folder and has
    /// no extension, as Resources.Load expects.
    /// </summary>
    public PathStr carSpritesEditorResourcePath => generatedSubDir / prefabName;
    public PathStr carSpritesRuntimeResourcePath => PathStr.a(resourcesSubDir) / iapData.androidSku;

    public CarSprites loadCarSprites() {
      var resourcesPath = carSpritesRuntimeResourcePath.toUnityPath();
      var csr = Resources.Load<CarSpritesReference>(resourcesPath);
      if (!csr) throw new Exception($"Resource not found: {resourcesPath}");
      return csr.reference;
    }
    
    /// <summary>
    /// The raw request is returned as well, so callers can, for example, read its progress.
    /// </summary>
    public Tpl<ResourceRequest, Future<CarSprites>> loadCarSpritesAsync() {
      var path = carSpritesRuntimeResourcePath.toUnityPath();
      var request = Resources.LoadAsync<CarSpritesReference>(path);
      
      return F.t(
        request,
        Future<CarSprites>.async(p =>
          ASync.StartCoroutine(waitForLoadCoroutine(request, p, path))
        )
      );
    }

    private static IEnumerator waitForLoadCoroutine(
      ResourceRequest request, Promise<CarSprites> p, string path
    ) {
      // Yielding the request waits until loading finishes, so request.asset is ready below.
      yield return request;

      var csr = (CarSpritesReference) request.asset;
      if (!csr) Log.error($"Resource not found: {path}");
      else p.complete(csr.reference);
    }

    public void OnValidate() {
      try {
        iapData.onValidate();
        
        // Null or empty _types becomes a one-element array holding the default value.
        if ((_types?.Length ?? 0) == 0) {
          _types = new WorldCarType[1];
        }
      }
      catch (Exception e) {
        // The exception is logged with this asset as context, then rethrown.
        Log.error($"For object '{name}'", e, this);
        throw;
      }
    }
  }
}
