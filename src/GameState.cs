/// <summary>
/// Loading comes first, so the default value differs from the start state that MainManager.Init
/// switches to.
/// </summary>
public enum GameState
{
    Loading,
    StartScreen,
    Tutorial,
    Game,
    MainMenu
}
