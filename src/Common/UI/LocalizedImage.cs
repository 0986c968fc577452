using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Belmera.Common.UI
{
    /// <summary>
    /// Class responsible for showing image with any language sprite.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class LocalizedImage : MonoBehaviour
    {
        /// <summary>
        /// Image sprite alias.
        /// </summary>
        [SerializeField]
        [LocalizationImageName]
        private string _localizationImageName;

        /// <summary>
        /// Occured when language is changed and all textures are loaded.
        /// </summary>
        /// <param name="localizationEvent">Handling event.</param>
        private void OnLocalizationEvent(
            LocalizationEvent localizationEvent)
        {
            if (localizationEvent.EventSubtype !=
                LocalizationEventType.ImageLoaded)
            {
                return;
            }

            UpdateImage();
        }

        private void Start()
        {
            UpdateImage();
        }

        private void UpdateImage()
        {
            Image image = gameObject.GetComponent<Image>();

            // An empty alias clears the sprite and skips the lookup entirely.
            if (string.IsNullOrEmpty(_localizationImageName))
            {
                image.sprite = null;
                return;
            }

            if (!Application.isPlaying)
            {
                image.sprite =
                    LocalizationManager
                    .GetImageInEditor(_localizationImageName);
            }
            else
            {
                // The listener is removed before the lookup so that only one subscription exists.
                // It is added back only while the sprite is still missing.
                EventManager.Instance
                    .RemoveEventListener<LocalizationEvent>(OnLocalizationEvent);

                image.sprite = LocalizationManager.Instance
                    .GetImage(_localizationImageName);

                if (image.sprite == null)
                {
                    EventManager.Instance
                        .AddEventListener<LocalizationEvent>(
                            OnLocalizationEvent);
                }
            }

            // The image is resized to the sprite's own size, so the layout follows the size of
            // each language's image.
            image.SetNativeSize();
        }

        /// <summary>
        /// Updates image by sprite alias.
        /// Used for inspector in editor.
        /// </summary>
        public void UpdateImageInEditor()
        {
            UpdateImage();
        }
    }
}
