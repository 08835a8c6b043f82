/*
 * Spins a stone's direction sign. When shown, the sign lies flat and takes the y heading of
 * GameManager.selectedSign, or 0 if none is selected, so new signs match the current choice.
 */
using UnityEngine;

public class StoneSign : MonoBehaviour {

    public GameObject thisG;
    public Transform thisT;

    public static GameManager gameManager;

    private void Awake() {
		if(gameManager == null) {
			gameManager = GameObject.Find("Canvas").GetComponent<GameManager>();
		}
	}

    private void OnEnable() {
        if(gameManager.selectedSign != null) {
            thisT.rotation = Quaternion.Euler(90, gameManager.selectedSign.thisT.rotation.eulerAngles.y, 0);
        }
        else {
            thisT.rotation = Quaternion.Euler(90, 0, 0);
        }
    }

    private void Update() {
        thisT.Rotate(Vector3.forward);
    }
}
