namespace Assets.Scripts
{
    /// <summary>
    /// Directions and number keys; key_0 to key_9 match the input axes of the same names.
    /// </summary>
    public enum InputEnum
    {
        Up,
        Down,
        Left,
        Right,
        key_0,
        key_1,
        key_2,
        key_3,
        key_4,
        key_5,
        key_6,
        key_7,
        key_8,
        key_9
    }
}
