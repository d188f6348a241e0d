using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace game
{
	// The enemy comes in: its spawn animation, then its main state.
	public class EnemySpawnState : BaseState
	{
		private readonly CEnemy _enemy;

		public EnemySpawnState(CEnemy enemy)
		{
			_enemy = enemy;
		}

		public override IEnumerator Tick()
		{
			_enemy.Config.OnSpawnAnimationStarted.Invoke();
			yield return new WaitForSeconds(1f);
			_enemy.Config.OnSpawnAnimationFinished.Invoke();
			_enemy.GoToMainState();
		}
	}

	// The enemy walks from point to point of the roads, to a neighbour at random each time.
	public class EnemyPatrolState : BaseState
	{
		protected readonly CEnemy Enemy;

		public EnemyPatrolState(CEnemy enemy)
		{
			Enemy = enemy;
		}

		public override IEnumerator Tick()
		{
			while (true)
			{
				yield return Step();
				yield return null;
			}
		}

		protected virtual IEnumerator Step()
		{
			var links = Enemy.CharacterController.CurrentRoadPoint.Links;
			return Enemy.CharacterController.Walk(links[UnityEngine.Random.Range(0, links.Count)], true, null);
		}
	}

	// Chases a working worker that it picks, scares it and lets it go; with none, it patrols.
	public class WolfBehaviorState : EnemyPatrolState
	{
		private readonly Func<IWorker> _pick;
		private readonly Action<IWorker> _reach;

		public WolfBehaviorState(Wolf wolf) : this(wolf, wolf.GetWorkerTarget, w =>
		{
			if (((IScare)w).CanBeScared)
			{
				((IScare)w).ScareMe();
			}
			wolf.ReleaseWorkerTarget(w);
		})
		{
		}

		protected WolfBehaviorState(CEnemy enemy, Func<IWorker> pick, Action<IWorker> reach) : base(enemy)
		{
			_pick = pick;
			_reach = reach;
		}

		protected override IEnumerator Step()
		{
			var worker = _pick();
			if (worker == null)
			{
				yield return base.Step();
				yield break;
			}
			yield return Enemy.CharacterController.Walk(worker.CharacterController.CurrentRoadPoint, true, null);
			_reach(worker);
		}
	}

	// Chases a working worker like the wolf; its threat zone does the scaring, and it keeps its claim.
	public class WerewolfBehaviorState : WolfBehaviorState
	{
		public WerewolfBehaviorState(Werewolf werewolf) : base(werewolf, werewolf.GetWorkerTarget, w => { })
		{
		}
	}

	// Patrols and flies an infected worker to the goblin base.
	public class VampireBehaviourState : EnemyPatrolState
	{
		public VampireBehaviourState(Vampire vampire) : base(vampire)
		{
		}

		protected override IEnumerator Step()
		{
			var infected = CLevelController.Instance.GetUnitController().GetWorkers().OfType<Worker>().FirstOrDefault(w => w.IsInfected);
			var goblinBase = UnityEngine.Object.FindObjectOfType<GoblinBase>();
			if (infected != null && goblinBase != null)
			{
				infected.DropWork();
				((Vampire)Enemy).CatchWorker(infected, goblinBase);
				return null;
			}
			return base.Step();
		}
	}

	// The enemy scares the worker with its animation, then goes back to its main state.
	public class EnemyAnimatedScareState : BaseState
	{
		private readonly CEnemy _enemy;
		private readonly IWorker _worker;

		public EnemyAnimatedScareState(CEnemy enemy, IWorker worker)
		{
			_enemy = enemy;
			_worker = worker;
		}

		public override IEnumerator Tick()
		{
			_enemy.CharacterController.Animator?.Play("scare");
			yield return new WaitForSeconds(1f);
			if (_worker is IScare scared && scared.CanBeScared)
			{
				scared.ScareMe();
			}
			_enemy.GoToMainState();
		}
	}

	public class ScorpionStunWorkerState : BaseState
	{
		private readonly Scorpion _scorpion;
		private readonly IWorker _worker;

		public ScorpionStunWorkerState(Scorpion scorpion, IWorker worker)
		{
			_scorpion = scorpion;
			_worker = worker;
		}

		public override IEnumerator Tick()
		{
			((IStun)_worker).StunMe(_scorpion.StunPrefab);
			yield return new WaitForSeconds(1f);
			_scorpion.GoToMainState();
		}
	}

	public class PutWorkerIntoStoneState : BaseState
	{
		private readonly Spirit _spirit;
		private readonly IWorker _worker;

		public PutWorkerIntoStoneState(Spirit spirit, IWorker worker)
		{
			_spirit = spirit;
			_worker = worker;
		}

		public override IEnumerator Tick()
		{
			_worker.StateMachine.SetState(new WorkerStonedState(_worker, _spirit.AbilityPrefabType));
			yield return null;
			_spirit.GoToMainState();
		}
	}

	// The enemy fights the hero for its BaseHp seconds and dies; the hero goes home.
	public class EnemyFightState : BaseState
	{
		private readonly CEnemy _enemy;
		private readonly IWorker _hero;

		public EnemyFightState(CEnemy enemy, IWorker hero)
		{
			_enemy = enemy;
			_hero = hero;
		}

		public override IEnumerator Tick()
		{
			yield return new WaitForSeconds(_enemy.Config.BaseHp);
			_enemy.CharacterController.StateMachine.SetState(new EnemyDieState(_enemy));
		}

		public override void OnStateExit()
		{
			_hero.ToDefaultState();
		}
	}

	public class EnemyDieState : BaseState
	{
		private readonly CEnemy _enemy;

		public EnemyDieState(CEnemy enemy)
		{
			_enemy = enemy;
		}

		public override IEnumerator Tick() => _enemy.DeathProcessor();
	}

	public class EnemyFrozenState : BaseState
	{
		private readonly CEnemy _enemy;
		private readonly float _duration;

		public EnemyFrozenState(CEnemy enemy, float duration)
		{
			_enemy = enemy;
			_duration = duration;
		}

		public override IEnumerator Tick()
		{
			yield return new WaitForSeconds(_duration);
			_enemy.GoToMainState();
		}
	}
}
