/*
 * Loads one language's text and images from StreamingAssets at start and serves them by key. Init
 * parses the chosen folder's locale.csv into a Locale and announces StringsLoaded through
 * EventManager in play mode. It then starts a coroutine that loads the folder's images and
 * announces each one. A separate static copy, loaded on demand by the editor helpers, answers key
 * and image look-ups outside play mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

namespace Belmera.Common.Localization
{
    [ExecuteInEditMode]
    public class LocalizationManager : ApplicationSingleton<LocalizationManager>
    {
        /// <summary>
        /// Folder under StreamingAssets that holds one subfolder per language.
        /// </summary>
        private const string LocalizationPath = "Localization";

        protected override void Init()
        {
            // Item1 is the chosen folder and Item2 the parsed strings; null means no locale.csv,
            // so the manager stays without a locale and GetString returns keys unchanged.
            var localeLoaded = LoadLocale();
            if (localeLoaded == null) return;
            _currentLocale = localeLoaded.Item2;
            // Sent only in play mode, once the locale is stored, so listeners can read the strings.
            if (Application.isPlaying) EventManager.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.StringsLoaded));

            // Loads images, one after another, from files in the same folder whose names end in
            // png, jpg or jpeg in any case; only file names are passed, and the folder is rebuilt
            // from the language.
            StartCoroutine(LoadImages(
                Directory.GetFiles(localeLoaded.Item1, "*.*")
                    .Where(file => file.ToLower().EndsWith("png") || file.ToLower().EndsWith("jpg") || file.ToLower().EndsWith("jpeg"))
                    .Select(Path.GetFileName)
                    .ToList()));
        }

        /// <summary>
        /// Picks the folder named after the system language's enum name, such as French, then
        /// English, then Default, and parses its locale.csv; returns null when that file is
        /// missing.
        /// </summary>
        private static Tuple<string, Locale> LoadLocale()
        {
            SystemLanguage systemLanguage = Application.systemLanguage;
            string langRootPath = Path.Combine(Application.streamingAssetsPath, LocalizationPath);
            string localePath;
            SystemLanguage language;
            if (Directory.Exists(Path.Combine(langRootPath, systemLanguage.ToString())))
            {
                localePath = Path.Combine(langRootPath, systemLanguage.ToString());
                language = systemLanguage;
            }
            else if (Directory.Exists(Path.Combine(langRootPath, SystemLanguage.English.ToString())))
            {
                localePath = Path.Combine(langRootPath, SystemLanguage.English.ToString());
                language = SystemLanguage.English;
            }
            else
            {
                localePath = Path.Combine(langRootPath, "Default");
                language = SystemLanguage.Unknown;
            }
            string localizationFile = Path.Combine(localePath, "locale.csv");

            if (!File.Exists(localizationFile)) return null;

            string[] localeData = File.ReadAllLines(localizationFile);

            var duplicates = string.Empty;

            Dictionary<string, string> localeStrings = new Dictionary<string, string>();
            foreach (string localeEntry in localeData)
            {
                // Each line is key;value, so "title;Hello;extra" gives key "title" and value
                // "Hello"; a value cannot hold a semicolon, and later fields are dropped.
                string[] localeString = localeEntry.Split(';');
                // Skips blank lines, lines without a semicolon and lines with an empty key.
                if (localeString.Length <= 1 || localeString[0] == string.Empty) continue;
                // The first entry for a key wins; later ones are collected and reported in a
                // single error.
                if (localeStrings.ContainsKey(localeString[0]))
                {
                    duplicates += localeString[0];
                    duplicates += "; ";
                    continue;
                }

                localeStrings.Add(localeString[0], localeString[1]);
            }

            if (duplicates.Length > 0)
            {
                Debug.LogError("Duplicates found: " + duplicates);
            }

            return new Tuple<string, Locale>(localePath, new Locale(language, localeStrings));
        }

        #region Editor

        /// <summary>
        /// Returns the first 15 keys found that contain the text, matched case-sensitively.
        /// </summary>
        public static List<string> GetKeysList(string partOfKey)
        {
            CheckLocaleInEditor();
            return new List<string>(loadedLocale.Strings.Keys).Where(key => key.Contains(partOfKey)).Take(15).ToList();
        }

        public static List<string> GetImagesList(string partOfName)
        {
            CheckLocaleInEditor();
            return new List<string>(loadedLocale.Images.Keys).Where(imageName => imageName.Contains(partOfName)).Take(15).ToList();
        }

        /// <summary>
        /// Editor-side locale, kept apart from the instance's so the editor helpers work without a
        /// scene object; it is loaded on the first call and then kept.
        /// </summary>
        private static Locale loadedLocale;

        /// <summary>
        /// Unlike GetString, returns an empty string, not the key, when the key is missing or
        /// empty.
        /// </summary>
        public static string GetStringInEditor(string key)
        {
            CheckLocaleInEditor();

            if (string.IsNullOrEmpty(key)) return string.Empty;
            return !loadedLocale.Strings.ContainsKey(key) ? string.Empty : loadedLocale.Strings[key];
        }

        public static Sprite GetImageInEditor(string imageName)
        {
            CheckLocaleInEditor();

            if (string.IsNullOrEmpty(imageName)) return null;
            return !loadedLocale.Images.ContainsKey(imageName) ? null : loadedLocale.Images[imageName];
        }

        private static void CheckLocaleInEditor()
        {
            if (loadedLocale != null) return;

            Tuple<string, Locale> localeLoaded = LoadLocale();

            // Without locale.csv the editor look-ups find nothing.
            if (localeLoaded == null)
            {
                loadedLocale = new Locale(SystemLanguage.Unknown, new Dictionary<string, string>());
                return;
            }

            loadedLocale = localeLoaded.Item2;

            LoadImagesInEditor(
                Directory.GetFiles(localeLoaded.Item1, "*.*")
                    .Where(file => file.ToLower().EndsWith("png") || file.ToLower().EndsWith("jpg") || file.ToLower().EndsWith("jpeg"))
                    .Select(Path.GetFileName)
                    .ToList());
        }

        private static void LoadImagesInEditor(IEnumerable<string> imageNames)
        {
            foreach (string imageName in imageNames)
            {
                if (loadedLocale.Images.ContainsKey(imageName)) continue;

                // Unknown is set only for the Default folder, so it maps back to that name; any
                // other language's enum name is its folder name.
                string localePath = loadedLocale.Language == SystemLanguage.Unknown ? "Default" : loadedLocale.Language.ToString();
                string path = Path.Combine(Application.streamingAssetsPath, LocalizationPath, localePath, imageName);

                WWW localFile = new WWW("file://" + path);

                // The editor has no coroutine to yield to, so it waits here for the local file.
                while (!localFile.isDone) { }
                Texture2D texture = localFile.texture;
                localFile.Dispose();
                // A zero pivot puts the sprite's origin at its bottom-left corner.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);

                if (!loadedLocale.Images.ContainsKey(imageName)) loadedLocale.Images.Add(imageName, sprite);
            }
        }

        #endregion

        #region Play

        private Locale _currentLocale;

        /// <summary>
        /// Waits for each file to load, so images arrive over several frames after the strings are
        /// ready.
        /// </summary>
        private IEnumerator LoadImages(IEnumerable<string> imageNames)
        {
            foreach (string imageName in imageNames)
            {
                if (_currentLocale.Images.ContainsKey(imageName)) continue;

                string localePath = _currentLocale.Language == SystemLanguage.Unknown ? "Default" : _currentLocale.Language.ToString();
                string path = Path.Combine(Application.streamingAssetsPath, LocalizationPath, localePath, imageName);

                WWW localFile = new WWW("file://" + path);
                yield return localFile;

                // The 1x1 texture is only a holder; LoadImageIntoTexture replaces its size and
                // pixels with the decoded image.
                Texture2D texture2D = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                localFile.LoadImageIntoTexture(texture2D);
                localFile.Dispose();
                Sprite sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), Vector2.zero);

                if (!_currentLocale.Images.ContainsKey(imageName)) _currentLocale.Images.Add(imageName, sprite);

                // Sent after each image, so listeners may refresh several times while images keep
                // arriving.
                EventManager.Instance.DispatchEvent(new LocalizationEvent(LocalizationEventType.ImageLoaded));
            }
        }

        /// <summary>
        /// Returns null when there is no locale or the image has not loaded.
        /// </summary>
        public Sprite GetImage(string imageName)
        {
            if (_currentLocale != null && _currentLocale.Images.ContainsKey(imageName)) return _currentLocale.Images[imageName];

            return null;
        }

        public string GetString(string key)
        {

            // Falls back to the key itself: GetString("menu.play") returns "menu.play" when the
            // file has no such line, and a null or empty key is returned as given.
            if (_currentLocale == null || string.IsNullOrEmpty(key)|| !_currentLocale.Strings.ContainsKey(key)) return key;
            return _currentLocale.Strings[key];
        }
        
        #endregion
    }
}
