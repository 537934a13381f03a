using System;

public static class ActionExtensions
{
    /// <summary>
    /// Calls the action when it is not null.
    /// </summary>
    public static void SafeInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }
}
