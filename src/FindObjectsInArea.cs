using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sensor of bots, walking food and satellites: a few times a second it lists every object around
/// its owner and hands the full list to the detection handler (absence from the list means the
/// object has left).
/// </summary>
public class FindObjectsInArea : MonoBehaviour
{
    /// <summary>
    /// Radius of the scan: the largest zone any handler uses (the bots' shoot zone).
    /// </summary>
    public static float maximumDetectionZone = 15f;

    /// <summary>
    /// Seconds between scans.
    /// </summary>
    private static float ScanTime = 0.2f;

    private IDetectionAreaHandler _detectionHandler;
    private float _scanTimer;

    /// <summary>
    /// One DetectedObject per seen object, kept across scans: the handlers compare them by
    /// reference.
    /// </summary>
    private Dictionary<GameObject, DetectedObject> _detectedObjects = new Dictionary<GameObject, DetectedObject>();

    public void SetDetectionHandler(IDetectionAreaHandler detectionHandler)
    {
        _detectionHandler = detectionHandler;
    }

    private void Update()
    {
        if (_scanTimer > 0)
        {
            _scanTimer -= Time.deltaTime;
            return;
        }
        _scanTimer = ScanTime;

        _detectionHandler.ReceiveDetectedObjects(Scan());
    }

    /// <summary>
    /// Every object with a collider in the zone, once each, except the owner and its children.
    /// </summary>
    List<DetectedObject> Scan()
    {
        Vector3 position = transform.position;
        Collider[] colliders = Physics.OverlapSphere(position, maximumDetectionZone, -1, QueryTriggerInteraction.Collide);

        List<DetectedObject> result = new List<DetectedObject>();
        Dictionary<GameObject, DetectedObject> seenObjects = new Dictionary<GameObject, DetectedObject>();

        foreach (Collider col in colliders)
        {
            GameObject obj = col.gameObject;
            if (seenObjects.ContainsKey(obj))
                continue;
            if (col.transform.IsChildOf(transform))
                continue;

            DetectedObject detectedObject;
            if (!_detectedObjects.TryGetValue(obj, out detectedObject))
            {
                detectedObject = new DetectedObject();
                detectedObject.gameObject = obj;
            }
            detectedObject.distance = Vector3.Distance(position, obj.transform.position);

            seenObjects.Add(obj, detectedObject);
            result.Add(detectedObject);
        }

        // Objects not seen this time are forgotten, so a return gets a fresh entry.
        _detectedObjects = seenObjects;

        return result;
    }
}
