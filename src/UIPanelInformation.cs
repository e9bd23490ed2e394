/*
 * Panel entry for Unity serialization; after loading, the name in panelTypeString is parsed into
 * panelType, which is not itself serialized.
 */
using System;
using UnityEngine;

[Serializable]
public class UIPanelInformation : ISerializationCallbackReceiver
{
    [NonSerialized]
    public UIPanelType panelType;
	/// <summary>
	/// 唯一Id
	/// </summary>
    public string panelTypeString;
	/// <summary>
	/// 路径
	/// </summary>
    public string path;

    public void OnAfterDeserialize()
	{
        // Enum.Parse throws if the string names no UIPanelType member.
        panelType = (UIPanelType)Enum.Parse(typeof(UIPanelType), panelTypeString);
    }
    public void OnBeforeSerialize()
    {

    }
}
