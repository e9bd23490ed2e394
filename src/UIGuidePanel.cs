/*
 * Shows or hides the guide highlight and, while it is shown, sets isInRoad on every car listed in
 * LoadScene.
 */
using UnityEngine;

public class UIGuidePanel : MonoBehaviour {
    public GuideView guideView;
    public void Awake()
    {
        guideView = GetComponentInChildren<GuideView>(true); 
    }
    public void ShowGuideView(RectTransform rect,string str)
    {
        for (int i = 0; i < LoadScene.Instance.cars.Count; i++)
            LoadScene.Instance.cars[i].isInRoad = true;
        // Registers timer "k" at 0.2 whose callback moves this panel to last sibling so it draws
        // over other UI.
        TimerManager.Instance.AddTimer("k" ,new Timer("k",.2f,()=> { },()=> { transform.SetAsLastSibling(); },()=> { }),false);
        guideView.gameObject.SetActive(true);
        guideView.SetTargetRect(rect, str);
    }
	
    public void CloseGuideView()
    {
        for (int i = 0; i < LoadScene.Instance.cars.Count; i++)
            LoadScene.Instance.cars[i].isInRoad = false;
        guideView.gameObject.SetActive(false);
    }
}
