// Stand-in for Optimized ScrollView Adapter grids (Com.TheFallenGames.OSA.CustomAdapters.GridView):
// one cell per item, copied from Parameters.Grid.CellPrefab under the content; no scrolling physics.
using System;
using System.Collections.Generic;
using Com.TheFallenGames.OSA.Core;
using UnityEngine;

namespace Com.TheFallenGames.OSA.CustomAdapters.GridView
{
    [Serializable]
    public class GridConfig
    {
        /// <summary>The cell prefab: a child named "Views" holds the cell's visible parts.</summary>
        public GameObject CellPrefab;
    }

    [Serializable]
    public class GridParams : BaseParams
    {
        public GridConfig Grid = new GridConfig();
    }

    public abstract class CellViewsHolder : AbstractViewsHolder
    {
        /// <summary>The root's child named "Views".</summary>
        public RectTransform views;

        public override void CollectViews()
        {
            base.CollectViews();
            views = root.Find("Views") as RectTransform;
        }
    }

    public abstract class GridAdapter<TParams, TCellVH> : MonoBehaviour, IOSA
        where TParams : GridParams
        where TCellVH : CellViewsHolder, new()
    {
        // Made at once, as Unity's serializer would, so a scene file can set _Params.Grid.CellPrefab.
        [SerializeField]
        protected TParams _Params = Activator.CreateInstance<TParams>();

        readonly List<TCellVH> _cells = new List<TCellVH>();

        public bool IsInitialized { get; private set; }

        protected virtual void Start()
        {
            IsInitialized = true;
        }

        /// <summary>
        /// Makes the cell count match, keeping existing cells (they are reused for other items),
        /// then updates every cell for its item index.
        /// </summary>
        public virtual void ResetItems(int cellsCount, bool contentPanEndEdgeStationary = false, bool keepVelocity = false)
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("OSA: ResetItems called before Start");
            }
            while (_cells.Count > cellsCount)
            {
                TCellVH last = _cells[_cells.Count - 1];
                _cells.RemoveAt(_cells.Count - 1);
                Destroy(last.root.gameObject);
            }
            while (_cells.Count < cellsCount)
            {
                _cells.Add(CreateViewsHolder(_cells.Count));
            }
            for (int i = 0; i < _cells.Count; i++)
            {
                _cells[i].ItemIndex = i;
                UpdateCellViewsHolder(_cells[i]);
            }
        }

        public virtual void ScrollTo(int itemIndex, float normalizedOffsetFromViewportStart = 0f, float normalizedPositionOfItemPivotToUse = 0f)
        {
        }

        /// <summary>Makes the cell for one item from the cell prefab.</summary>
        protected virtual TCellVH CreateViewsHolder(int itemIndex)
        {
            if (_Params.Grid.CellPrefab == null)
            {
                throw new InvalidOperationException("OSA: Parameters.Grid.CellPrefab is not set on " + name);
            }
            Transform content = _Params.Content != null ? _Params.Content : transform;
            TCellVH vh = new TCellVH();
            vh.Init(_Params.Grid.CellPrefab, content, itemIndex);
            return vh;
        }

        protected abstract void UpdateCellViewsHolder(TCellVH viewsHolder);
    }
}
