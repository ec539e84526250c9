/*
 * Tests check the scene's supporting pieces: the camera that zooms with the rider's height, the
 * avalanche sound that rises as it nears, the Sage's rope and the zigzag laid by TestSpriteShape.
 * Each test opens or starts the scene through Play and steps the engine before reading state.
 */
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void TheCameraWidensWhenTheRiderIsHighAndNarrowsBack()
    {
        PlayerMoveMent rider = Play.Start();
        // Halting the rider and lifting it to y 20 widens the camera to a size of 15 to 16 within
        // three seconds, 4 units ahead of the rider, with the background scaled to a fifth of that
        // size.
        Rigidbody2D body = Play.Halt(rider);
        body.position = new Vector2(body.position.x, 20);
        Engine.Run(3);
        Camera camera = SampleScene.camera;
        Assert.InRange(camera.orthographicSize, 15, 16);
        Assert.Equal(rider.transform.position.x + 4, camera.transform.position.x, 3);
        Assert.Equal(camera.orthographicSize / 5, camera.transform.parent.GetComponent<CameraHolder>().bg.localScale.x, 3);
        body.position = new Vector2(body.position.x, 0);
        float high = camera.orthographicSize;
        // Back at y 0 the size falls by 2 in two seconds, about one unit a second; from 6.5 it
        // settles between 5.9 and 6 within one second.
        Engine.Run(2);
        Assert.Equal(high - 2, camera.orthographicSize, 1);
        camera.orthographicSize = 6.5f;
        Engine.Run(1);
        Assert.InRange(camera.orthographicSize, 5.9f, 6);
    }

    [Fact]
    public void TheAvalancheSoundsLouderAsItComesCloser()
    {
        Play.Open();
        Engine.Frame();
        Transform snow = SampleScene.snow.transform;
        AudioSource sound = SampleScene.audio.snow;
        float riderX = SampleScene.rider.transform.position.x;
        // Volume goes from 0 and muted at 20 units behind the rider, to 0.15 at 7.5 behind, to 0.3
        // once the snow is past the rider.
        snow.position = new Vector3(riderX - 20, 0, 0);
        Engine.Frame();
        Assert.True(sound.mute);
        Assert.Equal(0, sound.volume);
        snow.position = new Vector3(riderX - 7.5f, 0, 0);
        Engine.Frame();
        Assert.False(sound.mute);
        Assert.Equal(0.15f, sound.volume, 3);
        snow.position = new Vector3(riderX + 1, 0, 0);
        Engine.Frame();
        Assert.Equal(0.3f, sound.volume, 3);
    }

    [Fact]
    public void TheSagesRopeRunsFromItsAnchorToTheRider()
    {
        PlayerMoveMent rider = Play.Start();
        Object.Instantiate(SampleScene.startGame.Sage, rider.transform.position, Quaternion.identity);
        Engine.Frame();
        FollowSege rope = SampleScene.rope;
        Assert.True(rope.gameObject.activeInHierarchy);
        // The rope sits on the rider, and half a second later its line runs from half a unit along
        // its up direction to the rider.
        Assert.Equal(rider.transform.position, rope.transform.position);
        Engine.Run(0.5f);
        Assert.Equal(rope.transform.position + rope.transform.up * 0.5f, rope.lineRenderer.GetPosition(0));
        Assert.Equal(rider.transform.position, rope.lineRenderer.GetPosition(1));
    }

    [Fact]
    public void TestSpriteShapeLaysAZigzag()
    {
        Play.Open();
        Engine.Frame();
        var spline = SampleScene.testSpriteShape.controller.spline;
        // The zigzag points step 4 across and alternate between heights 0 and 4.
        Assert.Equal(new Vector3(0, 0, 0), spline.GetPosition(0));
        Assert.Equal(new Vector3(4, 4, 0), spline.GetPosition(1));
        Assert.Equal(new Vector3(8, 0, 0), spline.GetPosition(2));
        Assert.Equal(new Vector3(12, 4, 0), spline.GetPosition(3));
    }
}
