/*
 * State in which a tumbleweed captures one worker. On enter the worker waits in an animation
 * state; the first tick moves it to a captured state bound to the tumbleweed's base, and one frame
 * later the tumbleweed returns to its main state.
 */
using System.Collections;

namespace game
{
    public class TumbleweedKickState : BaseState
    {
        private readonly Tumbleweed _tumbleWeed;
        private readonly IWorker _worker;
    
        public TumbleweedKickState(Tumbleweed tumbleWeed, IWorker worker)
        {
            _tumbleWeed = tumbleWeed;
            _worker = worker;
        }
    
        public override IEnumerator Tick()
        {
            _worker.StateMachine.SetState(new CapturedByTumbleweedState(_worker, _tumbleWeed.Base));
            yield return null;
            _tumbleWeed.GoToMainState();
        }
    
        public override void OnStateExit()
        {
            // Resets the worker only if it is still waiting, so a capture that has already been
            // set is kept.
            if (_worker.StateMachine.CurrentState.GetType() == typeof(WorkerAnimationWaitState))
            {
                _worker.ToDefaultState();
            }
        }
    
        public override void OnStateEnter()
        {
            _worker.StateMachine.SetState(new WorkerAnimationWaitState(_worker));
        }
    }

}
