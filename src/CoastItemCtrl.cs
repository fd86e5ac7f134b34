/*
 * Scrolls one pooled track tile down the screen and hands it back to CoastCtrl's coastList once it
 * passes the bottom. The tile's trigger chains the next tile: entering the trigger picks a random
 * pool index, and exiting it asks CoastCtrl.RepeatCoast to bring that tile out. End, init and
 * pause messages stop, reset or freeze the tile.
 */
using RalrilorNet;
using UnityEngine;

public class CoastItemCtrl : MonoBehaviour {
    private bool isStart;
    private CoastCtrl coastCtrl;
    private int randomIndex;
    private Vector3 pos;
    private float canvasScale;
    /// <summary>
    /// Together with canvasScale this sets the exit line at a world y of -height/2 scaled. For
    /// example, a height of 400 at scale 0.5 gives -100.
    /// </summary>
    private float height;
    /// <summary>
    /// Controls spawning on trigger exit separately from movement, so a tile leaving the trigger
    /// after the run has ended or paused starts no new tile.
    /// </summary>
    private bool isStartGame;

    private void Awake() {
        coastCtrl = transform.parent.GetComponent<CoastCtrl>();
        pos = transform.localPosition;
        canvasScale = transform.parent.parent.GetComponent<RectTransform>().localScale.x;
        height = GetComponent<RectTransform>().sizeDelta.y;

        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().AddMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void OnDestroy() {
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_ENDGAME_MSG, EndGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_INITGAME_MSG, InitGameMsg);
        MessageDispatch.GetInstance().RemoveNormalMsgListener((int)UIMessage.UI_PAUSE, OnPauseMsg);
    }

    private void Update() {
        if (isStart) {
            // Speed is bgTime canvas units per second, converted to world units by the canvas
            // scale.
            transform.Translate(Vector3.down * Time.deltaTime * ControlCenter.GetInstance().valueVariable.bgTime * canvasScale);
            if (transform.position.y <= -height / 2 * canvasScale) {
                EndCoast();
            }
        }
    }

    public void StartCoast() {
        isStart = true;
        isStartGame = true;
    }

    public void EndCoast() {
        isStart = false;
        transform.localPosition = pos;
        coastCtrl.coastList.Add(gameObject);
        gameObject.SetActive(false);
    }

    private void OnTriggerEnter2D(Collider2D collision) {
        // The integer Random.Range excludes its upper bound, so the index falls within the pool as
        // counted at this moment; an empty pool gives 0.
        randomIndex = Random.Range(0, coastCtrl.coastList.Count);
    }

    private void OnTriggerExit2D(Collider2D collision) {
        if (isStartGame) {
            coastCtrl.RepeatCoast(randomIndex);
        }
    }

    private void EndGameMsg(NotifyEvent evt) {
        isStart = false;
        isStartGame = false;
    }

    private void InitGameMsg(NotifyEvent evt) {
        isStartGame = false;
        transform.localPosition = pos;
        gameObject.SetActive(false);
        // Contains prevents adding a tile that is already pooled a second time.
        if (!coastCtrl.coastList.Contains(gameObject)) {
            coastCtrl.coastList.Add(gameObject);
        }
    }

    private void OnPauseMsg(NotifyEvent evt) {
        bool b = (bool)evt.arguments[0];
        isStart = !b;
        isStartGame = !b;
    }
}
