using UnityEngine.InputSystem;

/// <summary>
/// Input actions generated from the MouseInput asset: map "Mouse", action "MousePosition" bound to
/// &lt;Mouse&gt;/position.
/// </summary>
public class MouseInput
{
    private readonly InputActionMap m_Mouse;
    private readonly InputAction m_Mouse_MousePosition;

    public MouseInput()
    {
        m_Mouse = new InputActionMap("Mouse");
        m_Mouse_MousePosition = m_Mouse.AddAction("MousePosition", binding: "<Mouse>/position");
    }

    public void Enable()
    {
        m_Mouse.Enable();
    }

    public void Disable()
    {
        m_Mouse.Disable();
    }

    public MouseActions Mouse => new MouseActions(this);

    public struct MouseActions
    {
        private MouseInput m_Wrapper;

        public MouseActions(MouseInput wrapper)
        {
            m_Wrapper = wrapper;
        }

        public InputAction MousePosition => m_Wrapper.m_Mouse_MousePosition;
    }
}
