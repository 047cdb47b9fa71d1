/// <summary>
/// Kinds of input source: keyboard, gamepad or virtual keyboard.
/// </summary>
public enum KIND_INPUT
{
    KeyBoard,
    GamePad,
    VirtualKeyBoard
}
