/*
 * Starts a run: SubStart places this object on the ground at x 20. PlayGame starts the slider and
 * audio, drops in the player after waitTime, and spawns prefabs ahead of the player once a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public GameObject player;
    public float waitTime;
    public GameObject Sage;
    public GameObject Lannaluo;
    public GameObject VoidMashine; 
    float speed = 8;
    public void SubStart()
    {
        Vector3 pos= SnowSlider.snow.GetPoint(20);
        pos.z = 0.1f;
        transform.position = pos;
    }
    public void PlayGame()
    {
        SnowSlider.snow.StartSnow();
        if(AudioManagers.audios!=null)
        AudioManagers.audios.PlayToilet();
        StartCoroutine(GeneratePlayer());
        StartCoroutine(GenerateCars());
    }

    IEnumerator GeneratePlayer()
    {
        yield return new WaitForSeconds(waitTime);
        player.transform.position = transform.position + transform.up * 2.5f;
        player.SetActive(true);
        PlayerMoveMent p=player.GetComponent<PlayerMoveMent>();
        // The launch velocity uses this object's own axes, so a tilted spawn point tilts the
        // launch.
        Vector3 vec = transform.right * 8 + transform.up * 4;
        p.AddSpeed(vec);
    }

    bool generating;
    int index;
    float timeStart;
    IEnumerator GenerateCars()
    {
        timeStart = Time.time;
        generating = true;
        while (generating)
        {
            yield return new WaitForSeconds(1);
            float aheadX = player.transform.position.x + 30;

            float time = Time.time - timeStart;

            // The threshold grows with time, so a slow player gets fewer spawns; for example,
            // index 0 after 10 s gives 130, reached once the player passes x 100.
            float position = 50 + index *40+ time * speed;

           
            if (aheadX > position)
            {
                index++;
                float rate =Random.Range(0f, 1f);
                // About 20% VoidMashine at height 8.5, 40% Sage and 40% Lannaluo at height 5.
                if (rate > 0.8f)
                {
                    Instantiate(VoidMashine, transform).transform.position = new Vector3(position, 8.5f, 0);
                }
                else if (rate > 0.4f)
                {
                    Instantiate(Sage, transform).transform.position = new Vector3(position, 5, 0);
                }else
                {
                    Instantiate(Lannaluo, transform).transform.position = new Vector3(position, 5, 0);
                }
            }
        }
    }
}
