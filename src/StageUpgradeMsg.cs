/*
 * Plays a stage-up announcement. Show fades in a dark background while a banner slides in from the
 * left, holds it for 1.8 s, slides it out to the right, and then ShowDialog fills the station
 * panel with the current stage's name and picture and plays a shine and a mask zoom. Every tween
 * uses unscaled time, so it also plays while the game is paused. The OK button fades the
 * background, dispatches the stage-level-up event and destroys the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class StageUpgradeMsg : MonoBehaviour
{
    [SerializeField] Image background;
    [SerializeField] GameObject newLocationMsg;
    [SerializeField] GameObject stationDialog;
    [SerializeField] GameObject stationBanner;
    [SerializeField] Text stationName;
    [SerializeField] Image shining;
    [SerializeField] Image locationImg;
    [SerializeField] Image locationImgMask;
    [SerializeField] Button okButton;
    [SerializeField] Sprite[] stageImages;

    public void Show()
    {
        gameObject.SetActive(true);
        stationDialog.SetActive(false);

        var bgColor = background.color;
        bgColor.a = 0;
        background.color = bgColor;

        var msgTrans = newLocationMsg.GetComponent<RectTransform>();
        var msgPos = msgTrans.anchoredPosition;
        msgPos.x = -1200;
        msgTrans.anchoredPosition = msgPos;

        Sequence anim = DOTween.Sequence();
        anim.Append(background.DOFade(0.65f, 0.5f));
        anim.Join(msgTrans.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutExpo));
        anim.AppendInterval(1.8f);
        anim.Append(msgTrans.DOLocalMoveX(1200, 0.2f).SetEase(Ease.InBack));
        anim.SetUpdate(true);
        anim.OnComplete(() =>
        {
            ShowDialog();
        });
    }

    void ShowDialog()
    {
        stationDialog.SetActive(true);

        var stageLevel = StickUpgradeManager.Instance.GetStageLevel();
        var stageLevels = StickUpgradeManager.Instance.GetStageLevels();
        var level = StickUpgradeManager.Instance.GetStageLevelInfo(stageLevel);
        stationName.text = level.name;
        // Stage levels are taken as starting at 1 and are clamped to the number of levels. For
        // example, stageLevel 5 with 3 levels uses stageImages[2]; stageImages needs at least that
        // many sprites.
        locationImg.sprite = stageImages[(stageLevel <= stageLevels.Length ? stageLevel : stageLevels.Length) - 1];
        locationImgMask.transform.localScale = Vector3.zero;

        var shine = shining.color;
        shine.a = 0;
        shining.color = shine;

        Sequence anim = DOTween.Sequence();
        anim.Append(shining.DOFade(1, 1));
        anim.Join(locationImgMask.transform.DOScale(1, 0.45f).SetEase(Ease.OutExpo));
        anim.SetUpdate(true);
    }

    public void OnOkButtonClick()
    {
        // The analytics event below is reported at once, while the event dispatch and the destroy
        // wait for the 0.2 s fade to end.
        background.DOFade(0, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Reg.EventDispatcher.DispatchEvent("stage_level_up_stage");
            Destroy(gameObject);
        });

        PlatformUtils.ReportEvent("stage", "upgrade_stage", StickUpgradeManager.Instance.GetStageLevel().ToString());
    }
}
