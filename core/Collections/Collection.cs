using System.Collections.Generic;

namespace MelraDex.Core.Collections
{
    /// <summary>
    /// Base of the typed collections.
    /// </summary>
    public class Collection<T> : List<T>
    {
    }
}
