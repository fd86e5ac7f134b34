/*
 * Sells energy for gold in one shop row. index picks the amounts from ControlCenter's price and
 * buy arrays, and a click either completes the purchase or shows a tip.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour {
    public int index;

    private Text price;
    private Text buy;
    private Button buyBtn;

    /// <summary>
    /// priceNum is the energy gained and is what the Price label shows; buyNum is the gold cost
    /// shown on the button.
    /// </summary>
    private int priceNum;
    private int buyNum;

    private void Awake() {
        price = transform.Find("Shop/Price/Num").GetComponent<Text>();
        buy = transform.Find("Buy/Num").GetComponent<Text>();
        buyBtn = transform.Find("Buy").GetComponent<Button>();
    }

    private void Start() {
        priceNum = ControlCenter.GetInstance().price[index];
        price.text = priceNum.ToString();
        buyNum = ControlCenter.GetInstance().buy[index];
        buy.text = buyNum.ToString();
        buyBtn.onClick.AddListener(OnBuyClick);
    }

    private void OnBuyClick() {
        SoundMananger.Instance.OnPlayActionSound(EnumAudioClipName.Btn);
        int goldTotal = ControlCenter.GetInstance().goldTotal;
        // Having exactly the cost is enough: 100 gold against a cost of 100 completes the purchase
        // and leaves 0.
        if (goldTotal >= buyNum) {
            ControlCenter.GetInstance().goldTotal -= buyNum;
            ControlCenter.GetInstance().strengthTotal += priceNum;
            // Both totals are saved before the gold and strength displays are told to refresh.
            ToolsManager.SaveData<int>(Constant.PREFS_GOLD, ControlCenter.GetInstance().goldTotal);
            ToolsManager.SaveData<int>(Constant.PREFS_ENERY, ControlCenter.GetInstance().strengthTotal);
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_GOLD_MSG, this));
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_FLUSH_STRENGTH_MSG, this));
        } else {
            // When gold falls short, the Asset tips panel opens with "0" in slot 0 and a fixed
            // message in slot 1.
            string[] str = new string[2];
            str[0] = ((int)EnumAssetType.GOLD).ToString();
            str[1] = Constant.CON_GOLD_NULL;
            ControlCenter.GetInstance().uiAD.OnShowType(EnumADTipsType.Asset, str);
        }
    }
}
