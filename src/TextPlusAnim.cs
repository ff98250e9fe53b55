/*
 * Moves the text 300 units up over 1.6 s on unscaled time; at 0.6 s it starts a one-second fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class TextPlusAnim : MonoBehaviour
{
    [SerializeField] public Text number;

    private void Start()
    {
        Sequence anim = DOTween.Sequence();
        anim.Append(number.transform.DOLocalMoveY(300, 1.6f));
        anim.InsertCallback(0.6f, () =>
        {
            number.DOFade(0, 1);
        });
        anim.SetUpdate(true);
    }
}
