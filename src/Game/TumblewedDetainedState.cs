/*
 * State for a detained tumbleweed and the hero holding it. Both stop, the hero faces it and plays
 * attack, and the particle shows for DetentionTime seconds before the tumbleweed returns to its
 * main state. Leaving the state sends the hero back to default.
 */
using System.Collections;
using UnityEngine;

namespace game
{
    public class TumblewedDetainedState : BaseState
    {
        readonly Tumbleweed _tumbleweed;
        private readonly IWorker _hero;

        private GameObject _particle;

        public TumblewedDetainedState(Tumbleweed tumbleweed, IWorker hero, GameObject particle)
        {
            _tumbleweed = tumbleweed;
            _hero = hero;
            _particle = particle;
        }

        public override IEnumerator Tick()
        {
            _tumbleweed.CharacterController.StopMoving();
            _hero.CharacterController.StopMoving();

            yield return null;
            _hero.CharacterController.SetDirection(_tumbleweed.CharacterController.transform.position, false);
            _hero.CharacterController.Animator.Play("attack");


            _particle.SetActive(true);
            yield return new WaitForSeconds(_tumbleweed.DetentionTime);

            // Unity's null check keeps a tumbleweed destroyed during the wait from being
            // restarted.
            if (_tumbleweed != null)
            {
                _tumbleweed.GoToMainState();
            }
        }

        public override void OnStateExit()
        {
            _hero.ToDefaultState();
        }
    }
}
