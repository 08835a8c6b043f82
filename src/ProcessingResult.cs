/*
 * Shows one skill check's outcome as a light: gray after Init, green for success, red for failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProcessingResult : MonoBehaviour
{
    public Image imageLight;
    public Text text;

    public void Init() {
        imageLight.color = Color.gray;
    }

    public void ApplyResult(bool result) {
        if(result) {
            imageLight.color = Color.green;
        }
        else {
            imageLight.color = Color.red;
        }
    }
}
