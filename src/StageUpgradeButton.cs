/*
 * Drives one upgrade button on the stage screen, covering either stickman upgrades or item
 * upgrades. SetContent sets the button from an UpgradeItem: it shows a coin price or a lock with
 * the required level, the count of affordable upgrades with a looping bounce, and a progress fill.
 * A click spends coins, asks StickUpgradeManager to upgrade, reports analytics, opens a dialog and
 * then calls SetContent again with the manager's next item. Between calls, coin changes from
 * Reg.OnCoinCountChanged update only the badge and the bounce.
 */
using DG.Tweening;
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class StageUpgradeButton : MonoBehaviour
{
    [SerializeField] Image iconImage;
    [SerializeField] GameObject upgradeMark;
    [SerializeField] Image coinImage;
    [SerializeField] Image lockImage;
    [SerializeField] Text upgradeText;
    [SerializeField] Text infoText;
    [SerializeField] Text levelText;
    [SerializeField] Image progressImage;
    [SerializeField] FadeUpAway infoPrefab;

    [SerializeField] public StageController stageController;

    /// <summary>
    /// Derived in SetContent from the item's UpgradeType, or taken from the caller's buttonType
    /// when the item is null; later clicks and coin events pick the stickman or item branches by
    /// it.
    /// </summary>
    StageUpgradeButtonType type;
    UpgradeItem upgradeItem;
    /// <summary>
    /// Set by SetContent and passed on each time the button refreshes itself, so guide mode lasts
    /// across upgrades.
    /// </summary>
    bool mIsFromGuide;
    /// <summary>
    /// Counts upgrade clicks made in guide mode; SetContent and OnCoinCountChanged each declare a
    /// local count of their own and never touch this field.
    /// </summary>
    int count;

    private void Start()
    {
        Reg.OnCoinCountChanged.AddListener(OnCoinCountChanged);
    }

    private void OnDestroy()
    {
        Reg.OnCoinCountChanged.RemoveListener(OnCoinCountChanged);
        StopBouncingAnim();
    }

    /// <summary>
    /// The level label and the progress fill are optional, so null checks guard them; upgradeMark,
    /// coinImage, lockImage and infoText must be assigned.
    /// </summary>
    public void SetContent(UpgradeItem upgradeItem, StageUpgradeButtonType buttonType = StageUpgradeButtonType.ItemUpgrade, bool isFromGuide = false)
    {
        this.upgradeItem = upgradeItem;
        mIsFromGuide = isFromGuide;
        if (upgradeItem != null)
        {
            // When an item is given, its UpgradeType alone decides the type and buttonType is
            // ignored: Stickman and Dancer map to StickmanUpgrade, and every other value maps to
            // ItemUpgrade.
            if (upgradeItem.UpgradeType == StickUpgradeType.Stickman || upgradeItem.UpgradeType == StickUpgradeType.Dancer)
            {
                type = StageUpgradeButtonType.StickmanUpgrade;
            }
            else
            {
                type = StageUpgradeButtonType.ItemUpgrade;
            }
        }
        else
        {
            // With no item, the caller's buttonType is kept, so the level label below still shows
            // the right total.
            type = buttonType;
        }

        // The total level is written before the null-item check, so an empty button still shows
        // it.
        if (levelText != null)
        {
            if (type == StageUpgradeButtonType.StickmanUpgrade)
            {
                levelText.text = string.Format("{0}", StickUpgradeManager.Instance.GetTotalStickmanUpgradeLevel());
            }
            else
            {
                levelText.text = string.Format("{0}", StickUpgradeManager.Instance.GetTotalItemUpgradeLevel());
            }
        }

        // A null item means nothing is left to upgrade; the button is shown locked and empty.
        if (upgradeItem == null)
        {
            SetEmpty();
            return;
        }

        upgradeMark.SetActive(false);

        var dLevel = GameRecord.GetDisplayLevel(GameRecord.MaxPassedLevel);
        // Unlocked when the displayed level of the furthest passed level reaches UnlockProgress.
        // For example, a display level of 12 unlocks an item with UnlockProgress 12 but not one
        // with 13.
        if (dLevel >= upgradeItem.UnlockProgress)
        {
            coinImage.gameObject.SetActive(true);
            lockImage.gameObject.SetActive(false);
            infoText.text = upgradeItem.UnlockCoins.ToString("0.#");
            // Number of upgrades the player can currently take for this type; a value above 0
            // shows it on the badge and starts the bounce.
            int count = 0;

            if (type == StageUpgradeButtonType.StickmanUpgrade)
            {
                count = StickUpgradeManager.Instance.GetStickUpgradeCount();
            }
            else
            {
                count = StickUpgradeManager.Instance.GetItemUpgradeCount();
            }

            if (count > 0)
            {
                upgradeMark.SetActive(true);
                upgradeText.text = count.ToString();
                PlayBouncingAnim();
            }
            else
            {
                StopBouncingAnim();
            }
        }
        else
        {
            coinImage.gameObject.SetActive(false);
            lockImage.gameObject.SetActive(true);

            infoText.text = string.Format("lv.{0}", upgradeItem.UnlockProgress);
        }

        if (progressImage != null)
        {
            if (type == StageUpgradeButtonType.StickmanUpgrade)
            {
                progressImage.fillAmount = StickUpgradeManager.Instance.GetStickmanUpgradeProgress();
            }
            else
            {
                progressImage.fillAmount = StickUpgradeManager.Instance.GetItemUpgradeProgress();
            }
        }
    }

    /// <summary>
    /// Hides the badge and stops the bounce, shows the lock, clears the info text and fills the
    /// progress bar completely.
    /// </summary>
    private void SetEmpty()
    {
        upgradeMark.SetActive(false);
        StopBouncingAnim();
        coinImage.gameObject.SetActive(false);
        lockImage.gameObject.SetActive(true);
        infoText.text = string.Empty;
        infoText.SetNativeSize();

        if (progressImage != null)
        {
            progressImage.fillAmount = 1f;
        }
    }
    /// <summary>
    /// Ignored while no item is set or the item is still locked by level; too few coins opens the
    /// play-game guide dialog.
    /// </summary>
    public void OnUpgradeItemClicked()
    {
        var dLevel = GameRecord.GetDisplayLevel(GameRecord.MaxPassedLevel);
        if (upgradeItem == null || dLevel < upgradeItem.UnlockProgress)
        {
            return;
        }

        if (GameRecord.CoinsVolume >= upgradeItem.UnlockCoins)
        {
            // Coins are taken before the manager is asked to upgrade; the refresh, guide counting,
            // "+x/s" text and sound below run whatever the upgrade returns.
            GameRecord.CostCoins(upgradeItem.UnlockCoins);
            var upgradeSucceed = StickUpgradeManager.Instance.UpgradeItem(upgradeItem.UpgradeType);

            if (upgradeSucceed)
            {
                string eventType = null;
                // Only the two known types produce an analytics event name; any other type skips
                // the JSON event.
                switch (type)
                {
                    case StageUpgradeButtonType.ItemUpgrade:
                        PlatformUtils.ReportEvent("stage", "ItemUpgrade", StickUpgradeManager.Instance.GetTotalItemUpgradeLevel().ToString());

                        eventType = "upgrade_item";
                        break;
                    case StageUpgradeButtonType.StickmanUpgrade:
                        PlatformUtils.ReportEvent("stage", "StickmanUpgrade", StickUpgradeManager.Instance.GetTotalStickmanUpgradeLevel().ToString());

                        eventType = "upgrade_stickman";
                        break;
                    default:
                        break;
                }

                if (eventType != null)
                {
                    var jsonData = new JSONObject();
                    jsonData.Add("level_name", GameRecord.GetLevelName(GameRecord.CurrentLevel));
                    jsonData.Add("item_upgrade_level", StickUpgradeManager.Instance.GetTotalItemUpgradeLevel().ToString());
                    jsonData.Add("stickman_upgrade_level", StickUpgradeManager.Instance.GetTotalStickmanUpgradeLevel().ToString());
                    jsonData.Add("coin_volume", GameRecord.CoinsVolume.ToString());
                    jsonData.Add("stage_level", StickUpgradeManager.Instance.GetStageLevel().ToString());
                    FirebaseAnalyticsUtil.SendEvent(eventType, jsonData.ToString());
                }

                //弹出新获得英雄对话框
                var name = "New " + StickUpgradeManager.GetUpgradeItemName(upgradeItem.UpgradeType);
                // The level after the upgrade picks which prefab the new-item dialog shows.
                var nextLevel = StickUpgradeManager.Instance.GetItemUpgradeLevel(upgradeItem.UpgradeType);
                var prefab = stageController.GetItemPrefabByType(upgradeItem.UpgradeType, nextLevel);
                // Copied to a local so the dialog callback dispatches this upgrade's event even
                // after SetContent has replaced upgradeItem.
                StickUpgradeType upgradeType = upgradeItem.UpgradeType;
                DialogUtil.ShowDialogWithContext<StageItemUpgradedDialogContext>("StageItemUpgradedDialog", new StageItemUpgradedDialogContext(prefab, null, null, name, () =>
                {
                    Reg.EventDispatcher.DispatchEvent(StickUpgradeManager.GetUpgradeEventName(upgradeType));
                }, null));
            }

            // The next item is read back from the manager by button type, because the upgrade may
            // have moved it on to a different item.
            UpgradeItem nextItem = null;

            if (type == StageUpgradeButtonType.StickmanUpgrade)
            {
                nextItem = StickUpgradeManager.Instance.GetCurrentStickmanUpgradeItem();
            }
            else
            {
                nextItem = StickUpgradeManager.Instance.GetCurrentUpgradeItem();
            }

            if (upgradeSucceed)
            {
                // After a successful upgrade the bar is filled and then refreshed 0.1 s later, so
                // the full bar shows briefly before the next item's progress replaces it.
                if (progressImage != null)
                {
                    progressImage.fillAmount = 1f;
                }
                Timer.Schedule(0.1f, () =>
                {
                    SetContent(nextItem, type, mIsFromGuide);
                }, this);
            }
            else
            {
                SetContent(nextItem, type, mIsFromGuide);
            }

            if (mIsFromGuide)
            {
                // The count goes 0 to 4 over the first four guide clicks; the fifth and every
                // later one invokes OnGuideDialogClose. Every guide click asks for the upgrade
                // buttons to refresh.
                if (count >= 4)
                {
                    Reg.OnGuideDialogClose.Invoke();
                }
                else
                {
                    count++;
                }

                Reg.OnRefreshUpgradeButton.Invoke();
            }

            // The floating text is parented to this button and shows the hearts per tap after the
            // change, for example "+2.5/s".
            FadeUpAway info = Instantiate(infoPrefab, transform);
            info.SetText(string.Format("+{0:0.#}/s", StickUpgradeManager.Instance.GetHeartCountPerTap()));

            SoundHelper.Upgrade();
        }
        else
        {
            DialogUtil.ShowDialog("PlayGameGuideDialog");
        }
    }

    /// <summary>
    /// Updates only the badge and the bounce from the current affordable count; price, lock and
    /// progress wait for the next SetContent.
    /// </summary>
    void OnCoinCountChanged()
    {
        int count = 0;

        if (type == StageUpgradeButtonType.StickmanUpgrade)
        {
            count = StickUpgradeManager.Instance.GetStickUpgradeCount();
        }
        else
        {
            count = StickUpgradeManager.Instance.GetItemUpgradeCount();
        }

        if (count > 0)
        {
            upgradeMark.SetActive(true);
            upgradeText.text = count.ToString();
            PlayBouncingAnim();
        }
        else
        {
            upgradeMark.SetActive(false);
            StopBouncingAnim();
        }
    }

    /// <summary>
    /// Kept between calls so PlayBouncingAnim reuses a single looping sequence; null means no
    /// bounce is running.
    /// </summary>
    Sequence bouncingAnim;

    /// <summary>
    /// The sequence is built when none is kept, then reused; random pauses before and after each
    /// bounce keep several buttons from bouncing in step. SetLoops(-1) repeats it forever.
    /// </summary>
    void PlayBouncingAnim()
    {
        if (bouncingAnim == null)
        {
            bouncingAnim = DOTween.Sequence();
            bouncingAnim.AppendInterval(UnityEngine.Random.RandomRange(0.1f, 1f));
            bouncingAnim.Append(transform.DOScale(1.15f, 0.12f).SetEase(Ease.OutQuad));
            bouncingAnim.Append(transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack));
            bouncingAnim.AppendInterval(UnityEngine.Random.RandomRange(0.5f, 2f));
            bouncingAnim.SetLoops(-1);
        }

        bouncingAnim.Play();
    }

    /// <summary>
    /// Kill leaves the scale where it is; bouncingAnim is cleared so a later PlayBouncingAnim
    /// builds a new sequence.
    /// </summary>
    void StopBouncingAnim()
    {
        if (bouncingAnim != null)
        {
            bouncingAnim.Kill(false);
            bouncingAnim = null;
        }
    }
}
