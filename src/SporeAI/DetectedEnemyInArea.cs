/*
 * Sorts the monsters one bot sees into three nested zones: detection within 9 units, follow within
 * 12 and shooting within 15. A sighting adds the monster to every zone whose radius covers it,
 * skipping non-monsters, duplicates and the dead. Entering detection tells the shooting handler
 * and raises Behaviour_DetectedEnemyInDetectionZone, and entering the shooting zone also tells the
 * shooting handler. After each sighting, all three lists drop monsters that are now beyond their
 * radius. For example, a monster at 10 units joins the follow and shooting lists but not the
 * detection list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
	public class DetectedEnemyInArea
	{
		/// Zone radiuses
		private static float   enemyDetectionZoneRadius = 9.0f;    // максимум удаленности от обнаруженных эне.
		private static float   enemyFollowZoneRadius = 12.0f;    // максимум удаленности от обнаруженных эне.
		private static float   shootZoneRadius = 15.0f;

		/// Current link to enemy controller
		private DetectionAreaHandler    _detectionHandler;
		private ISporeAIController   _controller;

		/// All enemies in area types.
		/// Enemies are divided by zone types.
		internal List<Monster>  EnemiesInDetectedZone = new List<Monster>();    /// Detection zone is the minimum enemy can found in
		private List<Monster>   _EnemiesInFollowZone = new List<Monster>();     /// Follow zone is forbidden to leave by monster.
		private List<Monster>   _EnemiesInShootZone = new List<Monster>();      /// There is emenies, that can be shoot by a weapon

		/// <summary>
		/// handler.Handler.Controller is read once here, so the DetectionAreaHandler must already
		/// be linked to its Handler.
		/// </summary>
		public DetectedEnemyInArea(DetectionAreaHandler handler)
		{
			_detectionHandler = handler;
			_controller = handler.Handler.Controller;
		}

		public void OnEnemyWasDetectedInArea(DetectedObject detectedObject)
		{
			/// Firstly, it should be determined, in which zone the detected enemy was found
			if(detectedObject.distance <= enemyDetectionZoneRadius) // detectionZone
			{
				Monster monsterComponent = detectedObject.gameObject.GetComponent<Monster>();
				if (monsterComponent != null && !Helper.ListHelp.IsHasElementInList(EnemiesInDetectedZone, monsterComponent) && monsterComponent.MonsterStatus == Monster.eMonsterStatus.Alive)
				{
					EnemiesInDetectedZone.Add(monsterComponent);
					OnDetectedEnemyInDetectionZone(monsterComponent);
					Delegates.Behaviour_DetectedEnemyInDetectionZone(_controller);
				}
			}

			if(detectedObject.distance <= enemyFollowZoneRadius) // followZone
			{
				Monster monsterComponent = detectedObject.gameObject.GetComponent<Monster>();
                // A dead monster within 12 units ends the call here, so the shooting-zone step and
                // the pruning pass are skipped for that sighting.
                if (monsterComponent != null && monsterComponent.MonsterStatus == Monster.eMonsterStatus.Death) return;

				if (!Helper.ListHelp.IsHasElementInList(_EnemiesInFollowZone, monsterComponent) && monsterComponent != null && monsterComponent.MonsterStatus == Monster.eMonsterStatus.Alive)
				{
					OnDetectedEnemyInFollowZone(monsterComponent);
					_EnemiesInFollowZone.Add(monsterComponent);
				}
			}

			if(detectedObject.distance <= shootZoneRadius)
			{
				Monster monsterComponent = detectedObject.gameObject.GetComponent<Monster>();
				if (monsterComponent != null && !Helper.ListHelp.IsHasElementInList(_EnemiesInShootZone, monsterComponent) && monsterComponent.MonsterStatus == Monster.eMonsterStatus.Alive)
				{
					OnDetectedEnemyInShootZone(detectedObject.gameObject.GetComponent<Monster>());
					_EnemiesInShootZone.Add(monsterComponent);
				}
			}

            CheckIsEnemyLeftOneOfTheZone();
        }

        public void CheckIsEnemyLeftOneOfTheZone() 
        {
            // Distances use the local positions of both the bot and the monster, compared against
            // the same radii used on entry.
            Vector3 controllerPos = _controller.GetTransform().localPosition;

            if (EnemiesInDetectedZone.Count > 0) 
            {
                // ToArray copies the list so entries can be removed while looping. Leaving the
                // detection zone raises no event.
                foreach (var enemy in EnemiesInDetectedZone.ToArray())
                {
                    if (Vector3.Distance(controllerPos, enemy.bodyTransform.localPosition) > enemyDetectionZoneRadius)
                    {
                        EnemiesInDetectedZone.Remove(enemy);
                    }
                }
            }

            if(_EnemiesInFollowZone.Count > 0) 
            {
                foreach (var enemy in _EnemiesInFollowZone.ToArray())
                {
                    if (Vector3.Distance(controllerPos, enemy.bodyTransform.localPosition) > enemyFollowZoneRadius)
                    {
                        _EnemiesInFollowZone.Remove(enemy);
                        // OnMonsterLeftFollowZone fires after the removal, passing the bot and the
                        // monster that left.
                        Delegates.OnMonsterLeftFollowZone(_controller, enemy);
                    }
                }
            }
            
            if(_EnemiesInShootZone.Count > 0) 
            {
                foreach (var enemy in _EnemiesInShootZone.ToArray())
                {
                    if (Vector3.Distance(controllerPos, enemy.bodyTransform.localPosition) > shootZoneRadius)
                    {
                        // The shooting handler hears of the departure before the monster is
                        // removed from the list.
                        _detectionHandler.Handler.ShootingHandler.OnEnemyLeftShootingZone(enemy);
                        _EnemiesInShootZone.Remove(enemy);
                    }
                }
            }
        }

        public void OnDetectedEnemyInDetectionZone(Monster monster)
        {
            _detectionHandler.Handler.ShootingHandler.OnEnemyFellIntoDetectionZone(monster);
        }

        public void OnDetectedEnemyInFollowZone(Monster monster)
        {
        }

        public void OnDetectedEnemyInShootZone(Monster monster)
        {
			_detectionHandler.Handler.ShootingHandler.OnEnemyFellIntoShootingZone(monster);
        }
    }
}
