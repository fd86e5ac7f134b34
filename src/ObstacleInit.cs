/*
 * Moves one obstacle row, with Left, Center and Right lane children, down the track and returns it
 * to the Obstacle pool once it passes the bottom. When the row reaches startPos it asks the parent
 * Obstacle to spawn the next row, once per start, using the guide variant when isGuide is 0. In
 * guide mode it also watches the current obstacle item and posts UI_PAUSE and a UI_ROLE_MOVE
 * prompt when that item comes near the track. The row does not move until StartObs or
 * StartGuideObs has been called.
 */
using RalrilorNet;
using UnityEngine;
using UnityEngine.UI;

public class ObstacleInit : MonoBehaviour {
    private Transform track;

    private Transform left;
    private Transform center;
    private Transform right;

    private Obstacle obstacle;

    private bool isStart;
    /// <summary>
    /// Set only by StartGuideObs. Pause messages are honoured only in guide mode, and only once
    /// this flag is true.
    /// </summary>
    private bool isAlyStart;
    private bool isEdit;

    private float endPos;
    private float startPos;
    private float coastY;
    private float canvasScale;
    private float canvasY;
    private float height;

    /// <summary>
    /// Ensures each row triggers at most one spawn per start; StartObs, StartGuideObs and the
    /// end-game message rearm it.
    /// </summary>
    private bool isCheck = true;
    /// <summary>
    /// 0 means guide mode; any other value, including the default 1, means a normal run.
    /// </summary>
    private int isGuide = 1;

    private void Awake() {
        left = transform.Find("Left");
        center = transform.Find("Center");
        right = transform.Find("Right");
        obstacle = transform.parent.GetComponent<Obstacle>();
        height = GetComponent<RectTransform>().sizeDelta.y;
        track = GameObject.Find("Canvas/Track").transform;

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void Start() {
        canvasY = transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y;
        canvasScale = transform.parent.parent.GetComponent<RectTransform>().localScale.x;
        coastY = transform.GetComponent<RectTransform>().sizeDelta.y;
        // startPos is the canvas height minus half a row, and endPos is half a row below zero,
        // both scaled. With a canvas of 1920, a row of 400 and scale 0.5, they come to 860 and
        // -100.
        startPos = (canvasY - coastY / 2f) * canvasScale;
        endPos = -coastY / 2f * canvasScale;
    }

    private void OnDestroy() {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    public void ShowInit() {
        for (int i = 0; i < left.childCount; i++) {
            left.GetChild(i).GetComponent<Image>().enabled = true;
        }
        for (int i = 0; i < center.childCount; i++) {
            center.GetChild(i).GetComponent<Image>().enabled = true;
        }
        for (int i = 0; i < right.childCount; i++) {
            right.GetChild(i).GetComponent<Image>().enabled = true;
        }
    }

    private void Update() {
        if (isStart) {
            transform.Translate(Vector3.down * Time.deltaTime * ControlCenter.GetInstance().valueVariable.bgTime * canvasScale);

            if (transform.position.y <= endPos) {
                EndObs();
            }

            if (isCheck) {
                if (transform.position.y <= startPos) {
                    isCheck = false;
                    if (isGuide == 0) {                    
                        obstacle.RepeatGuideObs();
                    } else {
                        obstacle.RepeatObs();
                    }
                }
            }

            // Only the row whose tag equals ControlCenter.curTag checks the guide trigger.
            if (isGuide == 0 && transform.tag == ControlCenter.GetInstance().curTag) {
                float itemY = obstacle.GetObsItem()[ControlCenter.GetInstance().curObs].position.y;
                float trackY = track.position.y;
                // Fires when the item is within 150 canvas units above the track. For a row
                // started by StartGuideObs, the UI_PAUSE message it posts stops the row through
                // OnPauseMsg, which ends the repeats.
                if (itemY - trackY <= 150 * canvasScale) {
                    MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_PAUSE, this, true));
                    // After the leading true, curObs 0 and curObs 1 send opposite flag pairs; any
                    // other value sends only the pause.
                    if (ControlCenter.GetInstance().curObs == 0) {
                        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_ROLE_MOVE, this, true, true, false));
                    } else if (ControlCenter.GetInstance().curObs == 1) {
                        MessageDispatch.GetInstance().PostMsgNotification(new NotifyEvent((int)UIMessage.UI_ROLE_MOVE, this, true, false, true));
                    }                 
                }               
            }          
        }
    }

    private void OnPauseMsg(NotifyEvent evt) {
        if (isGuide == 0 && isAlyStart) {
            bool b = (bool)evt.arguments[0];
            isStart = !b;
        }
    }

    public void StartObs(int guide) {
        isGuide = guide;       
        isStart = true;
        isCheck = true;
    }

    public void StartGuideObs(int guide) {
        isGuide = guide;
        isStart = true;
        isCheck = true;
        isAlyStart = true;
    }

    public void EndObs() {
        isStart = false;
        transform.localPosition = Vector3.zero;
        // Only rows tagged Obstacle go back into the pool with their images restored; other rows
        // are simply reset and hidden.
        if (transform.tag == "Obstacle") {
            ShowInit();
            obstacle.GetObsList().Add(gameObject);
        }
        gameObject.SetActive(false);
    }

    private void EndGameMsg(NotifyEvent evt) {
        // Rearming isCheck lets the row spawn again in the next run.
        isStart = false;
        isCheck = true;
    }

    private void InitGameMsg(NotifyEvent evt) {
        transform.localPosition = Vector3.zero;
        // Contains prevents a second pool entry for a row that has already been returned.
        if (!obstacle.GetObsList().Contains(gameObject) && transform.tag == "Obstacle") {
            obstacle.GetObsList().Add(gameObject);
        }
        ShowInit();
        gameObject.SetActive(false);
    }
}
