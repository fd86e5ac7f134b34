/*
 * The food carousel on UIFood's Root/Items: five items on a ring, the centred one largest. The
 * Left and Right buttons (through ControlCenter.curDir) and a horizontal swipe turn it one slot.
 */
using RalrilorNet;
using UnityEngine;

/// <summary>
/// Horizontal distance between neighbouring slots, so slot s sits at x = s * 300.
/// </summary>
public class CarouselView : MonoBehaviour
{
    private static CarouselView instance;

    private float spacing = 300f;
    private int centerSibling; //当前居中的层级下标
    private TouchMoveDir moveDir;

    public static CarouselView GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 按层级排列 居中的最大 向左右两边依次变小
    /// </summary>
    public void resizeChildren()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform child = transform.GetChild(i);
            // The slot is the child's offset from the centred sibling, folded into
            // -count/2..count/2. With 5 children and centerSibling 3, child 4 gets 1 and child 0
            // gets 2. Child 1 gets 3, which the next step turns into -2.
            int slot = (i - centerSibling + count) % count;
            if (slot > count / 2)
            {
                slot -= count;
            }
            child.localPosition = new Vector3(slot * spacing, 0, 0);
            // Each slot away from the centre loses 0.2 of the scale, so 5 children get 1, 0.8 and
            // 0.6.
            float scale = 1f - 0.2f * Mathf.Abs(slot);
            child.localScale = new Vector3(scale, scale, 1);
        }
    }

    public void Init()
    {
        centerSibling = 0;
        resizeChildren();
    }

    void Update()
    {
        int dir = ControlCenter.GetInstance().curDir;
        if (dir != 0)
        {
            Turn(dir);
            MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_DIR_STATE, this, dir));
            // Clearing curDir here makes each button press turn the ring once rather than on every
            // frame.
            ControlCenter.GetInstance().curDir = 0;
        }

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            // A move only latches a direction when it is longer than 1 and more horizontal than
            // vertical. The turn itself waits until the touch ends.
            if (touch.phase == TouchPhase.Moved && touch.deltaPosition.sqrMagnitude > 1 && Mathf.Abs(touch.deltaPosition.x) > Mathf.Abs(touch.deltaPosition.y))
            {
                moveDir = touch.deltaPosition.x > 0 ? TouchMoveDir.right : TouchMoveDir.left;
            }
            else if (touch.phase == TouchPhase.Ended && moveDir != TouchMoveDir.idle)
            {
                Turn(moveDir == TouchMoveDir.left ? -1 : 1);
                moveDir = TouchMoveDir.idle;
                // Reads posIndex from the child now centred and posts the next index, wrapping:
                // posIndex 4 of 5 children posts 0.
                int posIndex = transform.GetChild(centerSibling).GetComponent<FoodCtrl>().posIndex;
                MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_END_STATE, this, (posIndex + 1) % transform.childCount));
            }
        }
    }

    /// <summary>
    /// -1 把下一个角色转到中间 1 把上一个角色转到中间
    /// </summary>
    private void Turn(int dir)
    {
        // Adding childCount keeps the left side non-negative, because C#'s % keeps the sign. With
        // 5 children, centerSibling 0 with Turn(1) gives 4, and centerSibling 4 with Turn(-1)
        // gives 0.
        centerSibling = (centerSibling - dir + transform.childCount) % transform.childCount;
        resizeChildren();
    }
}
