// Stand-in for Unity's engine: the mouse, the camera's view ray and ray casts against the scene.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        // There is no mouse here: the host sets which buttons are held (0 left, 1 right, 2 middle)
        // and the pointer's pixel.
        public static readonly bool[] heldButtons = new bool[3];
        public static Vector3 mousePosition;

        public static bool GetMouseButton(int button) => heldButtons[button];
    }

    public class Camera : Component
    {
        // The scene's camera: the first Camera component added.
        public static Camera main => Player.Components<Camera>().FirstOrDefault();

        // A perspective camera at its transform's position looking along +z, with a 60 degree
        // vertical field of view, on an 800 x 600 pixel screen with (0,0) at its bottom left.
        public Ray ScreenPointToRay(Vector3 pixel)
        {
            float tanHalf = MathF.Tan(MathF.PI / 6);
            var through = new Vector3((pixel.x / 400 - 1) * tanHalf * 800 / 600, (pixel.y / 300 - 1) * tanHalf, 1);
            return new Ray { origin = transform.position, direction = through.normalized };
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public static class Physics
    {
        // Every object is a sphere of radius 0.5 about its position. The nearest entry point in
        // front of the ray's origin wins; a sphere that holds the origin is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float nearest = float.PositiveInfinity;
            foreach (var o in Player.objects)
            {
                Vector3 offset = ray.origin - o.transform.position;
                float along = Dot(offset, ray.direction), outside = Dot(offset, offset) - 0.25f;
                float discriminant = along * along - outside;
                float t = -along - MathF.Sqrt(discriminant);
                if (outside > 0 && discriminant >= 0 && t >= 0 && t < nearest)
                {
                    nearest = t;
                    hit.transform = o.transform;
                    hit.point = ray.origin + t * ray.direction;
                }
            }
            return hit.transform != null;
        }

        private static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    }
}
