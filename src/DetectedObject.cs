/*
 * Pairs a detected GameObject with its distance; two instances are equal only when they hold the
 * same non-null GameObject, and distance plays no part in equality or hashing.
 */
using System;
using UnityEngine;


public class DetectedObject
{
    public GameObject gameObject;
    public float distance;

    public override bool Equals(System.Object obj)
    {
        // If parameter is null return false.
        DetectedObject detectedObject = obj as DetectedObject;
        if (detectedObject == null)
        {
            return false;
        }

        if (gameObject == null) return false;

        return ReferenceEquals(gameObject, detectedObject.gameObject);


    }

    public override int GetHashCode()
    {
        return gameObject != null ? gameObject.GetHashCode() : 0;
    }
}
