/*
 * Fills one wallet history row, prefixing positive amounts with '+'.
 */
using UnityEngine;
using UnityEngine.UI;

public class walletItem : MonoBehaviour
{
    public Text txtItemName;
    public Text txtItemTime;
    public Text txtItemDiamond;

    public void Init(string diamond, string name, string time)
    {
        // int.Parse throws on non-integer text. Zero and negative amounts are shown as given, so
        // -5 stays -5.
        if (int.Parse(diamond)>0) {
            txtItemDiamond.text = "+" + diamond;
        }
        else {
            txtItemDiamond.text = diamond;
        }
        txtItemName.text = name;
        txtItemTime.text = time;
    }
}
