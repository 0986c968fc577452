using System.Collections.Generic;

namespace Belmera.Utils.Tags
{
    /// <summary>
    /// A set of tags that can be counted and enumerated.
    /// </summary>
    public interface ITagCollection : IEnumerable<string>
    {
        int Count { get; }
    }
}
