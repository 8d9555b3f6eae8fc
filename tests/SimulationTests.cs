using System;
using UnityEngine;
using Xunit;

// The scripts run through the stand-in's player. Its scene, input and main camera are shared, so
// the tests stay in one class, which xunit runs one test at a time.
public class SimulationTests
{
    // A new scene with a camera at (0,0,-10), no button held, and a still centre at (0,5,0).
    private static RigidBodyRotator NewScene()
    {
        Player.NewScene();
        Array.Clear(Input.heldButtons);
        Place<Camera>(0, 0, -10);
        return Place<RigidBodyRotator>(0, 5, 0);
    }

    private static T Place<T>(float x, float y, float z) where T : Component, new()
    {
        var o = new GameObject();
        o.transform.position = new Vector3(x, y, z);
        return o.AddComponent<T>();
    }

    private static void Mouse(int button, float x, float y)
    {
        Array.Clear(Input.heldButtons);
        Input.heldButtons[button] = true;
        Input.mousePosition = new Vector3(x, y, 0);
    }

    private static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-5f)
    {
        Assert.Equal(expected.x, actual.x, tolerance);
        Assert.Equal(expected.y, actual.y, tolerance);
        Assert.Equal(expected.z, actual.z, tolerance);
    }

    private static void Near(Quaternion expected, Quaternion actual, float tolerance)
    {
        Near(new Vector3(expected.x, expected.y, expected.z), new Vector3(actual.x, actual.y, actual.z), tolerance);
        Assert.Equal(expected.w, actual.w, tolerance);
    }

    [Fact]
    public void ParticleMovesByExplicitEulerFromMomentumSpringDragAndGravity()
    {
        var center = NewScene();
        var particle = Place<ParticleSimulator>(2, 5, 0);
        (particle.center, particle.m, particle.P0) = (center, 2, new Vector3(0, 2, 0));
        (particle.g, particle.k, particle.c) = (8, 10, 5);

        // v = P0/m = (0,1,0); F = gravity (-8*2/4,0,0) + spring (-20,0,0) + drag (0,-5,0) = (-24,-5,0).
        Player.Run(1);
        Near(new Vector3(2, 5.02f, 0), particle.transform.position);
        // P = (0,2,0) + F*0.02 = (-0.48,1.9,0), so v = (-0.24,0.95,0).
        Player.Run(1);
        Near(new Vector3(1.9952f, 5.039f, 0), particle.transform.position);
    }

    [Fact]
    public void ParticleIsPushedAndPulledAlongTheViewRayWhileAButtonIsHeldOnIt()
    {
        // A particle at the origin with no force but the mouse's.
        static ParticleSimulator StillParticle()
        {
            var center = NewScene();
            var particle = Place<ParticleSimulator>(0, 0, 0);
            (particle.center, particle.g, particle.k, particle.c) = (center, 0, 0, 0);
            return particle;
        }

        var particle = StillParticle();
        // The push read in frame 1's Update gives P = 0.2 in frame 2, which moves 0.004 in frame 3.
        Mouse(0, 400, 300);
        Player.Run(3);
        Near(new Vector3(0, 0, 0.004f), particle.transform.position);
        // A press that misses keeps the push: P = 0.6, 0.8 and the particle at 0.024.
        Mouse(0, 0, 0);
        Player.Run(2);
        Near(new Vector3(0, 0, 0.024f), particle.transform.position);
        // Released: one more pushed step (P = 1.0), then P stays and the particle at 0.08.
        Array.Clear(Input.heldButtons);
        Player.Run(3);
        Near(new Vector3(0, 0, 0.08f), particle.transform.position);

        particle = StillParticle();
        Mouse(2, 400, 300);
        Player.Run(3);
        Near(new Vector3(0, 0, -0.004f), particle.transform.position);
    }

    [Fact]
    public void CentreTurnsHalfATurnInOneSecondAtPiRadiansPerSecond()
    {
        var center = NewScene();
        center.w = new Vector3(0, MathF.PI, 0);
        Player.Run(50);
        Near(new Quaternion(0, 1, 0, 0), center.transform.rotation, 1e-4f);
    }

    [Fact]
    public void RigidBodyMovesAndTurnsAtTheWorldSpaceInverseInertiaTimesL()
    {
        var center = NewScene();
        var body = Place<RigidBodySimulator>(0, 0, 0);
        (body.center, body.g, body.k, body.c, body.b) = (center, 0, 0, 0, 0);
        (body.m, body.P0, body.L0) = (2, new Vector3(1, 0, 0), new Vector3(0, 0, 1));

        // Turned 90 degrees about z, so R Ibodyinv R^T L = (2,0,0), where Ibodyinv L alone is (1,0,0).
        float s = MathF.Sqrt(0.5f);
        var turned = Place<RigidBodySimulator>(0, -5, 0);
        turned.transform.rotation = new Quaternion(0, 0, s, s);
        (turned.center, turned.g, turned.k, turned.c, turned.b) = (center, 0, 0, 0, 0);
        turned.Ibodyinv = Matrix4x4.TRS(Vector3.zero, new Quaternion(0, 0, 0, 1), new Vector3(1, 2, 3));
        turned.L0 = new Vector3(1, 0, 0);

        Player.Run(50);
        Near(new Vector3(0.5f, 0, 0), body.transform.position);
        // One second at w = L = (0,0,1): one radian about z.
        Near(new Quaternion(0, 0, MathF.Sin(0.5f), MathF.Cos(0.5f)), body.transform.rotation, 1e-3f);
        // Two radians about x, after the 90 degrees about z.
        float sin = MathF.Sin(1) * s, cos = MathF.Cos(1) * s;
        Near(new Quaternion(sin, -sin, cos, cos), turned.transform.rotation, 1e-3f);
    }

    [Fact]
    public void RigidBodyIsPushedAndTurnedAboutTheLeverArmToThePointHit()
    {
        var center = NewScene();
        var body = Place<RigidBodySimulator>(0.3f, 0, 0);
        (body.center, body.g, body.k, body.c, body.b) = (center, 0, 0, 0, 0);

        // The ray along +z enters the body at (0,0,-0.4): lever arm (-0.3,0,-0.4), force (0,0,10),
        // torque (0,3,0). Frame 2 gives P = 0.2 and L = w = (0,0.06,0); frame 3 moves and turns.
        Mouse(0, 400, 300);
        Player.Run(3);
        Near(new Vector3(0.3f, 0, 0.004f), body.transform.position);
        Near(new Quaternion(0, 0.0006f, 0, 1), body.transform.rotation, 1e-6f);
    }
}
