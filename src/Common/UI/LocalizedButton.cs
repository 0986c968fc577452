/*
 * Keeps a Button's highlighted, pressed and disabled sprites in step with localized images looked
 * up by alias. Outside play mode the sprites come from the static editor lookup. In play mode they
 * come from the LocalizationManager instance, and if any of the three is still missing, the
 * component listens for LocalizationEvent and tries again when an ImageLoaded event arrives.
 */
using DG.Tweening;
using Belmera.Common.Events;
using Belmera.Common.Localization;
using Belmera.Utils.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace Belmera.Common.UI
{
    /// <summary>
    /// Class responsible for showing button with any language sprites.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class LocalizedButton : MonoBehaviour
    {
        /// <summary>
        /// Button pressed sprite alias.
        /// </summary>
        [SerializeField]
        [LocalizationImageName]
        private string _localizationButtonPressedName;

        /// <summary>
        /// Button highlighted(hover) sprite alias.
        /// </summary>
        [SerializeField]
        [LocalizationImageName]
        private string _localizationButtonHighlightedName;

        /// <summary>
        /// Button disabled sprite alias.
        /// </summary>
        [SerializeField]
        [LocalizationImageName]
        private string _localizationButtonDisableName;

        /// <summary>
        /// LocalizedButton Start method.
        /// </summary>
        private void Start()
        {
            // Fills the sprites once on start; later refreshes only come through
            // OnLocalizationEvent.
            UpdateButton();
        }

        /// <summary>
        /// Occured when language is changed and all textures are loaded.
        /// </summary>
        /// <param name="localizationEvent">Handling event.</param>
        private void OnLocalizationEvent(
            LocalizationEvent localizationEvent)
        {
            // Other localization subtypes are ignored, since only ImageLoaded means new images may
            // now be found.
            if (localizationEvent.EventSubtype !=
                LocalizationEventType.ImageLoaded)
            {
                return;
            }

            UpdateButton();
        }

        /// <summary>
        /// Updates button sprites.
        /// </summary>
        private void UpdateButton()
        {
            Button button = GetComponent<Button>();
            button.transition = Selectable.Transition.SpriteSwap;
            // SpriteState is a struct, so this is a copy, and the edits below only take effect
            // when it is assigned back at the end.
            SpriteState spriteState = button.spriteState;

            if (!Application.isPlaying)
            {
                spriteState.highlightedSprite =
                    LocalizationManager
                    .GetImageInEditor(_localizationButtonHighlightedName);

                spriteState.pressedSprite =
                    LocalizationManager
                    .GetImageInEditor(_localizationButtonPressedName);

                spriteState.disabledSprite =
                    LocalizationManager
                    .GetImageInEditor(_localizationButtonDisableName);
            }
            else
            {
                // Dropping the listener before the lookup means a retry that still finds a missing
                // sprite subscribes again rather than stacking another subscription, and a retry
                // that finds all three leaves it unsubscribed.
                EventManager.Instance
                    .RemoveEventListener<LocalizationEvent>(OnLocalizationEvent);

                spriteState.highlightedSprite =
                    LocalizationManager
                    .Instance
                    .GetImage(_localizationButtonHighlightedName);

                spriteState.pressedSprite =
                    LocalizationManager
                    .Instance
                    .GetImage(_localizationButtonPressedName);

                spriteState.disabledSprite =
                    LocalizationManager
                    .Instance
                    .GetImage(_localizationButtonDisableName);

                // One missing sprite is enough to wait for another ImageLoaded event; the sprites
                // that were found are still applied below.
                if (spriteState.highlightedSprite == null ||
                    spriteState.pressedSprite == null ||
                    spriteState.disabledSprite == null)
                {
                    EventManager.Instance
                        .AddEventListener<LocalizationEvent>(
                            OnLocalizationEvent);
                }
            }

            // Writes the modified copy back, including any null sprite from a failed lookup.
            button.spriteState = spriteState;
        }
    }
}
