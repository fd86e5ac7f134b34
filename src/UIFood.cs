/*
 * Drives the food-selection panel: a carousel of role items, each holding a FoodState, plus a
 * state button that equips, buys or opens an achievement for the centred item, and a description
 * text for it. Start reads per-role text and stats from the FoodInfo resource and restores saved
 * states. Message handlers keep curCenterIndex in step with the carousel and copy it into
 * ControlCenter.roleIndex and stateIndex. OnStateClick acts on those ControlCenter values, so
 * OnPanelInit, OnDirStateMsg or OnEndStateMsg must set them before a click. Role choice, gold and
 * item states are written back through ToolsManager.SaveData.
 */
using UnityEngine;
using UnityEngine.UI;
using RalrilorNet;
using System.Collections;

public class UIFood : MonoBehaviour
{
    public Transform selfTran;
    public Transform[] roleArray = new Transform[3];

    /// <summary>
    /// Index of the item shown in the carousel centre; it stays -1 until Start copies usedRole into
    /// it.
    /// </summary>
    private int curCenterIndex = -1;
    private FoodCtrl[] roleItem;
    /// <summary>
    /// Per-role stats parsed from FoodInfo and indexed by role number; a role's entry is applied to
    /// its role controller when that role is equipped.
    /// </summary>
    private PropInfo[] propInfos;
    private Button left, right, returnBtn, stateBtn;
    private Image stateImg;
    private Transform goldState;
    private Text goldStateNum;
    private Text info;
    private int curRoleIndex; //当前使用角色
    private string[] infoStr;
    /// <summary>
    /// Role that an achievement unlock applies to. The ACHIEVE branch of OnStateClick sets it and
    /// OnUnLockRoleMsg reads it; until then it is 1.
    /// </summary>
    private int curUnlockRoleIndex = 1; //当前解锁的角色

    void Awake()
    {
        // Items are found by the fixed names Item (0), Item (1) and so on, so the hierarchy must
        // hold one per role.
        roleItem = new FoodCtrl[Constant.VALUE_ROLE_NUM];
        for (int i = 0; i < roleItem.Length; i++)
        {
            roleItem[i] = selfTran.Find("Root/Items/Item (" + i + ")").GetComponent<FoodCtrl>();
        }
        propInfos = new PropInfo[Constant.VALUE_ROLE_NUM];
        infoStr = new string[Constant.VALUE_ROLE_NUM];
        left = selfTran.Find("Left").GetComponent<Button>();
        right = selfTran.Find("Right").GetComponent<Button>();
        returnBtn = selfTran.Find("Return").GetComponent<Button>();
        stateBtn = selfTran.Find("State").GetComponent<Button>();
        stateImg = stateBtn.transform.Find("StateImg").GetComponent<Image>();
        goldState = stateBtn.transform.Find("GoldState");
        goldStateNum = stateBtn.transform.Find("GoldState/Num").GetComponent<Text>();
        info = selfTran.Find("Info/Text").GetComponent<Text>();

        // Handlers added here are removed in OnDestroy with the same delegates, so each pair must
        // stay matched.
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_END_STATE, OnEndStateMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_DIR_STATE, OnDirStateMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STEP, OnStepMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_UNLOCK_ROLE, OnUnLockRoleMsg);
    }

    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_END_STATE, OnEndStateMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_DIR_STATE, OnDirStateMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STEP, OnStepMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_UNLOCK_ROLE, OnUnLockRoleMsg);
    }

    void Start()
    {
        left.onClick.AddListener(OnLeftClick);
        right.onClick.AddListener(OnRightClick);
        returnBtn.onClick.AddListener(OnReturnClick);
        stateBtn.onClick.AddListener(OnStateClick);

        TextAsset textAsset = Resources.Load("TextAsset/FoodInfo") as TextAsset;
        string tempStr = textAsset.ToString();
        string[] tempArray = tempStr.Split('\n');
        for (int i = 0, cnt = tempArray.Length; i < cnt; i++)
        {
            string[] infos = tempArray[i].Split('|');
            int roleIndex = int.Parse(infos[0]);
            infoStr[roleIndex] = infos[1];
            PropInfo info = new PropInfo();
            info.health = int.Parse(infos[2]);
            info.quickTime = int.Parse(infos[3]);
            info.getGoldMul = int.Parse(infos[4]);
            propInfos[roleIndex] = info;
        }
        // Reorders the item siblings by usedRole before the carousel resizes and lays out its
        // children.
        ResetUsePos();
        RoleStateInit();
        CarouselView.GetInstance().resizeChildren();
        CarouselView.GetInstance().Init();
        //当前中心点
        curCenterIndex = ControlCenter.GetInstance().usedRole;
        // The carousel opens centred on the equipped role, so roleIndex starts equal to it.
        ControlCenter.GetInstance().roleIndex = curCenterIndex;

        // RoleInit reads propInfos, so it must run after the parsing loop.
        RoleInit();
        // The panel stays hidden until OnPanelInit shows it.
        selfTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置角色状态
    /// </summary>
    private void RoleStateInit()
    {
        //第一个角色从头提供
        int firstState = ToolsManager.LoadData<int>(Constant.PREFS_ROLE0);
        // Every saved value is handled the same way. A 0 becomes a default state: USED for role 0,
        // ACHIEVE for role 1 and OPEN for the rest. A 1 marks that role as the equipped one. The
        // checks run in order, so the last role holding 1 wins usedRole; saved values 1,0,1,0,0
        // leave usedRole at 2. Indices up to 4 are used, so at least five items are needed.
        if (firstState == 0)
        {
            firstState = (int)FoodState.USED;
            ControlCenter.GetInstance().usedRole = 0;
        }
        else if (firstState == 1)
        {
            ControlCenter.GetInstance().usedRole = 0;
        }
        roleItem[0].state = (FoodState)firstState;
        //第二个角色
        int secondState = ToolsManager.LoadData<int>(Constant.PREFS_ROLE1);
        if (secondState == 0)
        {
            secondState = (int)FoodState.ACHIEVE;
        }
        else if (secondState == 1)
        {
            ControlCenter.GetInstance().usedRole = 1;
        }
        roleItem[1].state = (FoodState)secondState;
        int thirdState = ToolsManager.LoadData<int>(Constant.PREFS_ROLE2);
        if (thirdState == 0)
        {
            thirdState = (int)FoodState.OPEN;
        }
        else if (thirdState == 1)
        {
            ControlCenter.GetInstance().usedRole = 2;
        }
        roleItem[2].state = (FoodState)thirdState;
        int forthState = ToolsManager.LoadData<int>(Constant.PREFS_ROLE3);
        if (forthState == 0)
        {
            forthState = (int)FoodState.OPEN;
        }
        else if (forthState == 1)
        {
            ControlCenter.GetInstance().usedRole = 3;
        }
        roleItem[3].state = (FoodState)forthState;
        int fifthState = ToolsManager.LoadData<int>(Constant.PREFS_ROLE4);
        if (fifthState == 0)
        {
            fifthState = (int)FoodState.OPEN;
        }
        else if (fifthState == 1)
        {
            ControlCenter.GetInstance().usedRole = 4;
        }
        roleItem[4].state = (FoodState)fifthState;
    }

    private void OnLeftClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        // The arrows are disabled, not hidden, for 0.5 s by WaitTimeClick so that a second press
        // cannot land during the move; curDir -1 marks the left direction.
        left.enabled = false;
        right.enabled = false;
        ControlCenter.GetInstance().curDir = -1;
        StartCoroutine(WaitTimeClick());
    }

    private void OnRightClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        left.enabled = false;
        right.enabled = false;
        // Same lock as OnLeftClick, with curDir set to 1 for the right direction.
        ControlCenter.GetInstance().curDir = 1;
        StartCoroutine(WaitTimeClick());
    }

    IEnumerator WaitTimeClick()
    {
        yield return new WaitForSeconds(0.5f);
        left.enabled = true;
        right.enabled = true;
    }

    private void OnReturnClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        // Re-enables the arrows in case the panel closes inside the 0.5 s wait. It then posts
        // UI_SAVE with argument 1 and announces the return before hiding.
        left.enabled = true;
        right.enabled = true;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_SAVE, this, 1));
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FOOD_RETURN, this));
        selfTran.gameObject.SetActive(false);
    }

    //初始化
    public void OnPanelInit()
    {
        // Opening always centres the equipped role, so the button shows the used sprite
        // (GetRoleState(0)) and stateIndex is USED. ResetUsePos must run before resizeChildren and
        // Init so the carousel lays out the new order.
        selfTran.gameObject.SetActive(true);
        goldState.gameObject.SetActive(false);
        stateImg.gameObject.SetActive(true);
        stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(0);
        ResetUsePos();
        CarouselView.GetInstance().resizeChildren();
        ControlCenter.GetInstance().stateIndex = (int)FoodState.USED;
        curCenterIndex = ControlCenter.GetInstance().usedRole;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_SAVE, this, 0));

        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_FOOD_COLOR, this, curCenterIndex));
        // Every item refreshes its look after the colour message for the centred index.
        for (int i = 0; i < roleItem.Length; i++)
        {
            roleItem[i].FlushState();
        }
        OnShowContent(curCenterIndex);
        CarouselView.GetInstance().Init();
    }

    /// <summary>
    /// 角色初始化
    /// </summary>
    void RoleInit()
    {
        //先将Role摆放的隐藏显示
        for (int i = 0; i < roleArray.Length; i++)
        {
            // All role figures start hidden. The equipped one is shown here only when the saved
            // step is 2, while OnStepMsg shows it for any step of 1 or more.
            roleArray[i].gameObject.SetActive(false);
        }
        //读取数据
        curRoleIndex = ControlCenter.GetInstance().usedRole;
        int gameStep = ToolsManager.LoadData<int>(Constant.PREFS_STEP);
        if (gameStep == 2)
        {
            roleArray[curRoleIndex].gameObject.SetActive(true);
        }

        // Applies the equipped role's stats from propInfos to its controller in uiRoleCtrl.
        ControlCenter.GetInstance().uiRoleCtrl[curRoleIndex].SetRolePropValue(propInfos[curRoleIndex]);
    }

    private void OnStepMsg(NotifyEvent evt)
    {
        int gameStep = (int)evt.arguments[0];

        if (gameStep >= 1)
        {
            roleArray[curRoleIndex].gameObject.SetActive(true);
        }
    }

    void ResetUsePos()
    {
        int usePos = ControlCenter.GetInstance().usedRole;

        for (int i = 0; i < roleItem.Length; i++)
        {
            // Rotates positions so the used item lands at sibling index 0. With 5 items and
            // usedRole 2, item 2 goes to 0, item 3 to 1, item 4 to 2, item 0 to 3 and item 1 to 4.
            var pos = (roleItem.Length - usePos + i) % roleItem.Length;
            roleItem[i].transform.SetSiblingIndex(pos);
        }
    }

    private void OnUnLockRoleMsg(NotifyEvent evt)
    {
        // Works on curUnlockRoleIndex, not on the centred item, so it relies on the ACHIEVE branch
        // of OnStateClick having set it. The unlocked item becomes USE and the button switches to
        // the USE sprite.
        roleItem[curUnlockRoleIndex].state = FoodState.USE;
        stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(1);
        roleItem[curUnlockRoleIndex].FlushState();
        ControlCenter.GetInstance().stateIndex = (int)FoodState.USE;
    }

    void OnStateClick()
    {
        // item is the centred role as copied into ControlCenter by the carousel handlers; which
        // branch runs depends on that item's stored stateIndex.
        var item = ControlCenter.GetInstance().roleIndex;
        if (ControlCenter.GetInstance().stateIndex == (int)FoodState.USE)
        {
            SelectRole(item);
            //选中
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_SAVE, this, 0));

            // Swap: the clicked item becomes USED and the previously used one drops to USE. The
            // old role's state is saved here because the save at the end covers only the clicked
            // item.
            roleItem[item].state = FoodState.USED;
            stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(0);
            int usedIndex = ControlCenter.GetInstance().usedRole;
            roleItem[usedIndex].state = FoodState.USE;
            //更新两者的状态
            ToolsManager.SaveData("Role" + usedIndex, (int)roleItem[usedIndex].state);
            ControlCenter.GetInstance().usedRole = item;
            ControlCenter.GetInstance().stateIndex = (int)FoodState.USED;
            // The new role's stats go to its controller so that play uses them.
            ControlCenter.GetInstance().uiRoleCtrl[item].SetRolePropValue(propInfos[item]);
        }
        else if (ControlCenter.GetInstance().stateIndex == (int)FoodState.OPEN)
        {
            var tempValue = ControlCenter.GetInstance().goldTotal;
            // The price is read at curCenterIndex, which matches item because OnDirStateMsg and
            // OnEndStateMsg set both together. With enough gold the item turns USE, the cost is
            // deducted, the gold display is told to refresh and the new total is saved; otherwise
            // a gold asset tip is shown.
            var needValue = ControlCenter.GetInstance().valueVariable.goldStateNum[curCenterIndex];
            if (tempValue >= needValue)
            {
                goldState.gameObject.SetActive(false);
                stateImg.gameObject.SetActive(true);
                roleItem[item].state = FoodState.USE;
                stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(1);
                roleItem[item].FlushState();
                ControlCenter.GetInstance().stateIndex = (int)FoodState.USE;
                ControlCenter.GetInstance().goldTotal -= needValue;
                MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_GOLD_MSG, this));
                ToolsManager.SaveData(Constant.PREFS_GOLD, ControlCenter.GetInstance().goldTotal);
            }
            else
            {
                string[] tempValues = { ((int)EnumAssetType.GOLD).ToString(), Constant.CON_GOLD_NULL };
                ControlCenter.GetInstance().uiAD.OnShowType(EnumADTipsType.Asset, tempValues);
            }
        }
        else if (ControlCenter.GetInstance().stateIndex == (int)FoodState.ACHIEVE)
        {
            // Remembers which role the achievement is for so that OnUnLockRoleMsg can unlock it
            // later; only role 1 maps to an achievement id.
            curUnlockRoleIndex = ControlCenter.GetInstance().roleIndex;
            string index;
            if (curUnlockRoleIndex == 1)
            {
                index = Constant.VALUE_ACHIEVE_ROLE1_Id;
            }
            else
            {
                index = string.Empty;
            }
            ControlCenter.GetInstance().uiAchievement.OnSetPanel(index);
        }
        // Saves the clicked item's state after any branch, including branches that left it
        // unchanged.
        ToolsManager.SaveData("Role" + item, (int)roleItem[item].state);
    }

    /// <summary>
    /// 选中角色时，相应贴图出现
    /// </summary>
    /// <param name="index"></param>
    void SelectRole(int index)
    {
        // Hides the previous figure before showing the chosen one. Only the egg and cucumber roles
        // play a selection sound.
        roleArray[curRoleIndex].gameObject.SetActive(false);
        roleArray[index].gameObject.SetActive(true);
        curRoleIndex = index;
        switch (index)
        {
            case (int)EnumRoleIndex.EGG:
                //蛋
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.EggSelect);
                break;
            case (int)EnumRoleIndex.CUCUMBER:
                SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.CucumberSelect);
                break;
        }
    }

    void OnDirStateMsg(NotifyEvent evt)
    {
        int dirIndex = (int)evt.arguments[0];
        if (dirIndex == -1)
        {
            // Direction -1 moves the centre to the next item and 1 moves it to the previous one,
            // both wrapping. With 5 items, index 4 with -1 gives 0, and index 0 with 1 gives
            // (0+5-1)%5 = 4.
            curCenterIndex = (curCenterIndex + 1) % roleItem.Length;
        }
        else if (dirIndex == 1)
        {
            curCenterIndex = (curCenterIndex + roleItem.Length - 1) % roleItem.Length;
        }
        int tempState = (int)roleItem[curCenterIndex].state;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_FOOD_COLOR, this, curCenterIndex));
        // States above ACHIEVE show the gold price instead of a sprite; the others show the sprite
        // GetRoleState(state - 1).
        if (tempState > (int)FoodState.ACHIEVE)
        {
            stateImg.gameObject.SetActive(false);
            goldState.gameObject.SetActive(true);
            goldStateNum.text = ControlCenter.GetInstance().valueVariable.goldStateNum[curCenterIndex].ToString();
        }
        else
        {
            stateImg.gameObject.SetActive(true);
            goldState.gameObject.SetActive(false);
            stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(tempState - 1);
        }
        OnShowContent(curCenterIndex);
        ControlCenter.GetInstance().roleIndex = curCenterIndex;
        // OnStateClick reads roleIndex and stateIndex, so both are updated for the new centre.
        ControlCenter.GetInstance().stateIndex = tempState;
    }


    private void OnEndStateMsg(NotifyEvent evt)
    {
        int curIndex = (int)evt.arguments[0];
        // The index from the message is stepped back by one with wrap-around: 0 gives the last
        // item and 3 gives 2.
        if (curIndex == 0)
        {
            curIndex = roleItem.Length - 1;
        }
        else
        {
            curIndex -= 1;
        }
        int tempState = (int)roleItem[curIndex].state;
        curCenterIndex = curIndex;
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_FOOD_COLOR, this, curCenterIndex));
        if (tempState > (int)FoodState.ACHIEVE)
        {
            stateImg.gameObject.SetActive(false);
            goldState.gameObject.SetActive(true);
            goldStateNum.text = ControlCenter.GetInstance().valueVariable.goldStateNum[curCenterIndex].ToString();
        }
        else
        {
            stateImg.gameObject.SetActive(true);
            goldState.gameObject.SetActive(false);
            stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(tempState - 1);
        }
        if (ControlCenter.GetInstance().isGuideView == 0)
        {
            ControlCenter.GetInstance().uIViewGuide.OnHideFood();
        }
        OnShowContent(curCenterIndex);
        ControlCenter.GetInstance().roleIndex = curIndex;
        ControlCenter.GetInstance().stateIndex = tempState;
    }

    /// <summary>
    /// 展示相应说明
    /// </summary>
    /// <param name="index"></param>
    public void OnShowContent(int index)
    {
        // Every lowercase letter n in the stored description becomes a line break.
        info.text = infoStr[index].Replace('n', '\n');
    }

    public void OnGetCucument()
    {
        // Grants role 1 directly: it becomes USE, the button shows the USE sprite, and its state
        // is saved under PREFS_ROLE1.
        goldState.gameObject.SetActive(false);
        stateImg.gameObject.SetActive(true);
        roleItem[1].state = FoodState.USE;
        stateImg.sprite = ControlCenter.GetInstance().assetMananger.GetRoleState(1);
        roleItem[1].FlushState();
        ToolsManager.SaveData(Constant.PREFS_ROLE1, (int)roleItem[1].state);
    }
}
