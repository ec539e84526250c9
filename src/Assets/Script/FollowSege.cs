/*
 * Draws a line from this body's distance-joint anchor to the player. It first snaps the body to
 * the player's x and y when enabled.
 */
using UnityEngine;

public class FollowSege : MonoBehaviour
{
    public DistanceJoint2D distanceJoint;
    public LineRenderer lineRenderer;
    public Transform player;
    void OnEnable()
    {
        transform.position=new Vector3(player.position.x,player.position.y,transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        // Rotates the local anchor into world axes; scale is not applied.
        Vector3 anchor=transform.up*distanceJoint.anchor.y+transform.right*distanceJoint.anchor.x;
        lineRenderer.SetPosition(0,transform.position+anchor);
        lineRenderer.SetPosition(1,player.position);
    }
}
