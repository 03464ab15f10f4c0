/// <summary>
/// The game modes in the carousel's order; EG is the level mode.
/// </summary>
public enum Entries
{
    CLASSIC = 0,
    TILE = 1,
    EG = 2
}
