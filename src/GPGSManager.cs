using UnityEngine;

/// <summary>
/// Sign-in, leaderboards and achievements through Social. The ids are placeholders for the
/// store's own.
/// </summary>
public class GPGSManager
{
    private const string leaderBoard = "YOUR_LEADERBOARD_ID";
    private const string leaderBoardBlack = "YOUR_LEADERBOARD_ID_BLACK";
    private const string leaderBoardWhite = "YOUR_LEADERBOARD_ID_WHITE";

    public void LoginGPGS() {
        Social.localUser.Authenticate(success => Debug.Log(success ? "Signed in" : "Sign-in failed"));
    }

    /// <summary>
    /// While signed out, tries to sign in again first.
    /// </summary>
    public bool CheckLogin() {
        if (!Social.localUser.authenticated) {
            LoginGPGS();
        }
        return Social.localUser.authenticated;
    }

    public void UpdateLeaderBoard(int score) { ReportScore(score, leaderBoard); }
    public void UpdateLeaderBoardWithBlack(int score) { ReportScore(score, leaderBoardBlack); }
    public void UpdateLeaderBoardWithWhite(int score) { ReportScore(score, leaderBoardWhite); }

    /// <summary>
    /// Reports the share of the goal, in percent, that the round wins with that colour have reached.
    /// </summary>
    public void UpdateAchievement(bool isBlack, string id, int goal) {
        int won = isBlack ? Singleton.Instance.db.data.wonBlackStone : Singleton.Instance.db.data.wonWhiteStone;
        Social.ReportProgress(id, Mathf.Min(100.0f, won * 100.0f / goal), success => { });
    }

    private void ReportScore(int score, string board) {
        Social.ReportScore(score, board, success => { });
    }
}
