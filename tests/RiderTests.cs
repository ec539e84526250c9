/*
 * Tests check the rider's own movement after Play.Start: keeping to the slope, jumping, a spin in
 * the air, a bad landing and hitting stones. Several asserts read the private groundpoint vector
 * by reflection and treat it as pointing from the rider down to the ground, so its negation is the
 * surface's up direction.
 */
using UnityEngine;
using Xunit;

public class RiderTests
{
    /// <summary>
    /// Reads groundpoint by name through reflection; renaming that field breaks these tests at run
    /// time rather than at compile time.
    /// </summary>
    static Vector2 GroundPoint(PlayerMoveMent rider) => Play.Field<Vector2>(rider, "groundpoint");

    [Fact]
    public void TheRiderKeepsToTheSlopeAtItsSpeed()
    {
        PlayerMoveMent rider = Play.Start();
        Vector2 velocity = rider.GetComponent<Rigidbody2D>().velocity, down = GroundPoint(rider).normalized;
        Assert.Equal(CharacterState.Run, rider.currentState);
        Assert.True(rider.isGrounded);
        Assert.True(velocity.x > 0);
        // Speed may exceed maxSpeed by up to 2, and the velocity's part along the ground normal
        // stays within 0.5, so the rider moves along the slope rather than into it.
        Assert.InRange(velocity.magnitude, rider.stateSetings[0].minSpeed, rider.stateSetings[0].maxSpeed + 2);
        Assert.InRange(Vector2.Dot(velocity, down), -0.5f, 0.5f);
        // The rider's down direction lines up with the ground normal within a degree.
        Assert.InRange(Vector2.SignedAngle(-rider.pivot.up, down), -1, 1);
        Assert.True(rider.trailGround.emitting);
        Assert.False(SampleScene.audio.grass1.mute);
    }

    [Fact]
    public void AClickJumpsOffTheGroundButNotInTheAir()
    {
        PlayerMoveMent rider = Play.Start();
        Rigidbody2D body = rider.GetComponent<Rigidbody2D>();
        Vector2 up = -GroundPoint(rider).normalized;
        float before = Vector2.Dot(body.velocity, up);
        Input.mouseDown = true;
        Engine.Frame();
        // A click on the ground adds about jumpValue, within 0.5, along the surface's up
        // direction.
        Assert.InRange(Vector2.Dot(body.velocity, up) - before, rider.stateSetings[0].jumpValue - 0.5f, rider.stateSetings[0].jumpValue + 0.5f);
        Engine.Run(0.1f);
        Assert.False(rider.isGrounded);
        Assert.True(SampleScene.audio.grass1.mute);
        Vector2 inTheAir = body.velocity;
        Input.mouseDown = true;
        Engine.Frame();
        // In the air a click changes nothing beyond one frame of gravity, to within 0.01.
        Assert.InRange((body.velocity - inTheAir - Physics2D.gravity * Time.deltaTime).magnitude, 0, 0.01f);
    }

    [Fact]
    public void AFullTurnInTheAirLandedUprightSpeedsUpForASecond()
    {
        // Seed 2 and a 6-second wait give ground where a 1.4-second hold turns the rider at least
        // 300 degrees before it lands.
        PlayerMoveMent rider = Play.Start(2, 6);
        Input.mouseDown = true;
        Engine.Frame();
        Program.Hold(1.4f);
        Assert.True(rider.roationRecord >= 300);
        while (!rider.isGrounded) Engine.Frame();
        Assert.Equal(CharacterState.Run, rider.currentState);
        Assert.True(rider.accelerate);
        Assert.True(rider.trailAnimatorBlue.GetBool("Open"));
        Engine.Run(1);
        Assert.False(rider.accelerate);
    }

    [Fact]
    public void ABadLandingStopsTheRiderUntilItRecovers()
    {
        Play.Open();
        Program.Click(SampleScene.startButton, "Start");
        PlayerMoveMent rider = SampleScene.rider;
        while (rider.currentState != CharacterState.Stop) Engine.Frame();
        Assert.True(rider.isGrounded);
        Assert.Same(rider.rough, rider.GetComponent<Rigidbody2D>().sharedMaterial);
        Assert.Equal(0, rider.animator.speed);
        // Stop still holds after 1.5 seconds and is gone by 2.1, when the smooth material and full
        // animator speed return.
        Engine.Run(1.5f);
        Assert.Equal(CharacterState.Stop, rider.currentState);
        Engine.Run(0.6f);
        Assert.Equal(CharacterState.Run, rider.currentState);
        Assert.Same(rider.smooth, rider.GetComponent<Rigidbody2D>().sharedMaterial);
        Assert.Equal(1, rider.animator.speed);
    }

    [Fact]
    public void AStoneBreaksAndThrowsTheRiderUnlessItSpeedsUp()
    {
        PlayerMoveMent rider = Play.Start();
        Stone[] stones = SampleScene.groundManager.grounds[2].GetComponentsInChildren<Stone>();
        // With accelerate set a stone breaks and the rider keeps running; without it the stone
        // still breaks but the rider stops.
        rider.accelerate = true;
        stones[0].transform.position = rider.transform.position;
        Engine.Frame();
        Assert.False(stones[0].circle.enabled);
        Assert.False(stones[0].sr.enabled);
        Assert.True(stones[0].ps.isPlaying);
        Assert.True(SampleScene.audio.stone.isPlaying);
        Assert.Equal(CharacterState.Run, rider.currentState);
        rider.accelerate = false;
        stones[1].transform.position = rider.transform.position;
        Engine.Frame();
        Assert.False(stones[1].circle.enabled);
        Assert.Equal(CharacterState.Stop, rider.currentState);
    }
}
