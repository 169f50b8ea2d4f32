/*
 * Stand-in for System.CodeDom.Compiler.Executor.ExecWaitWithCapture under Mono, whose version
 * takes the whole command line as the file name (so no argument reaches the program) and ignores
 * the output file name that it is given. Compiled into Pelvitia.COBOL in the namespace of
 * COBOLCodeCompiler, which calls it: it runs the command's program with the rest of the line as
 * its arguments and writes standard output and standard error into the given or new temp files.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;

namespace Pelvitia.COBOL.CodeDom
{
    internal static class Executor
    {
        public static int ExecWaitWithCapture(IntPtr userToken, string cmd, TempFileCollection tempFiles, ref string outputName, ref string errorName)
        {
            if (string.IsNullOrEmpty(outputName)) outputName = tempFiles.AddExtension("out");
            if (string.IsNullOrEmpty(errorName)) errorName = tempFiles.AddExtension("err");

            // The program is the first word, or the first quoted part, of the command line.
            cmd = cmd.Trim();
            int end = cmd.StartsWith("\"") ? cmd.IndexOf('"', 1) + 1 : cmd.IndexOf(' ');
            if (end <= 0) end = cmd.Length;
            var start = new ProcessStartInfo(cmd.Substring(0, end).Trim('"'), cmd.Substring(end).Trim())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                File.WriteAllText(outputName, process.StandardOutput.ReadToEnd());
                File.WriteAllText(errorName, error.Result);
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
