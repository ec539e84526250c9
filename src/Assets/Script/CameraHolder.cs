/*
 * Keeps this holder 4 units ahead of the player on x, zooms the orthographic camera so the
 * player's vertical offset stays in view, and scales and stretches background sprites for
 * parallax. All of it runs only while the player object is active.
 */
using UnityEngine;

public class CameraHolder : MonoBehaviour
{
    public Transform player;
    public SpriteRenderer yun;
    public float yunspeed;
    public SpriteRenderer gaoshan;
    public float gaosSpeed;
   
    public SpriteRenderer shanpo;
    public float shaSpeed;
    public SpriteRenderer sky;
    public float skySpeed;
    public Transform bg;
    public Camera myCamera;
    private float scale;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(player.gameObject.activeSelf)
        {
            transform.position = new Vector3(player.position.x+4, 0, 0);
             Transform t =myCamera.transform;
            //两个向量
            Vector3 v = player.position - t.position;
            //计算相机的平面方向向量、up向量，相机宽度
            float width = Mathf.Abs(Vector3.Dot(v, t.right)), height = Mathf.Abs(Vector3.Dot(v, t.up));
            // Zooms out toward 4 plus the player's vertical distance from the camera, easing by
            // the remaining gap each second, with no further growth once size reaches 15.
            // Otherwise it shrinks 1 unit per second while above 6.
            if((height+3)*1.1f>myCamera.orthographicSize)
            {
                if(myCamera.orthographicSize<15)
                {
                    myCamera.orthographicSize += (1+height+3 - myCamera.orthographicSize) * Time.deltaTime;
                }
            }else{
                if(myCamera.orthographicSize>6)
                {
                    myCamera.orthographicSize-=1 * Time.deltaTime;
                }

            }
            // The background scales with the zoom; size 5 gives scale 1.
            bg.localScale=Vector3.one*myCamera.orthographicSize/5;
            
            float playerX=player.position.x;
            // Each layer's width grows with the player's x at its own speed and wraps at a fixed
            // period, so the tiled image shifts by a different amount per layer.
            yun.size=new Vector2(playerX * yunspeed % 31.16f+25,yun.size.y);
            gaoshan.size=new Vector2(playerX * gaosSpeed % 30.28f+25,gaoshan.size.y);
            shanpo.size=new Vector2(playerX * shaSpeed % 10.2f+15.5f,shanpo.size.y);
        }
        
    }
   
}
