/// <summary>
/// The welcome-back reward: at most MAX_REWARD_TAPS taps' worth of hearts.
/// </summary>
public class WelcomeBackStageDialog
{
    public const int MAX_REWARD_TAPS = 3600;

    public static float GetWelcomeBackMaxRewardHearts()
    {
        return StickUpgradeManager.Instance.GetHeartCountPerTap() * MAX_REWARD_TAPS;
    }

    /// <summary>
    /// Short form with one decimal: 950, 1.2K, 3.4M, 5B.
    /// </summary>
    public static string ConvertHeartsAmountToString(float amount)
    {
        if (amount >= 1e9f)
        {
            return (amount / 1e9f).ToString("0.#") + "B";
        }
        if (amount >= 1e6f)
        {
            return (amount / 1e6f).ToString("0.#") + "M";
        }
        if (amount >= 1e3f)
        {
            return (amount / 1e3f).ToString("0.#") + "K";
        }
        return amount.ToString("0.#");
    }
}
