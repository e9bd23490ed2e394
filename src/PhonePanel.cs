/*
 * Runs a lottery and task panel that collects phone pieces (phoneCards) toward a target of 100.
 * Tasks pay pieces or lottery tickets for level milestones, counters or rewarded ads. A spin
 * spends a ticket and plays a roulette highlight over the slots under dayParent. It then pays
 * rewadNum pieces for the landed slot, or opens a red-packet panel for a zero entry. canExit
 * blocks closing during a spin, UpdataUI refreshes buttons, tickets and progress after changes,
 * and an arrow hint cycles from OnEnter until the list is scrolled.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PhonePanel : BasePanel {
    public Transform arrow;
    public Transform rwardP;
    public Sprite yiwanc;
    public Button beginBtn;
    public Transform taskParent;
    public Transform progress;
    public Transform dayParent;
    public int[] rewadNum;
    public int[] taskNum;
    public Button closeBtn ;
    public Button sdBtn;
    public Transform tip;
    public Button duiHBtn;
    public Text lotText;
    /// <summary>
    /// False from the start of a spin until lastAnim's reward step; meanwhile the close button does
    /// nothing.
    /// </summary>
    public bool canExit;
    public ScrollRect scroll;
    /// <summary>
    /// Next arrow child, 0 to 2, that ArrowMove lights.
    /// </summary>
    int arrowIndex ;
    /// <summary>
    /// Roulette step counter; step n highlights slot n % 8.
    /// </summary>
    int index;
    /// <summary>
    /// Total roulette steps; the final highlighted step equals target.
    /// </summary>
    int target;
    float time;
    /// <summary>
    /// Delay before each slow final step; grows by 0.01 per step.
    /// </summary>
    float waitTime = 0.4f;

    protected override void Awake()
    {
        // Any scroll stops and hides the arrow hint; OnEnter restarts it.
        scroll.onValueChanged.AddListener((Vector2 vector) => {
            CancelInvoke("ArrowMove");
            arrow.gameObject.SetActive(false);
        });
        base.Awake();
        beginBtn.onClick.AddListener(() =>
        {
            // The first press ever sends lottery_iconp and clears the saved flag; lottery_iconu
            // goes out on every press. The other p/u event pairs below follow the same pattern.
            if (GameManager.Instance.data.lottery_iconp)
            {
                GameManager.Instance.data.lottery_iconp = false;
                GameManager.Instance.SaveData();
                ControlsBase<AdControl>.Instance.SendEvent("lottery_iconp");
            }
            ControlsBase<AdControl>.Instance.SendEvent("lottery_iconu");
            if (GameManager.Instance.data.Lottery > 0)
            {
                GameManager.Instance.data.Lottery--;
                // Hiding the start button prevents a second spin; lastAnim shows it again once the
                // reward is given.
                beginBtn.gameObject.SetActive(false);
                OnAnimationPlay();
                UpdataUI();
            }
            else
            {
                SetTip("抽奖券不足");
            }

        });
        taskParent.GetChild(0).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.phone_videop)
            {
                GameManager.Instance.data.phone_videop = false;
                GameManager.Instance.SaveData();
                ControlsBase<AdControl>.Instance.SendEvent("phone_videop");
            }
            ControlsBase<AdControl>.Instance.SendEvent("phone_videou");
            // Each completed ad adds one ticket, with no limit on repeats.
            ControlsBase<AdControl>.Instance.ShowRwAd("lottery_phone_video", () => {
                GameManager.Instance.data.Lottery++;
                UpdataUI();
            });

        });
        // The claim checks only Level; repeat claims stop because UpdataUI disables the button
        // once level10 is set. Tasks 2 to 4 repeat this at levels 20, 40 and 60 for 10, 15 and 15
        // pieces.
        taskParent.GetChild(1).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.Level >= 10)
            {
                GameManager.Instance.data.phoneCards += 8;
                GameManager.Instance.data.level10 = true;
                GameManager.Instance.SaveData();
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "2");
            }
        });
        taskParent.GetChild(2).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.Level >= 20)
            {
                GameManager.Instance.data.phoneCards += 10;
                GameManager.Instance.data.level20 = true;
                GameManager.Instance.SaveData();
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "3");
            }
        });
        taskParent.GetChild(3).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.Level >= 40)
            {
                GameManager.Instance.data.phoneCards += 15;
                GameManager.Instance.data.level40 = true;
                GameManager.Instance.SaveData();
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "4");
            }
        });
        taskParent.GetChild(4).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.Level >= 60)
            {
                GameManager.Instance.data.phoneCards += 15;
                GameManager.Instance.data.level60 = true;
                GameManager.Instance.SaveData();
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "5");
            }
        });
        // Consumes the win counter: any value of 1 or more becomes 0 and gives exactly two
        // tickets, so 3 wins still give 2.
        taskParent.GetChild(5).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.CarWinTimes >= 1)
            {
                GameManager.Instance.data.CarWinTimes = 0;
                GameManager.Instance.data.Lottery += 2;
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "6");
            }
        });
        // Same as the previous task, using HbyTimes and giving one ticket.
        taskParent.GetChild(6).Find("btn").GetComponent<Button>().onClick.AddListener(() => {
            if (GameManager.Instance.data.HbyTimes >= 1)
            {
                GameManager.Instance.data.HbyTimes = 0;
                GameManager.Instance.data.Lottery += 1;
                UpdataUI();
                ControlsBase<AdControl>.Instance.SendEvent("finish_task", "7");
            }
        });
        taskNum = new int[] { 8, 10, 15, 15, -2, -1};
        // Indexed by RandomCard's result (0 to 4 or 6) and by SignNum in SginFun; the zero at
        // index 6 makes a spin pay a red packet instead of pieces.
        rewadNum = new int[]{ 1, 2, 3, 5,10,1,0,15 };
        closeBtn.onClick.AddListener(()=> {
            if (canExit) {
                UIManager.Instance.BackToLastPanel();
            }
        });
        duiHBtn.onClick.AddListener(() => {
            // At 100 or more pieces this only shows an out-of-stock tip and sends events; no
            // pieces are deducted.
            if (GameManager.Instance.data.phoneCards >= 100)
            {
                 SetTip("库存不足,正在采购中");
                if (GameManager.Instance.data.exchange_phone_sesp)
                {
                    GameManager.Instance.data.exchange_phone_sesp = false;
                    GameManager.Instance.SaveData();
                    ControlsBase<AdControl>.Instance.SendEvent("exchange_phone_sesp");
                    Debug.Log("exchange_phone_sesp");
                }
                ControlsBase<AdControl>.Instance.SendEvent("exchange_phone_sesu");
                Debug.Log("exchange_phone_sesu");
            }
            else
            {
                if (GameManager.Instance.data.exchange_phonep)
                {
                    Debug.Log("exchange_phonep");
                    GameManager.Instance.data.exchange_phonep = false;
                    GameManager.Instance.SaveData();
                    ControlsBase<AdControl>.Instance.SendEvent("exchange_phonep");
                }
                ControlsBase<AdControl>.Instance.SendEvent("exchange_phoneu");
                Debug.Log("exchange_phoneu");
                SetTip("条件未满足");
            }
        });
    }
    void Show() {
        tip.gameObject.SetActive(false);
    }
    /// <summary>
    /// Child 0 is never hidden here, so the children light cumulatively: 0, then 0–1, then 0–2. The
    /// next call hides 1 and 2 to restart; it runs every 0.2 seconds.
    /// </summary>
    void ArrowMove() {
        if (arrowIndex==0) {
            arrow.GetChild(1).gameObject.SetActive(false);
            arrow.GetChild(2).gameObject.SetActive(false);
        }
        arrow.GetChild(arrowIndex).gameObject.SetActive(true);
        arrowIndex++;
        if (arrowIndex>=3) {
            arrowIndex = 0;
        }
    }
    /// <summary>
    /// Stops the zoom on the current day slot, clears CanSign, pays that day's reward and advances
    /// SignNum. With SignNum 3 the player gets rewadNum[3] = 5 pieces and SignNum becomes 4.
    /// SignNum must index both dayParent's children and rewadNum's eight entries.
    /// </summary>
    public void SginFun() {
        SetTip("领取成功");
        dayParent.GetChild(GameManager.Instance.data.SignNum).GetComponent<UIZoom>().Stop();
        GameManager.Instance.data.CanSign = false;
        GameManager.Instance.data.phoneCards += rewadNum[GameManager.Instance.data.SignNum];
        GameManager.Instance.data.SignNum++;
        UpdataUI();
    }
    /// <summary>
    /// Shows the message and hides it 0.5 seconds later through Show.
    /// </summary>
    void SetTip(string s) {
        tip.gameObject.SetActive(true);
        tip.GetComponentInChildren<Text>().text = s;
        Invoke("Show",0.5f);
    }
    /// <summary>
    /// The finished sprite is set at 100 pieces and never reverted here. A level task whose claimed
    /// flag is set gets its button disabled and its first child hidden. Reaching the level without
    /// claiming hides the child but leaves the button clickable. The two counter tasks show the
    /// child again when their counter is back at 0.
    /// </summary>
    void UpdataUI() {
        if (GameManager.Instance.data.phoneCards >= 100)
        {
            duiHBtn.GetComponent<Image>().sprite = yiwanc;
        }
        if (GameManager.Instance.data.level10)
        {
            taskParent.GetChild(1).Find("btn").GetChild(0).gameObject.SetActive(false);
            taskParent.GetChild(1).Find("btn").GetComponent<Button>().interactable = false;
        }
        else if (GameManager.Instance.data.Level >= 10)
        {
            taskParent.GetChild(1).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        if (GameManager.Instance.data.level20)
        {
            taskParent.GetChild(2).Find("btn").GetComponent<Button>().interactable = false;
            taskParent.GetChild(2).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        else if (GameManager.Instance.data.Level >= 20)
        {
            taskParent.GetChild(2).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        if (GameManager.Instance.data.level40)
        {
            taskParent.GetChild(3).Find("btn").GetComponent<Button>().interactable = false;
            taskParent.GetChild(3).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        else if (GameManager.Instance.data.Level >= 40)
        {
            taskParent.GetChild(3).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        if (GameManager.Instance.data.level60)
        {
            taskParent.GetChild(4).Find("btn").GetComponent<Button>().interactable = false;
            taskParent.GetChild(4).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        else if (GameManager.Instance.data.Level >= 60)
        {
            taskParent.GetChild(4).Find("btn").GetChild(0).gameObject.SetActive(false);
        }
        if (GameManager.Instance.data.CarWinTimes >= 1)
        {
            taskParent.GetChild(5).Find("btn").GetChild(0).gameObject.SetActive(false);
        }else if (GameManager.Instance.data.CarWinTimes == 0) {
            taskParent.GetChild(5).Find("btn").GetChild(0).gameObject.SetActive(true);
        }
        if (GameManager.Instance.data.HbyTimes >= 1 )
        {
            taskParent.GetChild(6).Find("btn").GetChild(0).gameObject.SetActive(false);
        } else if (GameManager.Instance.data.HbyTimes == 0) {
            taskParent.GetChild(6).Find("btn").GetChild(0).gameObject.SetActive(true);
        }
        lotText.text = GameManager.Instance.data.Lottery.ToString();
        // The fixed target of 100 matches the exchange check.
        progress.GetComponentInChildren<Text>().text = "P40手机碎片 "+GameManager.Instance.data.phoneCards +"/"+ 100;
    }
    public override void OnEnter()
    {
        base.OnEnter();
        canExit = true;
        beginBtn.gameObject.SetActive(true);
        UpdataUI();
        Debug.Log("ArrowMove");
        arrow.gameObject.SetActive(true);
        // Starts the arrow cycle after 0.5 seconds, repeating every 0.2 seconds until a scroll
        // cancels it.
        InvokeRepeating("ArrowMove",0.5f,0.2f);

    }


    public void CleanAll(Transform t) {
        t.Find("now").gameObject.SetActive(false);
    }
    /// <summary>
    /// SetCanSigm and AlreadySign both show the same marker; only CleanAll hides it.
    /// </summary>
    public void SetCanSigm(Transform t) {
        t.Find("now").gameObject.SetActive(true);
    }

    public void AlreadySign(Transform t) {
        t.Find("now").gameObject.SetActive(true);
    }
    // Start is called before the first frame update
    void Start() {
      
    }
    /// <summary>
    /// Picks the landing slot and runs the fast steps. With eight slots and RandomCard returning 2,
    /// target is 2 + 16 = 18. The tween loops 14 times for steps 0–13, then lastAnim takes steps
    /// 14–18 ever slower. It ends on 18 % 8 = 2 and pays rewadNum[2] = 5 pieces.
    /// </summary>
    void OnAnimationPlay() {
        canExit = false;
        time = 0.1f;
        waitTime = 0.4f;
        int x = 5;
        index = 0;
        target = RandomCard() + (dayParent.childCount*2);
     
        // The first spin ever is forced to slot 4, paying rewadNum[4] = 10 pieces; the flag is
        // saved so this happens once.
        if (GameManager.Instance.data.isFristL)
        {
            GameManager.Instance.data.isFristL = false;
            GameManager.Instance.SaveData();
            target = 4 + (dayParent.childCount * 2);
        }

        // The tween only paces the steps: each 0.1-second loop calls OnStepComplet, and target − 4
        // loops leave the last five steps to lastAnim.
        DOTween.To(() => x, y => x = y, 10, (time)).OnStepComplete(OnStepComplet).SetLoops(target-4, LoopType.Restart).OnComplete(()=>{
            StartCoroutine(lastAnim());
        });
    }

    void OnStepComplet() {
        // Clears every slot marker before lighting one, so only one slot shows at a time; the
        // fixed % 8 assumes eight slots.
        for (int i = 0; i < dayParent.childCount; i++) {
            CleanAll(dayParent.GetChild(i));
        }
        AlreadySign(dayParent.GetChild(index % 8));
        index++;
    }
    /// <summary>
    /// Each call waits, takes one step and, while 0 to 4 steps remain, schedules the next call 0.01
    /// seconds slower. After the step that highlights target, index is target + 1, the difference
    /// becomes −1 and the reward is paid once.
    /// </summary>
    IEnumerator lastAnim() {
        yield return new WaitForSeconds(waitTime);
        OnStepComplet();
        if (target-index<=4 && target - index>= 0)
        {
            waitTime += 0.01f;
            StartCoroutine(lastAnim());
        }
        if (target - index == -1)
        {
            // Subtracting twice the slot count from target recovers RandomCard's result, or the
            // forced 4, which indexes rewadNum.
            if (rewadNum[target - (dayParent.childCount * 2)] != 0)//如果碎片
            {
                yield return new WaitForSeconds(waitTime);
                beginBtn.gameObject.SetActive(true);
                rwardP.gameObject.SetActive(true);
                // The reward popup hides after one second through Close.
                rwardP.Find("Text").GetComponent<Text>().text = "P40碎片X" + rewadNum[target - (dayParent.childCount * 2)];
                GameManager.Instance.data.phoneCards += rewadNum[target - (dayParent.childCount * 2)];
                StartCoroutine(Close(rwardP));
                UpdataUI();
            }
            else
            {
                // Index 6 pays a red packet through HBPanel instead of pieces; the start button
                // comes back without the piece popup.
                HBPanel.OpenHBPanel("", "hb_double_video", GameManager.Instance.RandomHBNum(), 2, true);
                beginBtn.gameObject.SetActive(true);
            }
            canExit = true;
        }

    }
    public IEnumerator Close(Transform t) {
       yield return new WaitForSeconds(1);
        t.gameObject.SetActive(false);
    }
    /// <summary>
    /// Range(0, 100) yields 0 to 99: 35% give 0, 15% give 1, 5% give 2, 2% give 3, 1% give 4 and
    /// 42% give 6. 5 and 7 are never returned.
    /// </summary>
    public int RandomCard()
    {
        int  roll = UnityEngine.Random.Range(0, 100);
        if (roll >= 0 && roll < 35)
        {
            return 0;
        }
        else if (roll >= 35 && roll < 50)
        {
            return 1;
        }
        else if (roll >= 50 && roll < 55)
        {
            return 2;
        }
        else if (roll >= 55 && roll < 57)
        {
            return 3;
        }
        else if (roll >= 57 && roll < 58)
        {
            return 4;
        }
        else if (roll >= 58)
        {
            return 6;
        }
        return 6;
    }
    // Update is called once per frame
    void Update(){}
}
