/*
 * Every public method passes its own clip to Play, which checks isSoundOn before handing it to the
 * one AudioSource, so this flag silences all eight sounds at once.
 */
using UnityEngine;

/// <summary>
/// Kept across scenes. Each call plays its own clip, unless the sound is switched off.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip clickBtn, shootStone, colliderStone, roundWin, roundLose, roundDraw, matchWin, matchLose;
    /// <summary>
    /// UIManager.BtnSound flips this before playing its click, so the click is heard only when
    /// sound is being switched on.
    /// </summary>
    public bool isSoundOn = true;

    private void Awake() {
        DontDestroyOnLoad(gameObject);
    }

    private void Play(AudioClip clip) {
        if (isSoundOn) {
            audioSource.PlayOneShot(clip);
        }
    }

    public void ClickBtn() { Play(clickBtn); }
    public void ShootStone() { Play(shootStone); }
    public void ColliderStone() { Play(colliderStone); }
    public void RoundWin() { Play(roundWin); }
    public void RoundLose() { Play(roundLose); }
    public void RoundDraw() { Play(roundDraw); }
    public void MatchWin() { Play(matchWin); }
    public void MatchLose() { Play(matchLose); }
}
