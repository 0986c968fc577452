/*
 * Strings and images for one language: Strings come from the locale file, and Images starts empty
 * and is filled as image files load. Unknown stands for the Default folder.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Belmera.Common.Localization
{
    public class Locale
    {
        public SystemLanguage Language { get; private set; }
        public Dictionary<string, string> Strings { get; private set; }
        public Dictionary<string, Sprite> Images { get; private set; }

        public Locale(SystemLanguage language, Dictionary<string, string> strings)
        {
            Language = language;
            Strings = strings;
            Images = new Dictionary<string, Sprite>();
        }
    }
}
