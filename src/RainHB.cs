/*
 * Moves this UI element downward for 3 or 4 whole seconds and destroys it when the move ends; Stop
 * halts the move, hides its image and plays a child particle effect.
 */
using UnityEngine;
using DG.Tweening;

public class RainHB : MonoBehaviour {
    public Tween hbTween;

    // Use this for initialization
	void Start () {
        hbTween = GetComponent<RectTransform>().DOAnchorPosY(-1 * (Screen.height / 2 + 200), UnityEngine.Random.Range(3, 5)).SetEase(Ease.Linear).OnComplete(() =>
        {
            Destroy(gameObject);
        });

	}

    public void Stop()
    {
        hbTween.Kill();
        GetComponent<UnityEngine.UI.Image>().enabled = false;
        GetComponentInChildren<ParticleSystem>().Play();
    }
}
