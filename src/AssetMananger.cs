/*
 * Loads sprites and guide prefabs from Resources by appending an int to a path prefix held in
 * Constant. Role-state and reward sprites are cached per int in their own dictionaries. Guide
 * prefabs are reloaded on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetMananger
{
    private Dictionary<int, Sprite> roleState = new Dictionary<int, Sprite>();

    private Dictionary<int, Sprite> rewardIcon = new Dictionary<int, Sprite>();

    public Sprite GetRoleState(int state)
    {
        Sprite icon = null;

        if(roleState.ContainsKey(state))
        {
            icon = roleState[state];
        }
        else
        {
            // Resources.Load yields null when nothing exists at the path, and that null is cached
            // too, so a missing sprite is never retried.
            icon = Resources.Load<Sprite>(Constant.Pos_Role_State + state);
            roleState.Add(state, icon);
        }

        return icon;
    }

    public Sprite GetRewardIcon(int index)
    {
        Sprite icon = null;

        if (rewardIcon.ContainsKey(index))
        {
            icon = rewardIcon[index];
        }
        else
        {
            icon = Resources.Load<Sprite>(Constant.URL_REWARD_ICON + index);
            rewardIcon.Add(index, icon);
        }

        return icon;
    }

    /// <summary>
    /// 获取新手引导物体
    /// </summary>
    /// <returns></returns>
    public GameObject[] GetGuideObs()
    {
        GameObject[] loads = new GameObject[8];
        for(int i=0;i<8;i++)
        {
            loads[i] = Resources.Load<GameObject>(Constant.URL_GUIDE_OBS + i);
        }

        return loads;
    }
}
