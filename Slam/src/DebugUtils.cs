/*
 * Throws when a condition fails; calls are omitted unless DEBUG is defined.
 */
using System;
using System.Diagnostics;

public class DebugUtils
{
    [Conditional("DEBUG")]
    public static void Assert(bool condition, String aMessage) 
    {
        if (!condition)
        {
            throw new Exception(aMessage);
        }
    }
}
