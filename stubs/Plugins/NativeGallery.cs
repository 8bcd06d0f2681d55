// Stand-in for the NativeGallery plugin: the phone's gallery. The picker prints its title and reads
// the chosen file's path as the next line of standard input (an empty line cancels); as on a phone,
// the callback runs on a later frame.
using System;
using StandIn;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission
    {
        Granted = 1
    }

    public delegate void MediaPickCallback(string path);

    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*")
    {
        Console.WriteLine(title);
        PlayerHost.Later(() =>
        {
            string path = Console.In.ReadLine();
            callback(string.IsNullOrEmpty(path) ? null : path);
        });
        return Permission.Granted;
    }

    /// <summary>
    /// Reads a PNG's size from its header, scaled down so its larger side is at most maxSize; null for
    /// a file that is not a PNG.
    /// </summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool makeReadable = false, bool generateMipmaps = true, bool linear = false)
    {
        Texture2D texture = Texture2D.ReadPng(imagePath);
        int larger = texture == null ? 0 : Math.Max(texture.width, texture.height);
        if (maxSize > 0 && larger > maxSize)
        {
            texture.width = Math.Max(1, texture.width * maxSize / larger);
            texture.height = Math.Max(1, texture.height * maxSize / larger);
        }
        return texture;
    }
}
