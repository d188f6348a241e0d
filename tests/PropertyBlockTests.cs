/*
 * Tests PropertyBlockHolder: setting TintColor and MainTex on a holder writes them into the
 * property blocks of the renderers below it. The tint also reaches the renderer under a nested
 * holder, but the texture stops there and leaves that renderer's _MainTex null.
 */
using UnityEngine;
using Xunit;

public class PropertyBlockTests : GameTest
{
    [Fact]
    public void TheTintReachesEveryRendererAndNestedHolderAndTheTextureOnlyItsOwnRenderers()
    {
        PropertyBlockHolder holder = null;
        Renderer own = null, nested = null;
        StartGame(firstScene: () =>
        {
            holder = new GameObject("Holder").AddComponent<PropertyBlockHolder>();
            own = ExampleLevel.Child(holder.gameObject, "body").AddComponent<SpriteRenderer>();
            var inner = ExampleLevel.Child(holder.gameObject, "hat");
            inner.AddComponent<PropertyBlockHolder>();
            nested = ExampleLevel.Child(inner, "brim").AddComponent<SpriteRenderer>();
        });
        var texture = new Texture2D();
        holder.TintColor = Color.blue;
        holder.MainTex = texture;
        // The same block is reused for both reads.
        var block = new MaterialPropertyBlock();
        own.GetPropertyBlock(block);
        Assert.Equal((Color.blue, texture), (block.GetColor(Shader.PropertyToID("_TintColor")), block.GetTexture(Shader.PropertyToID("_MainTex"))));
        nested.GetPropertyBlock(block);
        Assert.Equal((Color.blue, (Texture)null), (block.GetColor(Shader.PropertyToID("_TintColor")), block.GetTexture(Shader.PropertyToID("_MainTex"))));
    }
}
