using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup text that rises 100 units and fades out over 1 s, then removes itself.
/// </summary>
public class FadeUpAway : MonoBehaviour
{
    public Text text;

    public void SetText(string value)
    {
        text.text = value;
    }

    void Start()
    {
        Sequence anim = DOTween.Sequence();
        anim.Append(transform.DOLocalMoveY(transform.localPosition.y + 100, 1f));
        anim.Join(text.DOFade(0, 1f));
        anim.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }
}
