using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Loading : MonoBehaviour
{
    public Image loadingBarImage;
    AsyncOperation operation;

    // Use this for initialization
    void Start()
    {
        // The scene is named "MENU" and must appear in the build settings, or nothing loads and
        // the bar stays empty.
        operation = SceneManager.LoadSceneAsync("MENU");
    }

    // Update is called once per frame
    void Update()
    {
        // Progress stops near 0.9 until activation, so the bar does not reach full before the
        // scene switches.
        loadingBarImage.fillAmount = operation.progress;
    }
}
