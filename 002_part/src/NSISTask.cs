/*
 * Compiles SourceFile by running the NSIS compiler as an MSBuild task, with its output sent to a
 * temporary file that is read back when the compiler exits with a nonzero code.
 */
using Microsoft.Build.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

public class NSISTask : Task
{
    private string _SourceFile;

    public string SourceFile
    {
        get { return _SourceFile; }
        set { _SourceFile = value; }
    }
    private string _NSISEngine;

    public string NSISEngine
    {
        get { return _NSISEngine; }
        set { _NSISEngine = value; }
    }


    public override bool Execute()
    {
        if (String.IsNullOrEmpty(SourceFile)) return false;
        // When no engine path is set, the path comes from the makensis environment variable.
        if (String.IsNullOrEmpty(NSISEngine))
            NSISEngine = Environment.GetEnvironmentVariable("makensis");
        string tempFilePath = Path.GetTempFileName();
        // GetTempFileName creates an empty file; deleting it leaves a unique path for the
        // compiler's /O output.
        File.Delete(tempFilePath);
        using (Process process = Process.Start(NSISEngine, "/O\"" + tempFilePath+"\" \""+ SourceFile + "\""))
        {
            // Polls every half second until the compiler exits.
            while (!process.HasExited) { Thread.Sleep(500); }
            if (process.ExitCode != 0)
            {
                string[] lines = File.ReadAllLines(tempFilePath);
                File.Delete(tempFilePath);
                // Reports the output's last line first, then the line before it.
                Log.LogError("","","", SourceFile, 0, 0, 0, 0, "MakeNSIS returned an error: {0}. {1}", lines[lines.Length-1], lines[lines.Length - 2] );
                return false;
            }
        }
        File.Delete(tempFilePath);
        return true;
    }

}
