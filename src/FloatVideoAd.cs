/// <summary>
/// String constants, a report category and an action, for float video ads.
/// </summary>
public class FloatVideoAd
{
    public const string CATE = "float_video_ad";
    public const string ACT_DOWNLOAD_VIDEO = "download_video";
}
