using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
	/// <summary>
	/// Food seen by a bot. Duplicates are not filtered, so the same food may be listed twice.
	/// </summary>
	public class DetectedFoodInArea
	{
		internal List<Food> FoodInArea = new List<Food>();

		public DetectedFoodInArea(DetectionAreaHandler handler) { }

		public void OnFoodWasDetectedInArea(DetectedObject detectedObject)
		{
			Food currentFood = detectedObject.gameObject.GetComponent<Food>();
			if (currentFood != null) FoodInArea.Add(currentFood);
		}

		public void OnFoodLeftArea(DetectedObject detectedObject)
		{
			Food currentFood = detectedObject.gameObject.GetComponent<Food>();
			if (currentFood != null) FoodInArea.Remove(currentFood);
		}
	}
}
