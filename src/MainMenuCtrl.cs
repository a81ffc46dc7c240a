/*
 * Main menu that caches its buttons and panels by child path in Start. The skin button, once wired
 * through AddEvent, opens the SkinPanel under the Canvas and logs a stat event.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuCtrl : MonoBehaviour
{
    private Button _skinBtn;

    private Button _matchBtn;

    private Button _levelBtn;

    private Button _addCoinBtn;

    private GameObject _pvpObj;

    private GameObject matchLock;

    private GameObject matchPanel;
    // Start is called before the first frame update
    void Start()
    {
        // Paths are relative to this object; a missing child makes the GetComponent call that
        // follows it throw.
        _skinBtn = transform.Find("SkinBtn").GetComponent<Button>();
        _matchBtn = transform.Find("PVPObj/matchBtn").GetComponent<Button>();
        _levelBtn = transform.Find("PVPObj/levelBtn").GetComponent<Button>();
        _addCoinBtn = transform.Find("PVPObj/gold/plusBtn").GetComponent<Button>();
        _pvpObj = transform.Find("PVPObj").gameObject;
        matchLock = transform.Find("PVPObj/matchBtn/lock").gameObject;
        matchPanel = transform.Find("PVPObj/MatchPanel").gameObject;
    }

    private void AddEvent()
    {
        _skinBtn.onClick.AddListener(OnSkinBtnClick);
    }

    private void RemoveEvent()
    {
        // Removes every listener on the skin button, not only the one that AddEvent added.
        _skinBtn.onClick.RemoveAllListeners();
    }

    private void OnSkinBtnClick()
    {
        // The Canvas is looked up by name at click time, and its SkinPanel child is activated.
        GameObject.Find("Canvas").transform.Find("SkinPanel").gameObject.SetActive(true);
        Common.StatUtil.onEvent(EventType.BTN_SKINPANEL);
    }

    private void OnMatchBtnClick()
    {

    }

    private void OnLevelBtnClick()
    {

    }

    private void OnAddCoinBtnClick()
    {

    }
}
