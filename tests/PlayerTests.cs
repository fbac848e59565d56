using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void WalkMovesAlongTheGroundAndTurns()
    {
        var player = Play.Start();
        Play.Do("hold Horizontal -1 10");
        Assert.True(player.transform.position.x < -6.5f);
        Assert.True(player.FacingLeft);
        Assert.Equal(1f, player.animator.GetFloat("Speed"));
    }
}
