/// <summary>
/// Kinds of input device the game tells apart: keyboard, Xbox or PS4 controller.
/// </summary>
public enum InputDevice
{
    Keyboard,
    Xbox,
    PS4
}
