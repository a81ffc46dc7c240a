/*
 * Shows the coin wallet. Start wires the withdraw and back buttons. Init fills the balance texts
 * at once, then asks SdkManager for history; its callback fills the today and total amounts and
 * adds one walletItem row per list entry. Withdraw only passes false to the action given to Init.
 */
using Common;
using NetEarnSDK;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class walletControl : MonoBehaviour
{
    public Text txtDiamondTitle;
    public Text txtDiamond;
    public Text txtTodayDiamond;
    public Text txtHistoryDiamond;

    public Button btnWithdraw;
    public Button btnBack;

    public GameObject item;
    public GameObject content;
    public Text txtTopNameRight, txtTopNameLeft, txtNameDownLeft;
    void Start()
    {
        btnWithdraw.onClick.AddListener(onClickWithdraw);
        btnBack.onClick.AddListener(onBack);
    }

    private Action<bool> _action;

    /// <summary>
    /// The action is stored for the withdraw button. With the default null, pressing withdraw
    /// does nothing.
    /// </summary>
    public void Init(Action<bool> action = null)
    {
        this._action = action;
        txtDiamond.text = UserInfoMgr.Instance.coin;
        // The balance is shown as coin / 10000 to two places, so 12345 coins give 1.23;
        // float.Parse throws on a non-numeric string.
        var rmb = (float.Parse(UserInfoMgr.Instance.coin) / 10000).ToString("0.00");
        txtDiamondTitle.text = string.Format("当前{0}(约{1}红包券)", UserInfoMgr.Instance.coin, rmb);
        txtTodayDiamond.text = string.Format("今日获得:{0}", "");
        txtHistoryDiamond.text = string.Format("总获得:{0}", "");

        txtTopNameRight.text = "今日获得金币";
        txtTopNameLeft.text = "累计获得金币";
        txtNameDownLeft.text = "金币奖励";

        SdkManager.Instance.GetRMBHistory((Hashtable resp) =>
        {
            // These casts unbox, so the keys must hold doubles or the callback throws
            // InvalidCastException.
            var today_coin = (double)resp["today_coin"];
            var total_coin = (double)resp["total_coin"];
            txtTodayDiamond.text = GameUtils.DoubleToUnit3(today_coin);
            txtHistoryDiamond.text = GameUtils.DoubleToUnit3(total_coin);
            foreach (Hashtable data in (ArrayList)resp["list"])
            {
                var obj = Instantiate(item);
                obj.gameObject.SetActive(true);
                obj.transform.SetParent(content.transform, false);
                // Each entry must carry gain_coin, desc and local_time. Rows are added without
                // clearing earlier ones, so a second Init adds the list again.
                obj.gameObject.GetComponent<walletItem>().Init(data["gain_coin"].ToString(), data["desc"].ToString(), data["local_time"].ToString());
            }
        });
    }
    public void onClickWithdraw()
    {
        _action?.Invoke(false);
    }

    public void onBack()
    {
        Destroy(gameObject);
    }
}
