/*
 * Handles level borders in the detection area. A border within 9 units of the bot asks the
 * RunAwayHandler to turn its flight path, and a farther border does nothing on that report.
 * Detection repeats each scan, so a border that comes closer is checked again on a later report.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SporeAI
{
	public class DetectionOtherObjectsInArea
	{
        private DetectionAreaHandler _detectionHandler;
        private static float LevelBorderDetectDist = 9f;

        internal List<GameObject> LevelBorderInArea = new List<GameObject>();

        public DetectionOtherObjectsInArea(DetectionAreaHandler handler)
        {
            _detectionHandler = handler;
        }

        public void OnLevelBorderWasDetectedInArea(DetectedObject detectedObject)
        {
            var distToBorder = Vector3.Distance(_detectionHandler.Handler.Controller.GetTransform().position,
                detectedObject.gameObject.transform.position);
            if (distToBorder <= LevelBorderDetectDist)
            {
                _detectionHandler.Handler.RunAwayHandler.OnLevelBorderWasDetected();
            }
        }
        public void OnLevelBorderLeftArea(DetectedObject detectedObject)
        {
            LevelBorderInArea.Remove(detectedObject.gameObject);
        }
	}
}
