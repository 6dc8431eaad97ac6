/*
 * Provides small extension helpers. The Transform ones overwrite one or two components of local
 * rotation, scale or position and keep the rest. The array ones copy the array into a List, add or
 * remove one element and return a new array, so the array passed in is left unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BRIVONOR
{
    public static class TransformExtensions
    {
        public static void SetLocalRotationZ(this Transform transform, float z)
        {
            Vector3 angles = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(angles.x, angles.y, z);
        }

        public static void SetScaleXY(this Transform transform, float x, float y)
        {
            transform.localScale = new Vector3(x, y, transform.localScale.z);
        }

        public static void SetLocalX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            transform.localPosition = new Vector3(x, position.y, position.z);
        }

        public static void SetLocalY(this Transform transform, float y)
        {
            Vector3 position = transform.localPosition;
            transform.localPosition = new Vector3(position.x, y, position.z);
        }
    }

    /// <summary>
    /// Each returns a new array; a null array counts as empty.
    /// </summary>
    public static class ArrayExtensions
    {
        public static T[] AddElement<T>(this T[] array, T element)
        {
            // A null array becomes an empty list, so adding to null gives a one-element array.
            List<T> list = new List<T>(array ?? new T[0]);
            list.Add(element);
            return list.ToArray();
        }

        public static T[] RemoveAt<T>(this T[] array, int index)
        {
            List<T> list = new List<T>(array);
            // An index outside 0 to Length-1 throws ArgumentOutOfRangeException.
            list.RemoveAt(index);
            return list.ToArray();
        }
    }
}
