/*
 * A breakable block component. On breaking, it hides its visible child, spawns an explosion tinted
 * by ParticleColor, optionally vibrates the device, reports the break to GameManager according to
 * its tag, and deactivates itself two seconds later. ParticleColor has to be set before onBroke
 * because it selects the explosion material. Smoke is a separate effect created by
 * LoadSmokeEffect, and only Destroy removes it.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

public class GhostBlock : MonoBehaviour
{
    public GameObject block;
    public ParticleSystem particle;

    private GameObject explosionParticle;
    private GameObject smokeEffect;
    private string particleColor;
    
    public string ParticleColor {
        get
        {
            return particleColor;
        }
        set
        {
            particleColor = value;
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void onBroke()
    {
        block.SetActive(false);
        LoadExplosionParticle();
        PlayShock();
        // A block tagged EnemyCup counts as a break by the player and the reverse holds for
        // PlayerCup, with the object's name identifying the block.
        if (transform.tag == "EnemyCup")
        {
            GameManager.instance.PlayerBrokenBlock(transform.name);
        }
        else if (transform.tag == "PlayerCup")
        {
            GameManager.instance.EnemyBrokenBlock(transform.name);
        }
        // Hide is invoked by its name as a string, so renaming Hide silently stops the delayed
        // cleanup.
        Invoke("Hide", 2);
    }

    public void LoadSmokeEffect(bool showSmoke = true)
    {
        // No smoke is spawned in pvp games.
        if (GameManager.instance.CurGameType == GameManager.GameType.pvp)
        {
            return;
        }
        smokeEffect = Instantiate(Resources.Load<GameObject>("Effect/eff_baozhayancen"));
        smokeEffect.transform.position = transform.position;
        smokeEffect.gameObject.SetActive(true);
        
        // The child "01" holds the smoke part and is toggled by showSmoke.
        smokeEffect.transform.Find("01").gameObject.SetActive(showSmoke);
    }

    private void LoadExplosionParticle()
    {
        explosionParticle = Instantiate(Resources.Load<GameObject>("Effect/ExplosionParticle"));
        explosionParticle.transform.position = transform.position;
        explosionParticle.gameObject.SetActive(true);

        var explosionRenderer = explosionParticle.transform.Find("Explosion").gameObject.GetComponent<Renderer>();
        // The uppercased colour is the material key, and both explosion renderers get the same
        // material.
        explosionRenderer.material = ResourcesManager.getMaterial(particleColor.ToUpper());
        var largerPiecesRenderer = explosionParticle.transform.Find("Explosion/ExplosionLargerPieces").gameObject.GetComponent<Renderer>();
        largerPiecesRenderer.material = ResourcesManager.getMaterial(particleColor.ToUpper());
    }

    private void PlayShock()
    {
        if (UserInfo.getInstance().IsShake)
        {
            // This calls a static method on an Android Java class, which needs an Android runtime.
            var javaClass = new AndroidJavaClass("com.waterdrop.util.VibrateService");
            javaClass.CallStatic("shortVibrate");
        }
    }

    private void Hide()
    {
        if (explosionParticle != null) { Destroy(explosionParticle); }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Hide, this removes the smoke effect as well. The calls inside resolve to Unity's
    /// Object.Destroy, not to this method.
    /// </summary>
    public void Destroy()
    {
        
        if (smokeEffect != null) { Destroy(smokeEffect); }
        if (explosionParticle != null) { Destroy(explosionParticle); }
        gameObject.SetActive(false);
    }


    public void revive()
    {
        // Only the visible child is reactivated. The component's own GameObject stays as Hide or
        // Destroy left it.
        block.SetActive(true);
    }
}
