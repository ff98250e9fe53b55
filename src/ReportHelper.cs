/*
 * Keeps persistent reporting state in CPlayerPrefs under the key "report_fields" and sends
 * purchase and ad-failure events through PlatformUtils. Initiazlize must run before the payment
 * reporters, because they read Strategy. It resets the spin counters and loads the saved fields,
 * falling back to defaults. It then sets the upgrade code by comparing the saved version with the
 * running app version. Finally it stamps the current version and saves. The purchase labels join
 * game-record and Strategy values with '-'.
 */
using System;
using System.Text;
using UnityEngine;
public class ReportHelper
{
    public static int PlayLevels = 0;

    /// <summary>
    /// Marked Serializable so that JsonUtility can write and read its public fields as JSON.
    /// </summary>
    [Serializable]
    public class StrategyFields
    {
        public string version;
        public int upgrade;
        public int ad_fill;
        public int ad_impression;
        public int ad_complete;
        public int ad_click;
        public int purchase_amount;
        public int purchase_count;
        public int last_purchase_level;
    }

    public static StrategyFields Strategy { get; private set; }
    public static int PlayMissCount { get; set; }
    public static int PlayHintCount { get; set; }

    public static int SpinShowCount { get; set; }

    public static int SpinClaimedCount { get; set; }

    public static void Initiazlize()
    {
        SpinShowCount = 0;
        SpinClaimedCount = 0;

        try
        {
            // A missing key or an empty stored value produces fresh, zeroed fields.
            string json = CPlayerPrefs.GetString("report_fields", null);
            if (string.IsNullOrEmpty(json))
            {
                Strategy = new StrategyFields();
            }
            else
            {
                Strategy = JsonUtility.FromJson<StrategyFields>(json);
            }
        }
        catch (Exception)
        {
            // Stored JSON that fails to parse is discarded in favour of defaults.
            Strategy = new StrategyFields();
        }

        try
        {
            // Upgrade codes: 0 means no saved version, or the saved version is older (for example
            // "1.2" saved while running "1.3"); 1 means the same version; 2 means the saved
            // version is newer, or either version could not be parsed.
            if (string.IsNullOrEmpty(Strategy.version))
            {
                Strategy.upgrade = 0;
            }
            else
            {
                // System.Version throws for strings such as "1" or "1.a", which lands in the catch
                // below and sets the upgrade code to 2.
                var saveVersion = new Version(Strategy.version);
                var curVersion = new Version(Application.version);
                switch (saveVersion.CompareTo(curVersion))
                {
                    case -1:
                        Strategy.upgrade = 0;
                        break;
                    case 0:
                        Strategy.upgrade = 1;
                        break;
                    case 1:
                        Strategy.upgrade = 2;
                        break;
                }
            }
        }
        catch (Exception)
        {
            Strategy.upgrade = 2;
        }

        // The version is stamped only after the comparison, so the next launch compares against
        // this run's version.
        Strategy.version = Application.version;

        Save(true);
    }

    public static void Save(bool autoSave = true)
    {
        string json = JsonUtility.ToJson(Strategy);
        CPlayerPrefs.SetString("report_fields", json);
        if (autoSave)
        {
            CPlayerPrefs.Save();
        }
    }
    /// <summary>
    /// 充值成功
    /// </summary>
    public static void PaymentSuccess(string action, SkuInfo skuInfo, bool videoAdsLoaded)
    {
        // The label is nine dash-joined fields in this order: ink, level, purchase count, purchase
        // amount, last purchase level, pack, diamonds, the ads-loaded flag (1 or 0) and ads
        // completed. For example: "5-12-0-0-0-p1-100-1-3".
        var label = Format(GameRecord.InkVolume,
                GameRecord.CurrentLevel,
                Strategy.purchase_count,
                Strategy.purchase_amount,
                Strategy.last_purchase_level,
                skuInfo.Pack,
                skuInfo.Diamond,
                videoAdsLoaded ? 1 : 0,
                Strategy.ad_complete);
        PlatformUtils.ReportEvent("purchase", action, label);
    }

    /// <summary>
    /// 充值失败
    /// </summary>
    public static void PaymentFailed(string action, SkuInfo skuInfo, bool videoAdsLoaded)
    {
        // The label is identical to the one PaymentSuccess builds; only the action argument tells
        // the two apart.
        var label = Format(GameRecord.InkVolume,
                GameRecord.CurrentLevel,
                Strategy.purchase_count,
                Strategy.purchase_amount,
                Strategy.last_purchase_level,
                skuInfo.Pack,
                skuInfo.Diamond,
                videoAdsLoaded ? 1 : 0,
                Strategy.ad_complete);
        PlatformUtils.ReportEvent("purchase", action, label);
    }

    /// <summary>
    /// 展示失败
    /// </summary>
    public static void AdShowFailure(string action, string label)
    {
        // Goes through the real-time reporting call rather than ReportEvent.
        PlatformUtils.ReportRealTimeEvent("ad_show_failure", action, label);
    }

    /// <summary>
    /// Puts '-' only between fields, never after the last one. A null field appends nothing, so (1,
    /// null, 3) gives "1--3", and no fields give an empty string.
    /// </summary>
    private static string Format(params object[] fields)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < fields.Length; i++)
        {
            sb.Append(fields[i]);
            if (i + 1 < fields.Length)
            {
                sb.Append('-');
            }
        }

        return sb.ToString();
    }

}
