/*
 * Runs the main menu from the stored record. Start writes the match win rate and three rows of
 * counts. The buttons set Singleton.gameMode and load scene 2, or open the rate panel and the
 * platform screens. Escape closes that panel or quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// True while the rate panel is open, so Escape closes the panel instead of quitting.
    /// </summary>
    public bool panelOn = false;
    public Text winRate;
    public Text[] records;

    public GameObject panelRate;

    private void Start() {
        StringBuilder sb = new StringBuilder();
        int matches = Singleton.Instance.db.data.wonBestFive + Singleton.Instance.db.data.lostBestFive;
        if(matches != 0) {
            // A whole percent, truncated: 2 wins of 3 give 6666.67, then 66.67, which is cast to
            // 66 and shown as 66%.
            float rate = ((float)Singleton.Instance.db.data.wonBestFive / (Singleton.Instance.db.data.wonBestFive + Singleton.Instance.db.data.lostBestFive)) * 10000;
            rate = (int)(rate / 100);
            sb.Append(rate);
            sb.Append("%");
        }
        else {
            sb.Append("No Data");
        }
        winRate.text = sb.ToString();

        SetTextBestOfFive();
        SetTextWhiteStone();
        SetTextBlackStone();
    }

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (panelOn) {
                panelOn = false;
                panelRate.SetActive(false);
            }
            else {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// records holds three rows of five texts: best-of-five at 0 to 4, white at 5 to 9 and black at
    /// 10 to 14, each holding total, won, lost, draws and rate. A row with no games keeps its scene
    /// text.
    /// </summary>
    private void SetTextBestOfFive() {
        if(Singleton.Instance.db.data.wonBestFive + Singleton.Instance.db.data.lostBestFive > 0) {
            StringBuilder sb = new StringBuilder();
            records[0].text = (Singleton.Instance.db.data.wonBestFive + Singleton.Instance.db.data.lostBestFive).ToString();
            records[1].text = Singleton.Instance.db.data.wonBestFive.ToString();
            records[2].text = Singleton.Instance.db.data.lostBestFive.ToString();
            // Matches are only counted as won or lost, so the draw column shows a dash.
            records[3].text = "-";
            sb.Length = 0;
            float rate = ((float)Singleton.Instance.db.data.wonBestFive / (Singleton.Instance.db.data.wonBestFive + Singleton.Instance.db.data.lostBestFive)) * 10000;
            rate = (int)(rate / 100);
            sb.Append(rate);
            sb.Append("%");
            records[4].text = sb.ToString();
        }
    }

    private void SetTextWhiteStone() {
        if(Singleton.Instance.db.data.wonWhiteStone + Singleton.Instance.db.data.lostWhiteStone + Singleton.Instance.db.data.drawWhiteStone > 0) {
            StringBuilder sb = new StringBuilder();
            records[5].text = (Singleton.Instance.db.data.wonWhiteStone + Singleton.Instance.db.data.lostWhiteStone + Singleton.Instance.db.data.drawWhiteStone).ToString();
            records[6].text = Singleton.Instance.db.data.wonWhiteStone.ToString();
            records[7].text = Singleton.Instance.db.data.lostWhiteStone.ToString();
            records[8].text = Singleton.Instance.db.data.drawWhiteStone.ToString();
            sb.Length = 0;
            // The color rate leaves draws out: 1 win, 1 loss and 2 draws give 50%, and draws alone
            // give 0%.
            int decided = Singleton.Instance.db.data.wonWhiteStone + Singleton.Instance.db.data.lostWhiteStone;
            float rate = decided > 0 ? ((float)Singleton.Instance.db.data.wonWhiteStone / decided) * 10000 : 0;
            rate = (int)(rate / 100);
            sb.Append(rate);
            sb.Append("%");
            records[9].text = sb.ToString();
        }
    }

    private void SetTextBlackStone() {
        if(Singleton.Instance.db.data.wonBlackStone + Singleton.Instance.db.data.lostBlackStone + Singleton.Instance.db.data.drawBalckStone > 0) {
            StringBuilder sb = new StringBuilder();
            records[10].text = (Singleton.Instance.db.data.wonBlackStone + Singleton.Instance.db.data.lostBlackStone + Singleton.Instance.db.data.drawBalckStone).ToString();
            records[11].text = Singleton.Instance.db.data.wonBlackStone.ToString();
            records[12].text = Singleton.Instance.db.data.lostBlackStone.ToString();
            records[13].text = Singleton.Instance.db.data.drawBalckStone.ToString();
            sb.Length = 0;
            int decided = Singleton.Instance.db.data.wonBlackStone + Singleton.Instance.db.data.lostBlackStone;
            float rate = decided > 0 ? ((float)Singleton.Instance.db.data.wonBlackStone / decided) * 10000 : 0;
            rate = (int)(rate / 100);
            sb.Append(rate);
            sb.Append("%");
            records[14].text = sb.ToString();
        }
    }

    /// <summary>
    /// The match scene reads gameMode in its Start, so the mode must be set before the scene loads.
    /// </summary>
    public void BtnStart() {
        Singleton.Instance.audioManager.ClickBtn();
        Singleton.Instance.gameMode = Singleton.GameMode.Alphago;
        SceneManager.LoadScene(2);
        
    }
    public void BtnStartVs() {
        Singleton.Instance.audioManager.ClickBtn();
        Singleton.Instance.gameMode = Singleton.GameMode.VS;
        SceneManager.LoadScene(2);
    }

    public void BtnExit() {
        Singleton.Instance.audioManager.ClickBtn();
        Application.Quit();
    }

    public void BtnWinningRate() {
        Singleton.Instance.audioManager.ClickBtn();
        panelRate.SetActive(true);
        panelOn = true;
    }

    public void BtnCloseRate() {
        Singleton.Instance.audioManager.ClickBtn();
        panelRate.SetActive(false);
        panelOn = false;
    }

    public void BtnRank() {       
        Singleton.Instance.audioManager.ClickBtn();
        Singleton.Instance.gpgsManager.CheckLogin();
        // The leaderboard screen opens only when CheckLogin reports a login.
        if(Singleton.Instance.gpgsManager.CheckLogin()) {
            Social.ShowLeaderboardUI();
        }
    }

    public void BtnAchievement() {
        Singleton.Instance.audioManager.ClickBtn();
        if(Singleton.Instance.gpgsManager.CheckLogin()) {
            Social.ShowAchievementsUI();
        }
    }
}
