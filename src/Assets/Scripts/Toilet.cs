using UnityEngine;

public enum Car
{
      兰纳罗,
      大贤者,
      虚空终端

}

public class Toilet : MonoBehaviour
{
    public bool hasChicken;
}
