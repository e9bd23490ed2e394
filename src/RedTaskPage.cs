/*
 * Shows the tasks from RedTasks, one for each child of taskParent, matched by position. A task
 * whose target is 0 gets a random target between randomMin and randomMax. When progress reaches
 * the target, the row shows a claim button that opens HBPanel and then starts the task over with a
 * new target. Otherwise the button goes back, and for the task at index 2 it also opens the
 * turntable page. Each SetTask call saves the data.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedTaskPage : BasePanel
{
    public Transform taskParent;
    public Button exitBtn;
    protected override void Awake()
    {
        base.Awake();
        exitBtn.onClick.AddListener(() =>
        {
            UIManager.Instance.BackToLastPanel();
        });
    }
    public override void OnEnter()
    {
        base.OnEnter();
        // Reads RedTasks[0], so the array must not be empty when the page opens.
        Debug.Log(GameManager.Instance.data.RedTasks[0].content);
        InitRed();
    }

    public void InitRed()
    {
        // taskParent must not have more children than RedTasks has entries, because each child
        // index is used to read the array.
        for (int i = 0; i < taskParent.childCount; i++)
        {
            int index = i;
            SetTask(taskParent.GetChild(index), GameManager.Instance.data.RedTasks[index],index);
        }
    }

    /// <summary>
    /// Rerolls the target of every task at once, unlike SetTask, which only fills in a target that
    /// is 0.
    /// </summary>
    public void SetTarget()
    {
        for (int i = 0; i < GameManager.Instance.data.RedTasks.Length; i++)
        {
            var target = Random.Range(GameManager.Instance.data.RedTasks[i].randomMin, GameManager.Instance.data.RedTasks[i].randomMax);
            GameManager.Instance.data.RedTasks[i].target = target;
        }
    }

    public void SetTask(Transform t, RedTask redTask,int i)
    {

        if (redTask.target == 0)
        {
            var target = Random.Range(redTask.randomMin, redTask.randomMax);
            GameManager.Instance.data.RedTasks[i].target = target;
        }
        redTask.isComplete = redTask.progress >= redTask.target;
        Debug.Log(redTask.isComplete);
        if (redTask.isComplete)
        {
            // Clamps the displayed progress to the target, so that a completed task shows, for
            // example, 5/5 and not 7/5.
            redTask.progress = redTask.target;
            //红包
            t.Find("Btn/GetBtn").gameObject.SetActive(true);
            t.Find("Btn/GoBtn").gameObject.SetActive(false);
            t.Find("BG").gameObject.SetActive(true);
            t.Find("BG2").gameObject.SetActive(false);
        }
        else
        {
            t.Find("Btn/GetBtn").gameObject.SetActive(false);
            t.Find("Btn/GoBtn").gameObject.SetActive(true);
            t.Find("BG").gameObject.SetActive(false);
            t.Find("BG2").gameObject.SetActive(true);
        }
        Debug.Log("target"+ redTask.target);
        t.Find("RedReward/Text").GetComponent<Text>().text = "？？？ 元";
        t.Find("TaskContent").GetComponent<Text>().text = string.Format(redTask.content, redTask.target);
        t.Find("Progress/Text").GetComponent<Text>().text = redTask.progress+"/"+redTask.target;
        // Lerp clamps its factor to 0..1, so the bar fills to progress/target, held within that
        // range.
        t.Find("Progress/Image").GetComponent<Image>().fillAmount = Mathf.Lerp(0, 1, ((float)redTask.progress / redTask.target));
        // The total HB amount is refreshed once per task row.
        transform.Find("Moeny/Text").GetComponent<Text>().text = GameManager.Instance.data.RedTaskHB.ToString()+" 元";

        // SetTask runs on each entry and after each claim, so old listeners are removed first;
        // otherwise one click would run several handlers.
        t.Find("Btn").GetComponent<Button>().onClick.RemoveAllListeners();
        t.Find("Btn").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (redTask.isComplete)
            {
                redTask.isComplete = false;
                // The reward passed to HBPanel is a quarter of GameManager.RandomHB.
                HBPanel.OpenHBPanel("", "hbrw_video",   GameManager.Instance.RandomHB()/4f, 3f, true, false);
                var target = Random.Range(redTask.randomMin, redTask.randomMax);
                redTask.target = target;
                // After a claim the task starts over with progress 0 and a new target, and the
                // recursive call redraws the row and saves.
                redTask.progress = 0;
                SetTask(t, redTask, i);
            }
            else
            {
                UIManager.Instance.BackToLastPanel();
                if (i == 2)
                {
                    UIManager.Instance.PushPanel(UIPanelType.TURNTABLE_PAGE);
                }
            }
        });
        GameManager.Instance.SaveData();
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
