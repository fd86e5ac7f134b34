/*
 * Keeps the top bar of gold, strength and distance in step with game messages. Refresh messages
 * redraw a count from ControlCenter, start and init messages swap the add buttons with the
 * distance counter, and step messages show or hide the bar. OnShowDisNum is called directly.
 * Listeners added in Awake are removed in OnDestroy.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class UIAsset : MonoBehaviour
{
	public Transform selfTran;

	private Text goldNum;
	private Button goldAdd;

	private Text strengthNum;
	private Button strengthAdd;

	private Text disNum;

	void Awake ()
	{
		goldNum = selfTran.Find("GoldImg/Num").GetComponent<Text>();
		// The gold add button sits under the Num text, while the strength one is a sibling of its
		// Num.
		goldAdd = goldNum.transform.Find("Add").GetComponent<Button>();

		strengthAdd = selfTran.Find("StrengthImg/Add").GetComponent<Button>();
		strengthNum = selfTran.Find("StrengthImg/Num").GetComponent<Text>();

		disNum = selfTran.Find("DisNum").GetComponent<Text>();

		// Removal in OnDestroy passes the same handlers, so the dispatcher keeps no reference to a
		// destroyed component.
		MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_FLUSH_GOLD_MSG, OnFlushGoldMsg);
		MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_FLUSH_STRENGTH_MSG, OnFlushStrengthMsg);
		MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STEP, OnStepMsg);
		MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);
		MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitGameMsg);
	}

	void Start ()
	{
		// Distance stays hidden until UI_STARTGAME_MSG.
		disNum.gameObject.SetActive(false);
		goldAdd.onClick.AddListener(OnGoldAddClick);
		strengthAdd.onClick.AddListener(OnStrengthAddClick);
	}

	void OnDestroy()
	{
		MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_FLUSH_GOLD_MSG, OnFlushGoldMsg);
		MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_FLUSH_STRENGTH_MSG, OnFlushStrengthMsg);
		MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STEP, OnStepMsg);
		MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, OnStartGameMsg);
		MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitGameMsg);
	}

	//刷新金币
	void OnFlushGoldMsg(NotifyEvent evt)
	{
		// Reads the total, not the event, so senders must update goldTotal before posting.
		goldNum.text = ControlCenter.GetInstance().goldTotal.ToString();
	}

	void OnStartGameMsg(NotifyEvent evt)
	{
		goldAdd.gameObject.SetActive(false);
		strengthAdd.gameObject.SetActive(false);
		disNum.gameObject.SetActive(true);
	}

	void OnInitGameMsg(NotifyEvent evt)
	{
		goldAdd.gameObject.SetActive(true);
		strengthAdd.gameObject.SetActive(true);
		disNum.gameObject.SetActive(false);
	}

	/// <summary>
	/// Both add buttons only play the click sound.
	/// </summary>
	void OnGoldAddClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
	}

	void OnStrengthAddClick()
	{
		SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
	}

	//刷新体力
	void OnFlushStrengthMsg(NotifyEvent evt)
	{
		strengthNum.text = ControlCenter.GetInstance().strengthTotal.ToString();
	}

	void OnStepMsg(NotifyEvent evt)
	{
		// arguments[0] must be a boxed int or the cast throws; any value other than 0 or 1, e.g.
		// 2, re-enables the add buttons without changing panel visibility.
		int step = (int)evt.arguments[0];
		if (step == 0)
		{
			//隐藏资产
			selfTran.gameObject.SetActive(false);
		}
		else if (step == 1)
		{
			//出现资产
			selfTran.gameObject.SetActive(true);
			goldAdd.gameObject.SetActive(false);
			strengthAdd.gameObject.SetActive(false);
		}
		else
		{
			goldAdd.gameObject.SetActive(true);
			strengthAdd.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 显示本次游戏距离
	/// </summary>
	/// <param name="dis"></param>
	public void OnShowDisNum(int dis)
	{
		disNum.text = dis.ToString();
	}

}
