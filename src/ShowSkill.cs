/*
 * Raises every particle and trail renderer under this object, inactive ones included, to sorting
 * order 6 in Awake, before any of them first draws.
 */
using UnityEngine;
/// <summary>
/// 技能图层动态变化图层
/// </summary>
public class ShowSkill : MonoBehaviour
{
    private void Awake()
    {
        ParticleSystemRenderer[] particleSystemRenderers = GetComponentsInChildren<ParticleSystemRenderer>(true);
        TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>(true);
        foreach(var v in particleSystemRenderers)
        {
            v.sortingOrder = 6;
        }
        foreach(var v in trailRenderers)
        {
            v.sortingOrder = 6;
        }
    }
}
