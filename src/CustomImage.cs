using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 自定义新建脚本
/// </summary>
public class CustomImage : Image
{
    /// <summary>
    /// 是否锁
    /// </summary>
    public bool isLock;

    /// <summary>
    /// 复写材质
    /// </summary>
    public override Material GetModifiedMaterial(Material baseMaterial)
    {
        // The _Toggle value is set on this image's own copy of the material for the lock state. A
        // change to isLock shows once the material is rebuilt.
        var tmp = new Material(base.GetModifiedMaterial(baseMaterial));
        tmp.SetFloat("_Toggle", isLock ? 1 : 0);
        return tmp;
    }
}
