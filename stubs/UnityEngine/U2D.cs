// A stand-in for Unity's 2D SpriteShape package, written from the game's callers: not the package.
// A spline keeps its points and tangents; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public enum ShapeTangentMode { Linear, Continuous, Broken }

    public class Spline
    {
        class Point
        {
            public Vector3 position, leftTangent, rightTangent;
            public ShapeTangentMode mode;
            public Point Copy() => (Point)MemberwiseClone();
        }
        List<Point> points = new List<Point>();

        public void Clear() { points.Clear(); }
        public int GetPointCount() => points.Count;
        public void InsertPointAt(int index, Vector3 point) { points.Insert(index, new Point { position = point }); }
        public Vector3 GetPosition(int index) => points[index].position;
        public void SetPosition(int index, Vector3 point) { points[index].position = point; }
        public void SetLeftTangent(int index, Vector3 tangent) { points[index].leftTangent = tangent; }
        public void SetRightTangent(int index, Vector3 tangent) { points[index].rightTangent = tangent; }
        public Vector3 GetRightTangent(int index) => points[index].rightTangent;
        public void SetTangentMode(int index, ShapeTangentMode mode) { points[index].mode = mode; }
        internal Spline Clone()
        {
            Spline copy = new Spline();
            foreach (Point p in points) copy.points.Add(p.Copy());
            return copy;
        }
    }

    public class SpriteShapeController : MonoBehaviour
    {
        public Spline spline = new Spline();
        /// <summary>
        /// Does nothing in this stub; the SpriteShape package rebuilds the shape's mesh from the
        /// spline.
        /// </summary>
        public void BakeMesh() { }
    }

    public static class BezierUtility
    {
        // The cubic curve from startPosition (t = 0) to endPosition (t = 1), drawn toward the two tangent points between.
        public static Vector3 BezierPoint(Vector3 startPosition, Vector3 startTangent, Vector3 endTangent, Vector3 endPosition, float t)
        {
            float s = 1 - t;
            return startPosition * (s * s * s) + startTangent * (3 * s * s * t) + endTangent * (3 * s * t * t) + endPosition * (t * t * t);
        }
    }
}
