/*
 * Tracks the traps one bot detects: buff rocks at any reported distance and fireworks only within
 * 7 units. Each is listed once and removed when it leaves. When a firework is first listed, a roll
 * above 0.9 (about one in ten) switches the bot to standard physics and points it at the trap's x
 * and z, at y 0.1. The firework is added after its roll, so the roll happens once per stay and
 * again on re-entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
	public class DetectedTrapInArea
	{
		private static float   ChanceHitInDeathTrap = 0.1f;
		private static float   DeathTrapDetectionDistance = 7.0f;

		private DetectionAreaHandler  _detectionHandler;

		internal List<TrapBuffRock> BuffRockInArea = new List<TrapBuffRock>();
		internal List<TrapFirework> DeathTrapInArea = new List<TrapFirework>();

		public DetectedTrapInArea(DetectionAreaHandler handler)
		{
			_detectionHandler = handler;
		}

		public void OnTrapWasDetectedInArea(DetectedObject detectedObject)
		{
            ITrap trap = detectedObject.gameObject.GetComponent<ITrap>();
			if (trap != null)
			{
				if((trap as TrapBuffRock) != null)
				{
					TrapBuffRock buffRock = (TrapBuffRock)trap;
					if (!Helper.ListHelp.IsHasElementInList(BuffRockInArea, buffRock))
					{
						BuffRockInArea.Add(buffRock);
					}
				}

				if((trap as TrapFirework) != null && detectedObject.distance <= DeathTrapDetectionDistance)
				{
					TrapFirework deathTrap = (TrapFirework)trap;
					if (!Helper.ListHelp.IsHasElementInList(DeathTrapInArea, deathTrap))
					{
						float hit = Random.Range(0.0f, 1.0f);
						if(hit > 1.0f - ChanceHitInDeathTrap)
						{
							Vector3 wormPos = new Vector3(deathTrap.gameObject.transform.position.x, 0.1f, deathTrap.gameObject.transform.position.z);
							CatchedInAWorm(wormPos);
						}

						DeathTrapInArea.Add(deathTrap);
					}
				}
			}
		}

		public void OnTrapLeftArea(DetectedObject detectedObject)
		{
            ITrap trap = detectedObject.gameObject.GetComponent<ITrap>();
			if (trap != null)
			{
				if((trap as TrapBuffRock) != null)
				{
					TrapBuffRock buffRock = (TrapBuffRock)trap;
					BuffRockInArea.Remove(buffRock);
				}

				if((trap as TrapFirework) != null)
				{
					TrapFirework deathTrap = (TrapFirework)trap;
					DeathTrapInArea.Remove(deathTrap);
				}
			}
		}

		private void CatchedInAWorm(Vector3 wormPos)
		{
			Delegates.ChangeBotControllSystem(_detectionHandler.Handler.Controller, ControlSystem.StandartPhysics);
			// The direction runs from the bot's current world position toward the worm point.
			_detectionHandler.Handler.StandartPhysicsMoveHandler.SetDirection(Helper.GenerateDirectionFromPosition(_detectionHandler.Handler.Controller.GetTransform().position, wormPos));
		}
	}
}
