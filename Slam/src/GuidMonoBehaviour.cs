/*
 * Unity component exposing a single GUID field on its object.
 */
using UnityEngine;

public class GuidMonoBehaviour : MonoBehaviour {
    public GUID GUID;
}
