/*
 * Keeps a list of Food components reported by detection. Each new one is added once and removed
 * when it leaves; objects without Food are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
	/// <summary>
	/// Food seen by a bot, each listed once.
	/// </summary>
	public class DetectedFoodInArea
	{
		internal List<Food> FoodInArea = new List<Food>();

		public DetectedFoodInArea(DetectionAreaHandler handler) { }

		public void OnFoodWasDetectedInArea(DetectedObject detectedObject)
		{
			Food currentFood = detectedObject.gameObject.GetComponent<Food>();
			if (currentFood != null && !Helper.ListHelp.IsHasElementInList(FoodInArea, currentFood)) FoodInArea.Add(currentFood);
		}

		public void OnFoodLeftArea(DetectedObject detectedObject)
		{
			Food currentFood = detectedObject.gameObject.GetComponent<Food>();
			if (currentFood != null) FoodInArea.Remove(currentFood);
		}
	}
}
