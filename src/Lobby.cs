/*
 * Runs the lobby screen. Awake finds the child widgets and subscribes to messages, and Start
 * either seeds or loads coins and energy. Start then resumes a saved guide step: 0, then 1 through
 * the Open button, then 2, and the step decides which buttons are shown. Other panels are reached
 * through the ControlCenter singleton and MessageDispatch notifications. Starting a round plays a
 * wake animation, waits half a second, then spends and saves one energy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RalrilorNet;
using Tools;
using DragonBones;

public class Lobby : MonoBehaviour {
	/// <summary>
	/// Must be set before Awake runs, since every lookup is a path below it; a missing child makes
	/// Find return null and the chained call throw.
	/// </summary>
	public Transform selfTran;
	private GameObject RoleBg;
	private GameObject RoleBottom;
	private DOTweenAnimation logoTween;
	private Image logoImg;
	private Button startBtn;
	private Transform startFinger;
	private Button openBtn;
	private Button shopBtn;
	private Transform word;
	private Text content;
	private Button rewardBtn;
	private Button saveBtn;
	private Button achieveBtn;
	private Transform achieveRedPoint;
	private Button ad;
	private Button set;
	//引导步数
	private int step;
    //怪物动画
    private UnityArmatureComponent uacMonster;

    void Awake()
    {
		RoleBg = selfTran.Find ("RoleBg").gameObject;
		RoleBottom = selfTran.Find ("RoleBottom").gameObject;
		logoTween = selfTran.Find ("Logo").GetComponent<DOTweenAnimation> ();
		logoImg = selfTran.Find ("Logo").GetComponent<Image> ();
		startBtn = selfTran.Find ("StartBtn").GetComponent<Button> ();
		startFinger = startBtn.transform.Find ("Finger");
		openBtn = selfTran.Find ("Open").GetComponent<Button> ();
		shopBtn = selfTran.Find ("Shop").GetComponent<Button> ();
		word = selfTran.Find ("Shop/Word");
		content = word.Find ("Content").GetComponent<Text> ();
		achieveBtn = selfTran.Find ("Achieve").GetComponent<Button> ();
		achieveRedPoint = achieveBtn.transform.Find ("RedPoint");
		rewardBtn = selfTran.Find ("UIReward").GetComponent<Button> ();
		saveBtn = selfTran.Find ("Save").GetComponent<Button> ();
		ad = selfTran.Find ("AD").GetComponent<Button> ();
		set = selfTran.Find ("Set").GetComponent<Button> ();
        uacMonster = selfTran.Find("MonsterAnim").GetComponent<UnityArmatureComponent>();

		// Subscribed here and removed in OnDestroy, so a destroyed lobby gets no further messages.
		MessageDispatch.GetInstance ().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitMsg);
		MessageDispatch.GetInstance ().AddMsgListener((int)UIMessage.UI_FOOD_RETURN, OnFoodReturnMsg);
		MessageDispatch.GetInstance ().AddMsgListener((int)UIMessage.UI_FLUSH_REDPOINT, OnFlushRedPointMsg);
	}

	void OnDestroy()
	{
		MessageDispatch.GetInstance ().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, OnInitMsg);
		MessageDispatch.GetInstance ().RemoveNormalMsgListener((int)UIMessage.UI_FOOD_RETURN, OnFoodReturnMsg);
		MessageDispatch.GetInstance ().RemoveNormalMsgListener((int)UIMessage.UI_FLUSH_REDPOINT, OnFlushRedPointMsg);
	}

	// Use this for initialization
	void Start () {
		content.text = Constant.CON_HAVE_TREASURE;
		startBtn.onClick.AddListener (OnStartClick);
		openBtn.onClick.AddListener (OnOpenClick);
		shopBtn.onClick.AddListener (OnShopClick);
		achieveBtn.onClick.AddListener (OnAchieveClick);
		saveBtn.onClick.AddListener (OnSaveClick);
		set.onClick.AddListener (OnSetClick);
		ad.onClick.AddListener (OnADClick);
		// This local shadows the step field; Step0 and Step2 set the field. A saved 1 is treated
		// like 0, so Step0 saves 0 and an unfinished guide starts over; other values take neither
		// branch.
		int step = ToolsManager.LoadData<int> (Constant.PREFS_STEP);
		switch (step) {
		case 0:
		case 1:
			Step0 ();
			break;
		case 2:
			Step2 ();
			break;
		}
		// Every launch before the guide reaches step 2 seeds and saves 200 gold and 11 energy,
		// overwriting earlier totals; only step 2 loads the saved ones.
		if (step != 2) {
			ControlCenter.GetInstance ().goldTotal = Constant.VALUE_INIT_GOLD;
			ControlCenter.GetInstance ().strengthTotal = Constant.VALUE_INIT_ENERY;
			ToolsManager.SaveData<int> (Constant.PREFS_GOLD, ControlCenter.GetInstance ().goldTotal);
			ToolsManager.SaveData<int> (Constant.PREFS_ENERY, ControlCenter.GetInstance ().strengthTotal);
		} else {
			ControlCenter.GetInstance ().goldTotal = ToolsManager.LoadData<int> (Constant.PREFS_GOLD);
			ControlCenter.GetInstance ().strengthTotal = ToolsManager.LoadData<int> (Constant.PREFS_ENERY);
		}
		// Posted after the totals are set, so listeners show the new values.
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_FLUSH_GOLD_MSG, this));
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_FLUSH_STRENGTH_MSG, this));
		OnSoundInit ();
	}
	private void OnSoundInit()
	{
		int musicToolValue = ToolsManager.LoadData<int> (Constant.PREFS_SOUND);
		int voiceToolValue = ToolsManager.LoadData<int> (Constant.PREFS_VOICE);
		// A stored 0 means music on.
		if (musicToolValue == 0) {
			SoundMananger.Instance.OnPlayBgMusic ();
			ControlCenter.GetInstance ().uiSet.OnSoundInit (true);
		} else {
			ControlCenter.GetInstance ().uiSet.OnSoundInit (false);
		}
		// For voice, 0 passes false to OnControlVoice but true to the settings panel.
		if (voiceToolValue == 0) {
			SoundMananger.Instance.OnControlVoice (false);
			ControlCenter.GetInstance ().uiSet.OnVoiceInit (true);
		} else {
			SoundMananger.Instance.OnControlVoice (true);
			ControlCenter.GetInstance ().uiSet.OnVoiceInit (false);
		}
	}
	private void OnFoodReturnMsg(NotifyEvent evt)
	{
		// Shows the three widgets that OnSaveClick hid.
		RoleBottom.SetActive (true);
		startBtn.gameObject.SetActive (true);
		saveBtn.gameObject.SetActive (true);
	}
	private void OnInitMsg(NotifyEvent evt)
	{
		// Only step 1 moves to 2, so the guide completes once. The buttons disabled in
		// OnStartClick are re-enabled here, and the shop word hidden by OnShopClick is shown
		// again.
		if (step == 1) {
			step = 2;
			Step2 ();
		}
		PanelEnableCtrl (true);
		word.gameObject.SetActive (true);
	}
	private void Step0()
	{
        // Hides the start button and every step-2 button, then posts Guide with argument 0.
        step = 0;
		ToolsManager.SaveData<int> (Constant.PREFS_STEP, step);
		startBtn.gameObject.SetActive (false);
		Step2PanelCtrl (false);
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_STEP, this, 0));
	}
	private void Step1()
	{
		// Reached only from the Open button; it shows the start button and keeps the ad button
		// hidden.
		step = 1;
		ToolsManager.SaveData<int> (Constant.PREFS_STEP, step);
		RoleBg.SetActive (false);
		openBtn.gameObject.SetActive (false);
		startBtn.gameObject.SetActive (true);
		ad.gameObject.SetActive (false);
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_STEP, this, 1));
	}
	private void Step2()
	{
		step = 2;
		// Saving 2 makes later launches load their totals instead of seeding them. The guideView
		// flag is copied into ControlCenter, where OnSaveClick reads it; a 0 there also posts
		// InitRoleView.
		ToolsManager.SaveData<int> (Constant.PREFS_STEP, step);
		RoleBg.SetActive (false);
		openBtn.gameObject.SetActive (false);
		saveBtn.gameObject.SetActive (true);
		Step2PanelCtrl (true);
		startFinger.gameObject.SetActive (false);
		ControlCenter.GetInstance ().uiReward.OnResetTime ();
		ControlCenter.GetInstance ().isGuideView = ToolsManager.LoadData<int> (Constant.PREFS_GUIDE_VIEW);
		if (ControlCenter.GetInstance ().isGuideView == 0) {
			MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_GUIDE_VIEW, this));
		}
	}

	private void Step2PanelCtrl(bool isShow)
	{
		// Switches visibility, while PanelEnableCtrl only switches whether the buttons react. The
		// ad and settings buttons are left out of PanelEnableCtrl.
		shopBtn.gameObject.SetActive (isShow);
		rewardBtn.gameObject.SetActive (isShow);
		achieveBtn.gameObject.SetActive (isShow);
		saveBtn.gameObject.SetActive (isShow);
		ad.gameObject.SetActive (isShow);
		set.gameObject.SetActive (isShow);
	}

	private void PanelEnableCtrl(bool isEnable)
	{
		startBtn.enabled = isEnable;
		shopBtn.enabled = isEnable;
		rewardBtn.enabled = isEnable;
		achieveBtn.enabled = isEnable;
		saveBtn.enabled = isEnable;
	}

	private void OnStartClick () {
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		// Energy is checked here, but it is spent only after the coroutine's delay.
		if (ControlCenter.GetInstance ().strengthTotal <= 0) {
			string[] tips = { "1", Constant.CON_ENERGY_NULL };
			ControlCenter.GetInstance ().uiAD.OnShowType (EnumADTipsType.Asset, tips);
		} else {
			PanelEnableCtrl (false);
			StartCoroutine (WaitTimeStart ());
		}
		// The finger hint is hidden on the first press during the guide.
		if (this.step < 2) {
			startFinger.gameObject.SetActive (false);
		}
	}

	IEnumerator WaitTimeStart()
	{
        //清醒动画
        uacMonster.animation.Play("boss清醒", 1);
		yield return new WaitForSeconds(0.5f);
		ControlCenter.GetInstance ().strengthTotal -= 1;
		ToolsManager.SaveData<int> (Constant.PREFS_ENERY, ControlCenter.GetInstance ().strengthTotal);
		// Clears the per-round gold before StartGame is posted.
		ControlCenter.GetInstance ().goldTemp = 0;
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_FLUSH_STRENGTH_MSG, this));
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.UI_STARTGAME_MSG, this));
	}
	private void OnFlushRedPointMsg(NotifyEvent evt)
	{
		// Expects the arguments to be an object array whose first item is a boxed int; otherwise
		// the casts throw.
		int redPointType = (int)evt.arguments[0];
	}
	void LogoPlay()
	{
		logoTween.DOPlay ();
	}
	public void LogoComplete()
	{
		logoTween.gameObject.SetActive (false);
	}
	private void OnOpenClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		Step1 ();
	}

	private void OnShopClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		// Hides the word bubble until the next init message shows it again.
		word.gameObject.SetActive (false);
		ControlCenter.GetInstance ().uiShop.SetPanel (false);
		ControlCenter.GetInstance ().uiShop.SetGameObject (true);
	}

	private void OnSetClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		ControlCenter.GetInstance ().uiSet.OnPanelActive (true);
	}
	private void OnAchieveClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		ControlCenter.GetInstance ().uiAchievement.PanelCtrl (true);
	}

	private void OnSaveClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		// These widgets stay hidden until a ReturnFood message restores them.
		RoleBottom.SetActive (false);
		startBtn.gameObject.SetActive (false);
		saveBtn.gameObject.SetActive (false);
		ControlCenter.GetInstance ().uiFood.OnPanelInit ();
		// While the guide view flag is 0, the guide is told to hide its save step.
		if (ControlCenter.GetInstance ().isGuideView == 0) {
			ControlCenter.GetInstance ().uIViewGuide.OnHideSave ();
		}
	}

	private void OnADClick()
	{
		SoundMananger.Instance.OnPlayActionSound (EnumAudioClipName.Btn);
		// Posts an OnAD notice with the argument false.
		MessageDispatch.GetInstance ().PostMsgNotification (new NotifyEvent ((int)UIMessage.ACHIEVEMENT_AD_NUM, this, false));
	}
}
