/*
 * A serializable holder of four colours, covering plane, enemy, cube and trail.
 */
using UnityEngine;

[System.Serializable]
//每关小球颜色配置
public class LevelColor
{
    public Color enemyPlaneColor;
    public Color Enemycolor;
    public Color CubeColor;
    public Color trailcolor;

}
