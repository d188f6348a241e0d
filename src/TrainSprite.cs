using System;
using UnityEngine;

/// <summary>
/// The parts of a train; the value is the index of the part's sprites in TrainSpriteSwapper.
/// </summary>
public enum TrainPartType
{
    Locomotive,
    Tender,
    Wagon
}

// A train part's sprites: broken and repaired.
[Serializable]
public class TrainSprite
{
    public Sprite _destroy;
    public Sprite _repair;
}
