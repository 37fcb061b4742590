/*
 * Stateless nearest-target searches used by idle behaviour. Each scans its list once, applies its
 * filters, and keeps the closest entry by straight-line distance. The strict comparison means the
 * first of equally near entries is returned. Each returns null when nothing qualifies, including
 * on an empty list. Walking food comes from the given handler's detection area, while
 * FindLeastSomeFood searches FoodManager's standard food across the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using WalkingFood;

namespace SporeAI
{
    public class IdleGoalFounder
    {
        public static WalkingFood.WalkingFood FindNearestWalkingFood(ISporeAIController controller, Handler handler)
        {
            // Only Monster controllers look for walking food; any other controller gets null.
            if (controller is Monster)
            {
                WalkingFood.WalkingFood nearestWalkingFood = null;
                // Walking food 999 or more units away is never chosen, unlike the other searches,
                // which start at infinity. Entries here are not filtered by active state.
                var minDist = 999f;
                foreach (var walkingFood in handler.DetectionAreaHandler.DetectedWalkingFoodInArea.WalkingFoodInArea)
                {
                    var dist = Vector3.Distance(controller.GetTransform().position, walkingFood.GetTransform().position);
                    if (dist < minDist)
                    {
                        nearestWalkingFood = walkingFood;
                        minDist = dist;
                    }
                }

                return nearestWalkingFood;
            }
            return null;
        }

        public static Food FindNearestFood(Vector3 actualPos, List<Food> foodList)
        {
            Food nearestFood = null;
            if (foodList.Count > 0)
            {
                var minDist = Mathf.Infinity;
                foreach (var food in foodList)
                {
                    if (!food.gameObject.activeSelf)
                        continue;
                    // Cemetery food is excluded here and picked only by FindNearestCemeteryFood,
                    // so the two searches split one food list between them.
                    if (food.FoodType == FoodManager.fType.Cemetery)
                        continue;

                    var foodPos = food.GetPosition();
                    var dist = Vector3.Distance(foodPos, actualPos);
                    if (dist < minDist)
                    {
                        nearestFood = food;
                        minDist = dist;
                    }
                }
            }
            return nearestFood;
        }


        public static Food FindLeastSomeFood(Vector3 actualPosition)
        {
            Food nearestFood = null;
            var minDist = Mathf.Infinity;
            // This searches FoodManager's standard food rather than the detection area, so the
            // result can lie far outside what the bot sees. Objects without a Food component are
            // skipped.
            foreach (var foodObject in FoodManager.Link.GetStandartFood())
            {
                if (!foodObject.gameObject.activeSelf)
                    continue;
                var food = foodObject.GetComponent<Food>();
                if (food == null)
                    continue;

                var foodPos = food.GetPosition();
                var dist = Vector3.Distance(foodPos, actualPosition);
                if (dist < minDist)
                {
                    nearestFood = food;
                    minDist = dist;
                }
            }
            return nearestFood;
        }

        public static Food FindNearestCemeteryFood(Vector3 actualPosition, List<Food> foodList)
        {
            Food nearestFood = null;
            if (foodList.Count > 0)
            {
                var minDist = Mathf.Infinity;
                foreach (var food in foodList)
                {
                    if (!food.gameObject.activeSelf)
                        continue;
                    // This is the inverse of FindNearestFood's filter. Example: from cemetery food
                    // at 4 and ordinary food at 2, the cemetery food at 4 is returned.
                    if (food.FoodType != FoodManager.fType.Cemetery)
                        continue;

                    var foodPos = food.GetPosition();
                    var dist = Vector3.Distance(foodPos, actualPosition);
                    if (dist < minDist)
                    {
                        nearestFood = food;
                        minDist = dist;
                    }
                }
            }
            return nearestFood;
        }

        public static TrapBuffRock FindNearestBuffRock(Vector3 actualPosition, List<TrapBuffRock> buffRockList)
        {
            TrapBuffRock nearestBuffRock = null;
            if (buffRockList.Count > 0)
            {
                var minDist = Mathf.Infinity;
                foreach (var buffRock in buffRockList)
                {
                    if (!buffRock.gameObject.activeSelf)
                        continue;
                    // A rock qualifies only when both its game object and its own isActive flag
                    // are on.
                    if (!buffRock.isActive)
                        continue;

                    var buffRockPos = buffRock.GetPosition();
                    var dist = Vector3.Distance(buffRockPos, actualPosition);
                    if (dist < minDist)
                    {
                        nearestBuffRock = buffRock;
                        minDist = dist;
                    }
                }
            }
            return nearestBuffRock;
        }
    }
}
