// Stand-in for the native share plugin: logs what the device's share sheet would be handed.
using UnityEngine;

public static class NativeShare
{
    public static void ShareText(string subject, string body)
    {
        string shown = (body ?? string.Empty).Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        Debug.Log("NativeShare subject=" + subject + " body=" + shown);
    }
}
