// Stand-in for the Unity engine's built-in components that the scripts use: 2D physics
// (Rigidbody2D and the colliders), rendering (SpriteRenderer, Sprite, Animator, Camera), audio
// (AudioSource, AudioClip, where PlayOneShot writes a line naming the clip in place of the speaker)
// and the old Input class. They hold values; only bodies, OverlapPoint and the camera compute.
using System;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D { None, FreezeAll }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public RigidbodyConstraints2D constraints;

        internal void Step(float dt)
        {
            if (constraints == RigidbodyConstraints2D.FreezeAll) return;
            velocity.y += -9.81f * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public virtual bool OverlapPoint(Vector2 point) => false;
    }

    public class EdgeCollider2D : Collider2D { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override bool OverlapPoint(Vector2 point)
        {
            Vector2 centre = (Vector2)transform.position + offset;
            return Math.Abs(point.x - centre.x) <= size.x / 2 && Math.Abs(point.y - centre.y) <= size.y / 2;
        }
    }

    /// <summary>Covers the tile cells of its object's tilemap, at any z.</summary>
    public class TilemapCollider2D : Collider2D
    {
        public bool usedByComposite;

        public override bool OverlapPoint(Vector2 point)
        {
            Tilemap map = GetComponent<Tilemap>();
            return map != null && map.HasTileAnyLayer(map.WorldToCell(point));
        }
    }

    /// <summary>Merges the TilemapCollider2D beside it.</summary>
    public class CompositeCollider2D : Collider2D
    {
        public enum GeometryType { Outlines, Polygons }
        public GeometryType geometryType;

        public override bool OverlapPoint(Vector2 point) =>
            gameObject.components.OfType<TilemapCollider2D>().Any(c => c.usedByComposite && c.OverlapPoint(point));
    }

    public class Sprite : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public bool flipX, flipY;
    }

    public class Animator : Behaviour
    {
        public string lastTrigger;

        public void SetTrigger(string trigger) => lastTrigger = trigger;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool playOnAwake = true;
        public float volume = 1, pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) =>
            Console.WriteLine("sound: " + (clip == null ? "none" : clip.name));
    }

    /// <summary>An orthographic camera on a screen of 800 x 600 pixels.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

        float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 screen) => new Vector3(
            transform.position.x + (screen.x - pixelWidth / 2f) * UnitsPerPixel,
            transform.position.y + (screen.y - pixelHeight / 2f) * UnitsPerPixel,
            transform.position.z + screen.z);

        public Vector3 WorldToScreenPoint(Vector3 world) => new Vector3(
            (world.x - transform.position.x) / UnitsPerPixel + pixelWidth / 2f,
            (world.y - transform.position.y) / UnitsPerPixel + pixelHeight / 2f,
            world.z - transform.position.z);
    }

    public static class Input
    {
        public static Vector3 mousePosition => InputSystem.Mouse.current.position.ReadValue();

        public static bool GetMouseButtonDown(int button) =>
            (button == 0 ? InputSystem.Mouse.current.leftButton : InputSystem.Mouse.current.rightButton).wasPressedThisFrame;
    }
}
