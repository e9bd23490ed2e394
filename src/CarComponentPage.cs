/*
 * Reward panel that, on entering, picks one of four reward slots at random, shows that slot's
 * sprite, adds one to its count in the game data and saves; the button returns to the previous
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarComponentPage : BasePanel
{
    public Sprite[] rewardSprite;
    public Image rewardImg;

    public Button getBtn;

    protected override void Awake()
    {
        base.Awake();
        getBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.BackToLastPanel();
        });
    }
    void Start()
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();
        this.RandRang();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void RandRang()
    {
        // The integer Random.Range excludes its upper bound, so value is 0 to 3, and rewardSprite
        // and data.components need at least four entries.
        int value = Random.Range(0, 4);
        this.rewardImg.sprite = this.rewardSprite[value];
        GameManager.Instance.data.components[value]++;
        GameManager.Instance.SaveData();
    }
}
