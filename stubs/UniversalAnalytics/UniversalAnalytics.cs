// Stand-in for the Universal Analytics (Google Analytics) plugin: each call prints one line.
using System;

public static class UniversalAnalytics
{
    public static void LogEvent(string category, string action, string label, long value = 0)
    {
        Console.WriteLine("[analytics] event " + category + " / " + action + " / " + label + (value != 0 ? " = " + value : ""));
    }

    public static void LogScreenView(string screen)
    {
        Console.WriteLine("[analytics] screen " + screen);
    }
}
