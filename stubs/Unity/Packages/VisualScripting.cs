// Stand-in for the Unity.VisualScripting package (LinqUtility), written for this project: not the package's code.
using System.Collections.Generic;

namespace Unity.VisualScripting
{
    public static class LinqUtility
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items) collection.Add(item);
        }
    }
}
