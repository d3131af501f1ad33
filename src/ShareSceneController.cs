using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class ShareSceneController : MonoBehaviour
{

    /// <summary>
    /// Shares a fixed test string through the ShareBunch instance.
    /// </summary>
    public void Share()
    {
        ShareBunch.GetInstance().ShareText("Native Sharing Test");
    }


}
