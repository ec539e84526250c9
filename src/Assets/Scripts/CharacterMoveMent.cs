/*
 * Defines the character states and a serializable settings bundle per state: collider and
 * ground-check sizes, speed limits, force, jump, visuals and passengers.
 */
using UnityEngine;

public enum CharacterState
{
	Run, RiderChicken, RiderSage,RiderStool,Stop,RiderMushRoom
}
[System.Serializable]
public struct StateSeting
{
	public CharacterState state;
    public float rigidRadius;
	public float groundCheckRadius;
	public Vector2 groundTrail;
	public float minSpeed;
	public float maxSpeed;
	public float force;
	public float jumpValue;
	public GameObject sprite;
	public int passengerCount;
	public GameObject passgers1;
	public GameObject passgers2;
	public TrailRenderer trailJump;
}
