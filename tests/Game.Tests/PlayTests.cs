using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
    [Fact]
    public void J08_ReadyStartsTheLevelAndWakesTheWave()
    {
        LoadMenu();
        MenuScreen.inst.readyBtnPress();
        Wait(1);
        Assert.True(IsOpen(GameScreen.inst));
        Assert.NotEmpty(All<GroundTile>());
        Assert.NotEmpty(All<House>());
        var dummies = All<Dummy>();
        Assert.NotEmpty(dummies);
        Assert.All(dummies, d => Assert.False(d.IsReady));
        Assert.Equal(dummies.Length, All<Transform>().Count(t => t.name == "WavePointer(Clone)"));
        Wait(5);
        Assert.All(All<Dummy>(), d => Assert.True(d.IsReady));
        Assert.DoesNotContain(All<Transform>(), t => t.name == "WavePointer(Clone)");
        Assert.True(Slingshot.inst.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void J09_DraggingMovesTheAvatarAlongTheDragAndReleaseStopsIt()
    {
        StartLevel();
        var start = Avatar.transform.position;
        Drag(900, 500, 900, 300);
        Wait(0.5f);
        var moved = Avatar.transform.position;
        Assert.True(moved.y < start.y - 0.4f);
        Assert.InRange(moved.x, start.x - 0.05f, start.x + 0.05f);
        Release();
        Wait(1);
        Assert.True((Avatar.transform.position - moved).magnitude < 0.3f);
        Drag(900, 500, 700, 500);
        Wait(0.3f);
        Assert.Equal(-1, Player.inst.LookDir);
    }

    [Fact]
    public void J09_ATouchWithoutADragLeavesTheAvatarStanding()
    {
        StartLevel();
        Drag(900, 500, 1100, 500);
        Wait(0.3f);
        Release();
        Wait(1);
        var still = Avatar.transform.position;
        EngineLoop.Touch(TouchPhase.Began, new Vector2(500, 300));
        Frame();
        Wait(0.5f);
        Assert.True((Avatar.transform.position - still).magnitude < 0.05f);
    }

    [Fact]
    public void J10_MovingShootsBulletsThatHurtCreatures()
    {
        StartLevel();
        var dummy = All<Dummy>().First();
        foreach (var other in All<Dummy>().Skip(1))
            other.transform.position = new Vector3(12, -1, 0);
        Avatar.transform.position = new Vector3(3, 0.2f, 0);
        dummy.transform.position = new Vector3(6, 0.2f, 0);
        Drag(900, 500, 1000, 500);
        Wait(0.05f);
        Assert.NotEmpty(All<PistolProjectile>());
        Wait(2);
        Assert.True(dummy.health.getHealth() < 3);
    }
}
