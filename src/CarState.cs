/// <summary>
/// 车的朝向：X 沿 X 轴（欧拉角 0），Z 沿 Z 轴（欧拉角 90）。
/// LoadScene names the same two directions up and right.
/// </summary>
public enum CarState
{
    X,
    Z,
    up = X,
    right = Z,
}
