// Stand-in for UnityEngine.Playables' PlayableDirector, written from the game's callers: a timeline of a
// given duration (set as its scene sets it) that plays, stops and jumps; nothing is drawn.
namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    public class PlayableDirector : Behaviour
    {
        [SerializeField] private double m_Duration;

        public double duration => m_Duration;

        public double time { get; set; }

        public PlayState state { get; private set; }

        public void Play() => state = PlayState.Playing;

        public void Stop() => state = PlayState.Paused;

        // Shows the timeline at its time: nothing to draw here.
        public void Evaluate() { }
    }
}
