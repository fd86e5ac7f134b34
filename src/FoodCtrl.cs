/*
 * Shows one selectable food character slot. A lock overlay follows the slot's FoodState, and a
 * UI_FLUSH_FOOD_COLOR message tints only the matching slot white.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class FoodCtrl : MonoBehaviour {
    public int posIndex;
    [HideInInspector]
    public FoodState state;
    private GameObject lockObj;
    private Image img;
    private Image role;

    private void Awake() {
        lockObj = transform.Find("lock").gameObject;
        img = transform.Find("Image").GetComponent<Image>();
        role = transform.Find("Role").GetComponent<Image>();

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_FLUSH_FOOD_COLOR, OnFlushColorMsg);
    }

    private void OnDestroy() {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_FLUSH_FOOD_COLOR, OnFlushColorMsg);
    }

    public void SetLock(bool isLock) {
        lockObj.SetActive(isLock);
    }

    public void FlushState() {
        // USED and USE count as unlocked; NONE, ACHIEVE and OPEN keep the lock shown.
        if (state == FoodState.USED || state == FoodState.USE) {
            lockObj.SetActive(false);
        } else {
            lockObj.SetActive(true);
        }
    }

    private void OnFlushColorMsg(NotifyEvent evt) {
        // Argument 0 is the selected slot index, and every other slot is greyed. For example,
        // index 2 leaves only the slot with posIndex 2 white.
        int showIndex = (int)evt.arguments[0];
        if (posIndex == showIndex) {
            role.color = Color.white;
            img.color = Color.white;
        } else {
            role.color = Color.gray;
            img.color = Color.gray;
        }
    }
}
