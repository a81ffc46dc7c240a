using UnityEngine;

public class MidAnimationController : MonoBehaviour
{
    private Transform gameManager;
    // Start is called before the first frame update
    void Start()
    {
        // The leading slash looks the object up from the scene root, not under this transform.
        gameManager = transform.Find("/GAMEMANAGER");
    }
    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// This is called by an animation event and passes the end of the animation on to GameManager.
    /// </summary>
    public void onAnimationStop()
    {
        gameManager.GetComponent<GameManager>().onAnimationStop();
    }
}
