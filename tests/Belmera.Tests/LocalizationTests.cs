/*
 * Tests the localization components from start to finish. Each test resets the host, writes CSV
 * locale folders with image files under the temp directory, and points
 * Application.streamingAssetsPath at them. It also sets the system language before any localized
 * component is created. LocalizedText, LocalizedImage and LocalizedButton get their private name
 * fields set while inactive and are then activated. The assertions check the fallback from the
 * system language to English, to a Default folder, and to the raw key, plus the editor-time
 * look-ups.
 */
using System;
using System.IO;
using System.Linq;
using Belmera.Common.Localization;
using Belmera.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Belmera.Tests
{
    /// <summary>Locale folders written into a temp dir, pointed at by Application.streamingAssetsPath.</summary>
    public class LocalizationTests
    {
        /// <summary>A 4x2 PNG picture.</summary>
        private static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAYAAAB/qH1jAAAAEklEQVR4nGP4z8DwHxkzoAsAAA8hD/EEN8afAAAAAElFTkSuQmCC");

        /// <summary>The same folders on every run, as the editor look-ups keep the first locale they load.</summary>
        private static string Locales(string root, params string[] languageCsvPairs)
        {
            root = Path.Combine(Path.GetTempPath(), root);
            // Arguments come in pairs, a language folder name followed by its CSV text, so the
            // loop steps by two and reads i + 1.
            for (var i = 0; i < languageCsvPairs.Length; i += 2)
            {
                // Each language ends up as Localization/<language>/locale.csv under the root, for
                // example belmera-locale/Localization/French.
                string folder = Path.Combine(root, "Localization", languageCsvPairs[i]);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "locale.csv"), languageCsvPairs[i + 1]);
                // Every language gets the same three image names with identical bytes, so an image
                // look-up succeeds whichever language is picked.
                foreach (string image in new[] {"logo.png", "button_on.png", "button_off.png"})
                    File.WriteAllBytes(Path.Combine(folder, image), Png);
            }
            return root;
        }

        private static string Game()
        {
            // The English CSV holds a second "title" row, an escaped \n in "hint", a row with an
            // empty key and a line with no ';'. French has only "title".
            return Locales("belmera-locale",
                "English", "title;Hello\nhint;Line one\\nLine two\ntitle;Again\n;orphan\nno separator\n",
                "French", "title;Bonjour\n");
        }

        /// <summary>
        /// Creates the object inactive, adds T with one private field set, and only then activates
        /// it, so the field is already in place when the object becomes active.
        /// </summary>
        private static T Ui<T>(string field, string value) where T : Component
        {
            GameObject gameObject = Scene.Object(typeof(T).Name);
            T component = Scene.Add<T>(gameObject, field, value);
            gameObject.SetActive(true);
            return component;
        }

        [Fact]
        public void TextImageAndButtonShowTheSystemLanguage()
        {
            // The reset comes first, and the path and language are set before any localized
            // component exists.
            Host.Reset();
            Application.streamingAssetsPath = Game();
            Application.systemLanguage = SystemLanguage.French;
            // For each LocalizationEvent the handler reads "title" from the manager, so
            // loaded.First() shows which text was available when the event was raised.
            var loaded = Scene.Listen((LocalizationEvent e) => LocalizationManager.Instance.GetString("title"));
            var title = Ui<LocalizedText>("_localizationKey", "title");
            var logo = Ui<LocalizedImage>("_localizationImageName", "logo.png");
            GameObject buttonObject = Scene.Object("Button");
            Scene.Add<LocalizedButton>(buttonObject,
                "_localizationButtonHighlightedName", "button_on.png",
                "_localizationButtonPressedName", "button_on.png",
                "_localizationButtonDisableName", "button_off.png");
            buttonObject.SetActive(true);
            Host.Run(0.1f);

            // French is the system language and has a title row, so no fallback is involved.
            Assert.Equal("Bonjour", title.GetComponent<Text>().text);
            Assert.Equal("Bonjour", loaded.First());
            Image image = logo.GetComponent<Image>();
            Assert.NotNull(image.sprite);
            // The expected size is the picture's own 4x2 pixels, so the image is expected to be
            // sized to its loaded sprite.
            Assert.Equal(new Vector2(4, 2), image.sizeDelta);
            Button button = buttonObject.GetComponent<Button>();
            Assert.Equal(Selectable.Transition.SpriteSwap, button.transition);
            Assert.Equal(4, button.spriteState.disabledSprite.rect.width);
            // Highlighted and pressed both name button_on.png, and Assert.Same expects one sprite
            // instance for both.
            Assert.Same(button.spriteState.highlightedSprite, button.spriteState.pressedSprite);
        }

        [Fact]
        public void Localization_FallsBackToEnglishThenDefaultAndReportsDuplicates()
        {
            Host.Reset();
            Application.streamingAssetsPath = Game();
            // Game() writes no German folder, so look-ups must fall back to English.
            Application.systemLanguage = SystemLanguage.German;
            // Console.Error is redirected to capture the duplicate report. The finally block
            // restores it even if an assertion fails.
            TextWriter console = Console.Error;
            var errors = new StringWriter();
            Console.SetError(errors);
            try
            {
                var title = Ui<LocalizedText>("_localizationKey", "title");
                var hint = Ui<LocalizedText>("_localizationKey", "hint");
                var missing = Ui<LocalizedText>("_localizationKey", "orphan");
                var empty = Ui<LocalizedText>("_localizationKey", "");
                // "Hello", not "Again", so the first of the two title rows wins.
                Assert.Equal("Hello", title.GetComponent<Text>().text);
                // The file holds a backslash followed by n, which must come back as a real line
                // break.
                Assert.Equal("Line one\nLine two", hint.GetComponent<Text>().text);
                // "orphan" is only the value of a row with an empty key, so no key "orphan" exists
                // and the key itself is shown.
                Assert.Equal("orphan", missing.GetComponent<Text>().text);
                Assert.Equal("", empty.GetComponent<Text>().text);
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.Contains("Duplicates found: title;", errors.ToString());

            Host.Reset();
            // Only a Default folder exists here, so with German and English both absent the
            // Default CSV supplies "Plain".
            Application.streamingAssetsPath = Locales("belmera-default", "Default", "title;Plain\n");
            Assert.Equal("Plain", LocalizationManager.Instance.GetString("title"));

            Host.Reset();
            // Locales never writes this root, so there is no CSV and no image: GetString returns
            // the key and GetImage returns null.
            Application.streamingAssetsPath = Path.Combine(Path.GetTempPath(), "belmera-none");
            Assert.Equal("title", LocalizationManager.Instance.GetString("title"));
            Assert.Null(LocalizationManager.Instance.GetImage("logo.png"));
        }

        [Fact]
        public void Localization_EditorLooksUpKeysAndImagesWithoutAManager()
        {
            Host.Reset();
            Application.streamingAssetsPath = Game();
            Application.isPlaying = false;

            // "title" and "hint" both contain "t" while only one starts with it, so matching is by
            // substring. The duplicate title is listed once, and "no separator", which also
            // contains "t", yields no key.
            Assert.Equal(new[] {"title", "hint"}, LocalizationManager.GetKeysList("t"));
            // The two matches are sorted before comparing, so the test does not depend on listing
            // order.
            Assert.Equal(new[] {"button_off.png", "button_on.png"}, LocalizationManager.GetImagesList("button").OrderBy(name => name));
            // In the editor a missing key leaves the text empty, unlike play mode, where the key
            // itself is shown.
            var text = Ui<LocalizedText>("_localizationKey", "missing");
            Assert.Equal("", text.GetComponent<Text>().text);
            // The key is changed after activation, and UpdateTextInEditor has to be called for the
            // new text to appear.
            Host.Set(text, "_localizationKey", "title");
            text.UpdateTextInEditor();
            Assert.Equal("Hello", text.GetComponent<Text>().text);
            var logo = Ui<LocalizedImage>("_localizationImageName", "logo.png");
            logo.UpdateImageInEditor();
            Assert.Equal(new Vector2(4, 2), logo.GetComponent<Image>().sizeDelta);
            // None of the editor look-ups above may leave a LocalizationManager object in the
            // scene.
            Assert.Null(UnityEngine.Object.FindObjectOfType<LocalizationManager>());
        }
    }
}
