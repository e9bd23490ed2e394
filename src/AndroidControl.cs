/// <summary>
/// 安卓桥：回调类型和服务器下发的参数
/// </summary>
public class AndroidControl : ControlsBase<AndroidControl>
{
    public delegate void Callback();

    /// <summary>
    /// 服务器参数，例如 "2#3"（从第 2 关开始，每 3 关一次插屏）；没有时为空
    /// </summary>
    public string serverMessage = "";
}
