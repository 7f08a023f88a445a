// Stand-in for the Bugly crash-report plug-in's BuglyAgent and LogSeverity (plug-in not available here).
// No crash-report service exists here: the calls do nothing.
public enum LogSeverity
{
    LogInfo,
}

public static class BuglyAgent
{
    public static void InitWithAppId(string appId)
    {
    }

    public static void EnableExceptionHandler()
    {
    }

    public static void PrintLog(LogSeverity level, string format)
    {
    }
}
