/*
 * Tests for the level's props and random-pick helpers. An explosion spawned by a box collision
 * must be removed after its lifetime, the mill must orbit an axle, the coin must spin and the
 * water texture must scroll. Rnd and RandomFactory must pick only from their items.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests
{
    [Fact]
    public void ExplosionIsRemovedAfterItsLifeTime()
    {
        Level level = Level.Build();
        Scene.RunFrame();
        level.Car.gameObject.SendMessage("OnCollisionEnter", new Collision(level.Boxes[0]));
        // After 0.9 seconds exactly one explosion exists, and 0.2 seconds later it is gone, so its
        // lifetime falls between 0.9 and 1.1 seconds.
        Level.Run(0.9f);
        GameObject explosion = GameObject.FindGameObjectsWithTag("explosion").Single();
        Level.Run(0.2f);
        // Unity's bool conversion on an object is false once that object is destroyed.
        Assert.False(explosion);
        Assert.Empty(GameObject.FindGameObjectsWithTag("explosion"));
    }

    [Fact]
    public void MillOrbitsItsPointAndCoinSpinsInPlace()
    {
        Level level = Level.Build();
        Transform mill = level.Mill.transform, axle = level.Mill.RotatePoint, coin = level.Coin.transform;
        Vector3 arm = mill.position - axle.position, coinAt = coin.position;
        Level.Run(1);
        Vector3 turned = mill.position - axle.position;
        Assert.Equal(arm.magnitude, turned.magnitude, 3);
        // The arm keeps its length, and the cosine between the old and new arm equals cos(Speed
        // degrees), so Speed is in degrees per second. For example, Speed 90 would give a dot
        // product of 0.
        Assert.Equal(Math.Cos(level.Mill.Speed * Math.PI / 180), Vector3.Dot(arm, turned) / arm.sqrMagnitude, 3);
        Assert.Equal(level.Coin.Speed, coin.localEulerAngles.y, 1);
        Assert.Equal(coinAt, coin.position);

        // In bounds-centre mode the coin keeps spinning, so its yaw doubles after a second second.
        // Only its distance from the origin is checked, not its exact position.
        level.Coin.BoundsCenterMode = true;
        Level.Run(1);
        Assert.Equal(2 * level.Coin.Speed, coin.localEulerAngles.y, 1);
        Assert.Equal(coinAt.magnitude, coin.position.magnitude, 3);
    }

    [Fact]
    public void WaterScrollsEachPhysicsStep()
    {
        Level level = Level.Build();
        Level.Run(0.2f);
        Vector2 offset = level.Water.renderer.material.mainTextureOffset;
        // Ten times offestValue after 0.2 seconds matches one scroll step every 0.02 seconds.
        Assert.Equal(10 * level.Water.offestValue.x, offset.x, 5);
        Assert.Equal(10 * level.Water.offestValue.y, offset.y, 5);
    }

    [Fact]
    public void RandomPicksComeFromTheItemsAndEmptyOnesFail()
    {
        int[] items = { 1, 2, 3 };
        Assert.Contains(items.Rnd(), items);
        Assert.Contains(items.Where(i => i > 1).Rnd(), new[] { 2, 3 });
        // An empty sequence throws instead of returning a default value.
        Assert.Throws<IndexOutOfRangeException>(() => new int[0].Rnd());

        RandomFactory factory = new RandomFactory { Objects = new[] { new GameObject("A"), new GameObject("B") } };
        Assert.Same(factory.Objects[1], factory.Get(1));
        // Get returns null for indexes past either end. GetRandom on an empty Objects array also
        // returns null, unlike Rnd, which throws.
        Assert.Null(factory.Get(2));
        Assert.Null(factory.Get(-1));
        Assert.Contains(factory.GetRandom(), factory.Objects);
        Assert.Null(new RandomFactory { Objects = new GameObject[0] }.GetRandom());
    }
}
