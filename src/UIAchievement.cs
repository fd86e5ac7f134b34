/*
 * Builds the achievement list once in Start from a text resource, skipping ids the save marks as
 * completed, loads saved counters into ControlCenter, then hides the panel. PanelCtrl and
 * OnSetPanel post four progress messages before showing. OnSetPanel lifts one item to the top with
 * an animation, and OnReturnLobbyClick puts it back at the index given by its depth.
 */
using System.Collections.Generic;
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievement : MonoBehaviour {

	public Transform selfTrans;
	public GameObject item;

	private Transform itemPar;
	public GameObject AchievementAnim;
	private GameObject InstAnim;
	private Button returnLobby;
	private GameObject selectItem;
	private List<GameObject> itemList = new List<GameObject>();

	public List<GameObject> GetItemList()
	{
		return itemList;
	}

	void Awake()
	{
		// Forced active for setup; Start hides it again once the list is built.
		selfTrans.gameObject.SetActive(true);
		itemPar = selfTrans.Find("UIBg/Scroll/View/Content");
		returnLobby = selfTrans.Find("UIBg/Return").GetComponent<Button>();
	}

	void Start()
	{
		returnLobby.onClick.AddListener(OnReturnLobbyClick);

		// Each character of the saved string is one completed id, e.g. "135" gives 1, 3 and 5; a
		// non-digit character makes int.Parse throw.
		string achieveSaveInfo = ToolsManager.LoadData<string>(Constant.PREFS_ACHIEVEMENT);
		if (achieveSaveInfo == null)
		{
			achieveSaveInfo = string.Empty;
		}

		List<int> complishList = new List<int>();
		for (int i = 0; i < achieveSaveInfo.Length; i++)
		{
			complishList.Add(int.Parse(achieveSaveInfo[i].ToString()));
		}

		GetAchievementSaveInfo();
		InitItem(complishList);

		//默认隐藏
		selfTrans.gameObject.SetActive(false);
	}

	/// <summary>
	/// 从数据库中读取条件值
	/// </summary>
	private void GetAchievementSaveInfo()
	{
		ControlCenter.GetInstance().adNum = ToolsManager.LoadData<int>(Constant.PREFS_AD_NUM);
		ControlCenter.GetInstance().adTotalNum = ToolsManager.LoadData<int>(Constant.PREFS_AdTotalNum);

		ControlCenter.GetInstance().gameNum = ToolsManager.LoadData<int>(Constant.PREFS_GAME_NUM);
		ControlCenter.GetInstance().gameTotalNum = ToolsManager.LoadData<int>(Constant.PREFS_GAMETotal_NUM);

		// This key is a literal string and must match the one used when saving.
		ControlCenter.GetInstance().rewardCount = ToolsManager.LoadData<int>("RewardCount");
		ControlCenter.GetInstance().rewardTotalNum = ToolsManager.LoadData<int>(Constant.PREFS_REWARD_Total_NUM);
	}

	private void InitItem(List<int> array)
	{
		// Each line must read id|content|rewardIcon|rewardNum|contentType|totalProgress, with
		// integers in every field but content.
		TextAsset textAsset = Resources.Load("TextAsset/Achievement") as TextAsset;

		string infoStr = textAsset.ToString();

		string[] itemInfo = infoStr.Split('\n');

		for (int i = 0, iLen = itemInfo.Length; i < iLen; i++)
		{
			string[] itemRow = itemInfo[i].Split('|');
			int itemId = int.Parse(itemRow[0]);

			if (!array.Contains(itemId))
			{
				AchievementData data = new AchievementData();
				GameObject item = GameObject.Instantiate<GameObject>(this.item,itemPar);

				data.id = itemRow[0];
				data.content = itemRow[1];
				data.rewardIcon = int.Parse(itemRow[2]);
				data.rewardNum = int.Parse(itemRow[3]);
				data.contentType = int.Parse(itemRow[4]);
				data.totalProgress = int.Parse(itemRow[5]);
				// depth is the 1-based line number, counted over skipped lines too, e.g. the third
				// line gets 3 even if the first was completed.
				data.depth = i+1;

				item.GetComponent<AchievementItem>().InitDataPanel(data);
				itemList.Add(item);
			}
		}

	}

	/// <summary>
	/// 页面控制
	/// </summary>
	/// <param name="isShow"></param>
	public void PanelCtrl(bool isShow)
	{
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_HIGH_METRES, this));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_REWARD_NUM, this,new System.Object[] { true }));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_AD_NUM, this, new System.Object[] { true }));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_GAME_NUM, this, new System.Object[] { true }));

		selfTrans.gameObject.SetActive(isShow);
		// Resets the scroll content so the list opens at its top.
		itemPar.GetComponent<RectTransform>().localPosition = Vector3.zero;
	}

	/// <summary>
	/// 显示某个成就
	/// </summary>
	/// <param name="id"></param>
	public void OnSetPanel(string id)
	{
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_HIGH_METRES, this));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_REWARD_NUM, this, new System.Object[] { true }));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_AD_NUM, this, new System.Object[] { true }));
		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_GAME_NUM, this, new System.Object[] { true }));

		selfTrans.gameObject.SetActive(true);
		// id must belong to a created item; completed ids have none, and a null result would throw
		// on the next line.
		selectItem = itemList.Find(item => item.GetComponent<AchievementItem>().Id == id);
		selectItem.transform.SetSiblingIndex(0);
		// One animation instance is reused: it is created under the first selected item, then
		// reparented and re-enabled on later calls.
		if (InstAnim == null)
		{
			InstAnim = GameObject.Instantiate<GameObject>(this.AchievementAnim,selectItem.transform);
		}
		else
		{
			InstAnim.transform.parent=selectItem.transform;
			InstAnim.SetActive(true);
		}

		itemPar.GetComponent<RectTransform>().localPosition = Vector3.zero;
	}

	private void OnReturnLobbyClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);

		// Only OnSetPanel sets this, and it also creates InstAnim, so the animation exists here.
		if (selectItem != null)
		{
			int depth = selectItem.GetComponent<AchievementItem>().Depth;
			selectItem.transform.SetSiblingIndex(depth-1);
			selectItem = null;
			InstAnim.gameObject.SetActive(false);
		}

		// PanelCtrl(false) still posts the progress messages before hiding.
		PanelCtrl(false);
	}
}
