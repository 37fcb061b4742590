/*
 * Keeps the list of monsters within a satellite's attack radius, from which AttackHandler picks
 * its targets. A detected object is added when it is active, is not the owner, is tagged Enemy or
 * Player, and lies within AttackAreaRadius. After each batch, monsters now farther away than that
 * radius are removed.
 */
namespace Satellites
{
    using System.Collections.Generic;
    using UnityEngine;

    public interface IDetectionAreaHandler
    {
        List<Monster> GetEnemyList();
        void ReceiveDetectedObjects(List<DetectedObject> detectedObjects);
    }

    public class DetectionAreaHandler : IDetectionAreaHandler, global::IDetectionAreaHandler
    {
        public Handler _Handler;
        private List<Monster> EnemiesInDetectedZone = new List<Monster>();

        public DetectionAreaHandler(Handler handler)
        {
            _Handler = handler;
        }

        public void ReceiveDetectedObjects(List<DetectedObject> detectedObjects)
        {
            foreach (var item in detectedObjects)
            {
                if(!item.gameObject.activeSelf)
                    continue;
                
                if (item.gameObject.Equals(_Handler.OwnerMonster.gameObject))
                    continue;

                var tag = item.gameObject.tag;

                if (tag == "Enemy" || tag == "Player")
                {
                    var dist = item.distance;

                    if (dist <= _Handler.AttackHandler.AttackAreaRadius)
                    {
                        var monster = item.gameObject.GetComponent<Monster>();

                        // Duplicates are skipped, so a monster seen in several batches is listed
                        // once.
                        if (!Helper.ListHelp.IsHasElementInList(EnemiesInDetectedZone, monster))
                        {
                            EnemiesInDetectedZone.Add(monster);
                        }
                    }
                }
            }
            CheckIsMonsterLeftZone();
        }

        public void CheckIsMonsterLeftZone()
        {
            var myPos = _Handler.GetTransform().localPosition;
            if (EnemiesInDetectedZone.Count > 0)
            {
                // Iterating over a copy lets entries be removed from the list inside the loop.
                foreach (var enemy in EnemiesInDetectedZone.ToArray())
                {
                    // Removal measures local positions, while admission uses the distance reported
                    // with each detected object.
                    if (Vector3.Distance(myPos, enemy.bodyTransform.localPosition) > _Handler.AttackHandler.AttackAreaRadius)
                    {
                        EnemiesInDetectedZone.Remove(enemy);
                    }
                }
            }
        }

        public List<Monster> GetEnemyList()
        {
            // Returns the live list, so callers see later additions and removals.
            return EnemiesInDetectedZone;
        }
    }
}
