/*
 * The static current field holds the one open loading dialog: StartLoading opens one only when
 * none is held, and EndLoading closes it and clears the field.
 */
using UnityEngine.UI;

public class LoadingDialog : Dialog
{
    private static Dialog current;

    void Start()
    {
        AddChild<Text>("Message").text = LocalizedText.Text("loading");
    }

    public static void StartLoading()
    {
        if (current == null)
        {
            current = DialogUtil.ShowDialog("LoadingDialog");
        }
    }

    public static void EndLoading()
    {
        if (current != null)
        {
            current.Close();
            current = null;
        }
    }
}
