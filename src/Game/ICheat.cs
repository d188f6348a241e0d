namespace CardGame
{
    /// <summary>
    /// A cheat of the developers: the keypad's Enter key reaches every object that has one (GameController).
    /// </summary>
    public interface ICheat
    {
        void NumPadEnterCheat();
    }
}
