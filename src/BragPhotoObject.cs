/*
 * Holds one screenshot as a texture, its saved file path and its PNG bytes.
 */
using UnityEngine;

public class BragPhotoObject
{
    public Texture2D img;
    public string url;
    public byte[] bytes;
}
