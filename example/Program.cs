// Does the Unity player's part: builds the scene with the values a user would set in the Inspector,
// runs the player's loop for five seconds and holds the left button on the rigid body for one of them.
using System;
using UnityEngine;

var camera = new GameObject();
camera.transform.position = new Vector3(0, 0, -10);
camera.AddComponent<Camera>();

var center = new GameObject().AddComponent<RigidBodyRotator>();
center.w = new Vector3(0, 1, 0);

var particleObject = new GameObject();
particleObject.transform.position = new Vector3(-3, 0, 0);
var particle = particleObject.AddComponent<ParticleSimulator>();
(particle.center, particle.P0, particle.g, particle.k, particle.c) = (center, new Vector3(0, -4, 0), 1, 2, 0.1f);

var bodyObject = new GameObject();
bodyObject.transform.position = new Vector3(3, 0, 0);
var body = bodyObject.AddComponent<RigidBodySimulator>();
(body.center, body.P0, body.L0) = (center, new Vector3(0, 4, 0), new Vector3(0.5f, 0, 0));
(body.g, body.k, body.b, body.c) = (1, 2, 0.2f, 0.1f);
body.Ibodyinv = Matrix4x4.TRS(Vector3.zero, new Quaternion(0, 0, 0, 1), new Vector3(1, 2, 3));

float tanHalf = MathF.Tan(MathF.PI / 6);
for (int frame = 0; frame <= 250; frame++)
{
    // The pointer stays on a point 0.3 above the body's centre, as the camera sees it.
    Vector3 d = body.transform.position + new Vector3(0, 0.3f, 0) - camera.transform.position;
    Input.mousePosition = new Vector3(400 + 300 * d.x / d.z / tanHalf, 300 + 300 * d.y / d.z / tanHalf, 0);
    Input.heldButtons[0] = frame >= 100 && frame < 150;
    if (frame % 25 == 0)
    {
        Console.WriteLine($"frame {frame}{(Input.heldButtons[0] ? " (left button held on the body)" : "")}");
        Console.WriteLine($"  particle at {particle.transform.position}");
        Console.WriteLine($"  body at {body.transform.position} turned {body.transform.rotation}");
        Console.WriteLine($"  centre turned {center.transform.rotation}");
    }
    Player.Run(1);
}
