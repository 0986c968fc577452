namespace Belmera.Common.SceneManagement
{
    /// <summary>
    /// Tells whether a scene switch is under way; false unless set.
    /// </summary>
    public static class SceneSwitcher
    {
        public static bool IsSwitching { get; set; }
    }
}
