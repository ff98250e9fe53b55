using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the newly upgraded item; closing it calls the context's close callback.
/// </summary>
public class StageItemUpgradedDialog : Dialog
{
    private StageItemUpgradedDialogContext context;

    void Start()
    {
        context = (StageItemUpgradedDialogContext)Context;
        AddChild<Text>("Title").text = context.Title;
        if (context.ItemPrefab != null)
        {
            Instantiate(context.ItemPrefab, transform);
        }
        AddChild<Button>("CloseButton").onClick.AddListener(Close);
    }

    public override void Close()
    {
        base.Close();
        if (context.CloseCallback != null)
        {
            context.CloseCallback();
        }
    }
}
