namespace CardGame
{
    // A cheat of the developers: the keypad's Enter key reaches every object that has one (GameController).
    public interface ICheat
    {
        void NumPadEnterCheat();
    }
}
