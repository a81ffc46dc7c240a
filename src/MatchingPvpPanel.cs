/*
 * Runs a simulated opponent search before a PVP match. Each OnEnable fills the player's side from
 * UserInfo, clears the opponent's side and starts DoCountDown. DoCountDown cycles the searching
 * text every 0.2 s for 10 to 19 ticks, then picks a random PvpAI profile, charges the entry cost
 * and reveals the opponent. After a further 2 s it shows the reward amount, and 0.5 s later
 * OnEnterPVP hides MainMenu and this panel and starts the PVP scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MatchingPvpPanel : MonoBehaviour
{

    Text myCup;
    Text myName;
    Text myCoin;

    Text othersCup;
    Text othersName;
    Text othersCoin;

    int leaveTicks;

    GameObject searchObj;
    Text searchText;
    Text gold_num;
    Text descTxt;

    GameObject MainMenu;
    string[] searchTextArr = { "寻找对手...", "寻找对手..", "寻找对手." };

    GameObject effect;

    void Awake()
    {
        myCup = transform.Find("red/cup/Text").GetComponent<Text>();
        myName = transform.Find("red/name/Text").GetComponent<Text>();
        myCoin = transform.Find("red/gold/Text").GetComponent<Text>();

        othersCup = transform.Find("blue/cup/Text").GetComponent<Text>();
        othersName = transform.Find("blue/name/Text").GetComponent<Text>();
        othersCoin = transform.Find("blue/gold/Text").GetComponent<Text>();

        searchObj = transform.Find("blue/searchObj").gameObject;
        searchText = searchObj.transform.Find("Image/Text").GetComponent<Text>();
        gold_num = transform.Find("gold_num").GetComponent<Text>();
        descTxt = transform.Find("descTxt").GetComponent<Text>();
        MainMenu = transform.parent.Find("MainMenu").gameObject;

        effect = transform.Find("eff_jinbi").gameObject;
        effect.SetActive(false);
    }

    void OnEnable()
    {
        //埋点
        Common.StatUtil.onEvent(EventType.MATCHUI_SHOW);
        myName.text = UserInfo.getInstance().PlayerName;
        myCup.text = UserInfo.getInstance().PlayerCup.ToString();
        myCoin.text = UserInfo.getInstance().PlayerCostCoin;
        gold_num.text = "0";
        descTxt.text = string.Format("赛制：{0}局{1}胜", UserInfo.getInstance().TotalRound, UserInfo.getInstance().WinRound);

        // Integer Random.Range excludes the upper bound, so the search lasts 10 to 19 ticks, that
        // is 2.0 to 3.8 seconds.
        leaveTicks = Random.Range(10, 20);
        othersName.text = "";
        othersCup.text = "";
        othersCoin.text = "";
        searchObj.SetActive(true);

        effect.SetActive(false);

        // Hides the opponent's whole cup group until DoCountDown reveals it.
        othersCup.gameObject.transform.parent.gameObject.SetActive(false);
        StartCoroutine(DoCountDown());
    }

    IEnumerator DoCountDown()
    {
        while (leaveTicks > 0)
        {
            yield return new WaitForSeconds(0.2f);
            leaveTicks--;
            // The tick count is decremented before indexing, so the index stays in 0..2. For
            // example, 10 ticks give 9%3=0, 8%3=2 and 7%3=1, so the dots go from three to one and
            // then wrap around.
            searchText.text = searchTextArr[leaveTicks % 3];
        }

        StopCoroutine(DoCountDown());
        // Integer Random.Range excludes MaxIndex, so the id is always below it.
        PvpAI aiInfo = PvpAI.getPvpAIInfoById(Random.Range(0, PvpAI.MaxIndex));
        searchObj.SetActive(false);
        othersCup.gameObject.transform.parent.gameObject.SetActive(true);
        othersName.text = aiInfo.AIName;
        UserInfo.getInstance().SetAiName(aiInfo.AIName);
        //扣费
        UserInfo.getInstance().SetPlayerCoin(-UserInfo.getInstance().CostCoinNum);
        EventDrivenSystem.notify(EventDrivenSystem.Type.UPDATE_COIN_CUP);
        othersCup.text = aiInfo.AICupNum.ToString();
        othersCoin.text = UserInfo.getInstance().PlayerCostCoin;

        effect.SetActive(false);
        // Turning the effect off and then on restarts it, even if it was already active.
        effect.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        gold_num.text = UserInfo.getInstance().PlayerRewardCoin;
        yield return new WaitForSeconds(0.5f);
        OnEnterPVP();
    }

    void OnEnterPVP()
    {
        MainMenu.SetActive(false);
        gameObject.SetActive(false);
        GameManager.instance.CurGameType = GameManager.GameType.pvp;
        GameManager.instance.StartInitPVPScene();
    }
}
