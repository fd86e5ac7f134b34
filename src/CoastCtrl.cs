/*
 * Builds a pool of inactive coast pieces under its own transform and, after each game start plus a
 * configured delay, activates one picked at random. Each prefab in coastObj gets four instances,
 * so two prefabs give eight pieces. RepeatCoast takes a piece out of coastList before starting it,
 * so it cannot be picked again while it is absent from the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalrilorNet;

public class CoastCtrl : MonoBehaviour
{
    public GameObject[] coastObj = new GameObject[2];

    [HideInInspector] public List<GameObject> coastList = new List<GameObject>();

    float canvasY;
    float coastY;

    void Awake()
    {
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_STARTGAME_MSG, StartGameMsg);
    }

    void Start()
    {
        InitTran();
        InstCoast();
    }

    void OnDestroy()
    {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_STARTGAME_MSG, StartGameMsg);
    }

    private void InitTran()
    {
        canvasY = transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        coastY = transform.GetComponent<RectTransform>().sizeDelta.y;
        // Same placement as the coast background: this object's bottom edge starts at the top of
        // the parent canvas.
        transform.localPosition = new Vector3(transform.localPosition.x, coastY / 2 + canvasY / 2, 0);
    }

    private void InstCoast()
    {
        for(int i=0;i<coastObj.Length;i++)
        {
            for(int j=0 ;j<4;j++)
            {
                GameObject coast = Instantiate(coastObj[i], transform);
                coast.SetActive(false);
                coastList.Add(coast);
            }
        }
    }

    void StartGameMsg(NotifyEvent evt)
    {
        StartCoroutine(WaitTimeStartCoast());
    }

    private IEnumerator WaitTimeStartCoast()
    {
        yield return new WaitForSeconds(ControlCenter.GetInstance().valueVariable.coastWaitTime);

        // The int overload excludes the upper bound, so index covers every pooled piece; with an
        // empty list the lookup in RepeatCoast throws.
        int index = Random.Range(0, coastList.Count);
        RepeatCoast(index);
    }

    public void RepeatCoast(int index)
    {
        GameObject coast = coastList[index];
        coast.SetActive(true);
        coastList.Remove(coast);
        coast.GetComponent<CoastItemCtrl>().StartCoast();
    }
}
