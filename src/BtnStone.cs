/*
 * Turns a press, drag and release on a stone's handle into one shot for the side that the stone's
 * tag picks. A press arms aiming only while the game manager allows it. Drags turn the sign and
 * stretch that side's line along the pull. The release shoots and ends that side's turn, or on a
 * short pull brings back the side's signs and keeps the turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The handle of one stone. Dragging aims as a sling, away from the drag point; letting go shoots
/// with forcePerUnit for each unit of the drag, up to maxDrag. A drag under minDrag shoots nothing.
/// </summary>
public class BtnStone : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Stone stone;
    public float forcePerUnit = 400.0f;
    public float minDrag = 0.5f;
    public float maxDrag = 3.0f;

    private bool isAiming;

    private bool IsMine => stone.CompareTag("OurStone");
    private List<Stone> Side => IsMine ? Stone.gameManager.myStones : Stone.gameManager.comStones;
    private LineRenderer Line => IsMine ? Stone.gameManager.lineRendererPlayer1 : Stone.gameManager.lineRendererPlayer2;

    public void OnPointerDown(PointerEventData eventData) {
        // When the manager is not ready, isAiming stays false, so the drag and release that follow
        // are ignored too.
        if (!Stone.gameManager.isReadyBtnStone) {
            return;
        }
        isAiming = true;
        Stone.gameManager.selectedSign = stone.sign;
        Stone.gameManager.StonesSignOFFWithout(Side, stone);
        Stone.gameManager.StartZoom(true);
    }

    public void OnDrag(PointerEventData eventData) {
        if (!isAiming) {
            return;
        }
        Vector3 pull = Pull(eventData);
        // Atan2(x, z) is the yaw from +z toward +x, so a pull of (1, 0, 0) turns the sign to 90
        // degrees.
        stone.sign.thisT.rotation = Quaternion.Euler(90, Mathf.Atan2(pull.x, pull.z) * Mathf.Rad2Deg, 0);
        Line.gameObject.SetActive(true);
        Line.SetPosition(0, stone.thisT.position);
        Line.SetPosition(1, stone.thisT.position + pull);
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (!isAiming) {
            return;
        }
        isAiming = false;
        Line.gameObject.SetActive(false);
        Stone.gameManager.StartZoom(false);

        Vector3 pull = Pull(eventData);
        if (pull.magnitude < minDrag) {
            Stone.gameManager.StonesSignOnAllWith(Side, stone);
            return;
        }
        // The force grows with the pull only up to maxDrag: a pull of 5 is cut to 3 and gives
        // 1200, while a pull of 1 gives 400.
        stone.Shoot(pull.normalized * Mathf.Min(pull.magnitude, maxDrag) * forcePerUnit);
        Stone.gameManager.StonesSignAll(Side, false);
        Stone.gameManager.StartCoroutine(IsMine ? Stone.gameManager.EndTurnPlayer1() : Stone.gameManager.EndTurnPlayer2());
    }

    private Vector3 Pull(PointerEventData eventData) {
        Vector3 pull = stone.thisT.position - eventData.pointerCurrentRaycast.worldPosition;
        pull.y = 0;
        return pull;
    }
}
