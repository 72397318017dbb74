using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using Com.TheFallenGames.OSA.DataHelpers;
using UnityEngine;
using System.Collections;

namespace Dornelor.Here18Nov21011745885.Grids
{
	/// <see cref="GridAdapter{TParams, TItemViewsHolder}"/> implementation for the picture selection grid
	/// One cell per picture of the selected gallery (SelectTypeGalleryInNurieDataArr[SelectNumInGalleryArr[type]])
	public class BasicGridAdapterSelectNurie : GridAdapter<GridParams, MyGridItemViewsHolder>
	{
		public SimpleDataHelper<MyGridItemModel> Data { get; private set; }

		bool _isStarted;

		protected override void Start()
		{
			Data = new SimpleDataHelper<MyGridItemModel>(this);

			base.Start();
			_isStarted = true;
		}

		/// <summary>
		/// Cells are recycled, so the coroutine left over from an earlier index is stopped first.
		/// </summary>
		protected override void UpdateCellViewsHolder(MyGridItemViewsHolder newOrRecycled)
		{
			MyGridItemModel model = Data[newOrRecycled.ItemIndex];

			newOrRecycled.MySelectNurieClass.StopAllCoroutines();
			newOrRecycled.MySelectNurieClass.StartCoroutine(newOrRecycled.MySelectNurieClass.InitFunc(model.ContentNum));
		}

		/// <summary>
		/// 選択中のギャラリーの塗り絵の数だけセルを作り直す
		/// </summary>
		public void InitFunc()
		{
			StartCoroutine(InitStepFunc());
		}

		IEnumerator InitStepFunc()
		{
			while (!_isStarted)
			{
				yield return null;
			}
			int galleryNum = StatusManager.SelectNumInGalleryArr[StatusManager.SelectGalleryTypeName];
			int count = StatusManager.SelectTypeGalleryInNurieDataArr[galleryNum].Length;
			var newItems = new MyGridItemModel[count];
			for (int i = 0; i < count; ++i)
			{
				newItems[i] = new MyGridItemModel() { ContentNum = i };
			}
			Data.ResetItems(newItems);
		}

		/// <summary>
		/// scrollview位置を塗り絵の位置に変更
		/// </summary>
		public void SetScrollToFunc(int nurieArrNum)
		{
			ScrollTo(nurieArrNum, 0.375f, 0f);
		}
	}

	public class MyGridItemModel
	{
		public int ContentNum;
	}

	/// Class used by <see cref="BasicGridAdapterSelectNurie"/>'s Views Holder pattern
	public class MyGridItemViewsHolder : CellViewsHolder
	{
		public SelectNurieClass MySelectNurieClass;

		public override void CollectViews()
		{
			base.CollectViews();

			// SelectNurieClass sits on the cell's root, as SelectGalleryClass does for the gallery grid.
			MySelectNurieClass = root.GetComponent<SelectNurieClass>();
		}
	}
}
