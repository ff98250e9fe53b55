/*
 * Bundles what StageItemUpgradedDialog is opened with: the item, texts and callbacks. That dialog
 * reads Title and ItemPrefab and runs CloseCallback on close, but does not read the sprite,
 * description or share callback.
 */
using System;
using UnityEngine;

public class StageItemUpgradedDialogContext
{
    public GameObject ItemPrefab;
    public Sprite ItemSprite;
    public string Description;
    public string Title;
    public Action CloseCallback;
    public Action ShareCallback;

    public StageItemUpgradedDialogContext(GameObject itemPrefab, Sprite itemSprite, string description, string title, Action closeCallback, Action shareCallback)
    {
        ItemPrefab = itemPrefab;
        ItemSprite = itemSprite;
        Description = description;
        Title = title;
        CloseCallback = closeCallback;
        ShareCallback = shareCallback;
    }
}
