/*
 * Holds the static UI root and pushes the start panel chosen by the offline flag. It also maps
 * world points to positions measured from the root's centre in root units.
 */
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    //引导
    public UIGuidePanel UIGuidePanel;

    public Camera camera;

    //实例化
    public static UIRoot Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void OnInit()
    {
        if (!GameManager.Instance.isShowOffLine)
        {
            UIManager.Instance.PushPanel(UIPanelType.HOME_PAGE);
        }
        else
            UIManager.Instance.PushPanel(UIPanelType.OFFLINE_PAGE);

    }

    /// <summary>
    /// 把世界坐标转换为UI坐标
    /// </summary>
    /// <param name="pos">坐标点.</param>
    public Vector2 WorldToUGUI(Vector3 pos)
    {
        Vector2 screenPos = camera.WorldToScreenPoint(pos);
        Vector2 rootSize = Instance.GetComponent<RectTransform>().sizeDelta;
        Vector2 temp;
        // On a 1080x1920 screen with a 720x1280 root, a point at screen x 840 is 300 from the
        // centre, and scaling by 720/1080 gives 200.
        temp.x = screenPos.x - Screen.width / 2;
        temp.y = screenPos.y - Screen.height / 2;
        Vector2 returnPos;
        returnPos.x = temp.x * (rootSize.x / Screen.width);
        returnPos.y = temp.y * (rootSize.y / Screen.height);
        return returnPos;
    }

}
