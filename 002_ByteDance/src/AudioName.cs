/// <summary>
/// 音效资源名称
/// </summary>
public enum AudioName
{
    /// <summary>
    /// 背景音乐
    /// </summary>
    bgm = 0,
    /// <summary>
    /// 点击
    /// </summary>
    click = 1,
    /// <summary>
    /// 领取奖励
    /// </summary>
    reward = 2,
    /// <summary>
    /// 获取枪
    /// </summary>
    get_reward = 3,
    /// <summary>
    /// 获取宝箱枪
    /// </summary>
    get_gun = 4,
    /// <summary>
    /// 解锁
    /// </summary>
    unlock_gun = 5,
    /// <summary>
    /// 切换枪
    /// </summary>
    switch_gun = 6,
    /// <summary>
    /// 关卡胜利
    /// </summary>
    level_success = 7,
    /// <summary>
    /// 关卡失败
    /// </summary>
    level_fail = 8,
    /// <summary>
    /// 时间不足警告
    /// </summary>
    no_time_warning = 9,
}
