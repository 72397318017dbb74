// Stand-in for the frame8 helpers shipped with Optimized ScrollView Adapter
// (frame8.Logic.Misc.Other.Extensions): finding a component by child path.
using UnityEngine;

namespace frame8.Logic.Misc.Other.Extensions
{
    public static class TransformExtensions
    {
        /// <summary>The T on the child at path ("a/b"), or null; also given back through the out parameter.</summary>
        public static T GetComponentAtPath<T>(this Transform transform, string path, out T foundComponent) where T : Component
        {
            Transform child = transform.Find(path);
            foundComponent = child == null ? null : child.GetComponent<T>();
            return foundComponent;
        }
    }
}
