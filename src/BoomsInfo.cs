/*
 * Serializable list of bomb positions.
 */
using UnityEngine;

[System.Serializable]
public class BoomsInfo
{
    public Vector3[] pos;
}
