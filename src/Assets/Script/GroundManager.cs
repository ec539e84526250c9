/*
 * Generates a continuous run of terrain pieces ahead of the player and removes old ones behind.
 * Start builds one piece ending at this object's x and four more continuing right, then fires
 * afterStart. After that, a coroutine checks the player every 0.1 s, appending a piece and
 * dropping the oldest. xOffset and yOffset carry the end of the last piece, so each new piece
 * starts where the previous one ended. index counts pieces to decide where stones and toilets go.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class GroundManager : MonoBehaviour
{
    public  GameObject perfab;
    public  GameObject stone;
    public  GameObject toilet;
    public bool generateStone;
    public int stoneCount;
    public List<GameObject> grounds;
    public Transform player;
    /// <summary>
    /// Running piece count; 1 is the first piece built by AddGround.
    /// </summary>
    private int index;
    private float xOffset ;
    private float yOffset =0;
    public UnityEvent afterStart;
    // Start is called before the first frame update
    void Start()
    {
        Add();
        StartCoroutine(CheckAndGenerate());
    }

    void Update()
    {
        
    }
    void Add()
    {
        xOffset =transform.position.x;
        grounds = new List<GameObject>();
        GameObject pieceObject = Instantiate(perfab, this.transform);
        GroundPiece piece = pieceObject.GetComponent<GroundPiece>();
        piece.name = "GroundPiece" + index.ToString();
        index++;
        piece.CreatPoints(yOffset);
        piece.SetSpriteShape();
        yOffset=piece.mapPoints[piece.mapPoints.Length-1].y;
        // The first piece is shifted left by its own length so it ends exactly at this object's x,
        // where the next piece begins.
        piece.SetPos(new Vector3(xOffset-piece.mapPoints[piece.mapPoints.Length-1].x,transform.position.y, transform.position.z));
        grounds.Add(pieceObject);
        // Four more pieces give five in the list, and the removal step in CheckAndGenerate keeps
        // that count.
        AddGround();
        AddGround();
        AddGround();
        AddGround();
        afterStart.Invoke();
         

    }
    void AddGround()
    {
        GameObject pieceObject = Instantiate(perfab, this.transform,false);
        GroundPiece piece = pieceObject.GetComponent<GroundPiece>();
        piece.name = "GroundPiece" + index.ToString();
        // Placed at the end of the previous piece; its points start from yOffset so the heights
        // join.
        piece.SetPos(new Vector3(xOffset, this.transform.position.y, transform.position.z));
        piece.CreatPoints(yOffset);
        piece.SetSpriteShape();
       
        if(generateStone)
        {
            if(index>1)
            {
                
                // Stones land between local x 1 and one unit before the piece's end, lifted 0.4
                // above the surface.
                float maxStone=piece.mapPoints[piece.mapPoints.Length-1].x-1;
                for(int i=0;i<stoneCount;i++)
                {
                    float randomPos=Random.Range(1f,maxStone);
                    Vector3 stonePos=(Vector3)piece.GetPoint(randomPos)+piece.transform.position+Vector3.up*0.4f;
                    GameObject stoneObject= Instantiate(stone,stonePos,Quaternion.identity,pieceObject.transform);
                    stoneObject.name="aStone"+i.ToString();
                }
                // The fifth piece always gets a tilted toilet at its middle, with a chicken.
                if(index==5)
                {
                float randomPos=maxStone/2;
                    Vector3 toiletpos=(Vector3)piece.GetPoint(randomPos)+piece.transform.position;
                    GameObject toiletObject= Instantiate(toilet,toiletpos,Quaternion.identity,pieceObject.transform);
                    toiletObject.transform.rotation=Quaternion.Euler(0,0,20);
                    Toilet toiletComponent=toiletObject.GetComponent<Toilet>();
                    if(toiletComponent!=null)
                    {
                        toiletComponent.hasChicken=true;
                    }
                }

                // Later pieces get a toilet with a 10% chance, and such a toilet holds a chicken
                // with a 20% chance.
                if(index>5&&Random.Range(0f,1)>0.9f)
                {
                    float randomPos=Random.Range(1f,maxStone);
                    Vector3 toiletpos=(Vector3)piece.GetPoint(randomPos)+piece.transform.position;
                    GameObject toiletObject= Instantiate(toilet,toiletpos,Quaternion.identity,pieceObject.transform);
                    toiletObject.transform.rotation=Quaternion.Euler(0,0,20);
                    Toilet toiletComponent=toiletObject.GetComponent<Toilet>();
                    if(toiletComponent!=null)
                    {
                        if(Random.Range(0f,1)>0.8f)
                        {
                            toiletComponent.hasChicken=true;
                        }else{
                        toiletComponent.hasChicken=false;
                        }
                    }
                }
            }else if(index==1)
            {
                 // The first AddGround piece gets a single stone one unit before its end.
                 float maxStone=piece.mapPoints[piece.mapPoints.Length-1].x-1;
                    Vector3 stonePos=(Vector3)piece.GetPoint(maxStone)+piece.transform.position+Vector3.up*0.5f;
                    GameObject stoneObject= Instantiate(stone,stonePos,Quaternion.identity,pieceObject.transform);
                    stoneObject.name="FirstSton";
                    Debug.Log("aaa");
            }
           
        }
        grounds.Add(pieceObject);
        // Moves the join point by this piece's length and final height.
        xOffset+=piece.mapPoints[piece.mapPoints.Length-1].x;
         yOffset=piece.mapPoints[piece.mapPoints.Length-1].y;
        index++;

    }


    IEnumerator CheckAndGenerate()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            // checkIndex becomes one less than the first index above 0 whose piece starts at or
            // right of the player, which is the piece the player is on. It stays -1 once the
            // player is past the last piece's start.
            int checkIndex = -1;
            float x = player.position.x;
            for (int i = 0; i < grounds.Count; i++)
            {
                if (x > grounds[i].transform.position.x)
                    continue;
                if (i > 0)
                {
                    checkIndex = i - 1;
                    break;
                }
            }

            if (checkIndex > -1)
            {
                // This is only true when checkIndex is Count-2; with five pieces, that means the
                // player has reached the fourth. One piece is appended and the oldest is
                // destroyed, so the count stays the same.
                if (checkIndex > grounds.Count - 3)
                {
                    /// 新block生成在后面
                    AddGround();

                    /// 老block在前面，移出队列并销毁
                    GameObject deObject = grounds[0];
                    grounds.RemoveAt(0);
                    Destroy(deObject);
                }
            }
        }
    }

}
