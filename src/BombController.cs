/*
 * Turns a bomb into an explosion when the frisbee touches it while neither side holds it. The bomb
 * hides, a blue explosion effect spawns, and the callback set through SetCallback receives the
 * bomb's position. A sound then plays and the player's collider position is reset. Collision
 * contacts and trigger contacts are handled the same way.
 */
using System;
using UnityEngine;

public class BombController : MonoBehaviour
{
    private GameObject effect;
    public Action<Vector3> BoomCallBack;

    void Awake()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "Frizby" && !GameManager.instance.isPlayerCatchFrizbi && !GameManager.instance.isEnemyCatchFrizbi)
        {
            Boom();
            GameManager.instance.ResetPlayerCtrlColPos();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Frizby" && !GameManager.instance.isPlayerCatchFrizbi && !GameManager.instance.isEnemyCatchFrizbi)
        {
            Boom();
            GameManager.instance.ResetPlayerCtrlColPos();
        }
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    private void Boom()
    {
        // Deactivating first stops further contacts; the transform still gives the position used
        // below.
        this.gameObject.SetActive(false);
        InitEffect();
        BoomCallBack(this.transform.position);//回调该方法
        AudioSource.PlayClipAtPoint(GameManager.instance.LoadAudio("BombExpl"), transform.position);
    }
    /// <summary>
    /// 播放爆炸特效
    /// </summary>
    private void InitEffect()
    {
        effect = Instantiate(Resources.Load<GameObject>("Effect/SpikyExplosionBlue"), transform.position, Quaternion.identity);
        effect.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // The hidden bomb and the effect are both destroyed after 2 seconds.
        Destroy(this.gameObject, 2f);
        Destroy(effect, 2f);
    }

    public void SetCallback(Action<Vector3> cb)
    {
        BoomCallBack = cb;
    }
}
