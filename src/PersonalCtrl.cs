/*
 * Drives a personal profile panel. Start looks up child widgets by path, hooks the three buttons,
 * and fills the texts from NetEarnSDK.UserInfoMgr.Instance while a coroutine loads the avatar. The
 * cash and wallet buttons log a stat event and spawn a prefab under the popup node. Close destroys
 * the panel, and OnDestroy removes the button listeners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;

public class PersonalCtrl : MonoBehaviour
{
    private Text txt_name;
    private Text txt_gold;
    private Text txt_red;
    private Button btn_close;
    private Button btn_cash;
    private Button btn_wallet;

    private GameObject popup;
    private Image icon;

    void Start()
    {
        // These lookups must run before Register and SetMainInfo, which use the fields; a wrong
        // path makes Find return null and the GetComponent call throw.
        txt_name = transform.Find("mian_view/img_bg_di/txt_name").GetComponent<Text>();
        txt_gold = transform.Find("mian_view/img_bg_2/txt_zb/txt_name").GetComponent<Text>();
        txt_red = transform.Find("mian_view/img_bg_2/txt_hbq/txt_name").GetComponent<Text>();
        btn_close = transform.Find("mian_view/btn_close").GetComponent<Button>();
        btn_cash = transform.Find("mian_view/img_bg_2/btn_cash").GetComponent<Button>();
        btn_wallet = transform.Find("mian_view/img_bg_2/btn_wallet").GetComponent<Button>();
        icon = transform.Find("mian_view/img_bg_di/HeadIMG/Icon").GetComponent<Image>();

        popup = transform.Find("popup").gameObject;

        Register();
        SetMainInfo();
    }

    void SetMainInfo()
    {
        StartCoroutine(LoadIcon(NetEarnSDK.UserInfoMgr.Instance.headImgUrl));
        
        txt_name.text = NetEarnSDK.UserInfoMgr.Instance.nickName;
        txt_gold.text = NetEarnSDK.UserInfoMgr.Instance.coin.ToString();
        // coin is a string here, and float.Parse throws on non-numeric text. Example: coin "12345"
        // gives 12345 / 10000 = 1.2345, shown with four decimals as "1.2345".
        float goldV= float.Parse(NetEarnSDK.UserInfoMgr.Instance.coin);

        txt_red.text =  string.Format("{0:N4}" , goldV / 10000f );
    }

    IEnumerator LoadIcon(string url)
    {
        WWW www = new WWW(url);

        // Checks once per frame until the download finishes, with success or error.
        yield return new UnityEngine.WaitUntil(() => { return www.isDone; });

        if(www.error == null)
        {
            var texture = www.texture;
            // Pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
            icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        else
        {
            Debug.LogError(www.error);
        }
        // Runs on both branches, so the request is released either way.
        www.Dispose();
    }


    void OnDestroy()
    {
        UnRegister();
    }

    void Register()
    {
        btn_close.onClick.AddListener(OnCloseBtnClick);
        btn_cash.onClick.AddListener(OnCashBtnClick);
        btn_wallet.onClick.AddListener(OnWalletBtnClick);
    }

    void UnRegister()
    {
        btn_close.onClick.RemoveAllListeners();
        btn_cash.onClick.RemoveAllListeners();
        btn_wallet.onClick.RemoveAllListeners();
    }

    void OnCloseBtnClick()
    {
        // Destroying the panel triggers OnDestroy, which clears the button listeners.
        GameObject.DestroyImmediate(gameObject);
    }

    void OnCashBtnClick()
    {
        Common.StatUtil.onEvent("880011");

        // Each click adds a new instance under popup; nothing here removes earlier ones.
        Instantiate(Resources.Load("UI/PersonalView/ui_withdrawview") , popup.transform);
    }

    void OnWalletBtnClick()
    {
        Common.StatUtil.onEvent("880012");

        var go = Instantiate(Resources.Load("UI/PersonalView/ui_walletview") , popup.transform) as GameObject;
        var ctrl = go.GetComponent<walletControl>();
        ctrl.Init( OnWithdraw );

    }

    void OnWithdraw(bool b)
    {

    }


}
