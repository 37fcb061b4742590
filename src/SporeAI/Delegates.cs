/*
 * Static event hub for the SporeAI bots: each public static field is a delegate that any code can
 * invoke, or add and remove handlers on with += and -=. Every field starts with a lambda that does
 * nothing, so it can be invoked with no subscribers and no null check. Each event is broadcast to
 * all subscribers, which is why handlers such as Enemy.DecideAboutBehaviour compare the passed
 * controller with themselves.
 */
namespace SporeAI
{
	public class Delegates
	{
		public static Delegates.D_OnEnemyLeftFollowZone OnMonsterLeftFollowZone = new Delegates.D_OnEnemyLeftFollowZone((ISporeAIController a, Monster b) => { return; } );
		public static Delegates.D_OnGoalWasDestroyed OnGoalWasDestroyed         = new Delegates.D_OnGoalWasDestroyed((IGoalObject a, ISporeAIController b) => { return; } );
		public static Delegates.D_OnEnemyChangePursuedObject OnEnemyChangePursuedObject = new Delegates.D_OnEnemyChangePursuedObject( (ISporeAIController a, IBehaviourObject b ) => { return; } );
		public static Delegates.D_OnEnemyChangeControllSystem ChangeBotControllSystem  = new Delegates.D_OnEnemyChangeControllSystem( (ISporeAIController a, int b) => { return; } );
		public static Delegates.D_OnEnemyChangeBehaviour ChangeBotBehaviour            = new Delegates.D_OnEnemyChangeBehaviour( (ISporeAIController a, Handler.BehaviourType b, IBehaviourObject c) => { return; } );

		/// <summary>
		/// The six D_Behaviour events carry only the controller concerned; Enemy routes five of
		/// them to DecideAboutBehaviour.
		/// </summary>
		public static Delegates.D_Behaviour Behaviour_DetectedEnemyInDetectionZone = new Delegates.D_Behaviour((ISporeAIController a) => { return; });
		public static Delegates.D_Behaviour Behaviour_OnEnemyDeath = new Delegates.D_Behaviour((ISporeAIController a) => { return; });
		public static Delegates.D_Behaviour Behaviour_OnEnemyLeftFollowZone = new Delegates.D_Behaviour((ISporeAIController a) => { return; });
		public static Delegates.D_Behaviour Behaviour_OnWalkingFoodDeath = new Delegates.D_Behaviour((ISporeAIController a) => { return; });
		public static Delegates.D_Behaviour Behaviour_OnWalkingFoodLeftFollowZone = new Delegates.D_Behaviour((ISporeAIController a) => { return; });
		public static Delegates.D_Behaviour Behaviour_OnControllerSpawned = new Delegates.D_Behaviour((ISporeAIController a) => { return; });

		public static Delegates.D_OnBeetleDeath     Behaviour_OnBeetleDeath                 = new Delegates.D_OnBeetleDeath     ( (WalkingFood.Beetle a) => { return; } );

		public delegate void D_Behaviour(ISporeAIController delegateOwner);
		public delegate void D_OnlyEnemyParam(ISporeAIController delegateOwner);
		public delegate void D_OnEnemyLeftFollowZone(ISporeAIController delegateOwner, Monster whoLeft);
		public delegate void D_OnGoalWasDestroyed(IGoalObject goal, ISporeAIController forSpecificEnemy = null);
		public delegate void D_OnEnemyChangePursuedObject(ISporeAIController delegateOwner, IBehaviourObject purObj);
		public delegate void D_OnEnemyChangeControllSystem(ISporeAIController delegateOwner, int CSystemID);
		/// <summary>
		/// behObject is the target for RunAway or Attack; Enemy passes null together with Idle.
		/// </summary>
		public delegate void D_OnEnemyChangeBehaviour(ISporeAIController delegateOwner, Handler.BehaviourType type, IBehaviourObject behObject = null);
		public delegate void D_OnBeetleDeath(WalkingFood.Beetle whoDeath);
	}
}
