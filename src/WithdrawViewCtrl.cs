/*
 * Builds the exchange panel. Start wires the back, bind and exchange buttons, subscribes
 * UpdateCoin and UpdateInfo to the gold and binding events, then calls Init. Init spawns one
 * ExchangeItem per entry of the Json/Payment array, selects id 0, and fills in the user's name,
 * coins and avatar. onExchange finds the entry whose ID equals selectId. It pays out directly, or
 * for ids above 1 without verification it first opens an ID view whose confirm runs Validate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Common;
using NetEarnSDK;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class WithdrawViewCtrl : MonoBehaviour
{
    public Text txtDiamond;
    public GameObject content;
    public GameObject contentItem;
    public Button btnBack;
    public Text txtNickname;
    public Text txtDiamondTitle;
    public Button btnBind;
    public Button btn_getrmb;
    public Text txtBind;
    private int selectId;
    public Text txtExchangeContent;
    public Image icon;

    /// <summary>
    /// The spawned items, which onSelect walks to move the highlight.
    /// </summary>
    List<ExchangeItem> list = new List<ExchangeItem>();
    void Start()
    {
        btnBack.onClick.AddListener(onClose);
        btnBind.onClick.AddListener(onBindWechat);
        btn_getrmb.onClick.AddListener(onExchange);
        // These handlers are unbound in OnDestroy.
        EventDrivenSystem.bind(EventDrivenSystem.Type.UPDATE_GOLD,UpdateCoin);
        EventDrivenSystem.bind(EventDrivenSystem.Type.BIND_WECHAT_SUCCESS,UpdateInfo);
        Init();
    }

    ExchangeStruct[] exchangeStructs;

    public void Init()
    {
        exchangeStructs = GameUtils.GetJson<ExchangeStruct[]>("Json/Payment");
        for (int i = 0; i < exchangeStructs.Length; i++)
        {
            var obj = GameObject.Instantiate(contentItem);
            obj.transform.SetParent(content.transform, false);
            var item = obj.GetComponent<ExchangeItem>();
            item.Init(exchangeStructs[i], onSelect);
            item.onSelect(false);
            list.Add(item);
        }
        txtExchangeContent.color = Color.gray;
        // Highlights the item whose _id is 0, if any, and sets selectId to 0 before the player
        // chooses.
        onSelect(0);
        UpdateInfo();
        UpdateCoin();
        StartCoroutine(LoadIcon(UserInfoMgr.Instance.headImgUrl));
    }
    private void UpdateInfo()
    {
        txtNickname.text = UserInfoMgr.Instance.nickName;
        if (!UserInfoMgr.Instance.isVisitor)
        {
            txtBind.text = "已经绑定  <color=black>></color>";
        }
        else
        {
            txtBind.text = "尚未绑定  <color=black>></color>";
        }
    }

    private void UpdateCoin()
    {
        txtDiamond.text = UserInfoMgr.Instance.coin;
        // float.Parse throws if the coin string is not a number; 10000 coins show as 1.00 and
        // 25000 as 2.50.
        var rmb = (float.Parse(UserInfoMgr.Instance.coin) / 10000).ToString("0.00");
        txtDiamondTitle.text = string.Format("当前{0}(约{1}红包券)", UserInfoMgr.Instance.coin, rmb);
    }

    IEnumerator LoadIcon(string url)
    {
        var www = new WWW(url);
        // Polls once per frame until the request ends, then checks error before reading the
        // texture.
        yield return new WaitUntil(() => www.isDone);
        if (www.error == null)
        {
            var texture = www.texture;
            // The sprite covers the whole downloaded texture, whatever its size.
            icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        else
            Debug.LogError(www.error);
        www.Dispose();
    }
    public void onClose()
    {
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        EventDrivenSystem.unbind(EventDrivenSystem.Type.UPDATE_GOLD, UpdateCoin);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.BIND_WECHAT_SUCCESS, UpdateInfo);
    }

    public void onSelect(int id)
    {
        // Every item is cleared first, so only items whose _id matches end up selected, and an id
        // with no item leaves none selected.
        foreach (var data in list)
        {
            data.onSelect(false);
            if (data._id == id)
            {
                data.onSelect(true);
            }
        }
        selectId = id;
    }

    public void onExchange()
    {
        Dictionary<string, string> _event = new Dictionary<string, string>();
        foreach (ExchangeStruct data in exchangeStructs)
        {
            // Each entry whose ID matches is handled; a second match would call Add with the same
            // key and throw.
            if (data.ID == selectId)
            {
                _event.Add("rmb",data.Cash.ToString());
                // Entries with ID 0 or 1, or any entry once the user is verified, pay out at once.
                // Others wait for the ID view's confirm, then go through Validate.
                if (selectId > 1 && !UserInfoMgr.Instance.isVertify)
                {
                    var uiobj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/ui_IDsview"), GameObject.Find("Canvas").transform);

                    uiobj.GetComponent<IDsViewCtrl>().EnterCallback = () =>
                     {
                         Validate(data.Cash);
                     };
                }
                else
                {
                    SdkManager.Instance.GetRMB(data.Cash);
                }
            }
        }
        // Sent whether or not any entry matched; with no match the dictionary is empty.
        StatUtil.onEvent("880013", _event);
    }

    void Validate(int coin)
    {
        // GetRMB runs only inside SdkManager.Validate's callback, so the payout comes after
        // validation.
        SdkManager.Instance.Validate(() => {
            SdkManager.Instance.GetRMB(coin);
        });
    }

    public void onExchangeHistory()
    {
    }

    private void onBindWechat()
    {
        // When the response arrives only the name and bind text are refreshed; the response itself
        // is not read.
        SdkManager.Instance.AuthByWechat((Hashtable resp) =>
        {
            UpdateInfo();
        });
    }
}
