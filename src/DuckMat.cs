using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Variants of a loaded material: the asset itself or pooled copies of it, and copies with
/// another shader (one per shader name when shared).
/// </summary>
public class DuckMat
{
    private Material _base;
    private Stack<Material> _copies = new Stack<Material>();
    private Dictionary<string, Material> _shaderMats = new Dictionary<string, Material>();

    public DuckMat(Material mat)
    {
        _base = mat;
    }

    public Material GetBaseMaterial(bool shared)
    {
        if (shared)
            return _base;
        return _copies.Count > 0 ? _copies.Pop() : new Material(_base);
    }

    public Material GetShaderMaterial(string shader, bool shared)
    {
        Material mat;
        if (shared && _shaderMats.TryGetValue(shader, out mat))
            return mat;
        mat = new Material(_base);
        mat.shader = Shader.Find(shader);
        if (shared)
            _shaderMats.Add(shader, mat);
        return mat;
    }

    /// <summary>
    /// Takes back a material handed out unshared: a base copy is pooled (up to matCache), a
    /// shader copy is destroyed. Shared materials stay as they are.
    /// </summary>
    public void RestoreMaterial(Material mat)
    {
        if (mat == _base || _shaderMats.ContainsValue(mat))
            return;
        if (mat.shader == _base.shader && _copies.Count < DuckDefine.matCache)
            _copies.Push(mat);
        else
            Object.Destroy(mat);
    }

    public void Destroy()
    {
        foreach (Material mat in _copies)
            Object.Destroy(mat);
        foreach (Material mat in _shaderMats.Values)
            Object.Destroy(mat);
        _copies.Clear();
        _shaderMats.Clear();
    }
}
