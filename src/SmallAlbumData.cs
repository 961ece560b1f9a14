/// <summary>
/// One album item: its ID (seconds since 1970, also its file name), whether it is on the phone, and
/// its Type, 0 for a video and 1 for a photo.
/// </summary>
public class SmallAlbumData
{
    public uint ID;
    public bool IsLocal;
    public int Type;
}
