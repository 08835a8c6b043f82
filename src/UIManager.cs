using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The match screen on "Canvas": names, scores, colours, whose turn it is, the round and result
/// panels, the skill lights, the sound button and the exit panel. panelState is 0 with the exit
/// panel closed, 1 with it open and 2 once the match result is on screen.
/// </summary>
public class UIManager : MonoBehaviour
{
    public Text player1, player2, scorePlayer, scoreCom;
    public Text textMatch, textMatchResult, textResult;
    public Image stonePlayer, stoneCom;
    public GameObject panelStonePlayer1Pos, panelStonePlayer2Pos;
    public GameObject panelMatch, panelMatchResult, panelMatchDraw, panelResult, panelExit;
    public GameObject imgSoundOn, imgSoundOff;
    public ProcessingResult[] skillLights;
    public int panelState;

    private void Awake() {
        Singleton.Instance.skillLights = skillLights;
    }

    public void UpdatePlayerScore(int score) {
        scorePlayer.text = score.ToString();
    }

    public void UpdateComScore(int score) {
        scoreCom.text = score.ToString();
    }

    public void OpenPanelMatch() {
        textMatch.text = "Round " + GetComponent<GameManager>().gameCount;
        PanelMatch(true);
    }

    public void PanelMatch(bool isOn) {
        panelMatch.SetActive(isOn);
    }

    public void PanelMatchResult(bool isOn) {
        panelMatchResult.SetActive(isOn);
    }

    /// <summary>
    /// who 1: the other side won the round, 2: the player did.
    /// </summary>
    public void PanelMatchResult(int who, bool isOn) {
        textMatchResult.text = "Winner: " + (who == 2 ? player1 : player2).text;
        PanelMatchResult(isOn);
    }

    public void PanelMatchDraw(bool isOn) {
        panelMatchDraw.SetActive(isOn);
    }

    public void PanelResult(bool isOn) {
        textResult.text = "Match winner: " + (GetComponent<GameManager>().scorePlayer == 3 ? player1 : player2).text;
        panelResult.SetActive(isOn);
        panelState = isOn ? 2 : 0;
    }

    public void TurnPlayerColor() {
        player1.color = Color.green;
        player2.color = Color.white;
    }

    public void TurnComColor() {
        player1.color = Color.white;
        player2.color = Color.green;
    }

    /// <summary>
    /// 0 opens the exit panel, 1 closes it, 2 leaves to the main menu.
    /// </summary>
    public void BtnExit(int state) {
        Singleton.Instance.audioManager.ClickBtn();
        if (state == 2) {
            SceneManager.LoadScene(1);
        }
        else {
            panelExit.SetActive(state == 0);
            panelState = 1 - state;
        }
    }

    /// <summary>
    /// The result panel's "play again" button.
    /// </summary>
    public void BtnRestart() {
        Singleton.Instance.audioManager.ClickBtn();
        PanelResult(false);
        GetComponent<GameManager>().GameStart();
    }

    public void BtnSound() {
        Singleton.Instance.audioManager.isSoundOn = !Singleton.Instance.audioManager.isSoundOn;
        Singleton.Instance.audioManager.ClickBtn();
        SetSoundImg();
    }

    public void SetSoundImg() {
        imgSoundOn.SetActive(Singleton.Instance.audioManager.isSoundOn);
        imgSoundOff.SetActive(!Singleton.Instance.audioManager.isSoundOn);
    }
}
