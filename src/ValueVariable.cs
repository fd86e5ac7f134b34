public class ValueVariable
{
    public float goldHandTime; //金币手时间
    public float quickTime; //加速时间
    public float quickInvinTime; //加速无敌时间
    public float quickMul; //加速倍率

    public int healthInvin; //血量无敌

    public float bgTime; //背景移动的时间 时间越短 移动越快

    public float obstacleWaitTime; //故障出现时间

    public float coastWaitTime; //掉坑需要时间

    public float warnWaitTime; //警告间隔时间
    public float warnTime; //警告时间

    public float chaZiTime; //叉子出现前的等待时间

    public float goldAnimPos;

    public int[] goldStateNum; //金币状态W的个数

    public int updateTime; //广告出现的时间
    
    public ValueVariable()
    {
        goldHandTime = 10; //金币手时间
        quickTime = 5; //加速时间
        quickInvinTime = 2; //加速无敌时间
        quickMul = 2; //加速倍率

        healthInvin = 0; //血量无敌

        bgTime = 500; //背景移动的时间 时间越短 移动越快

        obstacleWaitTime = 1.5f; //故障出现时间

        coastWaitTime = 0; //掉坑需要时间，避免出现连续性问题

        warnWaitTime = 15; //警告间隔时间
        warnTime = 25; //警告时间

        chaZiTime = 2.5f; //叉子出现前的等待时间

        goldAnimPos = 60;

        goldStateNum = new int[] { 0, 0, 10, 10, 10 }; //金币状态W的个数

        updateTime = 0; //广告出现的时间
    }
}
