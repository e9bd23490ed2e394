/*
 * Draws a tutorial highlight over one target UI rect: material uniforms mark the cut-out, a
 * flashing frame outlines it, and a text label sits above it. Raycasts inside the target fall
 * through the overlay, while everywhere else the overlay blocks them.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GuideView : MonoBehaviour, ICanvasRaycastFilter
{
    public Image im;
    public RectTransform rect;

    public Image flash;
    public Text miaoSu;

    public void Awake()
    {
        im = GetComponent<Image>();
        flash.DOColor(new Color(1, 1, 1, 0f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void SetPos(Vector2 center)
    {
        im.material.SetVector("_Center", center);
        flash.transform.localPosition = new Vector2(center.x, center.y);
        miaoSu.transform.localPosition = new Vector2(center.x, center.y + rect.sizeDelta.y / 2 + (miaoSu.GetComponent<RectTransform>().sizeDelta.y / 2));
    }

    public void SetSize(Vector2 size)
    {
        // The cut-out starts at full screen size and shrinks to half the target size without
        // regard to time scale; the label is shown only when the shrink finishes.
        im.material.SetVector("_RectangleSize", new Vector4(Screen.width, Screen.height, 0, 0));
        im.material.DOVector(new Vector4(size.x / 2, size.y / 2, 0, 0), "_RectangleSize", 0.5f).SetUpdate(true).SetDelay(0.2f).OnComplete(() =>
        {
            miaoSu.gameObject.SetActive(true);
        }); ;
        flash.rectTransform.sizeDelta = new Vector2(size.x + 34, size.y + 34);
    }

    public void SetTargetRect(RectTransform rect, string str)
    {
        miaoSu.gameObject.SetActive(false);
        miaoSu.text = str;
        // Assigned before SetPos, which reads rect.sizeDelta to place the label.
        this.rect = rect;
        Debug.Log(UIRoot.Instance.WorldToUGUI(rect.transform.position));
        SetPos(UIRoot.Instance.WorldToUGUI(rect.transform.position));
        SetSize(rect.sizeDelta);
    }
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (null == rect)
        {
            return true;
        }
        return !RectTransformUtility.RectangleContainsScreenPoint(rect, sp, eventCamera);
    }
}
