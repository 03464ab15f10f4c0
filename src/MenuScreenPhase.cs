/// <summary>
/// The menu's screens, in the order MenuManager numbers them.
/// </summary>
public enum MenuScreenPhase
{
    MAIN,
    GAMEMODE,
    SETTINGS,
    CURRENCYSHOP,
    STORE
}
