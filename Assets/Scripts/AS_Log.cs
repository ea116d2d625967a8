/*
 * Sends messages to the Unity console. In the editors Log and Warning always print; on devices
 * they print only when logLevel is at or below their level. Error always prints. Every printed
 * message is also appended to a file when writeFile is true.
 */
using System.IO;
using UnityEngine;

public class AS_Log
{
    static string logFilePath = Application.persistentDataPath + "/AS_Log.log";
    
    public static AS_LogLevel logLevel = AS_LogLevel.WARNING;
    
    /// <summary>
    /// Opened on the first write and kept open for the rest of the process. Each line is flushed at
    /// once, so the file stays current if the app is killed.
    /// </summary>
    private static StreamWriter sw = null;
    
    public static bool writeFile = false;

    public static void Log(string msg)
    {
        if (Application.platform == RuntimePlatform.OSXEditor
           || Application.platform == RuntimePlatform.WindowsEditor) {
            Debug.Log(msg);
            WriteLogFile(msg);
        } else {
            // Lower levels are more verbose: Log prints only when logLevel is DEBUG.
            if ((int)logLevel <= (int)AS_LogLevel.DEBUG) {
                Debug.Log(msg);
                WriteLogFile(msg);
            }
        }
    }

    public static void Warning(string msg)
    {
        if (Application.platform == RuntimePlatform.OSXEditor
           || Application.platform == RuntimePlatform.WindowsEditor) {
            Debug.LogWarning(msg);
            WriteLogFile(msg);
        } else {
            // Lower levels are more verbose, so Warning prints when logLevel is DEBUG or WARNING.
            if ((int)logLevel <= (int)AS_LogLevel.WARNING) {
                Debug.LogWarning(msg);
                WriteLogFile(msg);
            }
        }
    }
    
    public static void Error(string msg)
    {
        Debug.LogError(msg);
        WriteLogFile(msg);
    }

    public static void WriteLogFile(string line) {
        if (!writeFile)
            return;
        
        // Only the write and flush are guarded; opening the file happens outside the try.
        if (sw == null)
            sw = File.AppendText(logFilePath);
        
        try {
            sw.WriteLine(line);
            sw.Flush();
        }
        catch (System.Exception e) {
            Debug.LogError("WriteLogFile Exception:" + e.ToString());
        }
    }
}
