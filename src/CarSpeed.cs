/*
 * Defines an asset type whose Start and Update methods are empty.
 */
using UnityEngine;

public class CarSpeed : ScriptableObject
{
    void Start()
    {

    }

    void Update()
    {

    }
}
