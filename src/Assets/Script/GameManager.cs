/*
 * Runs the start, restart, quit and fall UI, and shows a score counter when show is set. GameStart
 * hides the start button and starts play. The score is ten times the distance the player has moved
 * right since Start, zero-padded to ten digits. Start also publishes the static manager instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class GameManager : MonoBehaviour
{
    public static GameManager manager;
    public UnityEvent jump;
    public StartGame startGame;
    public Transform player;
    public Text text;
    public Button button;
    public GameObject panel;
    public bool show;
    private float startX;
    public float roation;
    private int touchId;
    private bool tounchMove;
    // Start is called before the first frame update
    void Start()
    {
        startX=player.position.x;
        text.gameObject.SetActive(false);
        manager=this;
    }

    // Update is called once per frame
    void Update()
    {
        if(show)
        {
            if(text.gameObject.activeSelf)
            {
               // Counts the digits of score, then pads with zeros up to ten. For example, 123 has
               // 3 digits, so seven zeros give 0000000123. A score of ten or more digits gets no
               // padding.
               int score=(int)((player.position.x-startX)*10);
               int rest=score;
               System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
               int times = 0;
               while (true)
               {
                 times += 1;
                 if (rest < 10)
                 {
                   break;
                 }
                 rest = rest / 10;
               }
               times = 10 - times;   //计算出补回零的个数
              if (times > 0 && times < 11)  //如果number有十位数则times=0
              {
                 for (int i = 0; i < times; i++)
                 {
                   stringBuilder.Append("0");
                 }
              }
              stringBuilder.Append(score.ToString());
              text.text=stringBuilder.ToString();
            }
        }
    }
    public void GameStart()
    {
        button.gameObject.SetActive(false);
        startGame.PlayGame();
        if(show)
        {
            text.gameObject.SetActive(true);
        }
    }
    public void GameRestart()
    {
        // Reloading the scene rebuilds all scene objects, but static fields such as
        // GroundPiece.upDown keep their values.
        UnityEngine.SceneManagement.SceneManager.LoadScene("SampleScene");
    }
    public void GameQuit()
    {
        Application.Quit();
    }
    public void GameFall()
    {
        // Only shows the panel.
        panel.SetActive(true);
    }
}
