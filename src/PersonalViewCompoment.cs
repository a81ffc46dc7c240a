/*
 * Holds Inspector-assigned references to the view's texts, buttons and sub-panels; it has no
 * behaviour, so other scripts must read and wire these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonalViewCompoment : MonoBehaviour
{
    public Text txt_title_Tex;
    public Button btn_close_But;
    public Button btn_setting;
    public Button btn_getDiamond;
    public Button btn_cash;
    public Button btn_wallet;
    public Button btn_zr;

    public Text txt_name;
    public Text txt_diamond;
    public Text txt_cash;

    public GameObject wallet;
    public GameObject setting;
    public GameObject withdraw;

    public GameObject popup;


    public Text txtLeftName;
}
