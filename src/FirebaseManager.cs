using UnityEngine;

/// <summary>
/// Persistent holder of the game server's address. FetchData hands it to MultiplayerManager and
/// opens the socket; it runs once at start and again when the network comes back.
/// </summary>
public class FirebaseManager : MonoBehaviour
{
    public static FirebaseManager instance;

    [SerializeField]
    private string serverURL;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        FetchData();
    }

    public void FetchData()
    {
        MultiplayerManager.SERVER_URL = serverURL;
        MultiplayerManager.instance.CreateSocketConnection();
    }
}
