using Stubs;

/// <summary>
/// 友盟统计
/// </summary>
public class UmengUtill : Util.Singleton<UmengUtill>
{
    /// <summary>
    /// 初始化友盟
    /// </summary>
    public void ForChu()
    {
        Analytics.StartUmeng();
    }
}
