/*
 * Serializable description of one player in a multiplayer room: peer and user ids, name, win and
 * loss counts, level, coins, login type and picture. The constructor sets playerStatus to 0 and
 * leaves PlayerDP unset, to be assigned later.
 */
using UnityEngine;

[System.Serializable]
public class RoomPlayers
{
    public int playerStatus;
    public int peerID;
    public string userID;
    public string userName;
    public int winCount;
    public int lostCount;
    public int gameLevel;
    public int userCoin;
    public string loginType;
    public Texture PlayerDP;

    public RoomPlayers(int _peerID,string _userID,string _userName,int _winCount,int _lostCount,int _gameLevel,int _userCoin,string _loginType)
    {
        userID = _userID;
        userName = _userName;
        winCount = _winCount;
        lostCount = _lostCount;
        gameLevel = _gameLevel;
        userCoin = _userCoin;
        peerID = _peerID;
        playerStatus = 0;
        loginType = _loginType;
    }
}
