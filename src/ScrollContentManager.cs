/*
 * Builds a list of player rows from a prefab, each showing a picture that loads later, name, wins,
 * losses, coins and a rank. Awake publishes the static instance so other scripts can add rows,
 * clear the list while showing a loading panel, and hide it again.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity.Example;

public class ScrollContentManager : MonoBehaviour
{
    public static ScrollContentManager instance;
    public int initialCount;
	public GameObject panelItemPrefab;
	public RectTransform itemParent;

    public Texture _dp;
    public GameObject _loadingPanel;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
       
    }

    public void AddNewItemToList(int countNo, string name, string userID,int winCount, int lostCount, int coins)
    {
        GameObject clone = Instantiate(panelItemPrefab);
        RectTransform cloneRect = clone.GetComponent<RectTransform>();
        // Passing false keeps the prefab's local layout under the new parent.
        cloneRect.SetParent(itemParent,false);

        string url = "https://graph.facebook.com/" + GraphUtil.GetPictureQuery (userID, 128, 128, null, false);
        Debug.Log ("URL " + url);
        // The picture arrives later; a null texture falls back to the _dp placeholder, and a row
        // removed meanwhile is left alone.
        GraphUtil.LoadImgFromURL (url, delegate (Texture pictureTexture) {
            if (cloneRect == null)
            {
                return;
            }
            if (pictureTexture != null)
            {
                cloneRect.GetChild(0).GetComponent<RawImage>().texture = pictureTexture;
            }
            else
            {
                cloneRect.GetChild(0).GetComponent<RawImage>().texture = _dp;
            }
        });

        // Rows rely on the prefab's child order: 0 picture, 1 name, 2 wins, 3 losses, 5 coins, and
        // the first child of 6 for the rank.
        cloneRect.GetChild(1).GetComponent<Text>().text = name;
        cloneRect.GetChild(2).GetComponent<Text>().text = "Win : " + winCount;
        cloneRect.GetChild(3).GetComponent<Text>().text = "Lost : " + lostCount;
        cloneRect.GetChild(5).GetComponent<Text>().text = coins.ToString();
        // countNo is zero-based, so 0 shows as 1.
        cloneRect.GetChild(6).GetChild(0).GetComponent<Text>().text = (countNo+1).ToString();

    }


    public void RemoveAllItems()
    {
		// Destroy is deferred to the end of the frame, so childCount stays fixed during the loop
		// and every row is removed.
		for (int i = 0; i < itemParent.transform.childCount; ++i) {
			Destroy (itemParent.transform.GetChild (i).gameObject);
		}
       _loadingPanel.SetActive(true);
    }

    public void HideLoadingDialog()
    {
        _loadingPanel.SetActive(false);
    }

}
