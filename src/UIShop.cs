/*
 * Runs the shop panel with two tabs, gold and strength. Each tab is a toggle that shows its own
 * panel and swaps its background for a checkmark. SetPanel opens a chosen tab from outside;
 * SetGameObject and the close button show and hide the panel, which Start hides after wiring the
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{
    public Transform selfTran;
    private Button close;
    private GameObject goldPanel;
    private GameObject strengthPanel;
    private Toggle goldTog;
    private Toggle strengthTog;
    private GameObject goldBg;
    private GameObject strengthBg;
    private GameObject goldCheck;
    private GameObject strengthCheck;
    void Awake()
    {
        this.selfTran.gameObject.SetActive(true);
        close = selfTran.Find("Close").GetComponent<Button>();
        goldTog = selfTran.Find("ToggleGroup/GoldTog").GetComponent<Toggle>();
        strengthTog = selfTran.Find("ToggleGroup/StrengthTog").GetComponent<Toggle>();
        goldPanel = selfTran.Find("GoldPanel").gameObject;
        strengthPanel = selfTran.Find("StrengthPanel").gameObject;
        goldBg = goldTog.transform.Find("Background").gameObject;
        strengthBg = strengthTog.transform.Find("Background").gameObject;
        goldCheck = goldTog.transform.Find("Checkmark").gameObject;
        strengthCheck = strengthTog.transform.Find("Checkmark").gameObject;
    }

    void Start()
    {
        close.onClick.AddListener(OnCloseClick);
        goldTog.onValueChanged.AddListener(OnGoldChanged);
        strengthTog.onValueChanged.AddListener(OnStrengthChanged);
        this.selfTran.gameObject.SetActive(false);
    }

    //关闭商店按钮
    void OnCloseClick()
    {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        this.selfTran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each handler updates only its own tab, so switching tabs relies on both toggles raising
    /// their events.
    /// </summary>
    void OnGoldChanged(bool isOn)
    {
        goldPanel.SetActive(isOn);
        goldBg.SetActive(!isOn);
        goldCheck.SetActive(isOn);
    }
    void OnStrengthChanged(bool isOn)
    {
        strengthPanel.SetActive(isOn);
        strengthBg.SetActive(!isOn);
        strengthCheck.SetActive(isOn);
    }
    public void SetPanel(bool isGold)
    {
        // Assigning isOn raises onValueChanged only when the value changes, so the direct
        // assignments below set the visuals even when a toggle already holds the value.
        goldTog.isOn = isGold;
        strengthTog.isOn = !isGold;
        goldPanel.SetActive(isGold);
        strengthPanel.SetActive(!isGold);
        goldBg.SetActive(!isGold);
        goldCheck.SetActive(isGold);
        strengthBg.SetActive(isGold);
        strengthCheck.SetActive(!isGold);
    }
    public void SetGameObject(bool isShow)
    {
        this.selfTran.gameObject.SetActive(isShow);
    }
}
