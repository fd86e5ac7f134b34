/*
 * Drives the settings panel. Two toggles switch background sound and effects through SoundMananger
 * and save the choice. Left and right arrows switch between the sound page and the info page, and
 * Start opens on the sound page with the info page and left arrow hidden.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISet : MonoBehaviour
{
    public Transform selfTran;
    private Transform sound;
    private Button close;
    private Toggle soundTog;
    private Toggle voiceTog;
    private Transform info;
    private Button left;
    private Button right;
    void Awake()
    {
        sound = selfTran.Find("SetBg/Sound");
        close = selfTran.Find("SetBg/Close").GetComponent<Button>();
        soundTog = sound.Find("SoundTog").GetComponent<Toggle>();
        voiceTog = sound.Find("VoiceTog").GetComponent<Toggle>();
        info = selfTran.Find("SetBg/Info");
        left = selfTran.Find("SetBg/Left").GetComponent<Button>();
        right = selfTran.Find("SetBg/Right").GetComponent<Button>();
    }

    void Start()
    {
        close.onClick.AddListener(OnCloseClick);
        soundTog.onValueChanged.AddListener(OnSoundChange);
        voiceTog.onValueChanged.AddListener(OnVoiceChange);
        left.onClick.AddListener(OnLeftClick);
        right.onClick.AddListener(OnRightClick);
        info.gameObject.SetActive(false);
        left.gameObject.SetActive(false);
    }

    //关闭设置界面
    void OnCloseClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        OnPanelActive(false);
    }
    void OnSoundChange(bool isOn)
    {
        // Background sound takes the toggle value directly; the saved value is 0 when on and 1
        // when off.
        SoundMananger.Instance.OnControlBgSound(isOn);
        if (isOn)
        {
            ToolsManager.SaveData(Constant.PREFS_SOUND, 0);
        }
        else
        {
            ToolsManager.SaveData(Constant.PREFS_SOUND, 1);
        }
    }
    //音效打开或关闭
    void OnVoiceChange(bool isOn)
    {
        // Unlike background sound, the effects control receives the inverted toggle value; the
        // saved value still uses 0 for on and 1 for off.
        SoundMananger.Instance.OnControlVoice(!isOn);
        if (isOn)
        {
            ToolsManager.SaveData(Constant.PREFS_VOICE, 0);
        }
        else
        {
            ToolsManager.SaveData(Constant.PREFS_VOICE, 1);
        }
    }
    //打开是界面还是关闭设置界面
    public void OnPanelActive(bool isShow)
    {
        this.selfTran.gameObject.SetActive(isShow);
    }
    //初始化时候控制开关打开或者关闭
    public void OnSoundInit(bool isOn)
    {
        // Setting isOn raises onValueChanged only when the value changes, which also reapplies and
        // saves the setting. The listeners are attached in Start, so a call before Start only
        // moves the toggle.
        soundTog.isOn = isOn;
    }
    //初始化音效
    public void OnVoiceInit(bool isOn)
    {
        // Same behavior as OnSoundInit, applied to the effects toggle.
        voiceTog.isOn = isOn;
    }

    //左箭头
    void OnLeftClick()
    {
        // Each arrow hides itself and shows the other, so only one page and one arrow are visible
        // at a time.
        left.gameObject.SetActive(false);
        sound.gameObject.SetActive(true);
        info.gameObject.SetActive(false);
        right.gameObject.SetActive(true);
    }
    //右箭头
    void OnRightClick()
    {
        right.gameObject.SetActive(false);
        info.gameObject.SetActive(true);
        sound.gameObject.SetActive(false);
        left.gameObject.SetActive(true);
    }
}
