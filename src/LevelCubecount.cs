/*
 * A plain component with two public integer fields and no behaviour.
 */
using UnityEngine;

//每关每边小球的数量
public class LevelCubecount : MonoBehaviour
{

    public int enemyCount;
    public int playerCount;
}
