/*
 * Holds a Unity-serializable list of string tags and answers set questions about it: subset,
 * overlap, intersection, union and equality. The constructor copies the given tags into a new
 * list. Queries use LINQ set operators, so repeated entries count once in results. Count is the
 * exception and counts raw entries. Equality runs from == through object.Equals to the typed
 * Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Belmera.Utils.Tags
{
    [Serializable]
    public class TagCollection : ITagCollection
    {
        [SerializeField] private List<string> _tags;

        public TagCollection(IEnumerable<string> tags)
        {
            _tags = new List<string>(tags);
        }
        
        /// <summary>
        /// True when every given tag appears here. For example, {a} against {a, b} gives true, and
        /// an empty argument also gives true.
        /// </summary>
        public bool Contains(IEnumerable<string> tagCollection) => !tagCollection.Except(_tags).Any();

        public bool HasIntersection(IEnumerable<string> tagCollection) => _tags.Intersect(tagCollection).Any();
        /// <summary>
        /// Results are lazy and read the list when enumerated, not when this is called.
        /// </summary>
        public IEnumerable<string> GetIntersection(IEnumerable<string> tagCollection) => _tags.Intersect(tagCollection);
        public IEnumerable<string> GetUnion(IEnumerable<string> tagCollection) => _tags.Union(tagCollection);
        public int Count => _tags != null ? _tags.Count : 0;
        
        /// <summary>
        /// Count compares raw list entries, repeats included, while the labels are compared both
        /// ways as sets.
        /// </summary>
        public bool Equals(ITagCollection other) => other != null && other.Count == Count && Contains(other) && !_tags.Except(other).Any();
        public IEnumerator<string> GetEnumerator() => _tags.GetEnumerator();

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The runtime types must match exactly, so an instance of a derived class never equals
            // a plain TagCollection here.
            return obj.GetType() == GetType() && Equals((ITagCollection) obj);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public static IEnumerable<string> GetIntersection(IEnumerable<string> tagCollection1, IEnumerable<string> tagCollection2) =>
            tagCollection1.Intersect(tagCollection2);
        
        public static bool operator ==(TagCollection left, TagCollection right)
        {
            // object.Equals treats two nulls as equal and one null as unequal before it reaches
            // the override.
            return Equals(left, right);
        }

        public static bool operator !=(TagCollection left, TagCollection right)
        {
            return !Equals(left, right);
        }
    }
}
