// Stand-in for the native share sheet plug-in (a device feature): prints the text and keeps the
// last one shared.
using UnityEngine;

public class ShareBunch
{
    static ShareBunch instance;

    public string lastSharedText;

    public static ShareBunch GetInstance()
    {
        if (instance == null) instance = new ShareBunch();
        return instance;
    }

    public void ShareText(string text)
    {
        lastSharedText = text;
        Debug.Log("[Share] " + text);
    }
}
