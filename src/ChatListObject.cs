/*
 * Holds the parts of one chat row that ChatManager fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatListObject : MonoBehaviour
{
    public Text parentText;
    public Image chatbarImage;
    public Text childText;
    public Image userImage;

}
