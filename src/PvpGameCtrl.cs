/*
 * Drives the PvP in-game HUD: names, scores, round banner, round result image, block counts and
 * countdown timer, each read from GameManager or UserInfo when its event fires. InitEvent must be
 * called to bind the four handlers; a flag turns repeat calls into no-ops, and OnDestroy unbinds
 * all four handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using System.Collections.Generic;

public class PvpGameCtrl : MonoBehaviour
{
    private Text _selfNameLbl;
    private Text _selfScoreLbl;

    private Text _aiNameLbl;
    private Text _aiScoreLbl;

    private Text _timeLbl;
    private Text _roundLbl;

    private Text _selfBlock;
    private Text _aiBlock;

    private Image roundResultImg;
    private GameObject _roundGo;
    private void Awake()
    {
        _selfNameLbl = transform.Find("Self/NameLbl").GetComponent<Text>();
        _selfScoreLbl = transform.Find("Self/ScoreLbl").GetComponent<Text>();

        _aiNameLbl = transform.Find("Ai/NameLbl").GetComponent<Text>();
        _aiScoreLbl = transform.Find("Ai/ScoreLbl").GetComponent<Text>();

        _timeLbl = transform.Find("Time/TimeLbl").GetComponent<Text>();
        _roundLbl = transform.Find("Round/RoundLbl").GetComponent<Text>();

        _selfBlock = transform.Find("SelfScoreLbl").GetComponent<Text>();
        _aiBlock = transform.Find("AiScoreLbl").GetComponent<Text>();

        _roundGo = transform.Find("Round").gameObject;
        roundResultImg = transform.Find("Round/roundResultImg").GetComponent<Image>();
        roundResultImg.gameObject.SetActive(false);
        
        // Block counters show 0 until the first PVP_UPDATE_BLOCK event arrives.
        _selfBlock.text = "0";
        _aiBlock.text = "0";
    }
    private bool isInitEvent;
    public void InitEvent()
    {
        // Binding only once keeps a second call from registering the handlers again.
        if (isInitEvent)
        {
            return;
        }
        isInitEvent = true;
        EventDrivenSystem.bind(EventDrivenSystem.Type.PVP_ROUND_UPDATE_RESULT, UpdateRoundResult);
        EventDrivenSystem.bind(EventDrivenSystem.Type.PVP_UPDATE_ROUND, UpdateRound);
        EventDrivenSystem.bind(EventDrivenSystem.Type.PVP_UPDATE_BLOCK, UpdateBlocks);
        EventDrivenSystem.bind(EventDrivenSystem.Type.PVP_UPDATE_TIME, UpdateTime);
    }

    private void UpdateRoundResult()
    {
        // Results are shown only while the match state is start. The round label is cleared so
        // that only the result image shows.
        if (GameManager.instance.PvpType!= PvpGameController.GameType.start)
        {
            return;
        }
        _roundGo.gameObject.SetActive(true);
        roundResultImg.gameObject.SetActive(true);
        _roundLbl.text = "";
        // A RoundResult of 1 shows the win sprite, 2 shows the lose sprite, and any other value
        // shows the draw sprite.
        if (GameManager.instance.RoundResult==1)
        {
            roundResultImg.sprite = Resources.Load("PvpAtlas/win", typeof(Sprite)) as Sprite;
        }
        else if (GameManager.instance.RoundResult==2)
        {
            roundResultImg.sprite = Resources.Load("PvpAtlas/lose", typeof(Sprite)) as Sprite;
        }
        else
        {
            roundResultImg.sprite = Resources.Load("PvpAtlas/draw", typeof(Sprite)) as Sprite;
        }
        roundResultImg.SetNativeSize();
    }
    
    private void UpdateRound()
    {
        // Hides the previous round's result. The banner text is set only in the start state, but
        // HideRound is scheduled either way and hides the banner after 3 seconds.
        roundResultImg.gameObject.SetActive(false);
        
        if (GameManager.instance.PvpType == PvpGameController.GameType.start)
        {
            _roundLbl.text = string.Format("Round {0}", GameManager.instance.Round);
            _roundGo.gameObject.SetActive(true);
        }

        Invoke("HideRound", 3.0f);
        // Reports the round number with the show event; on round 2 the parameter is pvpRound =
        // "2".
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["pvpRound"] = GameManager.instance.Round.ToString();
        StatUtil.onEvent(EventType.PVPGAMEUI_SHOW, param);
        _aiScoreLbl.text = GameManager.instance.AiScore.ToString();
        _selfScoreLbl.text = GameManager.instance.SelfScore.ToString();
        _selfNameLbl.text = UserInfo.getInstance().PlayerName;
        _aiNameLbl.text = UserInfo.getInstance().AiName;
    }
    private void UpdateTime()
    {
        // Single-digit seconds get a leading zero, and values of 5 or fewer are shown in red. For
        // example, 7 shows as 00:07 in the other color and 12 shows as 00:12. Values of 100 or
        // more print all their digits after "00:".
        if (GameManager.instance.Second < 10)
        {
            if (GameManager.instance.Second <= 5)
            {
                _timeLbl.text = string.Format("<color=#FF0000>00:0{0}</color>", GameManager.instance.Second);
            }
            else
            {
                _timeLbl.text = string.Format("<color=#28FCFF>00:0{0}</color>", GameManager.instance.Second);
            }
        }
        else
        {
            _timeLbl.text = string.Format("<color=#28FCFF>00:{0}</color>", GameManager.instance.Second);
        }
    }

    private void UpdateBlocks()
    {
        _aiBlock.text = GameManager.instance.AiBlocks.ToString();
        _selfBlock.text = GameManager.instance.SelfBlocks.ToString();
    }

    private void HideRound()
    {
        _roundGo.gameObject.SetActive(false);
    }

    private void Dispose()
    {
    }

    private void OnDestroy()
    {
        EventDrivenSystem.unbind(EventDrivenSystem.Type.PVP_UPDATE_ROUND, UpdateRound);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.PVP_UPDATE_BLOCK, UpdateBlocks);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.PVP_UPDATE_TIME, UpdateTime);
        EventDrivenSystem.unbind(EventDrivenSystem.Type.PVP_ROUND_UPDATE_RESULT, UpdateRoundResult);
    }
}
