/*
 * Shows tutorial steps from the children Guide0 to Guide6. For steps from 2 up, a pointer and a
 * click button appear after a delay. A click hides the step and posts UI_GUIDE_CONTINUE so the
 * tutorial can go on.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using RalrilorNet;

public class UIGuide : MonoBehaviour
{
    private Button click;
    private int curIndex;
    private Transform[] guideArray = new Transform[7];
    private float time = 1f;

    void Awake()
    {
        for (int i = 0; i < guideArray.Length; i++)
        {
            guideArray[i] = transform.Find("Guide" + i);
            guideArray[i].gameObject.SetActive(false);
        }
        click = transform.Find("Click").GetComponent<Button>();
    }

    void Start()
    {
        click.onClick.AddListener(OnBtnClick);
        click.gameObject.SetActive(false);
    }

    public void CtrlGuide(int index, bool isShow)
    {
        // The coroutine and the click handler read curIndex later, so a newer call inside the
        // delay redirects both.
        curIndex = index;

        // Steps 0 and 1 are toggled directly and get no pointer or click button; later steps can
        // only be shown through this method.
        if (index < 2)
        {
            guideArray[index].gameObject.SetActive(isShow);
        }
        else if (index < guideArray.Length + 1 && isShow)
        {
            guideArray[index].gameObject.SetActive(true);
            
            StartCoroutine(WaitTimeShowFinger());
        }
    }

    IEnumerator WaitTimeShowFinger()
    {
        yield return new WaitForSeconds(time);

        guideArray[curIndex].Find("Guide").gameObject.SetActive(true);
        click.gameObject.SetActive(true);
    }

    private void OnBtnClick()
    {
        click.gameObject.SetActive(false);
        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_GUIDE_CONTINUE, this));
        guideArray[curIndex].gameObject.SetActive(false);
    }
}
