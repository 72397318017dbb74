/*
 * Base class for dialogs. At Start it finds its animation root and canvas and hands the canvas to
 * StatusManager for setup, and every enable pops the animation root in from zero scale.
 */
using UnityEngine;
using DG.Tweening;

public class DornelorDialog : MonoBehaviour
{

    [SerializeField] protected Canvas _canvas;
    [SerializeField] private GameObject _animeRootGo;

    protected StatusManager _statusManager;

    private void Start()
    {
        if (!_animeRootGo)
        {
            // Falls back to a child named "AnimeRootGo" when none is assigned in the inspector.
            _animeRootGo = this.transform.Find("AnimeRootGo").gameObject;
        }

        if (!_canvas)
        {
            _canvas = this.GetComponent<Canvas>();
        }
        _statusManager = GameObject.Find("StatusManager").GetComponent<StatusManager>();

        if(_canvas)
        {
            SetCanvasAcceptValFunc(_canvas);
        }
    }
    protected void SetCanvasAcceptValFunc(Canvas canvas, Camera myCamera = null) {
        _statusManager = GameObject.Find("StatusManager").GetComponent<StatusManager>();

        if(canvas)
        {
		    _statusManager.SetCanvasAcceptValFunc(canvas, myCamera);
        }
	}

	protected void EnableAnimationFunc()
	{
		// Any running tween on the root is stopped and its scale reset, so each enable replays the
		// same pop: scale from 0 to 1 over 0.75 s, after a 0.25 s delay, with overshoot.
		DOTween.Kill(_animeRootGo.transform);
		_animeRootGo.transform.localScale = Vector3.zero;

		_animeRootGo.transform.DOScale(1.0f, 0.75f).SetEase(Ease.OutBack).SetDelay(0.25f);
	}
    protected void OnEnable()
    {
        if(_animeRootGo)
        {
            EnableAnimationFunc();
        }
    }

	private void OnDisable()
	{
		StopAllCoroutines();
	}




}
