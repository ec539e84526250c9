/*
 * Tests drive a fresh scene through Play and the engine loop, then check how the rider reacts to
 * creatures and machine pickups by reading component state, object names and audio. Prefabs are
 * placed at the rider's position and a frame is stepped before any assert, so each check sees the
 * state after that contact. Objects are found by scanning Engine.objects, so every count covers
 * all live objects in the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CreatureTests
{
    /// <summary>
    /// Gathers every live object that carries a RuningThing; objects without one give null from
    /// GetComponent and are dropped, so an empty array means no creature exists.
    /// </summary>
    static RuningThing[] Creatures() => Engine.objects.Select(go => go.GetComponent<RuningThing>()).Where(r => r != null).ToArray();

    /// <summary>
    /// Spawns a copy of the prefab exactly at the rider's position so the two overlap; callers step
    /// a frame before reading the result.
    /// </summary>
    static void Touch(GameObject prefab, PlayerMoveMent rider) => Object.Instantiate(prefab, rider.transform.position, Quaternion.identity);

    /// <summary>
    /// Counts live objects by exact name, used to see how many dropped items lie in the scene after
    /// a fall or a flight.
    /// </summary>
    static int Count(string name) => Engine.objects.Count(go => go.name == name);

    [Fact]
    public void ACreatureAppearsAheadAndRunsAlongTheGround()
    {
        // Seed 4 and a 2-second wait fix which creature appears and where, so the asserts below
        // hold for this seed.
        PlayerMoveMent rider = Play.Start(4, 2);
        Assert.Empty(Creatures());
        // Moves the rider 40 units ahead and 5 up; the creature is then expected at the rider's
        // new height, y = 5 to one decimal.
        rider.transform.position += new Vector3(40, 5, 0);
        Engine.Run(1);
        RuningThing creature = Assert.Single(Creatures());
        Assert.Equal(Car.小蘑菇, creature.car);
        Assert.Equal(5, creature.transform.position.y, 1);
        Engine.Run(3);
        Assert.True(creature.isGrounded);
        Vector2 velocity = creature.myrigid.velocity;
        // Speed is checked as the length of the velocity, not its x part, since on a slope the
        // creature moves along the ground; the sprite must face its direction of travel to the
        // nearest degree.
        Assert.Equal(creature.speed, velocity.magnitude, 2);
        Assert.True(velocity.x > 0);
        Assert.Equal(Vector2.SignedAngle(Vector2.right, velocity), Vector2.SignedAngle(Vector2.right, creature.texture.right), 0);
    }

    [Fact]
    public void TheRiderMountsAMushroomThenTakesASageWithTheMushroomAboard()
    {
        PlayerMoveMent rider = Play.Start();
        Touch(SampleScene.startGame.Lannaluo, rider);
        Engine.Frame();
        Assert.Equal(CharacterState.RiderMushRoom, rider.currentState);
        Assert.Empty(Creatures());
        // fallLock is set right after mounting and clear 0.3 seconds later, so the wait lets it
        // clear before the next pickup.
        Assert.True(rider.fallLock);
        Assert.True(SampleScene.audio.mushroom.isPlaying);
        // With the mushroom mounted, the sprite in stateSetings slot 4 shows and the one in slot 0
        // hides.
        Assert.True(rider.stateSetings[4].sprite.activeSelf);
        Assert.False(rider.stateSetings[0].sprite.activeSelf);
        Engine.Run(0.3f);
        Assert.False(rider.fallLock);
        Touch(SampleScene.startGame.Sage, rider);
        Engine.Frame();
        Assert.Equal(CharacterState.RiderSage, rider.currentState);
        // The Sage state keeps the mushroom aboard: riderCount is 1 and slot 3's first passenger
        // sprite shows.
        Assert.Equal(1, rider.riderCount);
        Assert.True(rider.stateSetings[3].passgers1.activeSelf);
        Assert.True(SampleScene.audio.sage.isPlaying);
        Engine.Run(0.3f);
        // A fall loses the passenger first, then the mount.
        Object.Instantiate(SampleScene.groundManager.stone, rider.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.Equal(CharacterState.RiderSage, rider.currentState);
        Assert.False(rider.stateSetings[3].passgers1.activeSelf);
        // Exactly one FallenMushroom is expected, so a second drop from this single hit would fail
        // the test.
        Assert.Equal(1, Count("FallenMushroom"));
    }

    [Fact]
    public void TheRiderTakesTheChickenFromAToiletKeepingItsPassenger()
    {
        PlayerMoveMent rider = Play.Start();
        Touch(SampleScene.startGame.Lannaluo, rider);
        Engine.Run(0.3f);
        // hasChicken is set before the next frame, so the contact in that frame finds a chicken to
        // hand over.
        Toilet toilet = Object.Instantiate(SampleScene.groundManager.toilet, rider.transform.position, Quaternion.identity).GetComponent<Toilet>();
        toilet.hasChicken = true;
        Engine.Frame();
        Assert.False(toilet.hasChicken);
        Assert.Equal(CharacterState.RiderChicken, rider.currentState);
        // riderCount rises to 2, counting the earlier passenger as kept alongside the chicken.
        Assert.Equal(2, rider.riderCount);
        Assert.True(rider.stateSetings[2].passgers1.activeSelf);
        Assert.True(SampleScene.audio.chicken.isPlaying);
    }

    [Fact]
    public void TheVoidTerminalFliesTheRiderForFiveSecondsAndAStoneEndsAFlight()
    {
        PlayerMoveMent rider = Play.Start();
        Rigidbody2D body = rider.GetComponent<Rigidbody2D>();
        Touch(SampleScene.startGame.Lannaluo, rider);
        Engine.Run(0.3f);
        Touch(SampleScene.startGame.VoidMashine, rider);
        Engine.Frame();
        // Taking the VoidMashine while mounted drops the mushroom, returns the state to Run and
        // sets gravityScale to 0 for the flight.
        Assert.True(rider.flying);
        Assert.Equal(CharacterState.Run, rider.currentState);
        Assert.Equal(1, Count("FallenMushroom"));
        Assert.Equal(0, body.gravityScale);
        Assert.True(rider.flyMachine.activeSelf);
        Engine.Run(0.3f);
        // Holding 0.3 seconds tilts the rider up to 38 to 45 degrees; after release and 0.7 more
        // seconds it points down at -24 to -28 degrees, moving at 16.
        Program.Hold(0.3f);
        Assert.InRange(Vector2.SignedAngle(Vector2.right, rider.pivot.right), 38, 45);
        Engine.Run(0.7f);
        Assert.InRange(Vector2.SignedAngle(Vector2.right, rider.pivot.right), -28, -24);
        Assert.Equal(16, body.velocity.magnitude, 1);
        // 0.3 + 0.3 + 0.7 + 3.7 adds up to 5 seconds since the pickup, so this checks the flight
        // ends near the five-second mark and drops one FallenVoidTerminal.
        Engine.Run(3.7f);
        Assert.False(rider.flying);
        Assert.Equal(1, body.gravityScale);
        Assert.False(rider.flyMachine.activeSelf);
        Assert.Equal(1, Count("FallenVoidTerminal"));

        // The P key starts another flight without a pickup; the stone then ends it early, dropping
        // a second FallenVoidTerminal.
        Input.keysDown.Add(KeyCode.P);
        Engine.Frame();
        Assert.True(rider.flying);
        Object.Instantiate(SampleScene.groundManager.stone, rider.transform.position, Quaternion.identity);
        Engine.Frame();
        Assert.False(rider.flying);
        Assert.Equal(2, Count("FallenVoidTerminal"));
        // Five more seconds keep the count at 2, so no further terminal drops when the cut-short
        // flight's time would have run out.
        Engine.Run(5);
        Assert.Equal(2, Count("FallenVoidTerminal"));
    }
}
