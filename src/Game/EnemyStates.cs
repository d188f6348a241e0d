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

	// Chases a working worker like the wolf; its threat zone does the scaring. It holds one claim at a time,
	// freed when it reaches its worker.
	public class WerewolfBehaviorState : WolfBehaviorState
	{
		public WerewolfBehaviorState(Werewolf werewolf) : base(werewolf, () =>
		{
			werewolf.ReleaseWorkerTarget();
			return werewolf.GetWorkerTarget();
		}, w => werewolf.ReleaseWorkerTarget())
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
			// Not a worker that another vampire carries off or that the base holds.
			var infected = CLevelController.Instance.GetUnitController().GetWorkers().OfType<Worker>().FirstOrDefault(w => w.IsInfected && !(w.StateMachine.CurrentState is WaitForWampireState || w.StateMachine.CurrentState is CapturedByGoblinState));
			var goblinBase = UnityEngine.Object.FindObjectOfType<GoblinBase>();
			if (infected != null && goblinBase != null)
			{
				infected.DropWork();
				infected.StateMachine.SetState(new WaitForWampireState());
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

	// The goblin waits, InitialDelay the first time and CycleCooldown after, then goes about.
	public class GoblinThiefWaitState : BaseState
	{
		private readonly GoblinThief _goblin;

		public GoblinThiefWaitState(GoblinThief goblin)
		{
			_goblin = goblin;
		}

		public override IEnumerator Tick()
		{
			yield return new WaitForSeconds(_goblin.FirstDelayPassed ? _goblin.CycleCooldown : _goblin.InitialDelay);
			_goblin.FirstDelayPassed = true;
			_goblin.CharacterController.StateMachine.SetState(new EnemyPatrolState(_goblin));
		}
	}

	// A hero holds the goblin for its DetentionTime; then the goblin panics and the hero goes home.
	public class GoblinDetainedState : BaseState
	{
		private readonly GoblinThief _goblin;
		private readonly IWorker _hero;

		public GoblinDetainedState(GoblinThief goblin, IWorker hero)
		{
			_goblin = goblin;
			_hero = hero;
		}

		public override void OnStateEnter()
		{
			_hero.StateMachine.SetState(new FightingState(_hero, _goblin));
		}

		public override IEnumerator Tick()
		{
			yield return new WaitForSeconds(_goblin.DetentionTime);
			_goblin.OnGoblinScared.Invoke();
			_goblin.CharacterController.StateMachine.SetState(new GoblinThiefPanicState(_goblin));
		}

		public override void OnStateExit()
		{
			_hero.ToDefaultState();
		}
	}

	// The goblin runs back to its start point, where it can be held again, and waits.
	public class GoblinThiefPanicState : BaseState
	{
		private readonly GoblinThief _goblin;

		public GoblinThiefPanicState(GoblinThief goblin)
		{
			_goblin = goblin;
		}

		public override IEnumerator Tick()
		{
			yield return _goblin.CharacterController.Walk(_goblin.StartPoint, true, null);
			_goblin.collider.enabled = true;
			_goblin.GoToMainState();
		}
	}

	// The pumpkin head is awake: after StartDuration it is activated; it walks about until it is stopped.
	public class PumpkinHeadBehaviourState : EnemyPatrolState
	{
		private readonly PumpkinHead _pumpkin;

		public PumpkinHeadBehaviourState(PumpkinHead pumpkin) : base(pumpkin)
		{
			_pumpkin = pumpkin;
		}

		public override IEnumerator Tick()
		{
			_pumpkin.Interaction.IsInteractionDisabled = false;
			_pumpkin.CharacterController.Animator.speed = 1f;
			if (!_pumpkin.IsActivated)
			{
				yield return new WaitForSeconds(_pumpkin.StartDuration);
				_pumpkin.PropertyBlockHolder.MainTex = _pumpkin.ActiveTex;
				_pumpkin.IsActivated = true;
				_pumpkin.OnWakeUp.Invoke();
			}
			while (!_pumpkin.IsStopped)
			{
				yield return Step();
				yield return null;
			}
		}
	}

	// The mummy claims a building, goes to it and blocks it; it lets it go when it leaves.
	public class MummyBehaviorState : EnemyPatrolState
	{
		private readonly Mummy _mummy;
		private YankeeBuilding _building;

		public MummyBehaviorState(Mummy mummy) : base(mummy)
		{
			_mummy = mummy;
		}

		public override IEnumerator Tick()
		{
			while ((_building = _mummy.SetBuildingTarget()) == null)
			{
				yield return Step();
				yield return null;
			}
			yield return _mummy.CharacterController.Walk(_building.ResourcesDropPoint.Point, true, null);
			_building.IsBlocked = true;
		}

		public override void OnStateExit()
		{
			if (_building != null)
			{
				_building.IsBlocked = false;
				_mummy.ReleaseBuildingTarget(_building);
			}
		}
	}

	// The succubus casts its charm (CharmCastingTime, and the bonus's pause), then charms the workers that
	// it sees: they stand still.
	public class SuccubusBehaviorState : BaseState
	{
		private readonly Succubus _succubus;

		public SuccubusBehaviorState(Succubus succubus)
		{
			_succubus = succubus;
		}

		public override IEnumerator Tick()
		{
			while (true)
			{
				yield return new WaitForSeconds(_succubus.CharmCastingTime + CLevelController.Instance.BonusesController.GetSuccubusAnimationPause());
				foreach (var worker in _succubus.GetVisibleWorkersWithInterface<IWorker>().Where(w => !_succubus.CharmedWorkers.Contains(w)))
				{
					_succubus.CharmedWorkers.Add(worker);
					((Worker)worker).DropWork();
					worker.StateMachine.SetState(new WorkerAnimationWaitState(worker));
				}
			}
		}

		// Leaving the state (fought, frozen, reset) lets the workers that are still charmed go.
		public override void OnStateExit()
		{
			_succubus.CharmedWorkers.Where(w => w.StateMachine.CurrentState is WorkerAnimationWaitState).ToList().ForEach(w => w.ToDefaultState());
			_succubus.CharmedWorkers.Clear();
		}
	}

	// Every SearchTimeout the penguin looks for a worker within AttackRadius and attacks it: at
	// AttackAnimationAttackMark of the attack the worker is scared.
	public class PenguinBehaviorState : BaseState
	{
		private readonly Penguin _penguin;

		public PenguinBehaviorState(Penguin penguin)
		{
			_penguin = penguin;
		}

		public override IEnumerator Tick()
		{
			while (true)
			{
				yield return new WaitForSeconds(_penguin.SearchTimeout);
				var worker = CLevelController.Instance.GetUnitController().GetWorkersInZoneWithInterface<IScare>(_penguin.transform.position, _penguin.AttackRadius).Find(w => w.CanBeScared);
				if (worker != null)
				{
					_penguin.CharacterController.Animator.Play("attack");
					yield return new WaitForSeconds(_penguin.AttackAnimationAttackMark);
					if (worker.CanBeScared)
					{
						worker.ScareMe();
					}
				}
			}
		}
	}

	public class ShroomBehaviorState : BaseState
	{
		private readonly Shroom _shroom;

		public ShroomBehaviorState(Shroom shroom)
		{
			_shroom = shroom;
		}

		public override IEnumerator Tick()
		{
			while (true)
			{
				_shroom.ScareWorkers();
				yield return null;
			}
		}
	}

	// The tiger boss burns in the wife's fire trap for its time, with the fire block and the timer shown;
	// the wife goes home.
	public class TigerBossOnFireState : BaseState
	{
		private readonly TigerBoss _boss;
		private readonly IWorker _wife;
		private readonly float _time;
		private readonly Transform _fireBlock;
		private readonly CountDownTimer _timer;

		public TigerBossOnFireState(TigerBoss boss, IWorker wife, float time, Transform fireBlock, CountDownTimer timer)
		{
			_boss = boss;
			_wife = wife;
			_time = time;
			_fireBlock = fireBlock;
			_timer = timer;
		}

		public override IEnumerator Tick()
		{
			_fireBlock.gameObject.SetActive(true);
			_timer.gameObject.SetActive(true);
			_timer.StartTimer(_time);
			_wife.ToDefaultState();
			yield return new WaitForSeconds(_time);
			_fireBlock.gameObject.SetActive(false);
			_timer.gameObject.SetActive(false);
			_boss.GoToMainState();
		}
	}
}
