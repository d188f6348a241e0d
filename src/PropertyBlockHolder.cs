/*
 * Applies a tint colour and an optional main texture to the renderers under this object through a
 * MaterialPropertyBlock, leaving the materials themselves unchanged. The hierarchy walk stops at
 * any descendant with its own PropertyBlockHolder; those become child holders, and setting
 * TintColor passes the colour to them, but not the texture. Renderers and children are collected
 * again on Awake and on every OnValidate.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropertyBlockHolder : MonoBehaviour
{
    public Color TintColor
    {
        get { return _TintColor; }
        set
        {
            _TintColor = value;
            OverridePropertyToAllRenderers();
            // Each child's setter does the same in turn, so the tint reaches every nested level.
            ChildHolders.ForEach(c => c.TintColor = value);
        }
    }

    public Texture MainTex
    {
        get { return _MainTex; }
        set
        {
            _MainTex = value;
            OverridePropertyToAllRenderers();
        }
    }

    [SerializeField] private Color _TintColor = Color.gray;
    [SerializeField] private Texture _MainTex = null;

    static readonly int TintColorId = Shader.PropertyToID("_TintColor");
    static readonly int MainTexId = Shader.PropertyToID("_MainTex");

    protected List<Renderer> Renderers = new List<Renderer>();
    private List<PropertyBlockHolder> ChildHolders = new List<PropertyBlockHolder>();
    private MaterialPropertyBlock _block;

    public void AddChild(PropertyBlockHolder item)
    {
        // Children added here are dropped by the next UpdateRenderers, which rebuilds the list
        // from the hierarchy.
        if(item != null)
            ChildHolders.Add(item);
    }

    public void RemoveChild(PropertyBlockHolder item)
    {
        ChildHolders.Remove(item);
    }
    
    protected IEnumerable<PropertyBlockHolder> GetAllChildHolders()
    {
        return ChildHolders;
    }

    void OnValidate()
    {
        UpdateRenderers();
        OverridePropertyToAllRenderers();
    }

    protected void Awake()
    {
        OnValidate();
    }

    protected virtual void UpdateRenderers()
    {
        _block = new MaterialPropertyBlock();
        Renderers.Clear();
        ChildHolders.Clear();
        UpdateRenderers(transform);
        // Nodes without a Renderer add null to the list; those entries are removed here before any
        // property is applied.
        Renderers.RemoveAll(r => r == null);
    }

    void UpdateRenderers(Transform node)
    {
        // The root is excluded from the holder check, otherwise it would find itself and stop the
        // walk.
        var holder = node == transform ? null : node.GetComponent<PropertyBlockHolder>();
        if (holder)
        {
            ChildHolders.Add(holder);
            return;
        }
        Renderers.Add(node.GetComponent<Renderer>());
        for (var index = node.childCount - 1; index >= 0; --index)
        {
            UpdateRenderers(node.GetChild(index));
        }
    }

    void OverridePropertyToAllRenderers()
    {
        foreach (var r in Renderers)
        {
            // The renderer's current block is read first, so other properties already set on it
            // are kept, and a null MainTex leaves any earlier texture in place.
            r.GetPropertyBlock(_block);
            if (_MainTex != null)
                _block.SetTexture(MainTexId, _MainTex);
            _block.SetColor(TintColorId, _TintColor);
            r.SetPropertyBlock(_block);
        }
    }

    void OnDestroy()
    {
        _block = null;
    }
}
