/*
 * Serializable record of the local player's account state: login flag, id, name, coins, a bonus
 * offer and its amount, win and loss counts, level, a server-offline flag and a profile picture.
 * SetUserData overwrites every field except the picture in a single call, so a picture assigned
 * earlier survives each refresh.
 */
using UnityEngine;

[System.Serializable]
public class CaltefenUser
{
    public bool isLoggedIn;
    public string userId;
    public string userName;
    public int userCoins;
    public bool isBonusAvailable;
    public int bonusCoins;
    public int userWinCount;
    public int userLostCount;
    public int userLevel;
    public bool isServerOffline;
    public Texture2D userProfilePic;

    public void SetUserData(bool _isLoggedIn,string _userId,string _userName,int _userCoins,bool _isBonusAvailable,
        int _bonusCoins, int _userWinCount, int _userLostCount, int _userLevel,bool _isServerOffline)
    {
        isLoggedIn = _isLoggedIn;
        userId = _userId;
        userName = _userName;
        userCoins = _userCoins;
        isBonusAvailable = _isBonusAvailable;
        bonusCoins = _bonusCoins;
        userWinCount = _userWinCount;
        userLostCount = _userLostCount;
        userLevel = _userLevel;
        isServerOffline = _isServerOffline;
    }
}
