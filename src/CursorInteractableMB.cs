/*
 * Base behaviour for objects that the grid cursor polls every frame. A subclass reports whether
 * the pointer should replace walking or working, whether it blocks work there, and what a click
 * does. The defaults are no override and no blocking. interactionCollidersHovered gives subclasses
 * a shared hit test against their listed colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class CursorInteractableMB : MonoBehaviour
{
    [SerializeField]
    protected List<Collider2D> interactionColliders = new List<Collider2D>();
    protected bool interactionCollidersHovered()
    {
        // Reads the pointer from the current mouse device and converts the screen pixels to world
        // space through the main camera, so OverlapPoint can test a world point.
        Vector2 mousePos = UnityEngine.InputSystem.Mouse.current.position.ReadValue();
        Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(mousePos);
        foreach (Collider2D collider in interactionColliders)
        {
            // A null entry is passed over, so colliders listed after it are still tested.
            if (collider == null)
            {
                continue;
            }
            if (collider.OverlapPoint(mouseWorldPos))
            {
                // The method returns on the first collider that contains the point, so list order
                // changes only how many tests run, not the result.
                return true;
            }
        }
        return false;
    }

    public virtual bool hasInteractionThatOverridesWalkOrWorkAtCurrentMousePos(ref GridCursor.CursorType overrideCursorSprite)
    {
        
        // Resetting to Null tells GridCursor's loop not to apply a sprite override.
        overrideCursorSprite = GridCursor.CursorType.Null;
        return false;
    }

    public virtual void doInteraction()
    {
        // GridCursor calls this only when the override check returned true, and the default check
        // returns false. So this logs only when a subclass overrides the check but not this
        // method.
        Debug.LogError("Did default interaction!", this.gameObject);
    }

    public virtual bool blocksWorkAtCurrentMousePos()
    {
        return false;
    }
}
