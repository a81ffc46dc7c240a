/*
 * Spins this body under the object named Frizby while it falls, then pins it on top once it sinks
 * below the parent's origin and sets GameManager's catch flag; SetObjState toggles facing away
 * from the parent's motion.
 */
using UnityEngine;

public class MoveMents : MonoBehaviour
{

    private bool IsCanRotate = true;
    private Rigidbody myRigidbody;
    private Transform parentTf;

    void Start()
    {
        myRigidbody = transform.GetComponent<Rigidbody>();
        // Reparenting comes first so the local position and rotation set below are relative to
        // Frizby.
        parentTf = GameObject.Find("Frizby").transform;
        transform.parent = parentTf;
        transform.SetAsFirstSibling();
        transform.localPosition = new Vector3(0, 1, 0);
        transform.localEulerAngles = Vector3.zero;
        GameManager.instance.isPlayerCatchFrizbi = false;
    }

    void FixedUpdate()
    {
        if (IsCanRotate)
        {
            transform.Rotate(Vector3.up, 30);
        }
        // Dropping below local y zero counts as landed: spin and gravity stop, velocity is
        // cleared, and the body sits at (0, 0.2, 0).
        if (transform.localPosition.y < 0)
        {
            myRigidbody.useGravity = false;
            IsCanRotate = false;
            transform.localPosition = new Vector3(0, 0.2f, 0);
            transform.localEulerAngles = Vector3.zero;
            myRigidbody.velocity = Vector3.zero;
            GameManager.instance.isPlayerCatchFrizbi = true;
        }

        if (isRunning)
        {
            transform.LookAt(-transform.parent.GetComponent<Rigidbody>().velocity.normalized + transform.parent.position);
        }



        if (!IsCanRotate)
        {
            if (!transform.localPosition.Equals(Vector3.zero))
            {
                transform.localPosition = new Vector3(0, 0.2f, 0);
            }
        }

    }

    private bool isRunning = false;
    public void SetObjState(bool state)
    {
        isRunning = state;
    }


}
