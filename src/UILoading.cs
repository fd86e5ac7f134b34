/*
 * Loads the Game scene in the background while a slider eases toward the load progress and a
 * percentage is shown. Five role figures appear at set points along the way, and the scene is
 * activated only once the shown value reaches 100%.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class UILoading : MonoBehaviour
{
    private Slider loadSlider;
    private Text percent;

    private float targetValue;

    private AsyncOperation operation;

    Transform[] roleGroup = new Transform[Constant.VALUE_ROLE_NUM];
    private float loadingSpeed = 1f;

    void Awake()
    {
        for (int i = 0; i < roleGroup.Length; i++)
        {
            roleGroup[i] = transform.Find("RoleGroup/Role" + i);
        }

        loadSlider = transform.Find("Slider").GetComponent<Slider>();
        percent = transform.Find("Text").GetComponent<Text>();
    }

    void Start()
    {
        for (int i = 0; i < roleGroup.Length; i++)
        {
            roleGroup[i].gameObject.SetActive(false);
        }
        percent.text = string.Empty;
        loadSlider.value = 0;
        //开启一个进度
        StartCoroutine(AsyncLoading());
    }

    IEnumerator AsyncLoading()
    {
        // Start runs this coroutine up to its first yield, so operation is set before the first
        // Update reads it. With allowSceneActivation false, Unity holds progress at 0.9, which is
        // why Update treats 0.9 as complete.
        operation = SceneManager.LoadSceneAsync("Game");
        operation.allowSceneActivation = false;
        yield return operation;

    }

    // Update is called once per frame
    void Update()
    {
        targetValue = operation.progress;
        if (operation.progress >= 0.9f)
        {
            targetValue = 1f;
        }
        if (System.Math.Abs(targetValue - loadSlider.value) > 0)
        {
            // Each frame Lerp closes deltaTime * loadingSpeed of the remaining gap, about 1.7% at
            // 60 fps. The slider therefore slows near the target and is snapped once within 0.01,
            // which lets it reach exactly 1.
            loadSlider.value = Mathf.Lerp(loadSlider.value, targetValue, Time.deltaTime * loadingSpeed);
            if (Mathf.Abs(loadSlider.value - targetValue) < 0.01f)
            {
                loadSlider.value = targetValue;
            }
            // Thresholds 0.1 to 0.9 reveal role figures 0 to 4 in turn, so roleGroup needs at
            // least five entries.
            if (loadSlider.value > 0.1)
            {
                roleGroup[0].gameObject.SetActive(true);
            }
            if (loadSlider.value > 0.3)
            {
                roleGroup[1].gameObject.SetActive(true);
            }
            if (loadSlider.value > 0.5)
            {
                roleGroup[2].gameObject.SetActive(true);
            }
            if (loadSlider.value > 0.7)
            {
                roleGroup[3].gameObject.SetActive(true);
            }
            if (loadSlider.value > 0.9)
            {
                roleGroup[4].gameObject.SetActive(true);
            }
        }
        percent.text = ((int)(loadSlider.value * 100)).ToString() + "%";
        // Activation waits for the displayed value to read 100, which the snap above makes
        // reachable.
        if ((int)(loadSlider.value * 100) == 100)
        {
            operation.allowSceneActivation = true;
        }
    }
}
