/*
 * Tracks the walking food inside the bot's detection area. A detected object is listed only if it
 * has a WalkingFood component. On leaving it is unlisted, and if the bot's FollowHandler is
 * chasing that same food, the walking-food-left behaviour event is raised for this bot's
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;
using SporeAI;
using WalkingFood;
public class DetectedWalkingFoodInArea
{
    Handler _handler;
    internal List<WalkingFood.WalkingFood> WalkingFoodInArea = new List<WalkingFood.WalkingFood>();
    public DetectedWalkingFoodInArea(DetectionAreaHandler handler)
    {
        // This is read in the constructor, so DetectionAreaHandler must assign its Handler before
        // it builds this object.
        _handler = handler.Handler;
    }

    public void OnWalkingFoodWasDetectedInArea(DetectedObject detectedObject)
    {
        WalkingFood.WalkingFood walkingFood = detectedObject.gameObject.GetComponent<WalkingFood.WalkingFood>();
        if (walkingFood != null)
        {
            WalkingFoodInArea.Add(walkingFood);
        }
    }

    public void OnWalkingFoodLeftArea(DetectedObject detectedObject)
    {
        WalkingFood.WalkingFood walkingFood = detectedObject.gameObject.GetComponent<WalkingFood.WalkingFood>();
        if (walkingFood != null)
        {
            WalkingFoodInArea.Remove(walkingFood);
            if (_handler.FollowHandler.IsAlreadyFollow(walkingFood))
            {
                Delegates.Behaviour_OnWalkingFoodLeftFollowZone(_handler.Controller);
            }
        }
    }
}
