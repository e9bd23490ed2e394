/*
 * Makes a two-page horizontal ScrollRect in the shop snap to a page. When a drag ends, it picks
 * page 0 if the view moved left of where the drag began and page 1 otherwise, and it updates the
 * dot toggles, the title and the coin display through ShopPage. Update eases the view toward the
 * chosen page whenever no drag is in progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollViewTool : MonoBehaviour,IBeginDragHandler,IEventSystemHandler,IEndDragHandler
{
    bool isDrag;
    public ScrollRect scrollRect;
    private float lastPos;
    public float targetPos;
    private float smooting = 10;
    public Transform dotToggles;
    public ShopPage shopPage;
    public void OnBeginDrag(PointerEventData eventData)
    {
        isDrag = true;
        lastPos = scrollRect.horizontalNormalizedPosition;
    }

    /// <summary>
    /// Jumps straight to page 0 without easing, and puts the toggles and labels in their page-0
    /// state.
    /// </summary>
    public void ReSetScroll() {
        targetPos = 0;
        scrollRect.horizontalNormalizedPosition = 0;
        shopPage.ShowOrHideBtn(true);
        dotToggles.GetChild(0).GetComponent<Toggle>().isOn = true;
        dotToggles.GetChild(1).GetComponent<Toggle>().isOn = false;
        shopPage.coinText.transform.parent.gameObject.SetActive(true);
        shopPage.transform.Find("Title").GetComponent<Text>().text = "皮肤";
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        isDrag = false;

        // A drag that ends exactly where it began is not less than lastPos, so it selects page 1.
        if (scrollRect.horizontalNormalizedPosition < lastPos)
        {
            targetPos = 0;
            shopPage.coinText.transform.parent.gameObject.SetActive(true);
            shopPage.transform.Find("Title").GetComponent<Text>().text = "皮肤";
            dotToggles.GetChild(0).GetComponent<Toggle>().isOn = true;
            dotToggles.GetChild(1).GetComponent<Toggle>().isOn = false;
            shopPage.ShowOrHideBtn(true);
        }
        else
        {
            shopPage.coinText.transform.parent.gameObject.SetActive(false);
            shopPage.transform.Find("Title").GetComponent<Text>().text = "环境";
            dotToggles.GetChild(0).GetComponent<Toggle>().isOn = false;
            dotToggles.GetChild(1).GetComponent<Toggle>().isOn = true;
            shopPage.ShowOrHideBtn(false);
            targetPos = 1;
        }
    }

    private void Update()
    {
        if (!isDrag)
        {
            // The factor is deltaTime × 10, so at 60 fps each frame covers about a sixth of the
            // remaining distance; while the user is dragging, the ScrollRect moves freely.
            scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, targetPos, Time.deltaTime * smooting);
        }
    }
}
