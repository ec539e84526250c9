/*
 * Declares the Car choices and a Toilet component with a chicken flag.
 */
using UnityEngine;

public enum Car
{
      小蘑菇,
      大贤者,
      虚空终端

}

public class Toilet : MonoBehaviour
{
    public bool hasChicken;
}
