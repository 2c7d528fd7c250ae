// Stand-in for the device's share sheet plug-in, not rebuilt: it prints the text it would share.
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    public void ShareScreenshotWithText(string text)
    {
        Debug.Log("Share " + text);
    }
}
