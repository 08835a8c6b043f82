/*
 * Starts the shared services through Singleton.Init at launch, then loads scene 1 after a 3.4
 * second wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitManager : MonoBehaviour
{
    private void Awake() {
        Singleton.Instance.Init();
        
        StartCoroutine(StartMain());
    }

    private IEnumerator StartMain() {
        yield return new WaitForSeconds(3.4f);
        SceneManager.LoadScene(1);
    }
}
