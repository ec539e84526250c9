/*
 * Breaks the stone: plays particles, then hides it and disables its collision.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public ParticleSystem ps;
    public CircleCollider2D circle;
    public SpriteRenderer sr;

    public void Brocken()
    {
        ps.Play();
        circle.enabled = false;
        sr.enabled = false;
    }
}
