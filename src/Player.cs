/*
 * Controls one board token. While it is selectable it spins, is enlarged and can be tapped, and
 * taps go to GameBoardManager. Its step index tracks its place on a per-class path in
 * GlobalStorage. GameBoardManager drives turns through StartRotatingChip and StopRotatingChip, and
 * Update reacts to isRotating every frame. When sent home, ResetPlayer walks the token back step
 * by step, while ResetPlayerOnLeft moves it at once. In GameType 3, taps and resets are also sent
 * through MultiplayerManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Player : MonoBehaviour
{

    [HideInInspector]
    public bool isOutOfStartBox = true;

    /// <summary>
    /// Steps taken along the path; 0 means the token sits at its start position.
    /// </summary>
    int positionIndex;
    Vector3 intialPosition;//Intial Position of chip on start box
    public Vector3 basePosition; //Last safepoint and initial position before each turn
    public bool isOnSafePosition; //When player reach safe position, player cannot be killed
    public bool isOnFinalPos;     //Reach already to final position
    public bool isMovable;        //Player can touch it.
    public bool isRotating;       //Player is rotating after his turn

    GameObject chipToRotate;     //Gameobject which need to be rotated
    GameObject colorDot;
    bool isScaleChanged;
    public int playerClass;
    public int playerId;

    /// <summary>
    /// Set while the token is shown enlarged for its turn; pastScale keeps the size to restore.
    /// </summary>
    bool wasScaleDown;
    float pastScale;

    BoxCollider2D playerCollider;
    /// <summary>
    /// Mirrors playerCollider.enabled, so Update switches the collider only when isRotating
    /// changes.
    /// </summary>
    bool isColliderEnabled;
    // Use this for initialization
    void Awake()
    {
        // Child 0 is the part that spins and child 2 the colored dot. The collider starts off, so
        // the token can't be tapped until it rotates.
        chipToRotate = transform.GetChild(0).gameObject;
        colorDot = transform.GetChild(2).gameObject;
        playerCollider = GetComponent<BoxCollider2D>();
        playerCollider.enabled = false;
    }
    void Start()
    {

    }


    void OnMouseDown()
    {
        // A tap counts only while the token is selectable, no token has been tapped yet this turn
        // and the pointer is not over UI.
        if (isRotating && !GameBoardManager.isAnyPlayerTapped && !EventSystem.current.IsPointerOverGameObject())
        {
            // In GameType 3 the move is sent only for a class 0 token on the local turn. The value
            // sent is the cowry count plus the current index.
            if (PlayerPrefs.GetInt("GameType") == 3 && playerClass == 0 && MultiplayerManager.PEER_ID == MultiplayerManager.TURN_ID && isOutOfStartBox)
            {
                MultiplayerManager.instance.SendTokenData(playerId, TalbeNoUtilities.GetCountOfCowryFromIntArrays(GameBoardManager.currentCowryFaceArray) + GetPositionIndex());
            }

            if (PlayerPrefs.GetInt("GameType") == 3 && playerClass == 0)
            {
                if (MultiplayerManager.PEER_ID == MultiplayerManager.TURN_ID)
                {
                    // Setting isAnyPlayerTapped first stops another token's tap from also acting
                    // on this turn.
                    GameBoardManager.isAnyPlayerTapped = true;
                    GameBoardManager.instance.PerformMyTurn(gameObject);
                }
            }
            else if (PlayerPrefs.GetInt("GameType") == 2 || PlayerPrefs.GetInt("GameType") == 1)
            {
                GameBoardManager.isAnyPlayerTapped = true;
                GameBoardManager.instance.PerformMyTurn(gameObject);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (isRotating)
        {
            chipToRotate.transform.Rotate(Vector3.forward * Time.deltaTime * 200);//Rotate the chip
        }
        // A token drawn smaller than 1 is enlarged to 1.2 while selectable. Its old size is saved
        // once and restored when rotation stops.
        if (isRotating && !wasScaleDown)
        {
            if (transform.localScale.x < 1f)
            {
                wasScaleDown = true;
                pastScale = transform.localScale.x;
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
        if (!isRotating && wasScaleDown)
        {
            wasScaleDown = false;
            transform.localScale = new Vector3(pastScale, pastScale, pastScale);
        }

        if (isRotating && !isColliderEnabled)
        {
            isColliderEnabled = true;
            playerCollider.enabled = true;
        }
        else if (!isRotating && isColliderEnabled)
        {
            isColliderEnabled = false;
            playerCollider.enabled = false;
        }
    }
    public void SetColor(Color dotscolor)
    {
        colorDot.GetComponent<SpriteRenderer>().color = dotscolor;
    }
    public void SetIntialPosition(Vector3 initialposition)
    {
        intialPosition = initialposition;
    }
    public void ResetPosition()
    {
        transform.position = intialPosition;
        basePosition = intialPosition;
    }
    public void SetPositionIndex(int positionindex)
    {
        positionIndex = positionindex;
    }
    public int GetPositionIndex()
    {
        return positionIndex;
    }
    public Vector3 ForecastPlayerPosition(int diceFace)
    {
        // The row is the token's class and the index is the step reached minus one, since step 1
        // is path entry 0. Example: at step 3 with a throw of 2 it returns entry 4.
        return GlobalStorage.instance.playersPathPositions[playerClass][GetPositionIndex() - 1 + diceFace];
    }
    public void StartRotatingChip()
    {
        isRotating = true;
    }
    public void StopRotatingChip()
    {
        isRotating = false;
    }
    public bool GetMovableStatus(int currentdiceface)
    {
        // Example: at step 22 a throw of 2 reaches 24 and is allowed, while a throw of 3 reaches
        // 25 and is not.
        if (positionIndex + currentdiceface > 24)
        {
            return false;
        }
        return true;
    }
    public void SetBasePosition()
    {
        basePosition = transform.position;
        isScaleChanged = false;
    }
    public void SetBasePositionBeforeChange()
    {
        // Records the position only on the first call after SetBasePosition, so repeated size
        // changes keep the first spot.
        if (!isScaleChanged)
        {
            basePosition = transform.position;
            isScaleChanged = true;
        }
    }
    public void ResetPlayer(int _playerIndex, int _zeroPlayerIndex)
    {
        // The reset is sent only when _zeroPlayerIndex is 0, with -1 as the new index.
        if (PlayerPrefs.GetInt("GameType") == 3 && _zeroPlayerIndex == 0)
            MultiplayerManager.instance.SendTokenResetData(_playerIndex, playerId, -1);
        isOnSafePosition = false;
        isOnFinalPos = false;
        isOutOfStartBox = true;
        isRotating = false;
        SoundsManager.instance.PlayKillSound();
        // The current index is passed in before MoveBackward resets it to 0 at the end.
        StartCoroutine(MoveBackward(positionIndex, _playerIndex));
    }
    IEnumerator MoveBackward(int _positionCount, int currentPlayerTurnIndex)
    {
        // A token shown at exactly half size goes back to full size before walking home.
        if (gameObject.transform.localScale.x == 0.5f)
        {
            gameObject.transform.localScale = new Vector3(1, 1, 1);
        }
        // Walks back through row currentPlayerTurnIndex from index count-1 down to 0, starting a
        // 0.15 s move every 0.1 s. For example, from step 3 it visits entries 2, 1 and 0, then the
        // start position.
        for (int i = _positionCount - 1; i >= 0; i--)
        {
            LeanTween.move(gameObject, GlobalStorage.instance.playersPathPositions[currentPlayerTurnIndex][i], 0.15f).setEase(LeanTweenType.linear);
            yield return new WaitForSeconds(0.1f);
        }
        LeanTween.move(gameObject, intialPosition, 0.15f).setEase(LeanTweenType.linear);
        // Index and base are updated only after the walk, so during it positionIndex still holds
        // the old step.
        positionIndex = 0;
        basePosition = intialPosition;
    }
    /// <summary>
    /// Resets the same flags as ResetPlayer but jumps straight to the start, with no sound,
    /// animation or network message.
    /// </summary>
    public void ResetPlayerOnLeft()
    {
        isOnSafePosition = false;
        isOnFinalPos = false;
        isOutOfStartBox = true;
        isRotating = false;
        ResetPosition();
        positionIndex = 0;
    }
}
