/*
 * Shows match chat in two places: a scrolling list of rows built from chatBarPrefab under content,
 * and short-lived bubbles placed on each player's seat anchor, picked by player index. Typed text
 * is sent through MultiplayerManager and shown both as a list row and as a bubble. Incoming text
 * goes into the list at once if chatPanel is open; otherwise a bubble is shown and the text is
 * queued until HandlePendingMessage runs. Quick messages and emojis share one id: ids of 20 or
 * more select emojis[id - 20] and lower ids select staticChatBubble[id]. Each bubble is destroyed
 * after five seconds, and a new bubble for a seat first destroys the older one tracked for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a bubble object with the seat index it belongs to.
/// </summary>
[SerializeField]
public class ChatBubble
{
    public GameObject _gameObject;
    public int _playerIndex;

    public ChatBubble(GameObject go, int index)
    {
        _gameObject = go;
        _playerIndex = index;
    }
}

/// <summary>
/// Pairs a bubble object with its seat index; _userChatEmoji uses this to find and replace a seat's
/// previous bubble.
/// </summary>
[SerializeField]
public class ChatEmoji
{
    public GameObject _gameObject;
    public int _playerIndex;

    public ChatEmoji(GameObject go, int index)
    {
        _gameObject = go;
        _playerIndex = index;
    }
}

public class ChatManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other code can reach the chat through ChatManager.instance.
    /// </summary>
    public static ChatManager instance = null;

    public GameObject chatPanel;
    public GameObject emojiPanel;
    public Transform content;
    public GameObject chatBarPrefab;
    public Sprite user1Sprite;
    public Sprite user2Sprite;

    public Color user1ImageColor;
    public Color user2ImageColor;

    public Sprite user1ChatBarSprite;
    public Sprite user2ChatBarSprite;
    public Sprite leftBarSprite;
    public Sprite rightBarSprite;

    private VerticalLayoutGroup verticalLayoutGroup;
    /// <summary>
    /// Holds "0" or "1" for the side of the last row added.
    /// </summary>
    private string lastUser;
    /// <summary>
    /// This list and pendingMessagePlayerIndex run in parallel: the same index holds a queued
    /// message and its sender, and both are cleared together.
    /// </summary>
    private List<string> pendingMessage = new List<string>();
    private List<int> pendingMessagePlayerIndex = new List<int>();

    private List<GameObject> chatBubbles = new List<GameObject>();


    public Color textColor;

    [Header("Chat Bubble")]
    #region  Chat Bubble
    public Transform[] _chatBubbleParent;
    /// <summary>
    /// Alternative seat anchors, copied over _chatBubbleParent in a two-player game.
    /// </summary>
    public Transform[] _tempChatBubbleParent;
    #endregion

    [Header("Emoji")]
    #region  Emoji
    public string[] staticChatBubble;
    public Sprite[] emojis;
    public GameObject _emojiImagePrefab;
    public GameObject _emojiMsgPrefab;
    public GameObject _emojiChatPrefab;
    public Transform[] _chatEmojiParent;
    public Transform[] _tempChatEmojiParent;

    /// <summary>
    /// Holds the local player's current bubble, replaced whenever the player shows a new one.
    /// </summary>
    private List<GameObject> _userEmoji = new List<GameObject>();
    private List<GameObject> _opponentEmoji = new List<GameObject>();
    private List<ChatBubble> _userChatBubble = new List<ChatBubble>();
    /// <summary>
    /// Bubbles from other players and typed opponent text, at most one live entry per seat after
    /// each replacement loop.
    /// </summary>
    private List<ChatEmoji> _userChatEmoji = new List<ChatEmoji>();
    #endregion


    private void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Its padding is used later to right-align opponent rows.
        verticalLayoutGroup = content.GetComponent<VerticalLayoutGroup>();   

        ManageParentAndColor();
    }

    void ManageParentAndColor()
    {
        // Array.Copy takes as many entries as the target has, so each temp array must be at least
        // as long as its target; with 4 anchors, all 4 are replaced.
        if (PlayerPrefs.GetInt("NoOfPlayers") == 2)
        {
            System.Array.Copy(_tempChatBubbleParent, _chatBubbleParent, _chatBubbleParent.Length);
            System.Array.Copy(_tempChatEmojiParent, _chatEmojiParent, _chatEmojiParent.Length);
        }
    }

    public void InputComplete(InputField chatInput)
    {
        // Text of 0 or 1 characters is neither sent nor cleared.
        if (chatInput.text.Length > 1)
        {
            MultiplayerManager.instance.SendUserChat(chatInput.text);
            // The local seat is the position of PEER_ID in currentPlayerTurnMap, and "~0" marks
            // the row as the user's own.
            StartCoroutine(ShowUserMsgCoroutine(System.Array.IndexOf(MultiplayerManager.instance.currentPlayerTurnMap, MultiplayerManager.PEER_ID), chatInput.text + "~0"));
            ShowMyMsgBubble(System.Array.IndexOf(MultiplayerManager.instance.currentPlayerTurnMap, MultiplayerManager.PEER_ID), chatInput.text);
            chatInput.text = string.Empty;
        }
    }

    public void OpponentMessageRecieved(int playerIndex, string message)
    {
        // With the panel open, the row is built now; otherwise only the seat bubble shows and the
        // text waits in the queue.
        if (chatPanel.activeSelf)
        {
            StartCoroutine(ShowUserMsgCoroutine(playerIndex, message + "~1"));
        }
        else
        {
            ShowUserMsgBubble(playerIndex, message);

            pendingMessage.Add(message);
            pendingMessagePlayerIndex.Add(playerIndex);
        }
    }

    public void OpponentEmojiIDRecieved(int playerIndex, int emojiID)
    {
        // Example: id 23 shows emojis[3], while id 4 shows staticChatBubble[4].
        if(emojiID >= 20)    //Emoji
        {
            GameObject temp = Instantiate(_emojiImagePrefab, Vector3.zero, Quaternion.identity);
            temp.transform.SetParent(_chatEmojiParent[playerIndex].transform, false);
            // The alpha of 0.5 makes the bubble background half transparent.
            temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);

            // Bubbles at seats 1 and 2 are turned 180 degrees, and the first child is turned back
            // so its content stays upright.
            if (playerIndex == 1 || playerIndex == 2)
            {
                temp.transform.Rotate(new Vector3(0, 0, 180));
                temp.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, -180));
            }

            temp.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = emojis[emojiID - 20];

            // Drops entries whose object is already destroyed, which Unity compares equal to null,
            // and destroys this seat's older bubble; i-- after each removal stops the next entry
            // from being skipped.
            for (int i = 0; i < _userChatEmoji.Count; i++)
            {
                if (_userChatEmoji[i]._gameObject == null)
                {
                    _userChatEmoji.RemoveAt(i);
                    i--;
                    continue;
                }

                if (_userChatEmoji[i]._playerIndex == playerIndex)
                {
                    ChatEmoji chat = _userChatEmoji[i];
                    _userChatEmoji.Remove(chat);
                    Destroy(chat._gameObject);
                    i--;
                }
            }
            _userChatEmoji.Add(new ChatEmoji(temp, playerIndex));

            // The entry stays in the list after this timed destroy until a later loop drops it as
            // null.
            Destroy(temp, 5f);

        }
        else    //Chat 
        {
            GameObject temp = Instantiate(_emojiMsgPrefab, Vector3.zero, Quaternion.identity);
            temp.transform.SetParent(_chatEmojiParent[playerIndex].transform, false);
            temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);

            if (playerIndex == 1 || playerIndex == 2)
            {
                temp.transform.Rotate(new Vector3(0, 0, 180));
                temp.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, -180));
            }

            // Ids below 20 index the fixed quick messages.
            temp.transform.GetChild(0).GetComponent<Text>().text = staticChatBubble[emojiID];

            for (int i = 0; i < _userChatEmoji.Count; i++)
            {
                if (_userChatEmoji[i]._gameObject == null)
                {
                    _userChatEmoji.RemoveAt(i);
                    i--;
                    continue;
                }

                if (_userChatEmoji[i]._playerIndex == playerIndex)
                {
                    ChatEmoji chat = _userChatEmoji[i];
                    _userChatEmoji.Remove(chat);
                    Destroy(chat._gameObject);
                    i--;
                }
            }
            _userChatEmoji.Add(new ChatEmoji(temp, playerIndex));

            Destroy(temp, 5f);

        }

        // The pop-up sound plays for both emojis and quick messages.
        SoundsManager.instance.PlayChatPopUp();
    }

    public void HandlePendingMessage()
    {
        // Queued messages are replayed in arrival order as opponent rows, and the queue is then
        // emptied.
        for (int i = 0; i < pendingMessage.Count; i++)
        {
            StartCoroutine(ShowUserMsgCoroutine(pendingMessagePlayerIndex[i], pendingMessage[i] + "~1"));
        }

        pendingMessage.Clear();
        pendingMessagePlayerIndex.Clear();
    }

    /// <summary>
    /// msg must look like "text~0" or "text~1"; the part after the last tilde chooses the side,
    /// so the text may hold tildes, and a message with no tilde would fail at the split.
    /// </summary>
    IEnumerator ShowUserMsgCoroutine(int playerIndex, string msg)
    {
        GameObject chatObj = Instantiate(chatBarPrefab, Vector3.zero, Quaternion.identity);
        chatObj.transform.SetParent(content.transform, false);
        chatObj.SetActive(true);

        ChatListObject clb = chatObj.GetComponent<ChatListObject>();

        // Split the text from the sender flag
        string[] split = { msg.Substring(0, msg.LastIndexOf('~')), msg.Substring(msg.LastIndexOf('~') + 1) };
        msg = split[0];

        clb.parentText.text = msg;
        clb.childText.color = textColor;

        // Waits one frame so the layout can size the row around parentText before its rect is
        // read.
        yield return new WaitForEndOfFrame();

        float height = chatObj.GetComponent<RectTransform>().rect.height;
        float width = chatObj.GetComponent<RectTransform>().rect.width;
        // Example: a 200 by 40 row gets a 205 by 46 bar behind it.
        clb.chatbarImage.rectTransform.sizeDelta = new Vector2(width + 5f, height + 6f);
        clb.childText.rectTransform.sizeDelta = new Vector2(width, height);
        clb.childText.text = msg;

        // Message from USER
        if (split[1] == "0")
        {
            clb.chatbarImage.color = new Color(user1ImageColor.r, user1ImageColor.g, user1ImageColor.b, 1);

            clb.userImage.sprite = user1Sprite;
            clb.userImage.color = GlobalStorage.instance.playerColors[playerIndex];
            clb.chatbarImage.sprite = leftBarSprite;
            clb.userImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-26, clb.userImage.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
            clb.chatbarImage.rectTransform.anchoredPosition = new Vector2(-3, clb.chatbarImage.rectTransform.anchoredPosition.y);
            lastUser = "0";

            // Sending an own message closes the chat panel.
            chatPanel.SetActive(false);
        }
        // Message from opponent
        else if (split[1] == "1")
        {
            // Alpha 0 hides parentText, which only sizes the row; childText shows the message.
            clb.parentText.color = new Color(user1ImageColor.r, user1ImageColor.g, user1ImageColor.b, 0);
            clb.chatbarImage.color = new Color(user2ImageColor.r, user2ImageColor.g, user2ImageColor.b, 1);
            clb.userImage.sprite = user2Sprite;
            clb.userImage.color = GlobalStorage.instance.playerColors[playerIndex];
            clb.chatbarImage.sprite = rightBarSprite;
            // x = content width minus left and right padding minus row width; with 500, 10 + 10
            // and 200 that is 280, putting the bar against the right edge.
            clb.chatbarImage.rectTransform.anchoredPosition = new Vector2(content.GetComponent<RectTransform>().rect.width - (verticalLayoutGroup.padding.left + verticalLayoutGroup.padding.right) - chatObj.GetComponent<RectTransform>().rect.width, clb.chatbarImage.rectTransform.anchoredPosition.y);
            // The avatar sits 27 units past the text's right end; with bar x 280 and text width
            // 180 that is 487.
            clb.userImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(clb.chatbarImage.rectTransform.anchoredPosition.x + clb.parentText.rectTransform.rect.width + 27, clb.userImage.transform.parent.GetComponent<RectTransform>().anchoredPosition.y);
            lastUser = "1";
        }
    }

    /// <summary>
    /// Bubble for another player's typed text, using the same one-per-seat replacement as the emoji
    /// bubbles.
    /// </summary>
    public void ShowUserMsgBubble(int playerIndex, string msg)
    {
        GameObject temp = Instantiate(_emojiChatPrefab, Vector3.zero, Quaternion.identity);
        temp.transform.SetParent(_chatBubbleParent[playerIndex].transform, false);
        temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);

        if (playerIndex == 1 || playerIndex == 2)
        {
            temp.transform.Rotate(new Vector3(0, 0, 180));
            temp.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, -180));
        }

        temp.transform.GetChild(0).GetComponent<Text>().text = msg;

        for (int i = 0; i < _userChatEmoji.Count; i++)
        {
            if (_userChatEmoji[i]._gameObject == null)
            {
                _userChatEmoji.RemoveAt(i);
                i--;
                continue;
            }

            if (_userChatEmoji[i]._playerIndex == playerIndex)
            {
                ChatEmoji chat = _userChatEmoji[i];
                _userChatEmoji.Remove(chat);
                Destroy(chat._gameObject);
                i--;
            }
        }

        _userChatEmoji.Add(new ChatEmoji(temp, playerIndex));

        Destroy(temp, 5);

        SoundsManager.instance.PlayChatPopUp();
    }

    /// <summary>
    /// The local player's own bubble is never rotated and is tracked in _userEmoji rather than
    /// _userChatEmoji.
    /// </summary>
    public void ShowMyMsgBubble(int playerIndex, string msg)
    {
        GameObject temp = Instantiate(_emojiChatPrefab, Vector3.zero, Quaternion.identity);
        temp.transform.SetParent(_chatBubbleParent[playerIndex].transform, false);
        temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);
        temp.transform.GetChild(0).GetComponent<Text>().text = msg;

        // Removes and destroys earlier entries from _userEmoji before the new bubble is added.
        for (int i = 0; i < _userEmoji.Count; i++)
        {
            if (_userEmoji[i] == null)
            {
                _userEmoji.RemoveAt(i);
                continue;
            }

            GameObject _emoji = _userEmoji[i];
            _userEmoji.Remove(_emoji);
            Destroy(_emoji);
        }
        _userEmoji.Add(temp);

        Destroy(temp, 5f);
    }

    public void ChatButtonClicked()
    {
        // The clicked button's GameObject name must be its numeric id; Convert.ToInt32 throws
        // FormatException for any other name.
        int buttonNumber = System.Convert.ToInt32(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
        int playerIndex = System.Array.IndexOf(MultiplayerManager.instance.currentPlayerTurnMap, MultiplayerManager.PEER_ID);

        // The id is sent before the bubble is shown locally, and the emoji panel closes after each
        // pick.
        MultiplayerManager.instance.SendUserEmoji(buttonNumber);

        emojiPanel.SetActive(false);

        if (buttonNumber >= 20)
        {
            GameObject temp = Instantiate(_emojiImagePrefab, Vector3.zero, Quaternion.identity);
            temp.transform.SetParent(_chatEmojiParent[playerIndex].transform, false);
            temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);
            temp.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = emojis[buttonNumber - 20];
            for (int i = 0; i < _userEmoji.Count; i++)
            {
                if (_userEmoji[i] == null)
                {
                    _userEmoji.RemoveAt(i);
                    continue;
                }

                GameObject _emoji = _userEmoji[i];
                _userEmoji.Remove(_emoji);
                Destroy(_emoji);
            }
            _userEmoji.Add(temp);
            Destroy(temp, 5f);
        }
        else
        {
            GameObject temp = Instantiate(_emojiMsgPrefab, Vector3.zero, Quaternion.identity);
            temp.transform.SetParent(_chatEmojiParent[playerIndex].transform, false);
            temp.GetComponent<Image>().color = new Color(255, 255, 255, .5f);
            temp.transform.GetChild(0).GetComponent<Text>().text = staticChatBubble[buttonNumber];

            for (int i = 0; i < _userEmoji.Count; i++)
            {
                if (_userEmoji[i] == null)
                {
                    _userEmoji.RemoveAt(i);
                    continue;
                }

                GameObject _emoji = _userEmoji[i];
                _userEmoji.Remove(_emoji);
                Destroy(_emoji);
            }
            _userEmoji.Add(temp);
            Destroy(temp, 5f);
        }
    }
}
