using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void GroundPieceClimbsAndDropsInStepsAndFollowsTheCurve()
    {
        Random.InitState(3);
        GroundPiece.upDown = 1;
        GroundPiece piece = new GameObject("piece").AddComponent<GroundPiece>();
        piece.CreatPoints(1);
        Vector2[] p = piece.mapPoints;
        Assert.Equal(GroundPiece.pCount, p.Length);
        Assert.Equal(new Vector2(0, 1), p[0]);
        for (int i = 1; i < p.Length; i++)
        {
            Assert.InRange(p[i].x - p[i - 1].x, GroundPiece.minWidth, GroundPiece.maxWidth);
            if (i % 2 == 1) Assert.InRange(p[i].y, p[i - 1].y, GroundPiece.maxHeight);
            else Assert.InRange(p[i].y, GroundPiece.minHeight, p[i - 1].y);
        }
        Vector2 middle = piece.GetPoint((p[3].x + p[4].x) / 2);
        Assert.Equal((p[3].y + p[4].y) / 2, middle.y, 3);
        Assert.Equal(p[5].y, piece.GetPoint(p[5].x + 0.001f).y, 2);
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
        Assert.True(string.CompareOrdinal(SampleScene.game.text.text, score) > 0);
        Assert.False(SampleScene.startButton.gameObject.activeSelf);
    }
}
