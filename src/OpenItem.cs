/*
 * Holds scene references to three key objects and their matching no-key counterparts.
 */
using UnityEngine;
using DG.Tweening;

public class OpenItem : MonoBehaviour
{
    public GameObject key1;
    public GameObject noKey1;
    public GameObject key2;
    public GameObject noKey2;
    public GameObject key3;
    public GameObject noKey3;
}
