public class GameType
{
    public enum PoolType
    {
        /// <summary>
        /// 快速购买Button对象池
        /// </summary>
        FastBuyButton = 0,
        /// <summary>
        /// 主界面枪支对象池
        /// </summary>
        MainGunItem = 1,
        /// <summary>
        /// 商店枪支对象池
        /// </summary>
        ShopGunItem = 2
    }

    /// <summary>
    /// Steps run from 1 to 10 with no zero member, so an unset TutorialStep (value 0) matches no
    /// step.
    /// </summary>
    public enum TutorialStep 
    {
        /// <summary>
        /// 新手引导-游戏内第一颗子弹
        /// </summary>
        fistGame = 1,
        /// <summary>
        /// 新手引导-购买枪支
        /// </summary>
        buyGun = 2,
        /// <summary>
        /// 新手引导-点击枪支合成
        /// </summary>
        compoundGun = 3,
        /// <summary>
        /// 新手引导-游戏内
        /// </summary>
        secondGame = 4,
        /// <summary>
        /// 新手引导-点击关卡胜利
        /// </summary>
        waitLevel = 5,
        /// <summary>
        /// 新手引导-解锁训练模式
        /// </summary>
        unlockTrainModel = 6,
        /// <summary>
        /// 新手引导-空投
        /// </summary>
        waitAirDrop = 7,
        /// <summary>
        /// 新手引导-空投打开宝箱
        /// </summary>
        openAirDropBox = 8,
        /// <summary>
        /// 新手引导-空投宝箱获取枪支
        /// </summary>
        getAirDropGun = 9,
        /// <summary>
        /// 新手引导结束
        /// </summary>
        tutorialEnd = 10,
    }

    public enum TaskType
    {
        theme = 0,
        everyday = 1
    }

    public enum TaskLoc
    {
        daily_merger = 0,
        daily_pass = 1,
        daily_train = 2,
        daily_video = 3
    }

    public enum Theme
    {
        FruitTheme = 1,
        DrinkTheme = 2,
        /// <summary>
        /// End takes the value 3, one past DrinkTheme. A theme added above it shifts End up.
        /// </summary>
        End
    }

    public enum LastShowTips
    {
        /// <summary>
        /// Empty is 0, so an unset LastShowTips reads as Empty.
        /// </summary>
        Empty,
        Recruit,
        Train
    }
}
