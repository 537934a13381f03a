namespace GraphicEffects
{
    /// <summary>
    /// What happens when an effect is asked for while MaxCount of it already play: Low gives no
    /// new one, High cuts the oldest one short and plays it again.
    /// </summary>
    public enum PriorityType
    {
        Low,
        High
    }
}
