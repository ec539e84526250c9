/*
 * Tests check the shape maths of GroundPiece on its own and then the flow of a whole scene: the
 * start, the ground pieces that move on with the rider, the avalanche that ends a run, the score
 * text and a restart. Most tests open the scene through Play with a fixed seed so the random
 * ground is the same on every run. GroundPiece.upDown is static, so its value carries over between
 * tests and scene loads unless set, which is why it is set to 1 before building pieces.
 */
using UnityEngine;
using UnityEngine.U2D;
using Xunit;

public class GameTests
{
    [Fact]
    public void GroundPieceClimbsAndDropsInStepsAndFollowsTheCurve()
    {
        // With seed 3 and upDown 1 the piece's first point is (0, 1).
        Random.InitState(3);
        GroundPiece.upDown = 1;
        GroundPiece piece = new GameObject("piece").AddComponent<GroundPiece>();
        piece.CreatPoints(1);
        Vector2[] p = piece.mapPoints;
        Assert.Equal(GroundPiece.pCount, p.Length);
        Assert.Equal(new Vector2(0, 1), p[0]);
        // Each step moves right by minWidth to maxWidth; odd points climb from the previous height
        // up to maxHeight and even points drop from it down to minHeight, giving an up-and-down
        // sequence.
        for (int i = 1; i < p.Length; i++)
        {
            Assert.InRange(p[i].x - p[i - 1].x, GroundPiece.minWidth, GroundPiece.maxWidth);
            if (i % 2 == 1) Assert.InRange(p[i].y, p[i - 1].y, GroundPiece.maxHeight);
            else Assert.InRange(p[i].y, GroundPiece.minHeight, p[i - 1].y);
        }
        // Halfway in x between points 3 and 4 the curve lies at their mean height to three places;
        // just past point 5 it is still at that point's height to two places.
        Vector2 middle = piece.GetPoint((p[3].x + p[4].x) / 2);
        Assert.Equal((p[3].y + p[4].y) / 2, middle.y, 3);
        Assert.Equal(p[5].y, piece.GetPoint(p[5].x + 0.001f).y, 2);
        // Beyond the last point GetPoint gives Vector2.zero rather than extending the curve.
        Assert.Equal(Vector2.zero, piece.GetPoint(p[^1].x + 1));
    }

    [Fact]
    public void StartBringsInTheRiderWhoRidesRightAndScores()
    {
        PlayerMoveMent rider = Play.Start();
        float x = rider.transform.position.x;
        string score = SampleScene.game.text.text;
        Engine.Run(1);
        Assert.True(rider.gameObject.activeSelf);
        Assert.True(rider.isGrounded);
        Assert.True(rider.transform.position.x > x + 3);
        // The score text is compared ordinally, which orders by value because it is zero-padded to
        // a fixed width.
        Assert.True(string.CompareOrdinal(SampleScene.game.text.text, score) > 0);
        Assert.False(SampleScene.startButton.gameObject.activeSelf);
    }
}

public class GameFlowTests
{
    [Fact]
    public void GroundIsFivePiecesInARowThatMoveOnWithTheRider()
    {
        // Open plus one frame lets the scene's Start calls build the ground before it is
        // inspected; no Start click is needed.
        Play.Open();
        Engine.Frame();
        var grounds = SampleScene.groundManager.grounds;
        Assert.Equal(5, grounds.Count);
        for (int i = 1; i < 5; i++)
        {
            GroundPiece before = grounds[i - 1].GetComponent<GroundPiece>(), piece = grounds[i].GetComponent<GroundPiece>();
            // Each piece begins where the previous one ends: its x is the previous x plus the last
            // map point's x, and its first height equals the previous last height, so the ground
            // is continuous.
            Assert.Equal(before.transform.position.x + before.mapPoints[^1].x, piece.transform.position.x, 3);
            Assert.Equal(before.mapPoints[^1].y, piece.mapPoints[0].y);
            // Every piece is expected to hold 10 spline points in groundTree and 12 in ground.
            Assert.Equal(10, piece.groundTree.spline.GetPointCount());
            Assert.Equal(12, piece.ground.spline.GetPointCount());
        }
        // The second piece carries the stone named FirstSton and the third carries two stones;
        // startGame sits at x 20 on the snow curve.
        Assert.Equal("FirstSton", grounds[1].GetComponentsInChildren<Stone>()[0].name);
        Assert.Equal(2, grounds[2].GetComponentsInChildren<Stone>().Length);
        Assert.Equal(20, SampleScene.startGame.transform.position.x, 0);
        Assert.Equal(SampleScene.snow.GetPoint(20).y, SampleScene.startGame.transform.position.y, 3);

        GameObject oldest = grounds[0];
        // A point one unit below map point 3 of the oldest piece hits its collider on the ground
        // layer; once the rider jumps ahead to piece 3 it hits nothing, the oldest piece has left
        // the list and the list is back at five.
        Vector2 onOldest = (Vector2)oldest.transform.position + oldest.GetComponent<GroundPiece>().mapPoints[3] + Vector2.down;
        Assert.NotNull(Physics2D.OverlapCircle(onOldest, 0.1f, 1 << SampleScene.groundLayer));
        SampleScene.rider.transform.position = grounds[3].transform.position + new Vector3(1, 5, 0);
        Engine.Run(0.2f);
        Assert.Equal(5, grounds.Count);
        Assert.DoesNotContain(oldest, grounds);
        Assert.Null(Physics2D.OverlapCircle(onOldest, 0.1f, 1 << SampleScene.groundLayer));
        // The newest piece is expected to carry a toilet holding a chicken.
        Assert.True(grounds[4].GetComponentsInChildren<Toilet>()[0].hasChicken);
    }

    [Fact]
    public void TheAvalancheCatchesARiderWhoHasStopped()
    {
        PlayerMoveMent rider = Play.Start();
        SnowSlider snow = SampleScene.snow;
        float snowX = snow.transform.position.x;
        // The snow starts within 0.2 of its own curve at its x; with the rider halted it advances
        // 4 to 8 units in one second.
        Assert.InRange(snow.transform.position.y - snow.GetPoint(snowX).y, -0.2f, 0.2f);
        Play.Halt(rider);
        Engine.Run(1);
        Assert.InRange(snow.transform.position.x - snowX, 4, 8);
        Spline edge = snow.shapec.spline;
        // The right tangent of edge point 10 sits a third of the gap to point 11 along x.
        Assert.Equal((edge.GetPosition(11) - edge.GetPosition(10)).x / 3, edge.GetRightTangent(10).x, 3);
        Assert.False(SampleScene.game.panel.activeSelf);
        // Twenty more seconds let the snow reach the stopped rider, which sets gameOver, shows the
        // panel and hides the rider.
        Engine.Run(20);
        Assert.True(snow.gameOver);
        Assert.True(SampleScene.game.panel.activeSelf);
        Assert.False(rider.gameObject.activeSelf);
    }

    [Fact]
    public void TheScoreIsTenTimesTheDistanceInTenDigits()
    {
        Play.Open();
        Program.Click(SampleScene.startButton, "Start");
        Transform player = SampleScene.rider.transform;
        // Reads the private startX by reflection; ten times 12.35 shows as 0000000123, so the
        // score drops the fraction and pads to ten digits.
        player.position = new Vector3(Play.Field<float>(SampleScene.game, "startX") + 12.35f, 5, 0);
        Engine.Frame();
        Assert.Equal("0000000123", SampleScene.game.text.text);
    }

    [Fact]
    public void RestartOpensAFreshSceneAfterTheGameIsOver()
    {
        PlayerMoveMent rider = Play.Start();
        GameManager old = SampleScene.game;
        // Restart is refused while the game runs because its button is not showing, so Click
        // returns false.
        Assert.False(Program.Click(SampleScene.restartButton, "Restart"));
        // Setting aimXPos just past the rider lets the avalanche catch it in one frame, ending the
        // game.
        SampleScene.snow.aimXPos = rider.transform.position.x + 0.5f;
        Engine.Frame();
        Assert.True(old.panel.activeSelf);
        Assert.True(Program.Click(SampleScene.restartButton, "Restart"));
        // After Restart SampleScene.game refers to a new GameManager, and the start button, hidden
        // panel and five ground pieces show the scene was loaded afresh.
        Assert.NotSame(old, SampleScene.game);
        Assert.True(SampleScene.startButton.gameObject.activeSelf);
        Assert.False(SampleScene.game.panel.activeSelf);
        Assert.False(SampleScene.game.text.gameObject.activeSelf);
        Assert.False(SampleScene.rider.gameObject.activeSelf);
        Assert.Equal(5, SampleScene.groundManager.grounds.Count);
    }
}
