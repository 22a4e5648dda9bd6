// Stand-in for Unity's input system (UnityEngine.InputSystem): the mouse and keyboard devices whose
// controls the host sets each frame, and action maps that read the control their binding names.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Press marks a button until EndFrame clears it, and an action reads its control by reflection
    /// on Mouse.current or Keyboard.current, which, unlike Unity's, are never null.
    /// </summary>
    public class InputControl
    {
        static readonly List<ButtonControl> pressed = new List<ButtonControl>();

        /// <summary>Marks a button pressed during the next frame (host input).</summary>
        public static void Press(ButtonControl button)
        {
            button.wasPressedThisFrame = true;
            pressed.Add(button);
        }

        internal static void EndFrame()
        {
            pressed.ForEach(b => b.wasPressedThisFrame = false);
            pressed.Clear();
        }

        internal virtual object Value => null;
    }

    public class ButtonControl : InputControl
    {
        public bool wasPressedThisFrame { get; internal set; }
        internal override object Value => wasPressedThisFrame;
    }

    public class Vector2Control : InputControl
    {
        internal Vector2 value;
        public Vector2 ReadValue() => value;
        internal override object Value => value;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
        public ButtonControl rightButton { get; } = new ButtonControl();
    }

    public class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public ButtonControl spaceKey { get; } = new ButtonControl();
    }

    public class InputAction
    {
        internal string name, binding;
        internal bool enabled;

        /// <summary>Reads the control named by a binding such as "&lt;Mouse&gt;/position"; default while disabled.</summary>
        public T ReadValue<T>()
        {
            string[] path = binding.Trim('<').Split(">/");
            object device = path[0] == "Mouse" ? Mouse.current : Keyboard.current;
            InputControl control = device.GetType().GetProperty(path[1])?.GetValue(device) as InputControl;
            return enabled && control?.Value is T value ? value : default;
        }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        /// <summary>
        /// The name is dropped, unlike Unity, which gives the map that name.
        /// </summary>
        public InputActionMap(string name) { }

        public InputAction AddAction(string name, string binding)
        {
            InputAction action = new InputAction { name = name, binding = binding };
            actions.Add(action);
            return action;
        }

        public InputAction FindAction(string name) => actions.FirstOrDefault(a => a.name == name);
        public void Enable() => actions.ForEach(a => a.enabled = true);
        public void Disable() => actions.ForEach(a => a.enabled = false);
    }
}
