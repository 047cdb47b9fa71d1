/*
 * Parses a string into a member of enum T, ignoring letter case.
 */
using UnityEngine;
using DG.Tweening;
using System;

namespace CustomUtils
{
    public static class CustomSystem
    {
        public static T ParseEnum<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value, true);
        }
    }
}
