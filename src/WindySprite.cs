/*
 * Renders a sprite through a mesh on its own GameObject, adding a MeshFilter and MeshRenderer when
 * missing and filling them from WindySpriteHelper using the sprite, the chosen Type and a shift.
 * Each enable picks a new shift and rebuilds; disabling drops the mesh. A static property block,
 * shared by every instance, passes the sprite texture to the shared material.
 */
using System;
using Assets;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode, DisallowMultipleComponent]
public class WindySprite : MonoBehaviour {
    public Type type = Type.LINEAR;
    public Sprite sprite;

    private MeshRenderer mr;
    private MeshFilter mf;

    private byte shift;
    private static MaterialPropertyBlock block;

    private const HideFlags FLAGS = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;

    [UsedImplicitly]
    internal void OnEnable() {
        // Integer Range excludes 4, so shift is 0, 63, 126 or 189, which fits a byte.
        shift = (byte) (UnityEngine.Random.Range(0, 4) * 63);
        regenerate();
    }

    public void regenerate(bool force = false) {
        if (block == null) block = new MaterialPropertyBlock();
        // Runs before the sprite null check so a cleared sprite leaves no stale mesh.
        clean();
        if (sprite == null) return;
        var mat = WindySpriteHelper.getDefaultMaterial();
        var go = gameObject;
        if (mf == null || mr == null) {
            mf = go.GetComponent<MeshFilter>();
            if (mf == null) mf = go.AddComponent<MeshFilter>();
            mr = go.GetComponent<MeshRenderer>();
            if (mr == null) mr = go.AddComponent<MeshRenderer>();
        }
        mf.sharedMesh = WindySpriteHelper.getModifiedMesh(
            new WindySpriteHelper.WindySpriteData(sprite, type, shift), force
        );
        mr.sharedMaterial = mat;
        // The block is shared, so earlier values must be cleared first.
        block.Clear();
        block.SetTexture("_MainTex", sprite.texture);
        mr.SetPropertyBlock(block);
        //Editor: Hiding the game object
        setFlags(mr);
        mr.hideFlags &= ~HideFlags.HideInHierarchy;
    }

    [UsedImplicitly]
    internal void OnDisable() {
        clean();
    }

    private void clean() {
        if (mf != null) mf.sharedMesh = null;
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    static void setFlags(UnityEngine.Object obj) {
        obj.hideFlags = FLAGS;
    }

    public enum Type {
        NONE, LINEAR, CIRCULAR
    }
}
