using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the cash amount shown by the panel before pushing it, then removes itself so the button
/// fires once.
/// </summary>
public class DownHB : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        transform.GetComponent<Button>().onClick.AddListener(() =>
        {
            HBPanel.moeny = 150;
            UIManager.Instance.PushPanel(UIPanelType.HB_PAENL);
            Destroy(gameObject);
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
