/*
 * Forwards taps on a player's dice to GameBoardManager. First, Start hides or renumbers the dice
 * to suit the saved game type and player count.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerDiceTapHandler : MonoBehaviour
{

    public int id;


    int noOfPlayer;
    int gameType;

    void Start()
    {
        noOfPlayer = PlayerPrefs.GetInt("NoOfPlayers");
        gameType = PlayerPrefs.GetInt("GameType");
        // GameType 1 hides the dice with ids 1, 2 and 3. GameType 2 hides id 3 with three players,
        // and with two players swaps ids 1 and 2, so a dice set to 1 sends 2 and the reverse.
        if (gameType == 1)
        {
            if (id == 1 || id == 2 || id == 3)
            {
                this.gameObject.SetActive(false);
            }
        }
        else if (gameType == 2)
        {
            if (noOfPlayer == 3)
            {
                if (id == 3)
                {
                    this.gameObject.SetActive(false);
                }
            }
            if (noOfPlayer == 2)
            {
                if(id==1)
                {
                    id = 2;
                }
                else if(id==2)
                {
                    id = 1;
                }
            }
        }
    }

    void OnMouseDown()
    {
        if (GameBoardManager.isPlayerDiceTappable && !EventSystem.current.IsPointerOverGameObject())
        {
            GameBoardManager.instance.PerformDiceThrowForPlayer1(id);
        }
    }
    /// <summary>
    /// Replaces the id set in the Inspector or by Start.
    /// </summary>
    public void ResetPlayerDiceIndex(int index)
    {
        id = index;
    }
}
