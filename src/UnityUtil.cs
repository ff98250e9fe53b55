/*
 * Changes only a graphic's alpha and keeps its RGB.
 */
using UnityEngine.UI;

public static class UnityUtil
{
    public static void SetAlpha(Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
