/*
 * Wraps a list of raw setting values and converts entries by index into floats, percentages,
 * durations, strings, booleans and enums through Generic.Deserializer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galvezo {
    public class EffectiveValues
    {
        private IList<object> values;

        public EffectiveValues(IList<object> sources)
        {
            values = sources;
        }

        /// <summary>
        /// Reads the number at valueIndex and the flag at valueIndex + 1. When the flag is true the
        /// number is a percentage, so the values 50 and true give 0.5.
        /// </summary>
        public float ToEffectiveValue(int valueIndex)
        {
            var value = Generic.Deserializer.ToFloat(values[valueIndex]);
            var isPercent = ToBoolean(valueIndex + 1);
            return isPercent ? (value / 100f) : value;
        }

        public TimeSpan ToEffectiveDuration(int valueIndex)
        {
            var seconds = Generic.Deserializer.ToFloat(values[valueIndex]);
            // A zero or near-zero value is mapped to TimeSpan.MaxValue instead of a zero-length
            // span.
            return Mathf.Approximately(seconds, 0) ? TimeSpan.MaxValue : TimeSpan.FromSeconds(seconds);
        }

        public TimeSpan ToInterval(int valueIndex)
        {
            var seconds = Generic.Deserializer.ToFloat(values[valueIndex]);
            return Mathf.Approximately(seconds, 0) ? TimeSpan.MaxValue : TimeSpan.FromSeconds(seconds);
        }

        public string ToString(int valueIndex) { return Generic.Deserializer.ToString(values[valueIndex]); }

        public bool ToBoolean(int valueIndex) { return Generic.Deserializer.ToBool(values[valueIndex]); }

        public T ToEnum<T>(int valueIndex) where T : struct
        {
            return Generic.Deserializer.ToEnum<T>(values[valueIndex]);
        }
    }
}
