using UnityEngine.UI;

/// <summary>
/// Tells the player to play levels for more coins.
/// </summary>
public class PlayGameGuideDialog : Dialog
{
    void Start()
    {
        AddChild<Text>("Message").text = LocalizedText.Text("play_game_guide");
        AddChild<Button>("CloseButton").onClick.AddListener(Close);
    }
}
