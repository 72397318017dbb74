// Stand-in for Optimized ScrollView Adapter's SimpleDataHelper (Com.TheFallenGames.OSA.DataHelpers):
// a list of item models that tells its adapter to rebuild when the list changes.
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;

namespace Com.TheFallenGames.OSA.DataHelpers
{
    public class SimpleDataHelper<T>
    {
        readonly IOSA _adapter;

        public SimpleDataHelper(IOSA iAdapter, bool keepVelocityOnCountChange = true)
        {
            _adapter = iAdapter;
            List = new List<T>();
        }

        /// <summary>The models; after changing it directly call NotifyListChangedExternally.</summary>
        public List<T> List { get; private set; }

        public T this[int index] { get { return List[index]; } }

        public void NotifyListChangedExternally(bool contentPanEndEdgeStationary = false)
        {
            _adapter.ResetItems(List.Count, contentPanEndEdgeStationary);
        }

        public void ResetItems(IList<T> items, bool contentPanEndEdgeStationary = false)
        {
            List.Clear();
            List.AddRange(items);
            NotifyListChangedExternally(contentPanEndEdgeStationary);
        }
    }
}
