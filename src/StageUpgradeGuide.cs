/*
 * Shows a pointing hand that moves up and right from its start and back three times, 1.2 s per leg
 * and 7.2 s in all, then fades the hand out. A separate 8 s timer fades the whole group over 0.25
 * s and destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class StageUpgradeGuide : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Image handImage;

    private void Start()
    {
        PlayHandAnimation();

        // This timer runs apart from the hand sequence: the hand ends at 7.2 s, fades by 7.4 s,
        // and the group fade starts at 8 s.
        Timer.Schedule(8f, () =>
        {
            canvasGroup.DOFade(0f, 0.25f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
        }, this);
    }

    void PlayHandAnimation()
    {
        var pos = handImage.rectTransform.anchoredPosition;

        Sequence anim = DOTween.Sequence();
        anim.Append(handImage.rectTransform.DOAnchorPos(pos + new Vector2(200, 220), 1.2f));
        anim.Append(handImage.rectTransform.DOAnchorPos(pos, 1.2f));
        anim.Append(handImage.rectTransform.DOAnchorPos(pos + new Vector2(180, 200), 1.2f));
        anim.Append(handImage.rectTransform.DOAnchorPos(pos, 1.2f));
        anim.Append(handImage.rectTransform.DOAnchorPos(pos + new Vector2(200, 200), 1.2f));
        anim.Append(handImage.rectTransform.DOAnchorPos(pos, 1.2f));
        anim.OnComplete(() => {
            handImage.DOFade(0f, 0.2f);
        });
    }
}
