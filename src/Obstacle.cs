/*
 * Runs the obstacles. Once the guide is done, it picks random obstacles from the pool of its own
 * children; until then it plays eight guide prefabs in a fixed order. Completion is stored under
 * Constant.PREFS_GUIDE_OBS and mirrored into ControlCenter.isGuide. Guide progress moves through
 * messages: pause shows the guide panel for the current step. Continue hides it, advances the step
 * and obstacle tag, then either unpauses or ends the game after the last step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalrilorNet;

public class Obstacle : MonoBehaviour
{
    private List<GameObject> obsList = new List<GameObject>();

    /// <summary>
    /// Ten slots for looked-up collision children; LoadGuideObs fills indices 0 to 6 and the rest
    /// stay null.
    /// </summary>
    private Transform[] obsItem = new Transform[10];
    private GameObject[] obsObj;

    float canvasY;
    float coastY;

    int isGuide;
    int obsIndex;
    
    public List<GameObject> GetObsList()
    {
        return obsList;
    }

    public Transform[] GetObsItem()
    {
        return obsItem;
    }

    void Awake()
    {
        // Runs in Awake, before Start instantiates guide prefabs under the same transform, so
        // guide obstacles never join obsList.
        for (int i = 0;i<transform.childCount;i++)
        {
            obsList.Add(transform.GetChild(i).gameObject);
        }

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, StartGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_GUIDE_CONTINUE, OnGuideContinueMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    void Start()
    {
        canvasY = transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        coastY = transform.GetComponent<RectTransform>().sizeDelta.y;
        transform.localPosition = new Vector3(0, coastY / 2 + canvasY / 2, 0);

        isGuide = ToolsManager.LoadData<int>(Constant.PREFS_GUIDE_OBS);
        ControlCenter.GetInstance().isGuide = isGuide;

        // A missing key loads as 0, so a first run shows the guide.
        if(isGuide==0)
        {
            LoadGuideObs();
        }
    }

    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, StartGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_GUIDE_CONTINUE, OnGuideContinueMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void LoadGuideObs()
    {
        GameObject[] loads = ControlCenter.GetInstance().assetMananger.GetGuideObs();
        obsObj = new GameObject[loads.Length];

        for(int i=0;i<loads.Length;i++)
        {
            obsObj[i] = Instantiate(loads[i], transform);
        }

        //碰撞的物体
        obsItem[0] = obsObj[0].transform.Find("Center/Tong1");
        obsItem[1] = obsObj[0].transform.Find("Left/Ci2");
        obsItem[2] = obsObj[0].transform.Find("Center/GoldHand3");
        obsItem[3] = obsObj[1].transform.Find("Center/Invinclible4");
        obsItem[4] = obsObj[1].transform.Find("Center/Quick5");
        // obsObj entries 2 to 5 contribute no items here.
        obsItem[5] = obsObj[6].transform.Find("Center/Oil7");
        obsItem[6] = obsObj[7].transform.Find("Center/End");
    }

    void StartGameMsg(NotifyEvent evt)
    {
        StartCoroutine(WaitTimeStartObstacle());
    }

    private IEnumerator WaitTimeStartObstacle()
    {
        yield return new WaitForSeconds(ControlCenter.GetInstance().valueVariable.obstacleWaitTime);

        if(isGuide==0)
        {
            RepeatGuideObs();
        }
        else
        {
            RepeatObs();
        }
    }

    public void RepeatObs()
    {
        int index = Random.Range(0, obsList.Count);

        GameObject newObs = obsList[index];
        newObs.SetActive(true);
        obsList.Remove(newObs);
        newObs.GetComponent<ObstacleInit>().StartObs(1);
    }

    public void RepeatGuideObs()
    {
        // obsIndex is never reset here; each call takes the next of the eight instances in order.
        GameObject newObs = obsObj[obsIndex];
        newObs.SetActive(true);
        obsIndex++;
        newObs.GetComponent<ObstacleInit>().StartGuideObs(0);
    }

    void OnGuideContinueMsg(NotifyEvent evt)
    {
        ControlCenter.GetInstance().uiGuide.CtrlGuide(ControlCenter.GetInstance().curObs, false);

        ControlCenter.GetInstance().curObs++;

        // Step to tag mapping after the increment: 1 and 2 keep the previous tag, 3 and 4 give
        // OBS1, and 5 gives OBS2. At 6 the tag is set to OBS2 and then overwritten with OBS3 by
        // the next check.
        if (ControlCenter.GetInstance().curObs == 3||ControlCenter.GetInstance().curObs == 4)
        {
            ControlCenter.GetInstance().curTag = "OBS1";
        }

        if (ControlCenter.GetInstance().curObs == 5 || ControlCenter.GetInstance().curObs == 6)
        {
            ControlCenter.GetInstance().curTag = "OBS2";
        }

        if(ControlCenter.GetInstance().curObs==6)
        {
            ControlCenter.GetInstance().curTag = "OBS3";
        }

        // On the last step the guide flag is saved so later runs use random obstacles, and the run
        // ends; otherwise posting UI_PAUSE with false resumes play.
        if (ControlCenter.GetInstance().curObs == Constant.curObsNum)
        {
            ControlCenter.GetInstance().isGuide = 1;
            isGuide = ControlCenter.GetInstance().isGuide;
            ToolsManager.SaveData<int>(Constant.PREFS_GUIDE_OBS, ControlCenter.GetInstance().isGuide);

            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_ENDGAME_MSG, this));
        }
        else
        {
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_PAUSE, this,false));
        }
    }

    void OnPauseMsg(NotifyEvent evt)
    {
        
        // The first argument carries the pause state; only pausing shows the guide panel, and
        // OnGuideContinueMsg hides it.
        bool isPause = (bool)evt.arguments[0];
        if (isPause)
        {
            ControlCenter.GetInstance().uiGuide.CtrlGuide(ControlCenter.GetInstance().curObs, true);
        }
    }
}
