/// <summary>
/// Holds one static flag shared by all code, initially false.
/// </summary>
public class SceneNavigator
{
    public static bool mIsChallenge;
}
