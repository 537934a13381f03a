namespace GraphicEffects
{
    /// <summary>
    /// Where in the game an effect is played.
    /// </summary>
    public enum GamePlace
    {
        Game
    }
}
