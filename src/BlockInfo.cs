/*
 * Attaches runtime state to a placed block object. After StartPlay sets the stacking level from
 * the block's local height, Update slides the block toward the resting height for that level when
 * gravity is on. It also keeps a ground shadow under first-level blocks. The Set*Material methods
 * restyle the block's model, its explosion particles, or a portal door with materials fetched by
 * name.
 */
using UnityEngine;
using Common;

public class BlockInfo :  MonoBehaviour {
    [Header("方块在同一位置数量")]
    public int num = 1;
    [Header("方块高度")]
    public float height = 0.2f;

    [Header("门的功能")]
    public DoorType doorType = DoorType.All;

    [Header("门的颜色")]
    public DoorColor doorColor;

    /// <summary>
    /// _doorIdx is only stored and returned here, and this class does not read it for its own
    /// logic.
    /// </summary>
    private int _doorIdx;

    private Transform shadow;

    public int DoorIdx {
        get {
            return _doorIdx;
        }

        set {
            _doorIdx = value;
        }
    }

    /// <summary>
    /// Level and UseGravity are property wrappers over the public fields level and useGravity, so
    /// the Inspector and code change the same values.
    /// </summary>
    public int Level {
        get {
            return level;
        }

        set {
            level = value;
        }
    }

    public bool UseGravity {
        get {
            return useGravity;
        }

        set {
            useGravity = value;
        }
    }

    public int level = 1;

    public bool useGravity;
    private bool isStart;

    void Update() {
        // Nothing happens until StartPlay has set isStart.
        if(isStart) {
            if(useGravity) {
                // The target y is height * 0.5 * (level - 1). With height 0.2 and level 3 that
                // gives 0.2, and level 1 gives 0. The block moves at most 0.006 units per frame,
                // so how fast it settles depends on frame rate.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(transform.localPosition.x, height * 0.5f * (level -1), transform.localPosition.z), 0.006f);
            }

            // Only level-1 blocks show a shadow. It follows the block in x and z but stays at a
            // fixed world y of -277.
            if(shadow != null && Level == 1) {
                if(!shadow.gameObject.activeSelf) {
                    shadow.gameObject.SetActive(true);
                }
                shadow.transform.position = new Vector3(transform.position.x, -277, transform.position.z);
            }
        }
    }

    public void StartPlay() {
        // Levels come from local y in bands. Above 0.5 is 4, above 0.3 is 3, above 0.1 is 2, and
        // anything else is 1. For example, y = 0.4 gives level 3.
        if (transform.localPosition.y > 0.5f) {
            Level = 4;
        }
        else if (transform.localPosition.y > 0.3f) {
            Level = 3;
        } else if (transform.localPosition.y > 0.1f) {
            Level = 2;
        }
        else {
            Level = 1;
        }
        isStart = true;

        // The shadow child is looked up only once and hidden until Update shows it. If the child
        // is missing, shadow stays null and Update skips it.
        if(shadow == null) {
            shadow = transform.Find("NormalContent/Shadow");
            if (shadow != null) {
                shadow.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// The colour name is upper-cased before the lookup. SetPvPMaterial below passes the name
    /// unchanged, so the two expect differently cased material keys.
    /// </summary>
    public void SetMaterial(string color) {
        transform.Find("NormalContent/Piece/Model").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color.ToUpper());
        transform.Find("Broken/ExplosionParticle/Explosion").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color.ToUpper());
        transform.Find("Broken/ExplosionParticle/Explosion/ExplosionLargerPieces").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color.ToUpper());
    }
    public void SetPvPMaterial(string color) {
        transform.Find("NormalContent/Piece/Model").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color);
        transform.Find("Broken/ExplosionParticle/Explosion").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color);
        transform.Find("Broken/ExplosionParticle/Explosion/ExplosionLargerPieces").gameObject.GetComponent<Renderer>().material = ResourcesManager.getMaterial(color);
    }
    /// <summary>
    /// The block's own renderer always gets the named material. Only "PortalY" and "PortalB" also
    /// change the door child's material and spawn a spin effect, and any other name skips both
    /// steps.
    /// </summary>
    public void SetDoorMaterial(string color) {
        var door = transform.Find("door").GetComponent<Renderer>();
        GetComponent<Renderer>().material = ResourcesManager.getMaterial(color);
        Transform effectPrefab = null;
        switch (color) {
            case "PortalY":
                door.material = ResourcesManager.getMaterial("door");
                effectPrefab = Resources.Load<Transform>("Effect/SpinPortalYellow");
                break;
            case "PortalB":
                door.material = ResourcesManager.getMaterial("doorblue");
                effectPrefab = Resources.Load<Transform>("Effect/SpinPortalBlue");
                break;
            default:
                break;
        }
        if (effectPrefab != null) {
            // The effect is parented first so the offset, scale and rotation below are local to
            // the portal.
            Transform effect = Instantiate(effectPrefab);
            effect.parent = transform;
            effect.localPosition = new Vector3(0.01f, 0.15f, 0.01f);
            effect.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            effect.localRotation = Quaternion.identity;
        }
    }
}
