/*
 * Scrolls two background layers downward while a run is active and turns scrolled frames into a
 * distance count shown on the UI. Messages drive it: start turns both layers on, pause halts only
 * the coast layer, end saves a new best distance and posts the settlement message, and init puts
 * both layers back. The intro layer slides off once and then sets the monster running. The coast
 * layer wraps back to the top whenever it passes its end point.
 */
using DG.Tweening;
using RalrilorNet;
using UnityEngine;

public class BgCtrl:MonoBehaviour
{
    Transform uiBg;
    Transform coastBg;
    Vector3 endPos;
    Vector3 startPos;

    float canvasY;
    float coastY;
    float canvasScale;

    bool isBgAction;
    bool isUIBgAction;

    int disCount;
    int disNum;
    int disMax;

    DragonBones.UnityArmatureComponent uacMonster;

    void Awake()
    {
        uiBg = transform.Find("UIBg");
        coastBg = transform.Find("CoastBg");
        uacMonster = transform.Find("UIBg/MonsterAnim").GetComponent<DragonBones.UnityArmatureComponent>();

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ENDGAME_MSG,EndGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    void Start()
    {
        canvasY = transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        coastY = coastBg.GetComponent<RectTransform>().sizeDelta.y;
        // Puts the layer's bottom edge at the canvas top, since its centre sits half a layer plus
        // half a canvas above the canvas centre; with canvasY 1920 and coastY 3000 the local y is
        // 2460.
        coastBg.localPosition = new Vector3(0, coastY / 2 + canvasY / 2,0);
        canvasScale = transform.parent.GetComponent<RectTransform>().localScale.x;

        startPos = coastBg.localPosition;
        // endPos is in world units, hence the canvasScale factor; with those sizes and scale 1 the
        // wrap point is y 920.
        endPos = new Vector3(coastBg.position.x,(-coastY/3+canvasY)*canvasScale,0);

        // LoadData returns 0 when no record was ever saved.
        disMax = ToolsManager.LoadData<int>(Constant.PREFS_DIS_MAX);
        ControlCenter.GetInstance().higtMetres = disMax;
    }

    void OnStartMsg(NotifyEvent evt)
    {
        StartBgCtrl();
    }

    private void StartBgCtrl()
    {
        isBgAction = true;
        isUIBgAction = true;
        coastBg.gameObject.SetActive(true);
    }

    void Update()
    {
        if (isBgAction)
        {
            CoastBgCtrl();
        }

        if (isUIBgAction)
        {
            UIBgCtrl();
        }
    }

    private void UIBgCtrl()
    {
        uiBg.Translate(Vector3.down * Time.deltaTime * ControlCenter.GetInstance().valueVariable.bgTime * canvasScale);

        // Ends the intro scroll once the layer's world y reaches minus half the scaled canvas
        // height; the layer is then hidden and reset to the origin for the next round.
        if (uiBg.position.y <= -canvasY / 2*canvasScale)
        {
            isUIBgAction = false;
            uiBg.gameObject.SetActive(false);
            uiBg.localPosition = Vector3.zero;

            ControlCenter.GetInstance().monsterCtrl.PlayAnim(MonsterAnim.Run);
            ControlCenter.GetInstance().monsterCtrl.MonsterActive();
        }
    }

    private void CoastBgCtrl()
    {
        coastBg.Translate(Vector3.down * Time.deltaTime * ControlCenter.GetInstance().valueVariable.bgTime * canvasScale);

        if(coastBg.position.y <= endPos.y)
        {
            coastBg.position = new Vector3(coastBg.position.x, Screen.height, 0);
        }

        // disCount runs 1 to 10 and resets, so the shown distance rises by one every tenth
        // scrolled frame.
        disCount++;
        if(disCount%10==0)
        {
            disCount = 0;
            disNum++;
            ControlCenter.GetInstance().uiAsset.OnShowDisNum(disNum);
        }
    }

    void EndGameMsg(NotifyEvent evt)
    {
        if(disMax < disNum)
        {
            disMax = disNum;
            ControlCenter.GetInstance().higtMetres = disMax;
            ToolsManager.SaveData<int>(Constant.PREFS_DIS_MAX, disMax);
        }

        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_END_SETTLE, this, disNum, disMax));

        // isUIBgAction is left unchanged here; only the end of the intro slide clears it.
        disNum = 0;
        isBgAction = false;
    }

    void InitGameMsg(NotifyEvent evt)
    {
        coastBg.localPosition = startPos;
        uiBg.localPosition = Vector3.zero;
        uiBg.gameObject.SetActive(true);
        uacMonster.animation.Play("boss睡觉");
    }

    void OnPauseMsg(NotifyEvent evt)
    {
        bool isPause = (bool)evt.arguments[0];

        isBgAction = !isPause;
    }
}
