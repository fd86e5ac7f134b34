/*
 * Shows a tip panel in one of two layouts filled from a string array, and grants the reward when
 * it is claimed. OnShowType stores the asset type and amount in fields that OnGetRewardClick later
 * uses to raise a ControlCenter total, save it and post a refresh message.
 */
using UnityEngine;
using UnityEngine.UI;
using RalrilorNet;

public class UIAD : MonoBehaviour
{
	public Transform selfTran;

	private Transform achievement;
	private Image rewardIcon;
	private Text rewardNum;
	private Button achieveAD;
	private Button getReward;

	private Transform asset;
	private Image assetIcon;
	private Text content;
	private Button assetAD;
	private Button returnBtn;

	/// <summary>
	/// Both keep their last values between showings, and the Asset layout sets only assetType.
	/// </summary>
	private int assetType = 0;//资产类型
	private int assetNum = 0;//资产数目

	void Awake()
	{
		achievement = selfTran.Find("AchievementBg");
		rewardIcon = achievement.Find("RewardIcon").GetComponent<Image>();
		rewardNum = achievement.Find("Num").GetComponent<Text>();
		achieveAD = achievement.Find("AD").GetComponent<Button>();
		getReward = achievement.Find("GetReward").GetComponent<Button>();

		asset = selfTran.Find("AssetBg");
		assetIcon = asset.Find("AssetIcon").GetComponent<Image>();
		content = asset.Find("Content").GetComponent<Text>();
		assetAD = asset.Find("AD").GetComponent<Button>();
		returnBtn = asset.Find("Return").GetComponent<Button>();
	}

	void Start ()
	{
		achieveAD.onClick.AddListener(OnADClick);
		getReward.onClick.AddListener(OnGetRewardClick);

		assetAD.onClick.AddListener(OnADClick);
		returnBtn.onClick.AddListener(OnReturnClick);

	}

	/// <summary>
	/// 显示提示面板
	/// </summary>
	/// <param name="tips">提示类型</param>
	/// <param name="args">资产类型与数量</param>
	public void OnShowType(EnumADTipsType tips,string[] args)
	{
		// Both layouts are hidden first so only the one matching tips shows; an unmatched tips
		// value still opens the empty panel.
		achievement.gameObject.SetActive(false);
		asset.gameObject.SetActive(false);

		// args[0] must be an integer for every tip type; e.g. Achievement with {"1","50"} stores
		// type 1 and amount 50 and shows the text "50".
		assetType = int.Parse(args[0]);

		switch (tips)
		{
			case EnumADTipsType.Achievement:
				achievement.gameObject.SetActive(true);
				rewardIcon.sprite = ControlCenter.GetInstance().assetMananger.GetRewardIcon(assetType);
				assetNum = int.Parse(args[1]);
				rewardNum.text = args[1];
				break;
			case EnumADTipsType.Asset:
				assetIcon.sprite = ControlCenter.GetInstance().assetMananger.GetRewardIcon(assetType);
				// Here args[1] is shown as free text and never parsed.
				content.text = args[1];
				asset.gameObject.SetActive(true);
				break;
			default:
				break;
		}

		OnPanelCtrl(true);
	}

	//广告点击
	void OnADClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);

	}

	//领取奖励
	void OnGetRewardClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);

		OnPanelCtrl(false);

		// Types not listed grant nothing, yet ACHIEVEMENT_GET_REWARD is still posted below.
		switch (assetType)
		{
			case (int)EnumAssetType.GOLD:
				// The total is raised in memory and saved, then the refresh message makes
				// listeners such as UIAsset redraw from goldTotal.
				ControlCenter.GetInstance().goldTotal += assetNum;
				ToolsManager.SaveData<int>(Constant.PREFS_GOLD, ControlCenter.GetInstance().goldTotal);
				MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_GOLD_MSG, this));
				break;
			case (int)EnumAssetType.ENERGY:
				ControlCenter.GetInstance().strengthTotal += assetNum;
				ToolsManager.SaveData<int>(Constant.PREFS_ENERY, ControlCenter.GetInstance().strengthTotal);
				MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_STRENGTH_MSG, this));
				break;
			case (int)EnumAssetType.ROLE:
				// A role reward uses only the message, and assetNum is ignored.
				MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_UNLOCK_ROLE, this));
				break;

			default:
				break;
		}

		MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.ACHIEVEMENT_GET_REWARD,this));
	}

	//返回按钮
	void OnReturnClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);

		OnPanelCtrl(false);
	}

	private void OnPanelCtrl(bool isShow)
	{
		this.selfTran.gameObject.SetActive(isShow);
	}
}
