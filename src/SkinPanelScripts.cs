/*
 * Runs the skin panel: it shows the selected ball as a spinning preview in front of the panel
 * camera and marks each ball row as in use, owned or locked. Awake builds name-keyed lookups of
 * the rows under the scroll content and wires each row's Use button, and OnEnable repaints the
 * rows whenever the panel is shown. Choosing a ball stores the new id, resets the disc, repaints
 * the rows and swaps the preview.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Common;

public class SkinPanelScripts : MonoBehaviour
{

    /// <summary>
    /// Row transforms by row name; ballList keeps the same names in child order for the left and
    /// right stepping.
    /// </summary>
    Dictionary<string, Transform> ballDict = new Dictionary<string, Transform>();
    List<string> ballList = new List<string>();
    /// <summary>
    /// Position in ballList, seeded in Awake from the current ball's id.
    /// </summary>
    private int index = 0;

    private Transform parentTF;

    private GameObject renderGo;

    private Transform cameraTf;

    private GameObject DISC;
    private Frizbycontrol frizbycontrol;

    void Awake()
    {
        parentTF = transform.Find("ScrollView/Viewport/Content");
        cameraTf = transform.Find("Camera");

       
        DISC = GameObject.Find("Frizby");
        frizbycontrol = DISC.GetComponent<Frizbycontrol>();

        OnUpdateBallPrefab(BallManager.getCurrBallGameObject());


        // Instantiated objects carry a "(Clone)" suffix, so the name is cut at the first '('.
        index = GetIndexByName(renderGo.name.Split('(')[0]);
        for (int i = 0; i < parentTF.childCount; i++)
        {
            Transform childTf = parentTF.GetChild(i);

            // childTf is declared inside the loop, so each listener captures its own row.
            childTf.Find("UseImg/UseBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                OnUseButtonClick(childTf);
            });
            ballDict.Add(parentTF.GetChild(i).name, childTf);
            ballList.Add(parentTF.GetChild(i).name);
        
        }

    }

	// Update is called once per frame
    void Update()
    {
        if (renderGo != null)
        {
            // Spins the preview at 100 degrees per second around its local z.
            renderGo.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * 100));
        }
	}

    /// <summary>
    /// Destroys the previous preview before adopting ballGo, so only one model hangs under the
    /// camera, 0.7 units ahead and turned 90 degrees on x.
    /// </summary>
    private void OnUpdateBallPrefab(GameObject ballGo)
    {
        if (renderGo != null)
        {
            GameObject.Destroy(renderGo);
        }

        renderGo = ballGo;
        renderGo.transform.parent = cameraTf;
        renderGo.transform.localPosition = new Vector3(0, 0, 0.7f);
        renderGo.transform.localEulerAngles = new Vector3(90, 0, 0);
        renderGo.transform.localScale = new Vector3(1, 1, 1);
    
    }


    private void OnUseButtonClick(Transform ballTf)
    {
        int ballId = GetIndexByName(ballTf.name);

        Dictionary<string, string> map = new Dictionary<string, string>();
        map["skin_use"] = ballId.ToString();
        StatUtil.onEvent(EventType.SKINPANEL_BTN_USE, map);
        UserInfo.getInstance().changeCurrBallId(ballId);

        frizbycontrol.changeToNormalBall();
        // Called directly so that the rows repaint without the panel being shown again.
        OnEnable();
        OnUpdateBallPrefab(BallManager.getCurrBallGameObject());

    }

    private void OnRightButtonClick()
    {
        #region 直接拖动
        index = index + 1;

        // Clamps the index to the last row.
        if (index >= ballList.Count - 1)
        {
            index = ballList.Count - 1;
        }

        string key = ballList[index];
        OnUpdateBallPrefab(BallManager.getBallGameObjectByName(key));
        #endregion
    
    
    }

    private void OnLeftButtonClick()
    {
        #region 直接拖动

        index = index - 1;

        if (index < 0)
        {
            index = 0;
        }

        string key = ballList[index];
        OnUpdateBallPrefab(BallManager.getBallGameObjectByName(key));
        #endregion
    }


    private int GetIndexByName(string name)
    {
        return Ball.getBallIdByName(name);   
    }

    /// <summary>
    /// Fetches the current ball object only to read its name, then destroys it. The current ball's
    /// row gets the in-use label with any gray cleared, and other owned rows show their Use button.
    /// Locked rows are handled last, so their gray and not-owned label override the earlier
    /// settings.
    /// </summary>
    void OnEnable()
    {
        GameObject ballGo = BallManager.getCurrBallGameObject();
        string key = ballGo.name.Split('(')[0];
        GameObject.Destroy(ballGo);

        
        List<Ball> myBalls = BallManager.myBalls();
        List<Ball> lockedBalls = BallManager.lockedBalls();

       
        foreach (string name in ballList)
        {
            if (name.Equals(key))
            {
                ballDict[key].Find("UnUseBg/Text").GetComponent<Text>().text = "<color=#7DE05F>使用中</color>";
                ballDict[key].Find("UseImg").gameObject.SetActive(false);
                ballDict[key].Find("UnUseBg").gameObject.SetActive(true);
                ballDict[key].Find("UnUseImg").gameObject.SetActive(true);

                UIUtil.Recovery(ballDict[key].Find("UnUseBg").GetComponent<Image>());
                UIUtil.Recovery(ballDict[key].Find("UnUseImg").GetComponent<Image>());
                UIUtil.Recovery(ballDict[key].Find("showImg").GetComponent<Image>());
            }
            else
            {
                ballDict[name].Find("UnUseBg").gameObject.SetActive(true);
                ballDict[name].Find("UnUseBg/Text").GetComponent<Text>().text = "未使用";
                for (int i = 0; i < myBalls.Count; i++)
                {
                    if (myBalls[i].ballName.Equals(name) && !myBalls[i].ballName.Equals(key))
                    {
                        ballDict[name].Find("UseImg").gameObject.SetActive(true);
                        ballDict[name].Find("UnUseBg").gameObject.SetActive(false);
                        ballDict[name].Find("UnUseImg").gameObject.SetActive(false);
                    }
                }

            }
        }

        for (int i = 0; i < lockedBalls.Count; i++)
        {
            string name = lockedBalls[i].ballName;
            if (ballDict.ContainsKey(name))
            {
                ballDict[name].Find("UseImg").gameObject.SetActive(false);
                ballDict[name].Find("UnUseBg").gameObject.SetActive(true);
                ballDict[name].Find("UnUseImg").gameObject.SetActive(true);
                ballDict[name].Find("UnUseBg/Text").GetComponent<Text>().text = "未拥有";
                UIUtil.SetUIGray(ballDict[name].Find("UnUseBg").GetComponent<Image>());
                UIUtil.SetUIGray(ballDict[name].Find("UnUseImg").GetComponent<Image>());
                UIUtil.SetUIGray(ballDict[name].Find("showImg").GetComponent<Image>());
            }
        }
    
    }

    private void UpdateBallInfo()
    {
    }


    void OnDisable() { 
    
    }

}
