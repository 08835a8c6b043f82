/*
 * Runs a match in which two sides shoot stones on a board, and the first side to three round wins
 * takes it. The placement panels fill the start-position lists, and EndSetStonesPos then starts
 * ReSetGame, which places the stones and gives the first turn by round parity. Each turn ends with
 * a three-second wait and CheckGameOver, which passes the turn, starts the next round or ends the
 * match. Stone moves stones that leave the board into the death lists, and those lists are emptied
 * back into the live lists before each setup and each round. In Alphago mode an AI plays the com
 * side, and results go to the stored record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// Containers of each side's BtnStone handles, shown or hidden per turn by StartTurnPlayer1,
    /// StartTurnPlayer2 and the TurnStonesParent methods.
    /// </summary>
    public GameObject btnStonesParent1;
    public GameObject btnStonesParent2;

    public GameObject stageToTraining;
    public GameObject stage1;

    public GameObject drawAiLine;

    public Transform parentOfDeathMyStones;
    public Transform parentOfDeathComStones;
    public Transform myCamera;
    public Transform arrow1;
    public Transform arrow2;

    // 전체 돌들
    public List<Stone> myStones;
    public List<Stone> comStones;
    /// <summary>
    /// Stones that left the board, moved here by Stone.Update; StartSetStonesPos and InitStones
    /// empty these lists back into myStones and comStones and re-enable the stones' handles.
    /// </summary>
    public List<Stone> deathMyStones;
    public List<Stone> deathComStones;

    /// <summary>
    /// Start points tapped on the placement panels: GoStoneSetPos fills startPosList1 for comStones
    /// and startPosList2 for myStones, and InitStones reads both by index, so each needs at least
    /// one entry per stone.
    /// </summary>
    public List<Vector3> startPosList1 = new List<Vector3>();
    public List<Vector3> startPosList2 = new List<Vector3>();

    public UIManager uimanager;

    // 돌 궤적 라인렌더러 생성
    public LineRenderer lineRendererPlayer1;
    public LineRenderer lineRendererPlayer2;
    public LineRenderer lineAiAttacker;
    public LineRenderer lineAiTarget;

    // 돌 머터리얼
    public Material materialAttacker;
    public Material materialTarget;
    public Material materialWhite;
    public Material materialBlack;

    // 게임 시작 전 돌 배치 관련 버튼
    public BtnStone[] btnStones1;
    public BtnStone[] btnStones2;

   
    // 상대와의 점수 차 결정
    public int gameCount = 0;
    /// <summary>
    /// Round wins of each side; the first to reach 3 ends the match in CheckGameOver.
    /// </summary>
    public int scorePlayer;
    public int scoreCom;

    /// <summary>
    /// Set when placement is finished and cleared when a match ends.
    /// </summary>
    public bool isReadyBtnStone;

    private AI alphagoAi;
    public bool isGameOver;

    // 돌 이동방향 표시
    public StoneSign selectedSign;

    /// <summary>
    /// Handle of the running zoom coroutine, kept so StartZoom can stop it before starting another.
    /// </summary>
    private Coroutine zoom;

    private void Start() {
        uimanager.SetSoundImg();

        if (Singleton.Instance.gameMode != Singleton.GameMode.Alphago) {
            uimanager.player1.text = "Player1";
            uimanager.player2.text = "Player2";
        }
        
        // Game time advances by a fixed 1/50 s per rendered frame, so the timed waits and physics
        // move the same amount each frame whatever the real frame time.
        Time.captureFramerate = 50;

        alphagoAi = new AI(drawAiLine, lineAiAttacker, lineAiTarget);

        GameStart();
    }
    private void Update() {
        // Escape passes the current panelState to BtnExit: 0 and 1 as they are, and any other
        // value as 2.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(uimanager.panelState == 0) {
                uimanager.BtnExit(0);
            } else if(uimanager.panelState == 1) {
                uimanager.BtnExit(1);
            } else {
                uimanager.BtnExit(2);
            }
        }
    }

    public void GameStart() {
        // Stops every coroutine this component started, such as pending turns, rounds or zooms, so
        // none of them fires into the new setup.
        StopAllCoroutines();
        
        stage1.SetActive(true);
        stageToTraining.SetActive(false);

        StartSetStonesPos();
    }

    /// <summary>
    /// Readies placement: revives dead stones, hides every stone while points are tapped, and opens
    /// the placement panels. Player1's panel opens only outside Alphago mode, where the com side
    /// mirrors player2's points.
    /// </summary>
    public void StartSetStonesPos() {
        // Walks backward because each pass removes the entry it just read; going forward would
        // skip the stone that slides into the freed index.
        for (int i = deathMyStones.Count - 1; i >= 0; i--) {
            deathMyStones[i].isActive = true;
            deathMyStones[i].btnStone.gameObject.SetActive(true);
            myStones.Add(deathMyStones[i]);
            deathMyStones.Remove(deathMyStones[i]);
        }
        for (int i = deathComStones.Count - 1; i >= 0; i--) {
            deathComStones[i].isActive = true;
            deathComStones[i].btnStone.gameObject.SetActive(true);
            comStones.Add(deathComStones[i]);
            deathComStones.Remove(deathComStones[i]);
        }

        for (int i = 0; i < myStones.Count; i++) {
            myStones[i].thisG.SetActive(false);
        }
        for (int i = 0; i < comStones.Count; i++) {
            comStones[i].thisG.SetActive(false);
        }

        startPosList2.Clear();
        uimanager.panelStonePlayer2Pos.SetActive(true);
        if(Singleton.Instance.gameMode != Singleton.GameMode.Alphago) {
            startPosList1.Clear();
            uimanager.panelStonePlayer1Pos.SetActive(true);
        }

        // With false, the check uses the parity before InitStones adds one, so the colors match
        // the round being set up. For a first match, gameCount 0 is even, false == false, and
        // myStones turn black, as they will in round 1.
        SetStonesColor(false);
    }
    /// <summary>
    /// Called by GoStoneSetPos once no placement panel is open.
    /// </summary>
    public void EndSetStonesPos() {
        isReadyBtnStone = true;
        StartCoroutine(ReSetGame());
    }
    public IEnumerator ReSetGame() {
        InitStones();
        // gameCount is 1 only on a match's first round, which skips this pause; later rounds keep
        // the previous result on screen for 1.5 s before the panels are cleared.
        if (gameCount != 1) {
            yield return new WaitForSeconds(1.5f);
        }
        uimanager.PanelMatchResult(false);
        uimanager.PanelMatchDraw(false);
        uimanager.OpenPanelMatch();
        yield return new WaitForSeconds(1.5f);
        uimanager.PanelMatch(false);
 
        StartGame();
    }
    private void StartGame() {
        
        // Odd rounds open with player1 and the myStones side, which SetStonesColor makes black.
        // Even rounds open with the com side, played by the AI in Alphago mode or by player2 in VS
        // mode.
        if (CheckOddGame()) {
            StartTurnPlayer1();
            uimanager.TurnPlayerColor();
        }
        else {
            uimanager.TurnComColor();
            if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
                StartCoroutine(TurnAlphago());
            }
            else if(Singleton.Instance.gameMode == Singleton.GameMode.VS) {
                StartTurnPlayer2();
            }
        }
        
    }

    private IEnumerator TurnAlphago() {
        // The AI gets the current live lists on each turn, because stones leave those lists as
        // they are knocked off the board.
        alphagoAi.Init(comStones, myStones);

        yield return StartCoroutine(alphagoAi.Calculate());

        // Gives the shot's stones three seconds to move, and Stone.Update time to remove any that
        // leave the board, before CheckGameOver counts the lists.
        yield return new WaitForSeconds(3.0f);

        // A true result means CheckGameOver has already started the next round or ended the match,
        // so no turn is handed over.
        if (!CheckGameOver()) {
            uimanager.TurnPlayerColor();
            StartTurnPlayer1();
        }
    }

    private void StartTurnPlayer1() {
        TurnStonesParent1(true);
        TurnStonesParent2(false);
        // Shows the direction signs on all of this side's stones for its turn.
        StonesSignAll(myStones,true);
    }
    /// <summary>
    /// Coroutine for the caller to start after player1's shot: it hides player1's handles at once,
    /// then passes the turn after the same three-second delay used by TurnAlphago.
    /// </summary>
    public IEnumerator EndTurnPlayer1() {
        TurnStonesParent1(false);

        yield return new WaitForSeconds(3.0f);
        if(!CheckGameOver()) {
            uimanager.TurnComColor();
            if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
                StartCoroutine(TurnAlphago());
            }
            else {
                StartTurnPlayer2();
            }
        }
    }

    private void StartTurnPlayer2() {
        TurnStonesParent1(false);
        TurnStonesParent2(true);
        StonesSignAll(comStones,true);
    }
    /// <summary>
    /// Same pattern as EndTurnPlayer1 for the com side in VS mode; the turn always returns to
    /// player1.
    /// </summary>
    public IEnumerator EndTurnPlayer2() {
        TurnStonesParent2(false);
        yield return new WaitForSeconds(3.0f);
        if(!CheckGameOver()) {
            uimanager.TurnPlayerColor();
            StartTurnPlayer1();
        }
    }

    /// <summary>
    /// Leaving while a match is running counts as one lost round and one lost match in the stored
    /// record; both writes happen only in Alphago mode.
    /// </summary>
    private void OnApplicationQuit() {
        if(!isGameOver) {
            LostPlayer();
            LostBestOfFive();
        }
    }

    #region private method
    /// <summary>
    /// Only one zoom runs at a time: the running one is stopped first, so two coroutines never move
    /// the camera in opposite directions.
    /// </summary>
    public void StartZoom(bool isZoomIn) {
        if(zoom != null) {
            StopCoroutine(zoom);
        }
        if(isZoomIn) {
            zoom = StartCoroutine(ZoomIn());
        } else {
            zoom = StartCoroutine(ZoomOut());
        }
    }

    /// <summary>
    /// Lowers the camera by 0.4 after each 0.01 s wait until its height is at most 16, then snaps
    /// it to 16; x and z are set to 0 on every step. From 25 this takes 23 steps: after 22 the
    /// height is 16.2, and step 23 reaches 15.8, which ends the loop.
    /// </summary>
    public IEnumerator ZoomIn() {
        while(myCamera.position.y > 16.0f) {
            yield return new WaitForSeconds(0.01f);
            myCamera.position = new Vector3(0,myCamera.position.y - 0.4f, 0);
        }
        myCamera.position = new Vector3(0,16,0);
    }
    
    /// <summary>
    /// Mirror of ZoomIn, moving upward to a height of 25.
    /// </summary>
    public IEnumerator ZoomOut() {
        while(myCamera.position.y < 25.0f) {
            yield return new WaitForSeconds(0.01f);
            myCamera.position = new Vector3(0,myCamera.position.y + 0.4f, 0);
        }
        myCamera.position = new Vector3(0,25,0);
    }

    /// <summary>
    /// Prepares a round: resets the score after a finished match, counts the round, clears the AI's
    /// picks, revives dead stones, colors both sides and places every stone at rest on its start
    /// point.
    /// </summary>
    private void InitStones() {
        // Scores reset only here, on the first round after a finished match; until then the final
        // score stays in the UI.
        if(isGameOver) {
            isGameOver = false;
            
            scoreCom = 0;
            scorePlayer = 0;
            gameCount = 0;

            uimanager.UpdateComScore(scoreCom);
            uimanager.UpdatePlayerScore(scorePlayer);
        }
        gameCount++;
        TurnStonesParent1(false);
        TurnStonesParent2(false);


        // Clears the AI's attacker and target from the previous round.
        alphagoAi.resultOfCheck.SetAttacker(null);
        alphagoAi.resultOfCheck.SetTarget(null);
        
        for (int i = deathMyStones.Count - 1; i >= 0; i--) {
            deathMyStones[i].isActive = true;
            deathMyStones[i].btnStone.gameObject.SetActive(true);
            myStones.Add(deathMyStones[i]);
            deathMyStones.Remove(deathMyStones[i]);
        }
        for (int i = deathComStones.Count - 1; i >= 0; i--) {
            deathComStones[i].isActive = true;
            deathComStones[i].btnStone.gameObject.SetActive(true);
            comStones.Add(deathComStones[i]);
            deathComStones.Remove(deathComStones[i]);
        }
        
        // Called after gameCount++, so true compares against the round just counted: round 1 is
        // odd, true == true, and myStones are black; in round 2 they are white.
        SetStonesColor(true);
 
        // 시작되면 돌 위치 이동
        for (int i = 0; i < myStones.Count; i++) {
            myStones[i].gameObject.SetActive(true);
            myStones[i].thisR.velocity = Vector3.zero;
            myStones[i].thisT.rotation = Quaternion.Euler(Vector3.zero);
            myStones[i].thisT.position = startPosList2[i];

            comStones[i].gameObject.SetActive(true);
            comStones[i].thisR.velocity = Vector3.zero;
            comStones[i].thisT.rotation = Quaternion.Euler(Vector3.zero);

            // In Alphago mode the com side uses player2's points turned half a turn about the
            // vertical axis through the origin: (2, 0.5, -3) becomes (-2, 0.5, 3).
            if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
                Vector3 temp = startPosList2[i];
                temp = new Vector3(-temp.x, temp.y, -temp.z);
                comStones[i].thisT.position = temp;
            }            
            else {
                comStones[i].thisT.position = startPosList1[i];
            }
        }
    }

    /// <summary>
    /// Gives each side its round color and stores it as materialDefault, which Stone.UnSelected
    /// restores after a highlight; the UI side markers follow the same colors.
    /// </summary>
    public void SetStonesColor(bool isRoundCounted) {
        for (int i = 0; i < myStones.Count; i++) {
            if (CheckOddGame() == isRoundCounted) {
                myStones[i].thisM.material = materialBlack;
                comStones[i].thisM.material = materialWhite;
                myStones[i].materialDefault = materialBlack;
                comStones[i].materialDefault = materialWhite;
                uimanager.stonePlayer.color = Color.black;
                uimanager.stoneCom.color = Color.white;
            }
            else {
                myStones[i].thisM.material = materialWhite;
                comStones[i].thisM.material = materialBlack;
                myStones[i].materialDefault = materialWhite;
                comStones[i].materialDefault = materialBlack;
                uimanager.stonePlayer.color = Color.white;
                uimanager.stoneCom.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Ends the round when either live list is empty: if both are empty it is a draw with no point,
    /// otherwise the side with stones left scores. Draws add nothing, so a match can run past five
    /// rounds. Returns true whenever the round ended, so callers do not hand the turn over.
    /// </summary>
    private bool CheckGameOver() {
        if (myStones.Count == 0 || comStones.Count == 0) {
            if (myStones.Count == 0 && comStones.Count == 0) {                
                DrawGame();
            }
            else if (myStones.Count == 0) {
                scoreCom++;
                uimanager.UpdateComScore(scoreCom);

                LostPlayer();
                uimanager.PanelMatchResult(1,true); // com이 이겼습니다.
                Singleton.Instance.audioManager.RoundLose();
            }
            else {
                scorePlayer++;
                uimanager.UpdatePlayerScore(scorePlayer);

                WonPlayer();
                uimanager.PanelMatchResult(2,true); // 플레이어가 이겼습니다.
                Singleton.Instance.audioManager.RoundWin();
            }
            // Three wins end the match; otherwise the next round starts from the same start
            // points, with no new placement.
            if (scoreCom == 3) {
                Singleton.Instance.audioManager.MatchLose();
                isGameOver = true;
                uimanager.PanelResult(true); // 상대가 이겼습니다.
                isReadyBtnStone = false;
                LostBestOfFive();
            } else if (scorePlayer == 3) {
                Singleton.Instance.audioManager.MatchWin();
                isReadyBtnStone = false;
                isGameOver = true;
                uimanager.PanelResult(true);
                WonBestOfFive();
            } else {
                StartCoroutine(ReSetGame());
            }
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Stored and reported only in Alphago mode; the leaderboard receives the total number of
    /// matches won.
    /// </summary>
    private void WonBestOfFive() {
        if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
            Singleton.Instance.db.data.wonBestFive++;
            Singleton.Instance.db.SaveAll();
            Singleton.Instance.gpgsManager.UpdateLeaderBoard(Singleton.Instance.db.data.wonBestFive);
        }
    }

    private void LostBestOfFive() {
        if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
            Singleton.Instance.db.data.lostBestFive++;
            Singleton.Instance.db.SaveAll();
        }
    }

    /// <summary>
    /// In Alphago mode the draw is recorded under the player's color for the round, which is black
    /// on odd rounds as SetStonesColor assigns it.
    /// </summary>
    private void DrawGame() {
        Singleton.Instance.audioManager.RoundDraw();
        uimanager.PanelMatchDraw(true);
        
        if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
            if(CheckOddGame()) {
                Singleton.Instance.db.data.drawBalckStone++;
            }
            else {
                Singleton.Instance.db.data.drawWhiteStone++;
            }
            Singleton.Instance.db.SaveAll();
        }
    }

    /// <summary>
    /// Records the round loss under the player's color, which is black on odd rounds.
    /// </summary>
    private void LostPlayer() {
        if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
            if(CheckOddGame()) {
                Singleton.Instance.db.data.lostBlackStone++;
            }
            else {
                Singleton.Instance.db.data.lostWhiteStone++;        
            }
            Singleton.Instance.db.SaveAll();     
        }
    }

    /// <summary>
    /// Records the round win under the player's color, then reports the new total to that color's
    /// leaderboard.
    /// </summary>
    private void WonPlayer() {
        if(Singleton.Instance.gameMode == Singleton.GameMode.Alphago) {
            if(CheckOddGame()) {
                Singleton.Instance.db.data.wonBlackStone++;
                Singleton.Instance.gpgsManager.UpdateAchievement(true,"YOUR_ACHIEVEMENT_ID_BLACK_1",5);
                Singleton.Instance.gpgsManager.UpdateAchievement(true,"YOUR_ACHIEVEMENT_ID_BLACK_2",20);
                Singleton.Instance.gpgsManager.UpdateAchievement(true,"YOUR_ACHIEVEMENT_ID_BLACK_3",50);
                Singleton.Instance.gpgsManager.UpdateLeaderBoardWithBlack(Singleton.Instance.db.data.wonBlackStone);
            }
            else {
                Singleton.Instance.db.data.wonWhiteStone++;
                Singleton.Instance.gpgsManager.UpdateAchievement(false,"YOUR_ACHIEVEMENT_ID_WHITE_1",5);
                Singleton.Instance.gpgsManager.UpdateAchievement(false,"YOUR_ACHIEVEMENT_ID_WHITE_2",20);
                Singleton.Instance.gpgsManager.UpdateAchievement(false,"YOUR_ACHIEVEMENT_ID_WHITE_3",50);
                Singleton.Instance.gpgsManager.UpdateLeaderBoardWithWhite(Singleton.Instance.db.data.wonWhiteStone);
            }
            Singleton.Instance.db.SaveAll(); 
        }  
    }

    /// <summary>
    /// Bit test for odd numbers: 1, 3 and 5 give true; 0, 2 and 4 give false.
    /// </summary>
    private bool CheckOddGame() {
        return (gameCount & 1) == 1;
    }

    public void StonesSignAll(List<Stone> stones, bool isOn) {
        for (int i = 0; i < stones.Count; i++) {
            stones[i].SwitchSign(isOn);
        }
    }
    /// <summary>
    /// Turns on every sign in the list and aligns it to selectedSign, which must be set before this
    /// call.
    /// </summary>
    public void StonesSignOnAllWith(List<Stone> stones, Stone stone) {
        for (int i = 0; i < stones.Count; i++) {
            stones[i].SwitchSign(true);
            stones[i].sign.thisT.rotation = selectedSign.thisT.rotation;
        }
    }
    /// <summary>
    /// Hides every sign except the given stone's; the comparison is by reference.
    /// </summary>
    public void StonesSignOFFWithout(List<Stone> stones, Stone stone) {
        for (int i = 0; i < stones.Count; i++) {
            if (stones[i] != stone) {
                stones[i].SwitchSign(false);
            }
        }
    }

    public void TurnStonesParent1(bool isOn) {
        btnStonesParent1.SetActive(isOn);
    }

    public void TurnStonesParent2(bool isOn) {
        btnStonesParent2.SetActive(isOn);
    }
    #endregion
}

/// <summary>
/// The handler on a placement panel: each tap adds its board point to the panel's start list
/// (panelStonePlayer1Pos: startPosList1, panelStonePlayer2Pos: startPosList2). With a point for each
/// stone the panel closes, and once no placement panel is open the round is set up.
/// </summary>
public class GoStoneSetPos : MonoBehaviour, IPointerClickHandler {
    public GameManager gameManager;
    public bool isPlayer1;

    public void OnPointerClick(PointerEventData eventData) {
        List<Vector3> startPosList = isPlayer1 ? gameManager.startPosList1 : gameManager.startPosList2;
        // Stores the raycast hit point, the spot on whatever surface the pointer struck.
        startPosList.Add(eventData.pointerCurrentRaycast.worldPosition);
        // Player1's panel counts against comStones and player2's against myStones, matching how
        // InitStones reads the lists.
        if (startPosList.Count == (isPlayer1 ? gameManager.comStones : gameManager.myStones).Count) {
            gameObject.SetActive(false);
            if (!gameManager.uimanager.panelStonePlayer1Pos.activeSelf && !gameManager.uimanager.panelStonePlayer2Pos.activeSelf) {
                gameManager.EndSetStonesPos();
            }
        }
    }
}
