using System;
using UnityEngine;

/// <summary>
/// Opens a dialog by name: a new object carrying the Dialog class of the same name.
/// </summary>
public static class DialogUtil
{
    public static Dialog ShowDialog(string name)
    {
        return ShowDialogWithContext<object>(name, null);
    }

    public static Dialog ShowDialogWithContext<T>(string name, T context)
    {
        var dialog = (Dialog)new GameObject(name).AddComponent(Type.GetType(name));
        dialog.Context = context;
        return dialog;
    }
}
