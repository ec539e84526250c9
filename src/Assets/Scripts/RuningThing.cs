/*
 * Moves a pickup that PlayerMoveMent reads through car and disapear. Ground-bound kinds are
 * re-aimed along the slope each frame and removed below y = -4. Car.虚空终端 drifts right without
 * gravity and is removed once 50 units behind SnowSlider.snow.aim.
 */
using UnityEngine;

public class RuningThing : MonoBehaviour {
    public Rigidbody2D myrigid;
    public Car car;
    public float groundCheck;
    public Transform texture;
    public LayerMask layerGround;
    public bool isGrounded;
    private Vector2 groundpoint;
    public float speed;
    public bool disapear;

    private void FixedUpdate() {
       
    }
    private void Start() {
       
        if (car == Car.虚空终端) {
            myrigid.gravityScale = 0;
            myrigid.velocity = Vector2.right * speed;
        }
    }
    private void Update() {
        if (car != Car.虚空终端) {
            Collider2D c2d = Physics2D.OverlapCircle(myrigid.position, groundCheck, layerGround);
            if (c2d == null) {
                isGrounded = false;
            } else {
                //如果检测一个点
                groundpoint = (c2d.ClosestPoint(myrigid.position) - (Vector2)transform.position);
                isGrounded = true;
                // Uses the same perpendicular as the player's Move, so with ground straight below
                // it moves toward +x at speed. While airborne, the last velocity carries on under
                // gravity.
                myrigid.velocity = new Vector2(-groundpoint.y, groundpoint.x).normalized * speed;
            }
            if (isGrounded) {
                texture.rotation = Quaternion.FromToRotation(Vector3.down, groundpoint.normalized);
            }
            if (transform.position.y < -4) {
                Destroy();
            }
        } else {
            if(transform.position.x< SnowSlider.snow.aim.position.x - 50) {
                Destroy();
            }
        }
        
    }
    /// <summary>
    /// disapear is set first because GameObject.Destroy only takes effect at the end of the frame,
    /// so contacts later in that frame can still skip this object.
    /// </summary>
    public void Destroy() {
        disapear = true;
        GameObject.Destroy(gameObject);
    }
}
