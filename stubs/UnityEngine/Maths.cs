// Stand-in for the Unity engine (UnityEngine namespace): maths, and values the host sets.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => a * -1;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var gap = target - current;
            var distance = gap.magnitude;
            return distance <= maxDistanceDelta ? target : current + gap / distance * maxDistanceDelta;
        }

        // A plain damped approach: each call covers deltaTime / smoothTime of the remaining gap.
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity,
            float smoothTime, float maxSpeed, float deltaTime)
        {
            // The incoming velocity and maxSpeed are ignored, unlike Unity's SmoothDamp, which
            // springs from that velocity and caps the speed at maxSpeed.
            currentVelocity = (target - current) / smoothTime;
            return current + currentVelocity * deltaTime;
        }

        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

        public static Color white => new Color(1, 1, 1, 1);
        public static Color red => new Color(1, 0, 0, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        /// <summary>
        /// t is not clamped here, unlike Unity, which clamps it to 0..1.
        /// </summary>
        public static Color Lerp(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public static class Mathf
    {
        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        /// <summary>
        /// Plain fields the host sets; in Unity, time, deltaTime and unscaledDeltaTime are
        /// read-only and set by the engine.
        /// </summary>
        public static float time, deltaTime, unscaledDeltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
    }

    public static class Application
    {
        public static bool isMobilePlatform;
    }

    public enum CursorLockMode
    {
        Confined
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public enum ForceMode
    {
        Acceleration
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
