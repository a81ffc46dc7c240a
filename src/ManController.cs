/*
 * A base controller for a stick-figure player that wraps its Animator and an aiming arrow. Awake
 * finds the child objects it needs by fixed paths, and InitPlayer later supplies the ball and the
 * opponent. Most members are virtual hooks for subclasses, and several of them are empty here.
 */
using UnityEngine;

public class ManController : MonoBehaviour {
    protected Animator animator;
    protected Transform stickMan;
    protected GameObject ball;
    protected Vector3 lookAtPos;
    protected Transform arrow;
    protected GameObject rightArm;
    protected Vector3 rightArmPos;
    public ParticleSystem FootStepParticle;
    public bool gone = false;
    protected GameObject opponentPlayer;
    protected bool isFirstShoot = false;
    protected float MaxX = 0.85f;

    protected virtual void Awake() {
        stickMan = gameObject.transform.Find("Stickman");
        animator = stickMan.GetComponent<Animator>();
        arrow = gameObject.transform.Find("Stickman/Arrow");
        // Until UpdateArrow runs, the aim point sits 0.462 units toward negative z from the
        // player.
        lookAtPos = new Vector3(transform.position.x, transform.position.y, transform.position.z - 0.462f);
        FootStepParticle = transform.Find("FxFootstepParticle").GetComponent<ParticleSystem>();
        rightArm = transform.Find("Stickman/Armature/Base/Belly/Chest/Arm.R/Forearm.R").gameObject;
        rightArmPos = rightArm.transform.localPosition;
        arrow.gameObject.SetActive(false);
    }
    public virtual void InitPlayer(bool isFirstShoot, GameObject Disc, GameObject player) {
        this.isFirstShoot = isFirstShoot;
        this.ball = Disc;
        this.opponentPlayer = player;
    }

    public virtual void SetAnimatorBool(string anim, bool value) {
        animator.SetBool(anim, value);
    }

    public virtual void SetAnimatorTrigger(bool isWin) {
        if(isWin) {
            animator.SetTrigger("Win");
            animator.SetInteger("EmoteId", 3);
        } else {
            animator.SetTrigger("Lose");
            animator.SetInteger("EmoteId", 2);
        }
    }

    public virtual void SetTrigger(string trigger) {
        animator.SetTrigger(trigger);
    }

    public virtual void SetFloat(string anim, float value) {
        // The value is damped over 0.1 seconds, so one call moves the parameter only part of the
        // way toward the target.
        animator.SetFloat(anim, value, 0.1f, Time.deltaTime);
    }

    public virtual void SetLayerWeight(int layer, int weight) {
        animator.SetLayerWeight(layer, weight);
    }

    public virtual void SetLayerWeight(int layer, float weight) {
        animator.SetLayerWeight(layer, weight);
    }

    public virtual void OnThrowed() {
        // Layer 1 is turned fully on before the Throw trigger fires.
        SetLayerWeight(1, 1);
        SetTrigger("Throw");
    }

    public virtual void OnCatched() { }

    public virtual void OnStop() { }
    public virtual void OnFxFootstepParticle() {
        FootStepParticle.Play();
    }

    /// <summary>
    /// The offset from the player to the given point is mirrored in x and z, so the arrow points
    /// away from that point. For example, with the player at the origin and pos (0.5, 0, 1), the
    /// aim point becomes (-0.5, 0, -1).
    /// </summary>
    public virtual void UpdateArrow(Vector3 pos) {
        Vector3 dir = pos - transform.position;
        // 方向反转
        dir.x *= -1f;
        dir.z *= -1f;   
        lookAtPos = transform.position + dir;
        // The aim point's x is clamped to ±1.7 (twice MaxX), so pos.x = -3 with the player at the
        // origin gives 1.7.
        lookAtPos = new Vector3(Mathf.Clamp(lookAtPos.x, -MaxX * 2, MaxX * 2), lookAtPos.y, lookAtPos.z);
        arrow.position = transform.position;
        arrow.LookAt(lookAtPos);
        // Only the yaw is kept, so the arrow stays level whatever the height of the aim point.
        arrow.localRotation = Quaternion.Euler(0, arrow.localEulerAngles.y, 0);
    }

    public virtual void extendRightArm() {
        // This needs ball to be set by InitPlayer first. The forearm is placed 0.05 above the ball
        // and 0.05 toward positive z from it.
        rightArm.transform.position = new Vector3(ball.transform.position.x, ball.transform.position.y + 0.05f,
            ball.transform.position.z + 0.05f);
    }

    public virtual void resetRightArm() {
        // This restores the forearm's local position that was saved in Awake.
        rightArm.transform.localPosition = rightArmPos;
    }

    /// <summary>
    /// This returns the clamped aim point in world space, not a direction vector.
    /// </summary>
    public Vector3 GetArrowDir() {
        return lookAtPos;
    }

    public virtual void Gonder() {
    }

    public virtual void catchFrizbi(GameObject frz) {
    }
}
