/*
 * Moves the first four spline points into a zigzag at Start and rebakes the mesh.
 */
using UnityEngine;
using UnityEngine.U2D;

public class TestSpriteShape : MonoBehaviour  
{
    public SpriteShapeController controller;
    private  void Start()
    {
        var positions = new Vector3[]
       {
            new Vector3(0,0,0),
            new Vector3(4,4,0),
            new Vector3(8,0,0),
            new Vector3(12,4,0)
       };

        var numPositions = positions.Length;
        // SetPosition overwrites existing points, so the spline needs at least four.
        for (int i = 0; i < numPositions; ++i)
        {
            controller.spline.SetPosition(i, positions[i]);
        }

        controller.BakeMesh();
    }

    void Update()
    {
        
    }
}
