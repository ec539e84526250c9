/*
 * Drives a sprite-shape strip along the generated ground that chases the player. Start lays out
 * the spline points. After StartSnow, each Update samples the ground behind a moving aim x through
 * GetPoint, reshapes the spline to match it, and speeds the aim up. GetPoint returns Vector3.zero
 * when no ground covers the x.
 */
using UnityEngine.U2D;
using UnityEngine;

public class SnowSlider : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; StartGame reaches the slider through it.
    /// </summary>
    public static SnowSlider snow;
    public Transform player;
    public GroundManager groundManager;
    public Transform aim;
    int currentpiece;
    int currentPoint;
    public float minSpeed;
    public float maxSpeed;
    [Range(1,300)]
    public float maxTime;
    public float aimXPos = -20;
    public bool start;
    float speed = 1;
    public SpriteShapeController shapec;
    public int shapeCount;
    public bool gameOver;
    
    private void Awake()
    {
        snow=this;
        speed = minSpeed;
    }

    private void Start()
    {
        var spline = shapec.spline;
        spline.Clear();
        for (int i = 0; i < shapeCount; i++)
        {
            // Points sit one unit apart and end at local x 0; with shapeCount 5 they lie at -4,
            // -3, -2, -1 and 0.
            spline.InsertPointAt(i, new Vector3(i + 1 - shapeCount, 0, 0));

            spline.SetTangentMode(i, ShapeTangentMode.Continuous);
            spline.SetLeftTangent(i, Vector3.left);
            spline.SetRightTangent(i, Vector3.right);

        }
        spline.SetTangentMode(shapeCount - 1, ShapeTangentMode.Linear);
        spline.SetTangentMode(0, ShapeTangentMode.Linear);
     
    }
    private void Update()
    {
        if (start)
        {
            SetPos();

            aimXPos += speed * Time.deltaTime;

            if (speed < maxSpeed)
            {
                // A linear ramp from minSpeed to maxSpeed over maxTime seconds; for example, 2 to
                // 12 over 100 s adds 0.1 per second.
                speed += (maxSpeed - minSpeed) / maxTime * Time.deltaTime;
            }
        }
        // This runs before start as well, so the catch check is live from the first frame.
        CloseGame();
    }

    void CloseGame()
    {
        if (!gameOver)
        {
            // The game ends once this object is less than one unit behind the player, or ahead of
            // it.
            if (transform.position.x - player.transform.position.x > -1)
            {
                Debug.Log("GameOver");
                GameManager.manager.GameFall();
                gameOver = true;
                player.transform.gameObject.SetActive(false);
            }
        }

    }
    void SetPos()
    {
        aim.position = GetPoint(aimXPos);

        if (aim.position != Vector3.zero)
        {
            Spline s = shapec.spline;

            for (int i = 1; i < s.GetPointCount(); i++)
            {
                // Takes the ground i units behind the aim, relative to the aim. The last spline
                // point is never written here.
                Vector3 pos = GetPoint(aimXPos - i);
                if (pos != Vector3.zero)
                {
                    Vector3 position = pos - aim.position;

                    // The loop must walk away from the aim, because for i of 2 and up this reads
                    // the point written in the previous pass. Third-length tangents at both ends
                    // keep each segment straight.
                    Vector3 offset = position - s.GetPosition(shapeCount - i);

                    s.SetLeftTangent(shapeCount - i, offset / 3);
                    s.SetRightTangent(shapeCount - i - 1, -offset / 3);
                    s.SetPosition(shapeCount - i - 1, position);
                }

            }


        }

    }
    public Vector3 GetPoint(float xAis)
    {
        GroundPiece currentgp = null;
        Vector3 point = Vector3.zero;
        int i;
        for (i = 0; i < groundManager.grounds.Count; i++)
        {
            // Picks the last piece that starts before xAis. An x before the first piece, or one
            // past every piece start, yields zero.
            if (xAis <= groundManager.grounds[i].transform.position.x)//确定位置
            {
                if (i > 0)
                {
                    currentgp = groundManager.grounds[i - 1].GetComponent<GroundPiece>();
                    currentpiece = i - 1;
                    break;
                }
                else
                {
                    return point;
                }
            }
        }

        if(currentgp==null)
        {
            return point;
        }

        float placeMent = xAis - currentgp.transform.position.x;
        Vector2[] points = currentgp.mapPoints;
        for (int i2 = 0; i2 < points.Length; i2++)
        {
            if (placeMent <= points[i2].x)//确定点
            {
                if (i2 > 0)
                {
                    currentPoint = i2 - 1;

                    float along = placeMent - points[i2 - 1].x;
                    float width = points[i2].x - points[i2 - 1].x;

                    // width is positive because the previous point failed the test; for example,
                    // points at x 0 and 10 with placeMent 4 give t of 0.4.
                    float t = along / width;

                    point = BezierUtility.BezierPoint(points[i2 - 1], (Vector3)points[i2 - 1] + Vector3.right * 2, (Vector3)points[i2] + Vector3.left * 2, points[i2], t) + currentgp.transform.position;
                    break;
                }
                else
                {
                    return point;
                }
            }
        }

        return point;
    }

    public void StartSnow()
    {
        start = true;

    }

}
