// Stand-in for the PHP runtime that src/quickpass.cs was compiled against (PHP.Library):
// only the functions that quickpass.cs calls, written from those calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using PHP.Core;
using PHP.Core.Reflection;
using Convert = PHP.Core.Convert;

namespace PHP.Library
{
  public static class PhpStrings
  {
    // strlen counts bytes.
    public static int Length(object str)
    {
      return Encoding.UTF8.GetByteCount(Convert.ObjectToString(str));
    }
  }

  public static class PerlRegExp
  {
    // preg_replace with a pattern between delimiters, such as "/\s+/i".
    public static object Replace(ScriptContext context, DObject self, Dictionary<string, object> definedVariables, object pattern, object replacement, object data)
    {
      string p = Convert.ObjectToString(pattern);
      int end = p.LastIndexOf(p[0]);
      RegexOptions options = RegexOptions.None;
      foreach (char flag in p.Substring(end + 1))
        options |= flag == 'i' ? RegexOptions.IgnoreCase : flag == 'm' ? RegexOptions.Multiline : flag == 's' ? RegexOptions.Singleline : flag == 'x' ? RegexOptions.IgnorePatternWhitespace : RegexOptions.None;
      return Regex.Replace(Convert.ObjectToString(data), p.Substring(1, end - 1), Convert.ObjectToString(replacement), options);
    }
  }

  public static class PhpFile
  {
    // Every handle on php://stdin reads the one standard input.
    public static PhpResource Open(string path, string mode)
    {
      if (path == "php://stdin" && mode == "r") return new PhpResource(Console.In);
      PhpException.Warning("fopen(" + path + "): Failed to open stream: only php://stdin can be read here");
      return null;
    }

    // fgets: the next line with a newline, or null at the end of input. A console hands Enter
    // on as "\r", so the line is read whole; a last line that has no newline gets one too.
    public static string ReadLine(PhpResource handle)
    {
      string line = handle.Reader?.ReadLine();
      return line == null ? null : line + "\n";
    }

    // Closing a handle leaves the standard input open for the next handle.
    public static bool Close(PhpResource handle)
    {
      handle.Reader = null;
      return true;
    }

    // file_put_contents: makes no folder. The path uses Windows' separator, as on the Windows host.
    public static object WriteContents(string path, object data)
    {
      string text = Convert.ObjectToString(data);
      try
      {
        File.WriteAllText(path.Replace('\\', Path.DirectorySeparatorChar), text);
      }
      catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
      {
        PhpException.Warning("file_put_contents(" + path + "): Failed to open stream: " + e.Message);
        return false;
      }
      return Encoding.UTF8.GetByteCount(text);
    }
  }

  public static class Shell
  {
    // exec: runs the command through the system's shell and returns the last line of its output.
    public static string Exec(string command)
    {
      ProcessStartInfo start = new ProcessStartInfo("/bin/sh", new[] { "-c", command });
      start.RedirectStandardOutput = true;
      using (Process process = Process.Start(start))
      {
        string[] lines = process.StandardOutput.ReadToEnd().TrimEnd().Split('\n');
        process.WaitForExit();
        return lines[lines.Length - 1].TrimEnd();
      }
    }
  }
}
