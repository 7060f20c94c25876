namespace Assets.Scripts.Business.Pictures
{
    /// <summary>
    /// Kind of a picture asked for, which decides where it is fetched and cached.
    /// </summary>
    public enum PictureTypeEnum
    {
        Poster,
        Background,
        Thumbnail,
        Cover,
        DownloadedPicture,
        Online
    }
}
