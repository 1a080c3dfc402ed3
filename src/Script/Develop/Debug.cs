using System.Diagnostics;

public static class Debug
{   
    [Conditional("UNITY_EDITOR")]
	public static void Assert(bool condition)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Assert(condition);
#endif
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string message)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Assert(condition, message);
#endif
    }
    
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Assert(condition, string.Format(format, args));
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void Log(object message)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Log(message);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void Log(object message, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Log(message, context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogError(message);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogError(object message, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogError(message, context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogErrorFormat(string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogError(string.Format(format, args));
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogErrorFormat(UnityEngine.Object context, string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogError(string.Format(format, args), context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogException(System.Exception exception)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogException(exception);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogException(System.Exception exception, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogException(exception, context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogFormat(string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Log(string.Format(format, args));
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogFormat(UnityEngine.Object context, string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.Log(string.Format(format, args), context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogWarning(message);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogWarning(object message, UnityEngine.Object context)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogWarning(message, context);
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogWarningFormat(string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogWarning(string.Format(format, args));
#endif
    }

    [Conditional("UNITY_EDITOR")]
    public static void LogWarningFormat(UnityEngine.Object context, string format, params object[] args)
    {
#if UNITY_EDITOR
        UnityEngine.Debug.LogWarning(string.Format(format, args), context);
#endif
    }
}
