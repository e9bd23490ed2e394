using UnityEngine;
using UnityEngine.UI;

public class CarSysnPanel : BasePanel
{
    public Text[] numTexts;
    public Transform carProgress;

    protected override void Awake()
    {
        base.Awake();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    private void UpdataUI()
    {
        var chooseNum = 0;
        // Assumes numTexts and components each have at least four entries.
        for (int i = 0; i < 4; i++)
        {
            numTexts[i].text = GameManager.Instance.data.components[i].ToString();
            if (GameManager.Instance.data.components[i] != 0)
                chooseNum++;
        }

        // The fill is the share of the four components held.
        carProgress.Find("bg").GetComponent<Image>().fillAmount = chooseNum / 4f;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
