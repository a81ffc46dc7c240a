/*
 * One exchange option in a list. Init fills the cash and gold-cost labels and stores the handler;
 * a click passes the item's ID to that handler so the owner can mark the chosen item through
 * onSelect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExchangeItem : MonoBehaviour
{
    public Text txtCash;
    public Button btnSelect;

    public Text txtDiamond;

    public Image imgSelect;

    public Image imgNewPlayer;

    public int _id;

    private System.Action<int> _action;
    void Start()
    {
        btnSelect.onClick.AddListener(onClick);
    }

    public void Init(ExchangeStruct data, System.Action<int> action)
    {
        _id = data.ID;
        txtCash.text = string.Format("{0}元", data.Cash);
        txtDiamond.text = string.Format("兑换:{0}{1}", data.GoldCost, "金币");
        this._action = action;

        // IDs of 2 or less keep the new-player badge.
        if (_id > 2)
            imgNewPlayer.gameObject.SetActive(false);
    }

    public void onClick()
    {
        _action(_id);
    }

    public void onSelect(bool selected)
    {
        imgSelect.gameObject.SetActive(selected);
    }
}
