/*
 * Builds a 100-point path along a quadratic Bezier curve from a start position to an end position.
 * The z components are dropped. The curve's control point is placed at random near the midpoint,
 * and where it can fall depends on the move type.
 */
using System.Collections.Generic;
using UnityEngine;
public class GetMovePath  {
    public static List<Vector3> GetDiamondMovePath(Vector3 startPos, Vector3 endPos, ParticleMoveType type = ParticleMoveType.LeftUp) {
        Vector3 p0 = new Vector3(startPos.x,startPos.y);
        Vector3 p2 = new Vector3(endPos.x,endPos.y);
        // Half the straight-line gap; for example, a start of (0,0) and an end of (4,0) give a
        // distance of 2.
        float distance = Vector3.Distance(p0, p2)/2;

        float centerx = (p0.x + p2.x)/2;
        float centery = (p0.y + p2.y)/2;
        float pIx = 0;
        float pIy = 0;
        switch (type)
        {
            case ParticleMoveType.LeftUp:
                // LeftUp moves the control point left of the midpoint by between distance/4 and
                // distance. With a distance of 2, that is between 0.5 and 2 units.
                pIx = centerx + Random.Range(-distance,-distance/4);
                pIy = centery + Random.Range(distance, distance/4);
                break;
            case ParticleMoveType.Circle:
                // Circle keeps the control point inside a square of side distance, centred on the
                // midpoint.
                pIx = centerx + Random.Range(-distance / 2, distance / 2);
                pIy = centery + Random.Range(-distance / 2, distance / 2);
                break;
            // Any other move type behaves the same as LeftUp.
            default:
                pIx = centerx + Random.Range(-distance, -distance / 4);
                pIy = centery + Random.Range(distance, distance / 4);
                break;
        }
        Vector3 p1 = new Vector2(pIx,pIy);

        List<Vector3> movePath = new List<Vector3>();
        // The curve parameter is i/addNum. Vector3.Lerp clamps it to 1, so once i reaches addNum
        // every later point equals the end position. For example, with addNum 30, points 30 to 99
        // all sit at the end.
        float addNum = Random.Range(25f,50f);
        for (int i = 0; i < 100; i++) {

            Vector3 a = Vector3.Lerp(p0, p1, i / addNum);
            Vector3 b = Vector3.Lerp(p1, p2, i / addNum);
            Vector3 c = Vector3.Lerp(a, b, i / addNum);
            movePath.Add(c);
        }
        for (int i = 1; i < movePath.Count; i++) {
            movePath[i - 1] = Vector3.Lerp(movePath[i - 1], movePath[i], 1f);
        }
        return movePath;
    }
}
