// Stand-in for Optimized ScrollView Adapter (Com.TheFallenGames.OSA.Core): the adapter interface,
// base parameters and views holder. No virtualisation: every item has its own object.
using System;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    /// <summary>What a data helper needs from an adapter: rebuild for a new item count.</summary>
    public interface IOSA
    {
        void ResetItems(int itemsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false);
    }

    [Serializable]
    public class BaseParams
    {
        /// <summary>Where item objects are created; the adapter's own transform when not set.</summary>
        public RectTransform Content;
    }

    /// <summary>The object made for one item (root) and the index of the item it shows.</summary>
    public abstract class AbstractViewsHolder
    {
        public RectTransform root;
        public int ItemIndex;

        /// <summary>Makes root as a copy of the prefab under parent, then collects its views.</summary>
        public virtual void Init(GameObject rootPrefabGO, Transform parent, int itemIndex, bool activateRootGameObject = true, bool callCollectViews = true)
        {
            GameObject go = UnityEngine.Object.Instantiate(rootPrefabGO, parent);
            if (activateRootGameObject)
            {
                go.SetActive(true);
            }
            root = go.transform as RectTransform;
            ItemIndex = itemIndex;
            if (callCollectViews)
            {
                CollectViews();
            }
        }

        public virtual void CollectViews()
        {
        }
    }
}
