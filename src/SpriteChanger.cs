/*
 * Swaps the sprite on the attached SpriteRenderer, chosen from a serialized list by index or given
 * directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteChanger : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    [SerializeField]
    private List<Sprite> sprites = new();

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetSprite(int index)
    {
        // Indexes at or past the list's count are ignored and the sprite stays as it was.
        if (index < sprites.Count)
        {
            spriteRenderer.sprite = sprites[index];
        }
    }

    public void SetSprite(Sprite sprite)
    {
        spriteRenderer.sprite = sprite;
    }
}
