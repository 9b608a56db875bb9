/// <summary>
/// Names four movement directions plus None for no direction.
/// </summary>
public enum Direction
{
    None,
    Up,
    Down,
    Left,
    Right
}
