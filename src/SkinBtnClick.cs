/*
 * Button that opens the skin panel under Canvas, which Start hides first, and logs an event per
 * click.
 */
using UnityEngine;
using Common;
using UnityEngine.UI;

public class SkinBtnClick : MonoBehaviour {

    private Button button;

    private GameObject skinPanelGo;
    private GameObject skinPanelGoParent;

	// Use this for initialization
	void Start () 
    {
        button = transform.GetComponent<Button>();

        // Canvas must exist when Start runs, and SkinPanel must be its direct child.
        skinPanelGoParent = GameObject.Find("Canvas");
        skinPanelGo = skinPanelGoParent.transform.Find("SkinPanel").gameObject;
        skinPanelGo.SetActive(false);
        button.onClick.AddListener(() => { OnSkinButtonClick();});

	}
    private void OnSkinButtonClick() 
    {
        skinPanelGo.SetActive(true);
        StatUtil.onEvent(EventType.BTN_SKINPANEL);
        

    }
}
