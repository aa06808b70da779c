// Stand-in for the Android native plug-in's share sheet (outside code, not rebuilt): it records
// each share that the scripts ask for, so that the host can read it back.
using System.Collections.Generic;
using UnityEngine;

public static class AndroidSocialGate
{
    public struct ShareRequest
    {
        public string caption, message, filter;
        public Texture2D texture;
    }

    public static readonly List<ShareRequest> shares = new List<ShareRequest>();

    public static void StartShareIntent(string caption, string message, Texture2D texture, string filter)
    {
        shares.Add(new ShareRequest { caption = caption, message = message, texture = texture, filter = filter });
    }
}
