using UnityEngine;

/// <summary>
/// Base of every panel the UIManager opens. The panel root carries a CanvasGroup, which decides
/// whether the panel takes input.
/// </summary>
public class BasePanel : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    protected virtual void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// 显示界面：在最上层显示并接受输入
    /// </summary>
    public virtual void OnEnter()
    {
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
        SetInput(true);
    }

    /// <summary>
    /// 暂停界面：保持显示，但不接受输入
    /// </summary>
    public virtual void OnPause()
    {
        SetInput(false);
    }

    /// <summary>
    /// 恢复界面：重新接受输入
    /// </summary>
    public virtual void OnResume()
    {
        SetInput(true);
    }

    /// <summary>
    /// 退出界面：隐藏
    /// </summary>
    public virtual void OnExit()
    {
        gameObject.SetActive(false);
    }

    private void SetInput(bool on)
    {
        canvasGroup.interactable = on;
        canvasGroup.blocksRaycasts = on;
    }
}
