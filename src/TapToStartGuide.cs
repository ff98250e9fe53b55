/*
 * Destroys this guide when it is clicked and signals that the first stage guide is finished.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class TapToStartGuide : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Destroy(gameObject);

        Reg.EventDispatcher.DispatchEvent("stage_guide_1_finished");
    }
}
