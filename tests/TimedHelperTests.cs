/*
 * Checks timed helpers on pooled objects. Objects handed out by PoolManager.instance.ReuseObject
 * deactivate after their delay instead of being destroyed, and that delay starts again on every
 * reuse. MoveObject coroutines move a transform either over a given time or at a given speed, then
 * run their callback once.
 */
using UnityEngine;
using Xunit;

/// <summary>Pooled objects that deactivate after a delay (DestroyObject, DestroyGameObject) and MoveObject.</summary>
public class TimedHelperTests
{
    [Fact]
    public void PooledObjectsDeactivateTheirDelayAfterReuse()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        GameObject marker = Scenes.Prefab("Marker");
        // Gives the marker prefab a 0.5 s DestroyGameObject, so a deactivates between the 0.45 s
        // and 0.55 s checks. b, from the NavYes prefab, lasts until the 1.05 s check.
        Scenes.Add<DestroyGameObject>(marker, "delay", 0.5f);
        GameObject a = PoolManager.instance.ReuseObject(marker, Vector3.zero, Quaternion.identity);
        GameObject b = PoolManager.instance.ReuseObject(Scenes.Prefabs["NavYes"], Vector3.zero, Quaternion.identity);
        game.Run("wait 0.45");
        Assert.True(a.activeSelf && b.activeSelf);
        game.Run("wait 0.1");
        Assert.False(a.activeSelf);
        Assert.True(b.activeSelf);
        game.Run("wait 0.5");
        Assert.False(b.activeSelf);
        Assert.NotNull(b.transform);
    }

    [Fact]
    public void ReusedEffectKeepsItsFullDelay()
    {
        Commands game = Game.Start();
        game.Run("scene battle");
        PlayerController hero = Game.Find("Hero90001").GetComponent<PlayerController>();
        // The first stun takes the stun effect from the pool at 0 s and the second takes it again
        // at 28 s. At 31 s it must still show, so its 30 s delay counts from the reuse, not from
        // the first spawn.
        hero.Stun(1);
        game.Run("wait 28");
        hero.Stun(5);
        game.Run("wait 3");
        // The stun effect (30 s delay) taken again from the pool still shows while the hero is stunned.
        Assert.Equal(0f, hero.animator.speed);
        Assert.NotNull(Game.Find("Stun(Clone)"));
    }

    [Fact]
    public void MoveObjectMovesByTimeOrBySpeed()
    {
        Commands game = Game.Start();
        GameObject go = new GameObject("Mover");
        MoveObject move = go.AddComponent<MoveObject>();
        int done = 0;
        // By time, 4 units over 1 s puts x near 2 at 0.5 s and exactly at 4 after 1.05 s, with the
        // callback run once at the end.
        move.StartCoroutine(move.TranslateTo(go.transform, new Vector3(4, 0, 0), 1f, MoveObject.MoveType.Time, () => done++));
        game.Run("wait 0.5");
        Assert.InRange(go.transform.position.x, 1.8f, 2.2f);
        game.Run("wait 0.55");
        Assert.Equal(new Vector3(4, 0, 0), go.transform.position);
        Assert.Equal(1, done);
        // Translation moves by an offset: 2 units at speed 4 takes 0.5 s. So it is not done at 0.4
        // s, and it ends at (4, 2, 0) by 0.55 s.
        move.StartCoroutine(move.Translation(go.transform, new Vector3(0, 2, 0), 4f, MoveObject.MoveType.Speed, () => done++));
        game.Run("wait 0.4");
        Assert.Equal(1, done);
        game.Run("wait 0.15");
        Assert.Equal(new Vector3(4, 2, 0), go.transform.position);
        Assert.Equal(2, done);
    }
}
