using UnityEngine;

/// <summary>
/// Shows the stars 0.35 s after spawning.
/// </summary>
public class Dizzy : MonoBehaviour
{
    public GameObject stars;

    private void Start()
    {
        Timer.Schedule(0.35f, () =>
        {
            stars.SetActive(true);
        }, this);
    }
}
