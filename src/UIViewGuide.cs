/*
 * Steps the player through six guide overlays, children Guide0 to Guide5, shown one at a time by
 * index. Each UI_GUIDE_VIEW message shows the step at index. Steps 0 to 3 use the full mask and,
 * after 1 s, reveal a finger and a click button. Step 4 uses the save mask and waits for
 * OnHideSave; step 5 uses the other mask and waits for OnHideFood, which ends the guide and saves
 * it as done. Advancing hides the current step, increments index and posts UI_GUIDE_VIEW again.
 */
using RalrilorNet;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//引导界面
public class UIViewGuide : MonoBehaviour
{
    private Transform maskAll;
    private Transform maskOther;
    private Transform maskSave;
    private Button click;
    private int index;
    /// <summary>
    /// The size, 6, must match the Guide0 to Guide5 children; Awake looks each one up by name, and
    /// a missing one would throw.
    /// </summary>
    private Transform[] guideTran = new Transform[6];
    private float waitTime = 1f;
    void Awake()
    {
        maskAll = transform.Find("MaskAll");
        maskOther = transform.Find("MaskOther");
        maskSave = transform.Find("MaskSave");
        click = transform.Find("Click").GetComponent<Button>();
        for (int i = 0; i < guideTran.Length; i++)
        {
            guideTran[i] = transform.Find("Guide" + i);
            guideTran[i].gameObject.SetActive(false);
        }
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_GUIDE_VIEW, OnGuideViewMsg);
    }
    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_GUIDE_VIEW, OnGuideViewMsg);
    }
    void Start()
    {
        maskAll.gameObject.SetActive(false);
        maskOther.gameObject.SetActive(false);
        maskSave.gameObject.SetActive(false);
        click.gameObject.SetActive(false);
        click.onClick.AddListener(OnBtnClick);
    }
    void OnGuideViewMsg(NotifyEvent evt)
    {
        // A message arriving with index past 5 shows nothing.
        if (index < 4)
        {
            maskAll.gameObject.SetActive(true);
            guideTran[index].gameObject.SetActive(true);
            StartCoroutine(WaitTimeShowFinger());
        }
        else if (index == 4)
        {
            maskSave.gameObject.SetActive(true);
            maskAll.gameObject.SetActive(false);
            // The click button stays hidden here because step 4 advances through OnHideSave
            // instead.
            click.gameObject.SetActive(false);
            guideTran[index].gameObject.SetActive(true);
        }
        else if (index == 5)
        {
            maskOther.gameObject.SetActive(true);
            maskSave.gameObject.SetActive(false);
            guideTran[index].gameObject.SetActive(true);
        }
    }
    //隐藏保险柜
    public void OnHideSave()
    {
        guideTran[index].gameObject.SetActive(false);
        index++;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_VIEW, this));
    }
    //隐藏食物指引
    public void OnHideFood()
    {
        guideTran[index].gameObject.SetActive(false);
        maskOther.gameObject.SetActive(false);
        //保存到本地，以后就不会生成指引点了
        ToolsManager.SaveData(Constant.PREFS_GUIDE_VIEW, 1);
        // The flag is set in memory as well as saved, so the guide counts as done both now and on
        // later launches.
        ControlCenter.GetInstance().isGuideView = 1;
    }
    IEnumerator WaitTimeShowFinger()
    {
        yield return new WaitForSeconds(waitTime);
        // Reads index when the wait ends, so it shows the finger of whichever step is current at
        // that moment.
        guideTran[index].Find("Guide").gameObject.SetActive(true);
        click.gameObject.SetActive(true);
    }
    void OnBtnClick()
    {
        // Hiding the button first keeps a second click from skipping a step.
        click.gameObject.SetActive(false);
        guideTran[index].gameObject.SetActive(false);
        index++;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_VIEW, this));
    }
}
