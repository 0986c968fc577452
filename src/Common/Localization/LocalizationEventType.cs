/*
 * Localization event kinds: StringsLoaded and ImageLoaded.
 */
namespace Belmera.Common.Localization
{
    public enum LocalizationEventType
    {
        StringsLoaded,
        ImageLoaded
    }
}
