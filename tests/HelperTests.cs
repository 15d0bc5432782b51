/*
 * Checks the game's static helpers and extension methods against hand-worked numbers. It covers
 * Maths geometry, vector turning and cone tests, and orthographic camera bounds. It also covers
 * Rigidbody2D force modes and steering, collection filling, and the object pool. Tests that create
 * GameObjects call PlayerLoop.NewScene first, and the camera test swaps Console.Error to capture a
 * logged message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Compares squared distance, so the 1e-6 limit allows about 0.001 of error in the vector.
    /// </summary>
    static void Near(Vector2 expected, Vector2 actual)
    {
        Assert.True((expected - actual).sqrMagnitude < 1e-6f, "expected (" + expected.x + ", " + expected.y + "), got (" + actual.x + ", " + actual.y + ")");
    }

    [Fact]
    public void Maths_GivesPositionsAnglesAndOrders()
    {
        // Centre (1,1), radius 2, angle π/2: (1 + 2·cos, 1 + 2·sin) gives (1,3).
        Near(new Vector2(1, 3), Maths.GetCoordinateOnCircle(new Vector2(1, 1), 2, Maths.halfPi));
        Near(new Vector2(0, 1), Maths.GetOrientationInDirectionOfMovement(new Vector2(0, 2)) * new Vector3(1, 0, 0));
        Near(new Vector2(0, -1), Maths.GetClockwisePerpendicular(new Vector2(1, 0)));
        Near(new Vector2(1, 1), Maths.GetCentroid(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(1, 3) }));
        Near(new Vector2(0, 1), Maths.GetClosestPosition(Vector2.zero, new[] { new Vector2(2, 0), new Vector2(0, 1), new Vector2(1, 0) }));
        // With no candidates the expected result is a position whose x is float.MaxValue, not an
        // exception.
        Assert.Equal(float.MaxValue, Maths.GetClosestPosition(Vector2.zero, new Vector2[0]).x);
        // The expected values show Angle measuring clockwise from the first vector to the second,
        // so a quarter turn anticlockwise reads as 270.
        Assert.Equal(270, Maths.Angle(new Vector2(1, 0), new Vector2(0, 1)), 3);
        Assert.Equal(90, Maths.Angle(new Vector2(1, 0), new Vector2(0, -1)), 3);

        Vector2[] points = { new Vector2(0, 2), new Vector2(0, 0), new Vector2(1, 1), new Vector2(-1, 1) };
        // Around centre (0,1), starting from the right: (1,1) at 0°, then (0,0) below, (-1,1) to
        // the left and (0,2) above.
        Vector2[] clockwiseFromRight = { points[2], points[1], points[3], points[0] };
        Vector2 centre = new Vector2(0, 1);
        Assert.Equal(clockwiseFromRight, Maths.ReorderPointsAccordingToAngle(points.ToList(), centre, Vector2.right));
        // The Vector3 and GameObject overloads must give the same order; the GameObject one reads
        // transform positions.
        Assert.Equal(clockwiseFromRight, Maths.ReorderPointsAccordingToAngle(points.Select(p => (Vector3)p).ToList(), centre, Vector2.right).Select(p => (Vector2)p));
        PlayerLoop.NewScene();
        List<GameObject> objects = points.Select(p => new GameObject("Point")).ToList();
        for (int i = 0; i < points.Length; i++)
            objects[i].transform.position = points[i];
        Assert.Equal(clockwiseFromRight, Maths.ReorderPointsAccordingToAngle(objects, centre, Vector2.right).Select(o => (Vector2)o.transform.position));
    }

    [Fact]
    public void VectorExtensions_TurnAndTestDirections()
    {
        Near(new Vector2(1, 0), new Vector2(0, 1).ClockwisePerpendicular());
        Near(new Vector2(0, 1), new Vector2(1, 0).RotatedBy(90));
        // (2,2) lies 45° off the right direction from (1,1). A limit of 90 rejects it and 91
        // accepts it, so the limit is a full cone width and its edge is excluded.
        Assert.False(new Vector2(2, 2).WithinAngle(new Vector2(1, 1), Vector2.right, 90));
        Assert.True(new Vector2(2, 2).WithinAngle(new Vector2(1, 1), Vector2.right, 91));
        Near(new Vector2(1, 2), new Vector3(1, 2, 3).ToVector2());
    }

    [Fact]
    public void CameraExtensions_BoundAnOrthographicView_AndLogAnyOther()
    {
        PlayerLoop.NewScene();
        Screen.width = 1920;
        Screen.height = 1080;
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        camera.transform.position = new Vector3(1, 2, -10);
        camera.orthographic = true;
        camera.orthographicSize = 5;
        // Aspect 1920/1080 times size 5 gives a half-width of 8.888889, and the half-height is the
        // size itself. The bounds are the camera position minus and plus these extents.
        Near(new Vector2(8.888889f, 5), camera.Extents());
        Near(new Vector2(1 - 8.888889f, -3), camera.BoundsMin());
        Near(new Vector2(1 + 8.888889f, 7), camera.BoundsMax());

        // A perspective camera has no such bounds. Both calls are expected to return the camera's
        // own position and write an error naming the object to Console.Error, which is captured
        // here and restored in finally.
        camera.orthographic = false;
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        Console.SetError(errors);
        try
        {
            Near(new Vector2(1, 2), camera.BoundsMin());
            Near(new Vector2(1, 2), camera.BoundsMax());
        }
        finally
        {
            Console.SetError(console);
        }
        Assert.Contains("Camera is not orthographic! (Camera)", errors.ToString());
    }

    [Fact]
    public void Physics2DExtensions_ChangeVelocityByForceMode()
    {
        PlayerLoop.NewScene();
        Rigidbody2D body = new GameObject("Body").AddComponent<Rigidbody2D>();
        body.mass = 2;
        body.AddForce(new Vector2(1, 0), ForceMode.Force);
        // With mass 2, the expected values imply a 0.02 step. Force gives 1/2·0.02 = 0.01, Impulse
        // gives 1/2 = 0.5, Acceleration gives 1·0.02 = 0.02, and VelocityChange adds 3 unchanged.
        Near(new Vector2(0.01f, 0), body.velocity);
        body.velocity = Vector2.zero;
        body.AddForce(new Vector2(1, 0), ForceMode.Impulse);
        Near(new Vector2(0.5f, 0), body.velocity);
        body.velocity = Vector2.zero;
        body.AddForce(new Vector2(1, 0), ForceMode.Acceleration);
        Near(new Vector2(0.02f, 0), body.velocity);
        body.velocity = Vector2.zero;
        body.AddForce(0, 3, ForceMode.VelocityChange);
        Near(new Vector2(0, 3), body.velocity);

        body.transform.position = new Vector3(1, 1, 0);
        // The offset (3,4) has length 5, so speed 2 along it gives (1.2,1.6).
        body.MoveToPosition(new Vector3(4, 5, 0), 2);
        Near(new Vector2(1.2f, 1.6f), body.velocity);
        // A target only 0.5 away is expected to give (1,0), slower than the speed of 2.
        body.MoveToPosition(new Vector3(1.5f, 1, 0), 2);
        Near(new Vector2(1, 0), body.velocity);
    }

    [Fact]
    public void Populate_FillsArraysListsAndDictionaries()
    {
        int[] array = new int[3];
        array.Populate(7);
        Assert.Equal(new[] { 7, 7, 7 }, array);
        List<string> list = new List<string> { "a" };
        list.Populate("b", 2);
        Assert.Equal(new[] { "a", "b", "b" }, list);

        // An empty dictionary gains every CardColour as a key. One that already has keys keeps
        // them and only has its values overwritten.
        Dictionary<CardColour, bool> empty = new Dictionary<CardColour, bool>();
        empty.Populate(true);
        Assert.Equal(Enum.GetValues<CardColour>(), empty.Keys);
        Assert.All(empty.Values, Assert.True);
        Dictionary<string, int> filled = new Dictionary<string, int> { ["x"] = 1, ["y"] = 2 };
        filled.Populate(0);
        Assert.Equal(new[] { "x", "y" }, filled.Keys);
        Assert.All(filled.Values, value => Assert.Equal(0, value));
    }

    [Fact]
    public void ObjectPooler_HandsOutInactiveObjects_GrowsAndDisables()
    {
        PlayerLoop.NewScene();
        GameObject prefab = new GameObject("Pooled");
        prefab.SetActive(false);
        GameObject poolObject = new GameObject("Pool");
        // Unity defers Awake on an inactive object, so the pool sees these fields once it is
        // activated below.
        poolObject.SetActive(false);
        ObjectPooler pool = poolObject.AddComponent<ObjectPooler>();
        pool.pooledObject = prefab;
        pool.pooledAmount = 2;
        pool.growAmount = 3;
        poolObject.SetActive(true);

        List<GameObject> handedOut = new List<GameObject>();
        // Pooled objects come out inactive, and activating each one marks it as taken. The third
        // request therefore forces growth past the initial 2.
        for (int i = 0; i < 3; i++)
        {
            handedOut.Add(pool.GetPooledObject());
            Assert.False(handedOut[i].activeSelf);
            handedOut[i].SetActive(true);
        }
        Assert.Equal(3, handedOut.Distinct().Count());
        Assert.Equal(handedOut, pool.GetActiveObjects());
        // These two requests fill the grown pool to 2 + 3 = 5. With growth turned off, the sixth
        // request returns null.
        pool.GetPooledObject().SetActive(true);
        pool.GetPooledObject().SetActive(true);
        pool.willGrow = false;
        Assert.Null(pool.GetPooledObject());

        pool.DisableAll();
        Assert.Empty(pool.GetActiveObjects());
        handedOut[0].SetActive(true);
        // Unlike DisableAll, SafeDisableAll leaves the object active until the next frame runs.
        pool.SafeDisableAll();
        Assert.Single(pool.GetActiveObjects());
        PlayerLoop.RunFrame();
        Assert.Empty(pool.GetActiveObjects());
    }
}
