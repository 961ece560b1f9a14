/*
 * Holds the three plane textures of one YUV video frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class YUVTextureData
{

    public Texture2D Y { get; set; }

    public Texture2D U { get; set; }

    public Texture2D V { get; set; }

}
