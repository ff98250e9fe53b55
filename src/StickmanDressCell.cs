/*
 * Shows one stickman choice in a dress-up list: a shade for a locked stickman and the full sprite
 * for an unlocked one, a rare marker, and a larger highlighted background for the stickman in use.
 * A click selects this stickman through StickUpgradeManager and broadcasts its level on
 * Reg.OnStageStickmanChanged. Every cell listens to that event and updates its own highlight, so
 * only the matching cell stays selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickmanDressCell : MonoBehaviour
{
    [SerializeField] Button bgButton;
    [SerializeField] Image contentImage;
    [SerializeField] Image stickmanImage;
    [SerializeField] Image rareImage;
    [SerializeField] Sprite unlockedBg;
    [SerializeField] Sprite selectedBg;

    private StickUpgradeItem stickUpgradeItem;

    void Start()
    {
        Reg.OnStageStickmanChanged.AddListener(OnStickmanLevelChanged);
    }

    private void OnDestroy()
    {
        Reg.OnStageStickmanChanged.RemoveListener(OnStickmanLevelChanged);
    }

    /// <summary>
    /// Must be called before any click or stickman-changed event reaches this cell, since those
    /// read stickUpgradeItem.
    /// </summary>
    public void SetStickInfo(StickUpgradeItem stickUpgradeItem, bool isLocked)
    {
        this.stickUpgradeItem = stickUpgradeItem;
        var sprite = isLocked ? StickUpgradeManager.Instance.GetStickmanShade(stickUpgradeItem) : StickUpgradeManager.Instance.GetStickmanSprite(stickUpgradeItem);
        var currentLevel = StickUpgradeManager.Instance.GetCurrentStickmanLevel();

        AdjustCurrentLevel(currentLevel);

        bgButton.interactable = !isLocked;
        // The scale is set apart from SetNativeSize, which sizes the image from the sprite, so
        // unlocked sprites appear at twice the size of the shade.
        stickmanImage.transform.localScale = (isLocked ? 1 : 2) * Vector3.one;
        stickmanImage.sprite = sprite;
        stickmanImage.SetNativeSize();

        rareImage.gameObject.SetActive(stickUpgradeItem.is_rare);
    }

    public void OnClicked()
    {
        var currentLevel = StickUpgradeManager.Instance.GetCurrentStickmanLevel();

        // Clicking the stickman already in use does nothing and broadcasts nothing.
        if (stickUpgradeItem.level == currentLevel)
        {
            return;
        }

        // Items with a positive id are selected by id; otherwise selection falls back to their
        // level.
        if (stickUpgradeItem.id > 0)
        {
            StickUpgradeManager.Instance.SelectStickmanWithId(stickUpgradeItem.id);
        }
        else
        {
            StickUpgradeManager.Instance.SelectStickmanWithLevel(stickUpgradeItem.level);
        }
        
        // The level is broadcast to every listening cell, this one included, which is how the
        // highlights update.
        Reg.OnStageStickmanChanged.Invoke(stickUpgradeItem.level);
    }

    void OnStickmanLevelChanged(int currentLevel)
    {
        AdjustCurrentLevel(currentLevel);
    }

    /// <summary>
    /// Compares levels, not ids, so a cell counts as selected whenever its level equals the current
    /// one.
    /// </summary>
    void AdjustCurrentLevel(int currentLevel)
    {
        var isSelected = currentLevel == stickUpgradeItem.level;

        bgButton.GetComponent<Image>().sprite = !isSelected ? unlockedBg : selectedBg;

        // Selected cells grow from 380x510 to 444x580, and their content image is hidden by
        // setting its alpha to 0.
        bgButton.GetComponent<RectTransform>().sizeDelta = !isSelected ? new Vector2(380, 510) : new Vector2(444, 580);

        UnityUtil.SetAlpha(contentImage, isSelected ? 0 : 1);
    }
}
