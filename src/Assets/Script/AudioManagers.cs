/*
 * Holds the scene's sound sources behind a static instance assigned in Awake, so other scripts can
 * trigger one-shot effects through it. Each frame it fades the snow ambience by how far the player
 * is to the right of a marker. The walking loop is switched by muting rather than stopping.
 */
using UnityEngine;
using UnityEngine.Events;
public class AudioManagers : MonoBehaviour

{
    public static AudioManagers audios;
    public AudioSource bgm;
    public AudioSource grass1;
    public AudioSource snow;
    public AudioSource stone;
    public AudioSource sage;
    public AudioSource mushroom;
    public AudioSource chicken;
    public AudioSource toilet;
    public Transform snowPos;
    public Transform player;

     void Awake()
    {
        audios = this;
    }
    void Update()
    {
        // Positive when the player is right of the marker. Past 15 units the snow is silent; from
        // 0 to 15 it fades linearly, e.g. distance 6 gives (15-6)/15*0.3 = 0.18; at or left of the
        // marker it plays at 0.3.
        float distance=player.position.x-snowPos.position.x;
        if(distance>15)
        {
            snow.volume=0;
            if(snow.mute==false)
            {
                snow.mute=true;
            }
        }else{
            if(snow.mute==true)
            {
                snow.mute=false;
            }
            if(distance>0)
            {
                float volume=(15-distance)/15;
                snow.volume=volume*0.3f;
            }else{
                 snow.volume=0.3f;
            }

        }
    }
    public void WalkSound(bool mute)
    {
        // Writes mute only when the requested state differs.
        if(grass1.mute!=mute)
        {
            grass1.mute=mute;
        }
    }
    public void PlayToilet()
    {
        toilet.Play();
    }
    public void PlayStone()
    {
        stone.Play();
    }
    public void PlaySage()
    {
        sage.Play();
    }
    public void PlayChicken()
    {
        chicken.Play();
    }
    public void PlayMushRoom()
    {
        mushroom.Play();
    }
}
