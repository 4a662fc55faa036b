/*
 * Starts the built program as a child process, feeds it typed input on standard input, and checks
 * the password it prints, the file it saves under Vault and the text left in the clipboard file.
 * Run writes all of the input and then closes standard input, so the program reaches the end of
 * input after the last line. It then reads the output until the program exits and pulls the
 * password out with a regular expression. Each test gets its own temporary folder, so no test sees
 * another's Vault or clipboard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

public class QuickPassTests
{
  // Starts the built program as a user does, in a new working folder that has a Vault folder,
  // with stubs/ on PATH and the clipboard kept in that folder's clipboard.txt.
  private static (string output, string password, string folder) Run(string input)
  {
    string folder = Directory.CreateTempSubdirectory("quickpass").FullName;
    Directory.CreateDirectory(Path.Combine(folder, "Vault"));
    ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { typeof(App.Scripts.QuickPass).Assembly.Location });
    start.WorkingDirectory = folder;
    start.RedirectStandardInput = true;
    start.RedirectStandardOutput = true;
    // The separator is ':', as on Unix, and stubs comes first, so commands found through PATH
    // resolve there before the system's own.
    start.Environment["PATH"] = Path.Combine(Root(), "stubs") + ":" + Environment.GetEnvironmentVariable("PATH");
    start.Environment["CLIPBOARD"] = Path.Combine(folder, "clipboard.txt");
    using (Process process = Process.Start(start))
    {
      process.StandardInput.Write(input);
      process.StandardInput.Close();
      string output = process.StandardOutput.ReadToEnd();
      // ReadToEnd has already waited for output to close; this allows the process up to 60 seconds
      // to exit.
      Assert.True(process.WaitForExit(60000));
      // The password must be letters and digits up to the line end; any other character makes the
      // match fail and the test stop with the whole output.
      Match shown = Regex.Match(output, "Generated pass: ([A-Za-z0-9]*)\r?\n");
      Assert.True(shown.Success, output);
      return (output, shown.Groups[1].Value, folder);
    }
  }

  /// <summary>
  /// CallerFilePath supplies this source file's path at compile time, so the root is the folder
  /// above tests.
  /// </summary>
  private static string Root([CallerFilePath] string file = "")
  {
    return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), ".."));
  }

  /// <summary>
  /// A blank, non-numeric ("abc") or absent length answer, including no input at all, gives 24.
  /// </summary>
  [Theory]
  [InlineData("\n20\n\n", 20)]
  [InlineData("\n\n\n", 24)]
  [InlineData("\nabc\n\n", 24)]
  [InlineData("", 24)]
  public void ShowsPasswordOfTypedLengthElse24(string input, int length)
  {
    Assert.Equal(length, Run(input).password.Length);
  }

  [Fact]
  public void LabelSavesShownPasswordToVault()
  {
    // The label "my bank" is expected to be saved as mybank.pass, without the space.
    var run = Run("my bank\n12\n\n");
    Assert.Equal(12, run.password.Length);
    Assert.Equal(run.password, File.ReadAllText(Path.Combine(run.folder, "Vault", "mybank.pass")));
    Assert.Contains("(Saved to vault)", run.output);
  }

  [Fact]
  public void EmptyLabelSavesNothing()
  {
    var run = Run("\n12\n\n");
    Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(run.folder, "Vault")));
    Assert.DoesNotContain("(Saved to vault)", run.output);
  }

  [Fact]
  public void ShownPasswordIsCopiedToClipboard()
  {
    var run = Run("\n12\n\n");
    // TrimEnd drops a trailing newline that the clipboard file may end with.
    Assert.Equal(run.password, File.ReadAllText(Path.Combine(run.folder, "clipboard.txt")).TrimEnd());
  }
}
