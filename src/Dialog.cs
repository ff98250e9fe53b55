using UnityEngine;

/// <summary>
/// Base of the dialogs that DialogUtil makes; Context is what the opener handed over.
/// </summary>
public class Dialog : MonoBehaviour
{
    public object Context;

    public virtual void Close()
    {
        Destroy(gameObject);
    }

    protected T AddChild<T>(string name) where T : Component
    {
        var child = new GameObject(name);
        child.transform.SetParent(transform, false);
        return child.AddComponent<T>();
    }
}
