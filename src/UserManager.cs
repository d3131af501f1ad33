/*
 * Signs the player in through Facebook or as an anonymous Firebase guest. It keeps the user's id,
 * name and picture in static fields and registers the user with MultiplayerManager. The Facebook
 * path starts the SDK if needed and logs in, then fetches the name and picture in separate Graph
 * calls whose handlers fill the statics and the UI. The Firebase path reuses a signed-in user or
 * signs in anonymously, then gives the account a random guest name before registering it. The
 * PlayerPrefs flags fbookLogin, fbaseLogin and isFbaseLogout record which path was used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Facebook.Unity;
using Firebase;
using Firebase.Auth;
using Firebase.Extensions;

public class UserManager : MonoBehaviour
{
    public static UserManager instance = null;

    // Dp textures
    public Texture2D guest_dp;
    /// <summary>
    /// Static, so these values outlive the duplicate instance that Awake destroys and are shared by
    /// all callers.
    /// </summary>
    static Texture2D facebook_dp;
    static Texture2D opponent_dp;

    static string facebook_accessToken;
    static string user_id;
    static string user_name;

    #region FIREBASE VARIABLES

    private FirebaseAuth firebase_authentication;
    private FirebaseUser firebase_user;

    #endregion

    public static bool isAnyGameStarted;
    public static bool isUserLoggedIn;

    private void Awake()
    {
        // A second copy is destroyed, so only the first instance persists; screen sleep is turned
        // off in both cases.
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    void Start()
    {
    }
    public void InitializeAlreadyLoginUser()
    {
        Debug.Log("INIT");
        FBinit();
    }
    public string GetUserID()
    {
        return user_id;
    }
    public string GetUserName()
    {
        return user_name;
    }

    /// <summary>
    /// With a Facebook login the picture request is asynchronous, so this returns the texture held
    /// now and HandlUserDpResult replaces it later. With a Firebase login it returns
    /// LoginManagement's guest picture. With neither, it returns whatever is already held.
    /// </summary>
    public Texture2D GetUserDp()
    {
        if (PlayerPrefs.GetInt("fbookLogin") == 1)
        {
            FB.API(GetPictureQuery("me", 128, 128), HttpMethod.GET, HandlUserDpResult);
        }
        else if (PlayerPrefs.GetInt("fbaseLogin") == 1)
        {
            facebook_dp = LoginManagement.instance.gauestDP;
        }

        return facebook_dp;
    }

    public Texture2D GetOpponentDp()
    {
        return opponent_dp;
    }

    public void SetUserName(string userName)
    {
        user_name = userName;
    }
    public void SetUserId(string userID)
    {
        user_id = userID;
    }

    #region FACEBOOK LOGIN METHODS

    /// <summary>
    /// Both branches do the same work once the SDK is ready: a logged-in user has their data
    /// fetched and picture requested, and otherwise the loading panel is hidden.
    /// </summary>
    void FBinit()
    {
        Debug.Log("Facebook init");
        if (FB.IsInitialized)
        {
            FB.ActivateApp();

            if (FB.IsLoggedIn)
            {
                MultiplayerManager.instance.FetchUserData();
                FB.API(GetPictureQuery("me", 128, 128), HttpMethod.GET, HandlUserDpResult);
            }
            else
            {
                LoginManagement.instance.HideLoadingPanel();
            }
        }
        else
        {
            FB.Init(delegate ()
            {
                FB.ActivateApp();

                if (FB.IsLoggedIn)
                {
                    MultiplayerManager.instance.FetchUserData();
                    FB.API(GetPictureQuery("me", 128, 128), HttpMethod.GET, HandlUserDpResult);
                }
                else
                {
                    LoginManagement.instance.HideLoadingPanel();
                }

            });
        }
    }
    /// <summary>
    /// Builds a Graph path for a user's picture with optional size, type and redirect parameters.
    /// Example: ("me", 128, 128) gives /me/picture?g&amp;width=128&amp;height=128, and with no
    /// options just /me/picture.
    /// </summary>
    public string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null, bool onlyURL = false)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width.ToString() : string.Empty;
        query += height != null ? "&height=" + height.ToString() : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query += onlyURL ? "&redirect=false" : string.Empty;

        if (query != string.Empty)
            url += ("?g" + query);

        return url;
    }
    /// <summary>
    /// Downloads an image with WWW and calls the callback only when the download has no error.
    /// </summary>
    IEnumerator LoadImgEnumerator(string imgURL, Action<Texture> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;
        if (www.error != null)
            yield break;


        callback(www.texture);

    }
    public void FBLogin()
    {
        // Does nothing when a user is already logged in.
        if (!FB.IsLoggedIn)
        {
            if (FB.IsInitialized)
            {
                var perms = new List<string>() { "public_profile", "email", "user_friends" };
                FB.LogInWithReadPermissions(perms, HandleLoginResult);
            }
            else
            {
                // FB.Init finishes asynchronously, so the login request waits for it.
                FB.Init(delegate ()
                {
                    FB.ActivateApp();
                    FBLogin();
                });
            }
        }
    }
    public void FBLogout()
    {
        if (FB.IsLoggedIn)
        {
            // After the SDK logout, the picture falls back to the guest one and the login flag,
            // session token and isUserAdded marker are cleared.
            FB.LogOut();

            facebook_dp = LoginManagement.instance.gauestDP;
            isUserLoggedIn = false;
            MultiplayerManager.instance.caltefenUser.isLoggedIn = false;
            PlayerPrefs.SetInt("fbookLogin", 0);
            PlayerPrefs.SetString("USER_SESSION_TOKEN", string.Empty);
            PlayerPrefs.SetInt("isUserAdded", 0);
        }
    }
    /// <summary>
    /// Accepts only a result with no error, not cancelled and with raw text, then reads the access
    /// token and user id from that JSON. user_id is set before the two Graph calls because
    /// HandlUserNameResult registers the user with it.
    /// </summary>
    protected void HandleLoginResult(IResult result)
    {
        if (result == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RawResult))
        {
            LoginManagement.instance.ShowLoading();
            JsonData json = JsonMapper.ToObject(result.RawResult);
            facebook_accessToken = json["access_token"].ToString();

            user_id = json["user_id"].ToString();
            PlayerPrefs.SetInt("fbookLogin", 1);
            FB.API("/me", HttpMethod.GET, HandlUserNameResult);
            FB.API(GetPictureQuery("me", 125, 125), HttpMethod.GET, HandlUserDpResult);
        }
    }
    protected void HandlUserNameResult(IResult result)
    {
        if (result == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(result.Error) && !result.Cancelled && !string.IsNullOrEmpty(result.RawResult))
        {
            string username;
            Facebook.Unity.Utilities.TryGetValue(result.ResultDictionary, "name", out username);
            user_name = username;
            // The user is registered only once the name arrives, with the id saved at login.
            MultiplayerManager.instance.AddUser(user_id, user_name, "Facebook");
        }
    }
    protected void HandlUserDpResult(IGraphResult result)
    {

        // A texture is kept only when there is no error. The login screen's image is updated when
        // that screen exists, and the multiplayer profile picture in both cases.
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            facebook_dp = result.Texture;
            if (LoginManagement.instance != null)
            {
                LoginManagement.instance.rawimage_facebook_profile_picture.texture = result.Texture;
                MultiplayerManager.instance.caltefenUser.userProfilePic = result.Texture;
            }
            else
            {
                MultiplayerManager.instance.caltefenUser.userProfilePic = result.Texture;
            }
        }
    }

    #endregion

    #region FIREBASE LOGIN METHODS

    /// <summary>
    /// A user who is already signed in is registered at once with their stored display name and
    /// given the guest picture; otherwise a new anonymous sign-in starts.
    /// </summary>
    public void FirebaseInit()
    {
        Debug.Log("Firebase init");
        firebase_authentication = FirebaseAuth.DefaultInstance;

        if (firebase_authentication.CurrentUser != null)
        {
            Debug.Log("LUDOLOG PREVIOUS_USER_FOUND");
            firebase_user = firebase_authentication.CurrentUser;
            Debug.Log("USER_ID" + firebase_user.UserId);
            MultiplayerManager.instance.AddUser(firebase_user.UserId, firebase_user.DisplayName, "Firebase");
            AuthenticationSuccess();
        }
        else
        {
            AuthenticateUsingGuest();
        }
    }
    public void FirebaseLogin()
    {
        firebase_authentication = FirebaseAuth.DefaultInstance;
        AuthenticateUsingGuest();
    }
    /// <summary>
    /// Changes only the in-memory login flags and the saved isFbaseLogout marker.
    /// </summary>
    public void FirebaseLogout()
    {
        isUserLoggedIn = false;
        MultiplayerManager.instance.caltefenUser.isLoggedIn = false;
        PlayerPrefs.SetInt("isFbaseLogout", 1);
    }

    void UpdateFirebaseGuestUser()
    {
        UserProfile profile = new UserProfile();
        // The name is Guest plus three random numbers from 10 to 99, so always six digits, for
        // example Guest124587.
        profile.DisplayName = "Guest" + UnityEngine.Random.Range(10, 100).ToString() + UnityEngine.Random.Range(10, 100).ToString() + UnityEngine.Random.Range(10, 100).ToString();

        // The continuation runs on the main thread. On cancel or failure, no name is stored and
        // the login flags are not set; a failure hides the loading panel.
        firebase_user.UpdateUserProfileAsync(profile).ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled)
            {
                return;
            }
            if (task.IsFaulted)
            {
                LoginManagement.instance.HideLoadingPanel();
                return;
            }

            // On success the name is read back from the Firebase user and the login flags are set
            // before the user is registered with the id saved at sign-in.
            user_name = firebase_user.DisplayName;
            PlayerPrefs.SetInt("fbaseLogin", 1);
            PlayerPrefs.SetInt("isFbaseLogout", 0);
            MultiplayerManager.instance.AddUser(user_id, user_name, "Firebase");
        });

    }
    public void AuthenticateUsingGuest()
    {
        firebase_authentication = FirebaseAuth.DefaultInstance;
        // The user id is saved before the profile update, because UpdateFirebaseGuestUser
        // registers the user with it. The continuation runs on the main thread, which the
        // guest name's random digits need.
        firebase_authentication.SignInAnonymouslyAsync().ContinueWithOnMainThread(task =>
        {

            if (task.IsCanceled)
            {

                return;
            }

            if (task.IsFaulted)
            {
                LoginManagement.instance.HideLoadingPanel();
                return;
            }

            // The signed-in user is kept in firebase_user, which UpdateFirebaseGuestUser then
            // updates.
            firebase_user = task.Result;
            user_id = firebase_user.UserId;
            Debug.Log("USER_ID" + user_id);
            UpdateFirebaseGuestUser();
        });
    }
    /// <summary>
    /// Called only for a reused Firebase user: it sets the login flags and shows the guest picture,
    /// on the login screen as well when that screen exists.
    /// </summary>
    void AuthenticationSuccess()
    {
        PlayerPrefs.SetInt("fbaseLogin", 1);
        PlayerPrefs.SetInt("isFbaseLogout", 0);
        if (LoginManagement.instance != null)
        {
            facebook_dp = guest_dp;
            LoginManagement.instance.rawimage_facebook_profile_picture.texture = facebook_dp;
            MultiplayerManager.instance.caltefenUser.userProfilePic = guest_dp;
        }
        else
        {
            MultiplayerManager.instance.caltefenUser.userProfilePic = guest_dp;
        }
    }
    #endregion
}
