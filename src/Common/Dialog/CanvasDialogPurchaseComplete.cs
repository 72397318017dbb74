/*
 * Shows one of three purchase results in a dialog that pops in from zero scale. OnEnable starts
 * the pop-in and hides every content object through DeactiveFunc. A caller then picks the outcome.
 * PurchaseComplete shows the explanations, coin image and count, with sparkles turning on when a
 * 1.5-second scale tween ends. IsPurchasedFunc and PurchaseFailedFunc clear everything and show
 * only their own image. The close button plays a click and destroys the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Common.Dialog
{
	// 内容 : 購入完了ダイアログに関する処理

	public class CanvasDialogPurchaseComplete : MonoBehaviour
	{
		// --------------------------------------------------------------------------------
		// SerializeField

		[SerializeField]
		Canvas _canvas = default;

		// コイン獲得数表示テキスト
		[SerializeField]
		Text _textCoinNum = default;

		// 説明①
		[SerializeField]
		GameObject _explain1Go = default;

		// 説明②
		[SerializeField]
		GameObject _explain2Go = default;

		// 説明③
		[SerializeField]
		GameObject _explain3Go = default;

		// キラキラエフェクトのオブジェ
		[SerializeField]
		GameObject _particleGo = default;

		// コイン画像のオブジェ
		[SerializeField]
		GameObject _imageCoinGo = default;

		// スタート説明のオブジェ
		[SerializeField]
		GameObject _startRootGo = default;

		// 購入済み画像のオブジェ
		[SerializeField]
		GameObject _imageIsPurchasedGo = default;

		// 購入失敗画像のオブジェ
		[SerializeField]
		GameObject _imageFailedGo = default;

		// 閉じるボタン
		[SerializeField]
		Button _btnClose = default;

		// --------------------------------------------------------------------------------
		// private メンバ変数

		// ステータスマネージャー
		StatusManager _statusManager;

		// サウンドマネージャー
		SoundManager _soundManager;

		// --------------------------------------------------------------------------------

		void Start()
		{
			// The listener is added before _soundManager is set; this works because the lambda
			// reads the field at click time, after Start has finished.
			_btnClose.onClick.AddListener( () => {
				_soundManager.PlayClickSeFunc();
				Destroy( _canvas.gameObject );
			} );

			// サウンドマネージャー取得
			_soundManager = GameObject.Find( "SoundManager" ).GetComponent<SoundManager>();
		}

		// 購入完了処理
		public void PurchaseComplete( int num )
		{
			// アクティブ化
			_explain1Go.gameObject.SetActive( true );
			// These objects are hidden by DeactiveFunc on every enable, so they show only after
			// this call.
			_explain2Go.gameObject.SetActive( true );
			_explain3Go.gameObject.SetActive( true );
			_textCoinNum.gameObject.SetActive( true );
			_particleGo.SetActive( true );
			_imageCoinGo.SetActive( true );
			_startRootGo.SetActive( true );

			// コイン獲得数表示
			_textCoinNum.text = num.ToString();

			// キラキラをきらきらさせる
			_particleGo.SetActive( false );
			// Scaling to 1 over 1.5 seconds acts as a delay before the sparkles turn on; if the
			// object is already at scale 1, nothing visibly changes.
			_particleGo.transform
				.DOScale( 1.0f, 1.5f )
				.OnComplete( () => {
					_particleGo.SetActive( true );
				} );
		}

		// 購入済み処理
		public void IsPurchasedFunc()
		{
			// DeactiveFunc first clears whatever an earlier call showed, so only the purchased
			// image remains.
			DeactiveFunc();
			_imageIsPurchasedGo.SetActive( true );
		}

		// 購入失敗時の処理
		public void PurchaseFailedFunc()
		{
			// As with the purchased case, the reset leaves only the failure image visible.
			DeactiveFunc();
			_imageFailedGo.SetActive( true );
		}

		// アクティブ時の処理
		void OnEnable()
		{
			// 大きさを0に
			transform.localScale = Vector3.zero;

			// 大きさを1に戻すアニメーション
			transform
				.DOScale( 1.0f, 0.75f )
				.SetEase( Ease.OutBack )
				.SetDelay( 0.25f );

			// 全て非アクティブ処理
			DeactiveFunc();
		}

		// 全て非アクティブに
		void DeactiveFunc()
		{
			// This list covers every object that the three result methods turn on, so one call
			// returns the dialog to an empty state.
			_explain1Go.gameObject.SetActive( false );
			_explain2Go.gameObject.SetActive( false );
			_explain3Go.gameObject.SetActive( false );
			_textCoinNum.gameObject.SetActive( false );
			_particleGo.SetActive( false );
			_imageCoinGo.SetActive( false );
			_startRootGo.SetActive( false );
			_imageIsPurchasedGo.SetActive( false );
			_imageFailedGo.SetActive( false );
		}
	}
}
