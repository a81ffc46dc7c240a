/*
 * Inspector-assigned list of objects that mark bomb positions.
 */
using UnityEngine;

public class BoomInfo : MonoBehaviour {

    [Header("炸弹位置")]
    public GameObject[] obj;
}
