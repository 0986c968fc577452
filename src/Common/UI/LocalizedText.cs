using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Belmera.Common.UI
{
    /// <summary>
    /// Class responsible for showing text with any language localization.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class LocalizedText : MonoBehaviour
    {
        /// <summary>
        /// Text key for localization system.
        /// </summary>
        [SerializeField]
        [LocalizationKey]
        private string _localizationKey;

        /// <summary>
        /// Updates text by localization key.
        /// </summary>
        private void UpdateText()
        {
            Text currentText = gameObject.GetComponent<Text>();

            // An empty key shows empty text instead of asking the manager for a value.
            if (string.IsNullOrEmpty(_localizationKey))
            {
                currentText.text = string.Empty;
                return;
            }

            string stringToShow = Application.isPlaying
                ? LocalizationManager
                    .Instance
                    .GetString(_localizationKey)
                : LocalizationManager
                    .GetStringInEditor(_localizationKey);

            // Escaped "\n" sequences in the localized string are turned into real line breaks.
            if (stringToShow != string.Empty)
            {
                currentText.text = stringToShow;
                currentText.text =
                    currentText.text?.Replace("\\n", "\n");
            }
            else
            {
                currentText.text = string.Empty;
            }
        }

        /// <summary>
        /// Sets text to localization when gameobject is enabled.
        /// </summary>
        private void OnEnable()
        {
            UpdateText();
        }

        /// <summary>
        /// Updates text by localization key.
        /// Used for inspector in editor.
        /// </summary>
        public void UpdateTextInEditor()
        {
            UpdateText();
        }
    }
}
