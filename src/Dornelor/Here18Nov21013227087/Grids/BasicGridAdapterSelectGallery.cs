/*
 * Fills a recycling grid with one cell per gallery entry and has each visible cell load its own
 * content. InitFunc takes effect once per adapter: it waits for Start and for SelectStageManager,
 * picks the cell count and starts a coroutine. That coroutine builds the models, appends them to
 * Data and can scroll to the last played picture. Whenever a cell is shown or reused,
 * UpdateCellViewsHolder hands the item's GalleryNum to that cell's SelectGalleryClass.
 */
using Com.TheFallenGames.OSA.CustomAdapters.GridView;
using Com.TheFallenGames.OSA.DataHelpers;
using frame8.Logic.Misc.Other.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Dornelor.Here18Nov21013227087;
using System.Collections.Generic;
using System.Collections;

namespace Dornelor.Here18Nov21013227087.Grids
{
	/// <see cref="GridAdapter{TParams, TItemViewsHolder}"/> implementation for the gallery selection grid
	public class BasicGridAdapterSelectGallery : GridAdapter<GridParams, MyGridItemViewsHolder>
	{
		// Helper that stores the model and notifies the adapter about changes in it (add/remove/refresh/reset items)
		public SimpleDataHelper<MyGridItemModel> Data { get; private set; }
		[SerializeField] SelectStageManager _selectStageManager;

		bool _isStarted;
		bool _isInitedGenGalleryBtn;

		protected override void Start()
		{
			Data = new SimpleDataHelper<MyGridItemModel>(this);

			// Calling this initializes internal data and prepares the adapter to handle item count changes
			base.Start();
			_isInitedGenGalleryBtn=false;
			// InitFunc waits on this flag, so InitFunc can be started before Start has run.
			_isStarted=true;
		}

		protected override void UpdateCellViewsHolder(MyGridItemViewsHolder newOrRecycled)
		{
			MyGridItemModel model = Data[newOrRecycled.ItemIndex];

			newOrRecycled.backgroundImage.color = model.color;
			newOrRecycled.titleText.text = " #" + model.GalleryNum;
			// Cells are recycled, so the load started for the cell's previous item is stopped
			// before the new GalleryNum is loaded.
			newOrRecycled.MySelectGalleryClass.StopAllCoroutines();
			newOrRecycled.MySelectGalleryClass.StartCoroutine(newOrRecycled.MySelectGalleryClass.InitFunc(model.GalleryNum));
		}

		/// <summary>
		/// These edit Data.List directly and then tell the adapter that the list changed.
		/// </summary>
		public void AddItemsAt(int index, IList<MyGridItemModel> items) { Data.List.InsertRange(index, items); Data.NotifyListChangedExternally(); }
		public void RemoveItemsFrom(int index, int count) { Data.List.RemoveRange(index, count); Data.NotifyListChangedExternally(); }
		public void SetItems(IList<MyGridItemModel> items) { Data.ResetItems(items); }


		public IEnumerator InitFunc(bool isSetLastPlayQPos)
		{
			Debug.Log("BasicGridAdapterSelectGallery InitFunc");
			// Once the cells have been created, any later call does nothing.
			if(_isInitedGenGalleryBtn)yield break;
			while(!_isStarted)
			{
				yield return null;
			}
			while(!SelectStageManager.IsInit)
			{
				yield return null;
			}
			int cloneCnt=StatusManager.SelectReOrderGalleryDataArr.Length;//ギャラリーボタンを描くための生成ボタン数
			if(StatusManager.SelectGalleryTypeName==StatusManager.GalleryNameEnum.Special)
			{
				// The special gallery gets one cell per 70 stamps plus one. A total of 75 gives
				// floor(75/7/10)+1 = floor(1.07)+1 = 2.
				cloneCnt=Mathf.FloorToInt(DataManager.Instance.GetDailyBonusStampTotalNumFunc()/7f/10)+1;
			}
			RetrieveDataAndUpdate(cloneCnt,isSetLastPlayQPos);
			_isInitedGenGalleryBtn=true;

		}
		private void RetrieveDataAndUpdate(int count,bool isSetLastPlayQPos)
		{
			StartCoroutine(FetchMoreItemsFromDataSourceAndUpdate(count,isSetLastPlayQPos));

		}
		IEnumerator FetchMoreItemsFromDataSourceAndUpdate(int count,bool isSetLastPlayQPos)

        {
			yield return new WaitForSeconds(0.005f);
            var newItems = new MyGridItemModel[count];
            for (int i = 0; i < count; ++i)
            {
                // GalleryNum is the item's index, from 0 to count-1, and is the value each cell
                // loads by; the colour is chosen at random per item.
                var newItem = new MyGridItemModel()
                {
                    title = "Random item ",
					GalleryNum=i,
                    color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f))
                };
                newItems[i] = newItem;
            }

			// Appends instead of replacing, and the scroll below runs only after the items exist.
			OnDataRetrieved(newItems);
			if(isSetLastPlayQPos)
			{
				//前回プレイした絵の位置　ギャラリーポジションの取得
				int selectNum=StatusManager.Instance.ConvertSelectGalleryTypeToNumFunc();
				// The index stored for the current gallery type is used as the item index to
				// scroll to.
				int lastPlayCharaPosInGallery=DataManager.Instance.GetLastPlayGalleryNumArr(selectNum);
				//scrollview位置をギャラリーポジションに変更
				ScrollTo(lastPlayCharaPosInGallery,0.375f,0f);
			}
		}
		void OnDataRetrieved(MyGridItemModel[] newItems)
		{
			Data.List.AddRange(newItems);
			Data.NotifyListChangedExternally();
		}



	}
	public class MyGridItemModel
	{
		public string title;
		public Color color;
		public int GalleryNum;
	}

	/// Class used by <see cref="BasicGridAdapterSelectGallery"/>'s Views Holder pattern
	public class MyGridItemViewsHolder : CellViewsHolder
	{
		public Text titleText;
		public Image backgroundImage;
		public SelectGalleryClass MySelectGalleryClass;        

		// Retrieving the views from the item's root GameObject
		public override void CollectViews()
		{
			base.CollectViews();

			// Using views.GetComponentAtPath() internally, which is resilient to changes in the UI layout.
			views.GetComponentAtPath("TitleText", out titleText);
			views.GetComponentAtPath("BackgroundImage", out backgroundImage);
			// SelectGalleryClass is taken from the parent of the views root, not from the root
			// itself.
			MySelectGalleryClass=views.parent.GetComponent<SelectGalleryClass>();
		}
	}
}
