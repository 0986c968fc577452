using System;
using UnityEngine;

namespace Belmera.Utils
{
    /// <summary>
    /// A comparison with a set value, such as "more than 2".
    /// </summary>
    [Serializable]
    public class ValueComparer
    {
        public enum ComparisonType
        {
            Equal,
            NotEqual,
            Less,
            LessOrEqual,
            Greater,
            GreaterOrEqual
        }

        [SerializeField]
        private ComparisonType _comparison;

        [SerializeField]
        private float _value;

        public float Value
        {
            get { return _value; }
        }

        /// <summary>
        /// True when the given value compares with Value as set; "more than 2" passes with 3.
        /// </summary>
        public bool IsValidValue(float value)
        {
            switch (_comparison)
            {
                case ComparisonType.Equal:
                    return value == _value;
                case ComparisonType.NotEqual:
                    return value != _value;
                case ComparisonType.Less:
                    return value < _value;
                case ComparisonType.LessOrEqual:
                    return value <= _value;
                case ComparisonType.Greater:
                    return value > _value;
                case ComparisonType.GreaterOrEqual:
                    return value >= _value;
                default:
                    return false;
            }
        }
    }
}
