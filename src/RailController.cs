/*
 * Shows a rail piece's sprite by using the numeric value of its RailType as an index into
 * _sprites, refreshing when inspector values change. The list must follow the enum order: Piece_6
 * is value 4 and uses the fifth sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public enum RailType
{
    Piece,
    Piece_0,
    Piece_1,
    Piece_2,
    Piece_6,
    Piece_7,
    Piece_8,
    Piece_9,
    Piece_10
}
public class RailController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;
    [SerializeField] private RailType _type;

    [SerializeField] private List<Sprite> _sprites = new List<Sprite>();

    private void OnValidate()
    {
        SetSprite();
    }

    public void SetSprite()
    {
        _spriteRenderer.sprite = _sprites[(int)_type];
    }
}
