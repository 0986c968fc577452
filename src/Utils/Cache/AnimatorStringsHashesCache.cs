/*
 * Memoizes Animator.StringToHash in a process-wide static dictionary, so each distinct string is
 * hashed only once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Utils.Cache
{
    /// <summary>
    /// Animator parameter and state hashes, computed once per string.
    /// </summary>
    public static class AnimatorStringsHashesCache
    {
        private static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();

        public static int GetStringHash(string value)
        {
            int hash;
            // A null value throws from the dictionary lookup.
            if (!_hashes.TryGetValue(value, out hash))
            {
                hash = Animator.StringToHash(value);
                _hashes.Add(value, hash);
            }

            return hash;
        }
    }
}
