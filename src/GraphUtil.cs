using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Helpers for Facebook profile pictures.
/// </summary>
public static class GraphUtil
{
    public static string GetPictureQuery(string facebookID, int? width = null, int? height = null, string type = null, bool onlyURL = false)
    {
        return UserManager.instance.GetPictureQuery(facebookID, width, height, type, onlyURL);
    }

    /// <summary>
    /// Downloads the image and calls back with its texture, or with null on a download error so
    /// the caller can show its fallback picture.
    /// </summary>
    public static void LoadImgFromURL(string imgURL, Action<Texture> callback)
    {
        Coroutiner.StartCoroutine(LoadImgEnumerator(imgURL, callback));
    }

    static IEnumerator LoadImgEnumerator(string imgURL, Action<Texture> callback)
    {
        WWW www = new WWW(imgURL);
        yield return www;
        if (www.error != null)
        {
            callback(null);
            yield break;
        }
        callback(www.texture);
    }
}
