using DG.Tweening;
using UnityEngine;
/// <summary>
/// Grows to 1.5x and rises 0.5 units over 0.9 s. It fades in over the first 0.3 s, then fades out
/// over the last 0.6 s.
/// </summary>
public class FadeScaleAway : MonoBehaviour
{
    void Start()
    {
        var oriPosition = transform.position;
        var renderer = GetComponent<SpriteRenderer>();
        renderer.DOFade(0f, 0f);
        var scale = 1.5f;
        var time = 0.9f;
        Sequence anim = DOTween.Sequence();
        anim.Append(transform.DOScale(scale, time));
        anim.Join(transform.DOMoveY(oriPosition.y + 0.5f, time));
        anim.Join(renderer.DOFade(1f, time * 0.33f));
        anim.Insert(time * 0.33f, renderer.DOFade(0f, time * 0.66f));
    }
}
