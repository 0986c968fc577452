namespace Belmera.Game.LevelObject.Components
{
    /// <summary>
    /// What every level object component tells about itself.
    /// </summary>
    public interface IBaseComponent
    {
        bool Active { get; }

        LevelObject LevelObject { get; }
    }
}
