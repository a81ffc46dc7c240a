/*
 * Login panel offering visitor and WeChat sign-in. Either button shows the loading panel, logs
 * events and asks SdkManager to authorise. The panel is destroyed when the SDK handler runs or
 * when the LOGIN_WECHAT_SUCCESS event fires.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LoginCtrl : MonoBehaviour
{
    public Button btn_wechat;

    public Button btn_login;

    private GameObject loadingPanel;

    void Start()
    {
        // Looked up by child path, which replaces any reference assigned in the Inspector.
        btn_login = transform.Find("btn_login").GetComponent<Button>();
        btn_wechat = transform.Find("down/btn_wechat").GetComponent<Button>();
        loadingPanel = transform.Find("Loading").gameObject;

        btn_login.onClick.AddListener(OnLoginClick);
        btn_wechat.onClick.AddListener(OnWechatBtnClick);

        EventDrivenSystem.bind(EventDrivenSystem.Type.LOGIN_WECHAT_SUCCESS, OnLoadingFinish);
    }

    void OnDestroy()
    {
        btn_login.onClick.RemoveAllListeners();
        btn_wechat.onClick.RemoveAllListeners();
        EventDrivenSystem.unbind(EventDrivenSystem.Type.LOGIN_WECHAT_SUCCESS, OnLoadingFinish);
    }

    void OnLoginClick()
    {
        loadingPanel.gameObject.SetActive(true);

        SdkManager.Instance.AuthByVisitor(OnAuthHandler);

        Common.StatUtil.onEvent(EventType.FIRST_LOGIN);
        Common.StatUtil.onEvent("880008");
    }

    /// <summary>
    /// The response is not examined; any reply closes the panel.
    /// </summary>
    private void OnAuthHandler(System.Collections.Hashtable resp)
    {
        OnLoadingFinish();
    }

    void OnWechatBtnClick()
    {
        Common.StatUtil.onEvent("880008");
        loadingPanel.gameObject.SetActive(true);
        SdkManager.Instance.AuthByWechat(OnWechatLoginHandler);
    }

    private void OnWechatLoginHandler(System.Collections.Hashtable data)
    {
        OnLoadingFinish();
    }

    private void OnLoadingFinish()
    {
        // Unbinding before destruction keeps the event from reaching this panel again; OnDestroy
        // unbinds a second time.
        EventDrivenSystem.unbind(EventDrivenSystem.Type.LOGIN_WECHAT_SUCCESS, OnLoadingFinish);
        Object.DestroyImmediate(this.gameObject);
    }

}
