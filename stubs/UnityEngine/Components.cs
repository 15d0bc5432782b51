// A stand-in for Unity's built-in components and script attributes (not Unity's code): no renderer and no physics
// engine, only the values the scripts set and read.
using System;

namespace UnityEngine
{
    public sealed class Light : Component
    {
        public Color color { get; set; }
    }

    public sealed class GUIText : Component
    {
        public string text { get; set; }
    }

    public sealed class Camera : Component
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; }
    }

    public sealed class Rigidbody2D : Component
    {
        public float mass { get; set; } = 1;
        public Vector2 velocity { get; set; }

        /// <summary>Applies the force for one fixed step.</summary>
        public void AddForce(Vector2 force)
        {
            velocity += force / mass * Time.fixedDeltaTime;
        }
    }

    public enum ForceMode
    {
        Force, Acceleration, Impulse, VelocityChange
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
