using UnityEngine;

/// <summary>
/// Hands text to the device's share sheet through the native share plugin.
/// </summary>
public class GeneralShare : SingletonMonoBehaviour<GeneralShare>
{
    public void shareText(string subject, string body)
    {
        NativeShare.ShareText(subject, body);
    }
}
