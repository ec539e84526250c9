using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Opens the SampleScene that example/ builds, and plays it as example/'s commands do.
public static class Play
{
    /// <summary>
    /// The seed, upDown and mouse flags are static and would carry over from an earlier test. That
    /// is also why parallel runs are off.
    /// </summary>
    public static void Open(int seed = 1)
    {
        Random.InitState(seed);
        GroundPiece.upDown = 1;
        // A click left set by an earlier test would otherwise make the rider jump.
        Input.mouseDown = Input.mouseHeld = false;
        SampleScene.Register();
        Engine.LoadScene("SampleScene");
    }

    // Opens the scene, clicks Start and waits until the rider has landed and got going.
    public static PlayerMoveMent Start(int seed = 1, float wait = 5)
    {
        Open(seed);
        Program.Click(SampleScene.startButton, "Start");
        Engine.Run(wait);
        return SampleScene.rider;
    }

    // Keeps the rider where it is: its script stops driving it and its body stays still.
    public static Rigidbody2D Halt(PlayerMoveMent rider)
    {
        rider.enabled = false;
        Rigidbody2D body = rider.GetComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.velocity = Vector2.zero;
        return body;
    }

    /// <summary>
    /// Reads a field by name whether it is public or not. A wrong name makes GetField return null,
    /// and the call then throws.
    /// </summary>
    public static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target);
}
