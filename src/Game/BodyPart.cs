namespace Game
{
    /// <summary>
    /// Where a piece of equipment is worn: an item goes only into its hero's slot of the same part.
    /// </summary>
    public enum BodyPart
    {
        Head,
        Body,
        Hands,
        Feet
    }
}
