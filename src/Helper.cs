using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Small shared functions: angles and directions, child search by tag, parsing of remote lists,
/// enums, lists and weighted random choice.
/// </summary>
public static class Helper
{
    private static readonly char[] DataSeparators = { ',', ';', ' ', '\t', '\n', '\r', '|' };

    #region Angles and directions
    /// <summary>
    /// Angle in degrees brought to [0, 360).
    /// </summary>
    public static float NormalizeAngle(float angle)
    {
        angle = angle % 360f;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    /// <summary>
    /// Unit vector pointing from one position to another; zero when they coincide.
    /// </summary>
    public static Vector3 GenerateDirectionFromPosition(Vector3 from, Vector3 to)
    {
        return (to - from).normalized;
    }

    /// <summary>
    /// Rotates a flat (x, z) vector by the given degrees and returns it as an x/z Vector3.
    /// </summary>
    public static Vector3 RotateDirectionVector(Vector2 direction, float angle)
    {
        float rad = angle * Mathf.Deg2Rad;
        float sin = Mathf.Sin(rad);
        float cos = Mathf.Cos(rad);

        return new Vector3(direction.x * cos - direction.y * sin, 0, direction.x * sin + direction.y * cos);
    }
    #endregion

    #region Children by tag
    /// <summary>
    /// First component T on a descendant with the tag (inactive ones included); null if none.
    /// </summary>
    public static T FindComponentInChildWithTag<T>(Transform parent, string tag) where T : Component
    {
        GameObject child = GetChildObjectWithTag(parent, tag);
        if (child == null)
        {
            return null;
        }
        return child.GetComponent<T>();
    }

    /// <summary>
    /// First descendant with the tag, searched depth first (inactive ones included); null if none.
    /// </summary>
    public static GameObject GetChildObjectWithTag(Transform parent, string tag)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.tag == tag)
            {
                return child.gameObject;
            }

            GameObject found = GetChildObjectWithTag(child, tag);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
    #endregion

    #region Remote data
    /// <summary>
    /// Ints of a remote list such as "10, 5; 4 6"; bad tokens are skipped, empty text gives an
    /// empty array.
    /// </summary>
    public static int[] ReadDataFromStringToInt(string data)
    {
        return ReadDataFromString(data, (string token, out int value) => int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out value));
    }

    /// <summary>
    /// Floats of a remote list, read with the invariant culture ("1.5, 3").
    /// </summary>
    public static float[] ReadDataFromStringToFloat(string data)
    {
        return ReadDataFromString(data, (string token, out float value) => float.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out value));
    }

    private delegate bool TryParseToken<T>(string token, out T value);

    private static T[] ReadDataFromString<T>(string data, TryParseToken<T> tryParse)
    {
        List<T> result = new List<T>();
        if (string.IsNullOrEmpty(data))
        {
            return result.ToArray();
        }

        foreach (string token in data.Split(DataSeparators, StringSplitOptions.RemoveEmptyEntries))
        {
            T value;
            if (tryParse(token, out value))
            {
                result.Add(value);
            }
        }
        return result.ToArray();
    }
    #endregion

    public static class EnumUtil
    {
        public static int GetCountEnumElements<T>() where T : struct
        {
            return Enum.GetValues(typeof(T)).Length;
        }
    }

    public static class ListHelp
    {
        /// <summary>
        /// Uses Equals, so monsters match by their GameObject.
        /// </summary>
        public static bool IsHasElementInList<T>(List<T> list, T element)
        {
            foreach (T item in list)
            {
                if (item != null && item.Equals(element))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static class RandomDistrib
    {
        /// <summary>
        /// Same cells in the same order with the weights turned into shares of 1; all-zero weights
        /// become equal shares.
        /// </summary>
        public static List<TableValue> NormalizeChanceValue(List<TableValue> values)
        {
            double sum = 0;
            foreach (TableValue item in values)
            {
                sum += item.value;
            }

            foreach (TableValue item in values)
            {
                if (sum > 0)
                {
                    item.value = item.value / sum;
                }
                else
                {
                    item.value = 1.0 / values.Count;
                }
            }
            return values;
        }

        /// <summary>
        /// Roulette wheel over normalised shares; the last index if rounding leaves the draw
        /// uncovered.
        /// </summary>
        public static int GetRNDIndex(List<TableValue> normalizedValues)
        {
            float rnd = UnityEngine.Random.Range(0f, 1f);
            double runningSum = 0;
            for (int i = 0; i < normalizedValues.Count; i++)
            {
                runningSum += normalizedValues[i].value;
                if (rnd < runningSum)
                {
                    return i;
                }
            }
            return normalizedValues.Count - 1;
        }
    }

    public static class Validation
    {
        /// <summary>
        /// Index clamped to [0, count - 1].
        /// </summary>
        public static int ValidateValue(int value, int count)
        {
            if (value >= count)
            {
                value = count - 1;
            }
            if (value < 0)
            {
                value = 0;
            }
            return value;
        }
    }
}
