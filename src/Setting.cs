/*
 * Opens and closes the settings panel from two button handlers.
 */
using UnityEngine;

public class Setting : MonoBehaviour
{
	public GameObject panelSetting;

	public void BtnSetting() {
		panelSetting.SetActive(true);
	}
	public void BtnCloseSetting() {
		panelSetting.SetActive(false);
	}
}
