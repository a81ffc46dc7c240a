/*
 * Boot step: logs the first-open event and marks it only when UserInfo reports a first open. It
 * then checks every frame whether the asset bundle manager is done, and loads the Game scene once
 * it is.
 */
using Common;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitController : MonoBehaviour
{
    public ABResourceManager abManager;
    void Awake()
    {
        if(UserInfo.getInstance().isFirstOpen()){
            StatUtil.onEvent(EventType.FIRST_OPEN);
            UserInfo.getInstance().markFirstOpen();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (abManager.isFinish()) {
            SceneManager.LoadScene("Game");
        }
    }
}
