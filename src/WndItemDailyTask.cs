/*
 * Renders one daily task row and claims its reward. SetData loads the task config if needed, shows
 * the description, progress and reward, and switches the row among received, claimable and in
 * progress by Status. A click asks DailyTaskData to mark the reward taken and, if it agrees,
 * grants the configured amount.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WndItemDailyTask : MonoBehaviour
{
    public int taskId { get; private set; }

    public Image imgBg;
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtDesc;

    public Slider slider;
    public TextMeshProUGUI txtProgress;

    [Space]
    public GameObject goGet;
    public GameObject goMask;
    public TextMeshProUGUI txtReward;
    public TextMeshProUGUI txtNumber;
    public TextMeshProUGUI txtState;
    public GameObject goGetTip;

    [Space] 
    public GameObject goRecved;
    public TextMeshProUGUI txtRecved;

    private BtnScaleMono scaleMono;

    private void Awake()
    {
        goGet.SetClickEvent(RecvOnClick);
        scaleMono = goGet.GetComponent<BtnScaleMono>();
        goGetTip.SetVisible(false);
    }

    public void SetData(MgrTask.TaskInfo info)
    {
        taskId = info.Id;
        if (info.Data == null)
        {
            info.LoadData();
        }

        CommonFunction.SetTxt(txtDesc, info.Data.Desc_Local);
        CommonFunction.SetTxt(txtProgress, string.Format("{0}/{1}", info.Num, info.Data.Num));
        // The float cast keeps the ratio fractional: 3 of 5 gives 0.6 rather than integer 0.
        slider.value = (float) info.Num / info.Data.Num;
        CommonFunction.SetTxt(txtNumber, "x" + info.Data.Rewards);
        //2121canclaim 已领取 2120recved 未领取2119claim 进度2122
        if (info.Status == 2)
        {
            goRecved.SetVisible(true);
            CommonFunction.SetTxt(txtRecved, 2120);
            goGetTip.SetVisible(false);
            goGet.SetVisible(false);
        }
        else
        {
            goRecved.SetVisible(false);
            CommonFunction.SetTxt(txtReward, 2119);
            // Status 1 is claimable: the tip shows, the mask goes away and the press-scale effect
            // turns on. Any other value leaves the button masked, with scaling off, but still
            // visible and clickable.
            if (info.Status == 1)
            {
                goGetTip.SetVisible(true);
                CommonFunction.SetTxt(txtState, 2121);
                goMask.SetVisible(false);
                scaleMono.enabled = true;
            }
            else
            {
                goGetTip.SetVisible(false);
                CommonFunction.SetTxt(txtState, 2122);
                goMask.SetVisible(true);
                scaleMono.enabled = false;
            }

            goGet.SetVisible(true);
        }
    }

    void RecvOnClick()
    {
        // The click arrives in every status that shows the button, so only GetTaskReward's result
        // decides whether anything is paid; a missing config grants nothing.
        if (BasePrefData<DailyTaskData>.Instance.GetTaskReward(taskId))
        {
            TaskData config = BaseRefDataSingleton<RefTaskList, TaskData>.Instance.Get(taskId);
            if(config == null) return;
            CommonFunction.ProcessingPlayerCT(ValueParseTool.ToInt(config.Rewards), true);
        }
    }
}
