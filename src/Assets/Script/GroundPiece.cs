/*
 * Builds one terrain segment: a random polyline of pCount points, four sprite-shape splines
 * through it, a polygon collider, and a surface lookup by x. CreatPoints must run before
 * SetSpriteShape and GetPoint, which both read mapPoints. Points are local to the piece and start
 * at x 0. The static upDown makes heights alternate up and down across piece boundaries too.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
public class GroundPiece: MonoBehaviour
{
    /// <summary>
    /// 上一个高度是高还是低,每次+1
    /// </summary>
    public static int upDown = 1;
    /// <summary>
    /// 最小宽度
    /// </summary>
    public static float minWidth = 6;  // 地面 最小宽度
    /// <summary>
    /// 最大宽度
    /// </summary>
    public static float maxWidth = 10; // 地面 最大宽度

    /// <summary>
    /// 最小高度
    /// </summary>
    public static float minHeight = -1.5f; // 高度
    /// <summary>
    /// 最高高度
    /// </summary>
    public static float maxHeight = 3;    // 高度
    /// <summary>
    /// 分精细度，该值越大，越精细，
    /// </summary>
    public static int pCount = 10;

    public SpriteShapeController ground;
    public SpriteShapeController groundSkin;
    public SpriteShapeController groundGrass;
    public SpriteShapeController groundTree;
    public Vector2[] mapPoints;
    public PhysicsMaterial2D material2D;
    public void SetPos(Vector3 vector3)
    {
        transform.position=vector3;
    }
    public void CreatPoints(float high)
    {
        List<Vector2> pL = new List<Vector2>();
        float x = 0, y =high;
        pL.Add(new Vector2(x, y));
        // Each of the 9 steps advances x by 6 to 10, so with pCount 10 a piece is 54 to 90 long.
        for (int i = 1; i < pCount; i++)
        {
            float w = Random.Range(0f, 1f);
            float h = Random.Range(0f, 1f);
            x += Mathf.Lerp(minWidth, maxWidth, w);
            // Up steps move y toward maxHeight and down steps toward minHeight by a random
            // fraction. From y 0 with h 0.5, going up gives 1.5; going down next, Lerp(-1.5, 1.5,
            // 0.5) gives 0.
            if(upDown==1)
            {
                y = Mathf.Lerp(y, maxHeight, h);
            }else if(upDown==-1)
            {
                y = Mathf.Lerp(minHeight, y, h);
            }
            upDown*=-1;
           
            pL.Add(new Vector2(x, y));
        }
        mapPoints = pL.ToArray();
    }

    public void SetSpriteShape()
    {
        Vector2[] ps = mapPoints;
        Spline spline0 = ground.spline;
        spline0.Clear();
        Spline spline1 = groundSkin.spline;
        spline1.Clear();
        Spline spline2 = groundGrass.spline;
        spline2.Clear();
        Spline spline3 = groundTree.spline;
        spline3.Clear();
        float bottom = -20;
        int count = ps.Length;
        for (int i = 0; i < count; i++)  // 添加点
        {
            spline0.InsertPointAt(i, ps[i]);
            spline0.SetTangentMode(i, ShapeTangentMode.Continuous);
            // Horizontal tangents of length 2 match the control points GetPoint uses.
            spline0.SetLeftTangent(i, Vector2.left * 2);
            spline0.SetRightTangent(i, Vector2.right * 2);

            spline1.InsertPointAt(i, ps[i]);
            spline1.SetTangentMode(i, ShapeTangentMode.Continuous);
            spline1.SetLeftTangent(i, Vector2.left * 2);
            spline1.SetRightTangent(i, Vector2.right * 2);

            spline2.InsertPointAt(i, ps[i]);
            spline2.SetTangentMode(i, ShapeTangentMode.Continuous);
            spline2.SetLeftTangent(i, Vector2.left * 2);
            spline2.SetRightTangent(i, Vector2.right * 2);

            spline3.InsertPointAt(i, ps[i]);
            spline3.SetTangentMode(i, ShapeTangentMode.Continuous);
            spline3.SetLeftTangent(i, Vector2.left * 2);
            spline3.SetRightTangent(i, Vector2.right * 2);
            
        }
        // Only the ground spline is closed downward to y -20 to form a solid fill. Broken tangents
        // at the first and last surface points let those corners drop straight down.
        spline0.InsertPointAt(count, new Vector2(ps[count - 1].x, bottom));
        spline0.InsertPointAt(count + 1, new Vector2(0, bottom));

        spline0.SetTangentMode(0, ShapeTangentMode.Broken);
        spline0.SetLeftTangent(0, Vector2.down);
        spline0.SetTangentMode(count - 1, ShapeTangentMode.Broken);
        spline0.SetRightTangent(count - 1, Vector2.down);


        // A new collider is added on each call. Its path uses straight segments between the points
        // plus the two bottom corners.
        PolygonCollider2D c2d=  ground.gameObject.AddComponent<PolygonCollider2D>();
        List<Vector2> ps1 = new List<Vector2>();
        ps1.AddRange(ps);
        ps1.Add(new Vector2(ps[count - 1].x, bottom));
        ps1.Add(new Vector2(0, bottom));
        
        c2d.SetPath(0, ps1.ToArray());
        c2d.sharedMaterial=material2D;

    }
    public Vector2 GetPoint(float x)
    {
        Vector2 point= Vector2.zero;
        // Outside the open range (0, last x) the result is the zero vector.
        if(x>0&&x<mapPoints[mapPoints.Length-1].x)
        {
            for(int i=0;i<mapPoints.Length;i++)
            {
                if(x>mapPoints[i].x)
                {
                }else{
                    if(i>0)
                    {
                        float along=(x-mapPoints[i-1].x);
                        float width=(mapPoints[i].x-mapPoints[i-1].x);
                        // t is the x fraction across the segment. For example, points (0,0) and
                        // (8,2) at x 4 give t 0.5, and with the ±2 control points the result is
                        // (4,1). The result is local to the piece.
                        float t =along/width;
                        point = BezierUtility.BezierPoint(mapPoints[i-1], mapPoints[i-1] + Vector2.right * 2, mapPoints[i] + Vector2.left * 2, mapPoints[i], t);
                        break;
                    }
                    return point;

                }
            }
            return point; 
        }
        return point;
    }
}
