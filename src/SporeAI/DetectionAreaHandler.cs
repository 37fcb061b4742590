/*
 * Sends the objects reported by the area scanner to per-kind sub-handlers and works out which
 * objects have left. Each ReceiveDetectedObjects call dispatches every active object by tag. It
 * separately checks trap kinds through TrapsManager, so one object can reach more than one
 * sub-handler. Each game object is recorded once in AllReceivedObjects, and that record is then
 * compared with the new list. Anything absent goes through OnObjectLeftZone, which mirrors the
 * same dispatch with the leave callbacks, and is then dropped from the record.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
    public class DetectionAreaHandler: IDetectionAreaHandler
    {
        /// <summary>
        /// This holds one entry per game object seen and not yet reported gone. It is what lets a
        /// leave be detected when an object stops appearing in the reports.
        /// </summary>
        List<DetectedObject> AllReceivedObjects = new List<DetectedObject>();
        public Handler Handler;
        internal DetectedEnemyInArea DetectedEnemyInArea;
        internal DetectedFoodInArea DetectedFoodInArea;
        internal DetectedTrapInArea DetectedTrapInArea;
        internal DetectionOtherObjectsInArea DetectedOtherObjectsInArea;
        internal DetectedWalkingFoodInArea DetectedWalkingFoodInArea;

        public DetectionAreaHandler(Handler handler)
        {
            // Handler is assigned first because the sub-handler constructors read it;
            // DetectedWalkingFoodInArea caches Handler.Handler when it is built.
            Handler = handler;
            DetectedEnemyInArea = new DetectedEnemyInArea(this);
            DetectedWalkingFoodInArea = new DetectedWalkingFoodInArea(this);
            DetectedFoodInArea = new DetectedFoodInArea(this);
            DetectedTrapInArea = new DetectedTrapInArea(this);
            DetectedOtherObjectsInArea = new DetectionOtherObjectsInArea(this);
        }

        public void ReceiveDetectedObjects(List<DetectedObject> detectedObjects)
        {
            if (detectedObjects.Count > 0)
            {
                foreach (var detectedObject in detectedObjects)
                {
                    // Inactive entries get no callbacks and are not recorded. They still count as
                    // present in the leave check, because that check compares against the whole
                    // list.
                    if (!detectedObject.gameObject.activeSelf)
                    {
                        continue;
                    }
                    var detectedObjectTag = detectedObject.gameObject.tag;
                    //enemy
                    if (detectedObjectTag == "Enemy" || detectedObjectTag == "Player")
                    {
                        DetectedEnemyInArea.OnEnemyWasDetectedInArea(detectedObject);
                    }

                    //foodManager
                    if (detectedObjectTag == "Food")
                    {
                        DetectedFoodInArea.OnFoodWasDetectedInArea(detectedObject);
                    }
                    if (detectedObjectTag == "Slider")
                    {
                        DetectedWalkingFoodInArea.OnWalkingFoodWasDetectedInArea(detectedObject);
                    }

                    if (detectedObjectTag == "LevelBorder")
                    {
                        DetectedOtherObjectsInArea.OnLevelBorderWasDetectedInArea(detectedObject);
                    }

                    //traps
                    if (TrapsManager.Link.IsDebuffDamage(detectedObject.gameObject) || 
                        TrapsManager.Link.IsMonsterHeal(detectedObject.gameObject) ||
                        TrapsManager.Link.IsBuffRock(detectedObject.gameObject) ||
                        TrapsManager.Link.IsDeathTrap(detectedObject.gameObject))
                    {
                        // Trap kinds are checked for every active object whatever its tag, so a
                        // tagged object that is also a trap reaches both handlers.
                        DetectedTrapInArea.OnTrapWasDetectedInArea(detectedObject);
                    }
                    // Duplicates are matched by game object, not by wrapper. If A is already
                    // recorded and a new DetectedObject for A arrives, the first entry is kept and
                    // the new one is not added.
                    if (AllReceivedObjects.Find(x => x.gameObject == detectedObject.gameObject) == null)
                    {
                        AllReceivedObjects.Add(detectedObject);
                    }
                }
            }

            // Runs even for an empty list, so everything recorded then leaves.
            UpdateAllReceivedObjectList(detectedObjects);
        }

        public void OnObjectLeftZone(DetectedObject detectedObject)
        {
            var detectedObjectTag = detectedObject.gameObject.tag;

            //enemy
            if (detectedObjectTag == "Enemy" || detectedObjectTag == "Player")
            {
                // The enemy handler is not told which object left; it rechecks its own zones.
                DetectedEnemyInArea.CheckIsEnemyLeftOneOfTheZone();
            }
            //foodmanager
            if (detectedObjectTag == "Food")
            {
                DetectedFoodInArea.OnFoodLeftArea(detectedObject);
            }

            if (detectedObjectTag == "Slider")
            {
                DetectedWalkingFoodInArea.OnWalkingFoodLeftArea(detectedObject);
            }

            if (detectedObjectTag == "LevelBorder")
            {
                DetectedOtherObjectsInArea.OnLevelBorderLeftArea(detectedObject);
            }

            if (TrapsManager.Link.IsDebuffDamage(detectedObject.gameObject) ||
                TrapsManager.Link.IsMonsterHeal(detectedObject.gameObject) ||
                TrapsManager.Link.IsBuffRock(detectedObject.gameObject) ||
                TrapsManager.Link.IsDeathTrap(detectedObject.gameObject))
            {
                DetectedTrapInArea.OnTrapLeftArea(detectedObject);
            }
        }

        /// <summary>
        /// This runs at the end of every ReceiveDetectedObjects call with the same list. Example:
        /// the record holds A and B and the new list holds B and C. C was added during dispatch; A
        /// is missing, so OnObjectLeftZone(A) runs and A is removed, leaving B and C.
        /// </summary>
        public void UpdateAllReceivedObjectList(List<DetectedObject> detectedObjects)
        {
            //actualize full list
            if (AllReceivedObjects.Count > 0)
            {
                // The loop runs over a copy because entries are removed inside it; removing from
                // the list being enumerated would throw InvalidOperationException.
                foreach (var obj in AllReceivedObjects.ToArray())
                {
                    var isStillDetected = false;
                    foreach (var detectedObject in detectedObjects)
                    {
                        // Matched by game object, as when recorded, so a fresh DetectedObject for
                        // the same game object counts as present.
                        if (obj.gameObject == detectedObject.gameObject)
                        {
                            isStillDetected = true;
                        }
                    }
                    if (!isStillDetected)
                    {
                        // Leave callbacks run before removal, using the DetectedObject stored when
                        // the object was first recorded.
                        OnObjectLeftZone(obj);
                        AllReceivedObjects.Remove(obj);
                    }
                }
            }
        }

    }
}
