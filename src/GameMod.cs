/// <summary>
/// Game modes; the values match Settings.currentMode (0, 1, 2).
/// </summary>
public enum GameMod
{
    TurnsMod,
    TimeMod,
    DzenMod
}
