/*
 * Serializable record of one enemy's placement, colour and type name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EnemyPos  {
    public Vector3 pos;
    public Vector3 rotation;
    public Color color;
    public string type;
}
