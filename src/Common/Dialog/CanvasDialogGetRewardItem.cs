/*
 * Shows a reward dialog with a count and staged pop-in effects. A caller passes the count to
 * InitFunc, which writes "x" plus the count into the result text and restarts the effect sequence.
 * In that sequence the children of the hiyoko root scale in one after another, then the ink image
 * scales in. The sparkle object turns on, with a sound, after a tween whose length follows the
 * child count. OnEnable pops the animated root from zero to full size, and the close button plays
 * a click and destroys the canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 内容:	アイテム入手ダイアログのスクリプト
namespace Common.Dialog
{
public class CanvasDialogGetRewardItem : MonoBehaviour
{
    //----------------------------------------
    // SerializeField

	[SerializeField]
	Canvas _canvas = default;

	// アニメーションで大きさを変えるオブジェクト
	[SerializeField]
	GameObject _animeRootGo = default;

	// キラキラエフェクトオブジェクト
	[SerializeField]
	GameObject _particleGo = default;

	// 結果テキスト
	[SerializeField]
	Text _textResult = default;

	// 閉じるボタン
	[SerializeField]
	Button _btnClose = default;
	[SerializeField] Camera _myCamera;

	// ひよこ達の親オブジェクト
	[SerializeField]
	GameObject _hiyokoRootGo = default;

	// インク画像オブジェクト
	[SerializeField]
	GameObject _imageInkGo = default;
	//----------------------------------------

	// アイテム名
	string _itemName = "";

	// 獲得数
	int _itemNum = 0;

	// ステータスマネージャー
	StatusManager _statusManager;

	// サウンドマネージャー
	SoundManager _soundManager;

    //----------------------------------------

	void Start()
	{

		// The lookup needs a scene object named exactly "SoundManager"; the close listener below
		// reads this field when clicked.
		_soundManager = GameObject.Find( "SoundManager" ).GetComponent<SoundManager>();

		// 閉じるボタンを押した時の処理
		_btnClose.onClick.AddListener( () =>
		{
			_soundManager.PlayClickSeFunc();
			// Destroying the canvas's GameObject removes the whole dialog, not only this
			// component.
			Destroy( _canvas.gameObject );
		} );

		// 子オブジェ達を非アクティブに
		for ( int i = 0; i < _hiyokoRootGo.transform.childCount; i++ )
		{
			// The children stay hidden only until EffectAnimationFunc below, which zeroes their
			// scale before reactivating them.
			_hiyokoRootGo.transform.GetChild( i ).gameObject.SetActive( false );
		}

		_imageInkGo.SetActive( false );

		// Runs the effects on Start too; each run first stops the tweens of an earlier run
		// (InitFunc's), so they play once.
		EffectAnimationFunc();

		// ステータスマネージャーの setCanvasAcceptVal関数呼び出し
		StatusManager.Instance.SetCanvasAcceptValFunc( _canvas, _myCamera );
	}

	// 初期処理
	public void InitFunc( string typeStr, int itemNum )
	{
		_itemNum = itemNum;

		_itemName = "虹色リンゴ";

		// With itemNum 3 the text becomes "x3".
		UpdateTextGetItemNumFunc();

		EffectAnimationFunc();
	}

	// テキスト「×3」などのアイテム数を更新する関数
	void UpdateTextGetItemNumFunc()
	{
		_textResult.text = "x" + _itemNum;
	}

	// エフェクトのアニメーションを実行する関数
	void EffectAnimationFunc()
	{
		_particleGo.SetActive( false );

		// キラキラの大きさを変えるアニメーション(ひよこ出現タイミングに合わせて設定)
		_particleGo.transform.DOKill();
		// This tween times the sparkles: with 4 children it lasts 1.0 + 0.25 * 4 = 2 seconds, the
		// same as the ink image's delay, so sparkles and ink start together.
		_particleGo.transform
			.DOScale( 1.0f, 1.0f + 0.25f * _hiyokoRootGo.transform.childCount )
			.OnComplete( () =>
			{
				// キラキラの大きさを変え終わったら、キラキラをアクティブに
				_particleGo.SetActive( true );
				// This sound goes through SoundManager.Instance, not the _soundManager field.
				SoundManager.Instance.PlayGetInkByAdMovieSe();
			} );

		// ひよこの大きさを変えるアニメーション
		for ( int i = 0; i < _hiyokoRootGo.transform.childCount; i++ )
		{
			// 子オブジェを取得
			GameObject childGo = _hiyokoRootGo.transform.GetChild( i ).gameObject;
			Debug.Log("go : " + childGo);

			// 大きさを0に
			childGo.transform.DOKill();
			// Zeroing before activation keeps a child from showing at full size during its delay.
			// Child i starts at 0.85 + 0.2 * i seconds, so child 2 starts at 1.25 s and ends at
			// 1.6 s.
			childGo.transform.localScale = Vector3.zero;

			// アクティブに
			childGo.SetActive( true );

			// 取得した子オブジェを扱って大きさを変える
			childGo.transform
				.DOScale( 1.0f, 0.35f )					// 大きさを1に変えるアニメーション
				.SetDelay( 0.85f + ( 0.2f * i ) )				// 0.85秒待ったあと、ひよこを 0.2秒 ずらして出す
				.SetEase( Ease.OutBack );             // イージング : 出現時多少膨らむ
		}

		// インク画像の大きさを変えるアニメーション
		_imageInkGo.transform.DOKill();
		// With 4 children the ink waits 2.0 s, after the last child ends at 0.85 + 0.6 + 0.35 =
		// 1.8 s.
		_imageInkGo.transform.localScale = Vector3.zero;
		_imageInkGo.transform
			.DOScale( 1.0f, 0.75f )								// 大きさを1に変えるアニメーション
			.SetDelay( 1.0f +  ( 0.25f * _hiyokoRootGo.transform.childCount) )                          // ひよこの大きさを変え終わるまで待つ	1.0f	+	（ひよこの数 x 0.25f）
			.SetEase( Ease.OutBack );             // イージング : 出現時多少膨らむ

		// It is activated only after its scale is zero, so it never shows at full size during the
		// delay.
		_imageInkGo.SetActive( true );

	}

	// アクティブ
	void OnEnable()
	{
		// アニメーションを遅延実行
		// 大きさを0に
		_animeRootGo.transform.localScale = Vector3.zero;

		// 大きさを1に変えるアニメーション
		_animeRootGo.transform
			.DOScale( 1.0f, 0.75f )
			.SetEase( Ease.OutBack )
			.SetDelay( 0.25f );

	}

	// 非アクティブ
	void OnDisable()
	{
		// This hides the sparkles again, but the tweens started in EffectAnimationFunc keep their
		// targets and are not killed here.
		_animeRootGo.transform.localScale = Vector3.zero;
		_particleGo.SetActive( false );
	}

}
}
