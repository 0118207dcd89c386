/*
 * Tests the ExtraSteps program end to end. Each test writes product keys under the machine
 * Uninstall key, runs the program as a child Mono process with chosen arguments, then checks the
 * exit code and which keys remain. xUnit disposes the class after each test, and Dispose deletes
 * the whole Uninstall tree, so every test starts with no keys.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using SnagitBA;
using Xunit;

namespace ExtraSteps.Tests
{
  /// <summary>
  /// Runs the built ExtraSteps.exe under Mono against a registry kept in a temporary folder, with
  /// the msiexec stand-in from stubs/ on PATH or not.
  /// </summary>
  public class ExtraStepsTests : IDisposable
  {
    /// <summary>
    /// Product codes are appended directly to this path, so the trailing backslash is what makes
    /// each code a subkey name.
    /// </summary>
    private const string UninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    /// <summary>
    /// The test output folder holds ExtraSteps.exe, and RunExtraSteps prepends it to PATH when
    /// msiexec should be found.
    /// </summary>
    private static readonly string OutputFolder = AppDomain.CurrentDomain.BaseDirectory;

    static ExtraStepsTests()
    {
      // Mono reads this once, before the first registry access; the child processes inherit it.
      Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
    }

    [Fact]
    public void Install_RemovesEachListedReleaseThatHasAnUninstallString()
    {
      // Two releases get an UninstallString and one gets only a DisplayName. The test expects only
      // the first two to be removed.
      Register(Constants.ProductCode22_1_2, true);
      Register(Constants.ProductCode22_0_0, true);
      Register(Constants.ProductCode22_1_0, false);

      Assert.Equal(0, RunExtraSteps(true, "ExtraStepsState=install"));

      Assert.False(IsRegistered(Constants.ProductCode22_1_2));
      Assert.False(IsRegistered(Constants.ProductCode22_0_0));
      Assert.True(IsRegistered(Constants.ProductCode22_1_0));
    }

    [Fact]
    public void Install_ExitsOneWhenMsiexecCannotBeStarted()
    {
      Register(Constants.ProductCode22_0_1, true);

      // Without the output folder on PATH, msiexec cannot be started. The program is expected to
      // exit with 1 and leave the key in place.
      Assert.Equal(1, RunExtraSteps(false, "ExtraStepsState=install"));
      Assert.True(IsRegistered(Constants.ProductCode22_0_1));
    }

    /// <summary>
    /// The second case differs from the install test only by its capital I, so the state value is
    /// expected to match case-sensitively.
    /// </summary>
    [Theory]
    [InlineData("")]
    [InlineData("ExtraStepsState=Install")]
    public void OtherArguments_DoNothing(string arguments)
    {
      Register(Constants.ProductCode22_1_1, true);

      Assert.Equal(0, RunExtraSteps(true, arguments));
      Assert.True(IsRegistered(Constants.ProductCode22_1_1));
    }

    public void Dispose()
    {
      // Passing false suppresses the exception when no test created the key.
      Registry.LocalMachine.DeleteSubKeyTree(UninstallRegKey, false);
    }

    private static void Register(string productCode, bool withUninstallString)
    {
      using (var key = Registry.LocalMachine.CreateSubKey(UninstallRegKey + productCode))
      {
        // The value name decides the case: the same MsiExec command stored as DisplayName gives a
        // key with no UninstallString.
        key.SetValue(withUninstallString ? "UninstallString" : "DisplayName", "MsiExec.exe /X" + productCode);
        // Flush writes the key out before the child process reads the registry.
        key.Flush();
      }
    }

    private static bool IsRegistered(string productCode)
    {
      using (var key = Registry.LocalMachine.OpenSubKey(UninstallRegKey + productCode))
      {
        // OpenSubKey returns null for a missing subkey, which is how a removed release is
        // detected.
        return key != null;
      }
    }

    private static int RunExtraSteps(bool msiexecOnPath, string arguments)
    {
      // Quoting keeps an output path that contains spaces as one argument. UseShellExecute must be
      // false for EnvironmentVariables to be applied.
      var start = new ProcessStartInfo("mono", $"\"{Path.Combine(OutputFolder, "ExtraSteps.exe")}\" {arguments}")
      {
        UseShellExecute = false,
        WorkingDirectory = Path.GetTempPath()
      };
      var path = Environment.GetEnvironmentVariable("PATH");
      // Prepending puts the output folder first on PATH. Otherwise the inherited PATH is passed on
      // unchanged.
      start.EnvironmentVariables["PATH"] = msiexecOnPath ? OutputFolder + Path.PathSeparator + path : path;
      using (var process = Process.Start(start))
      {
        process.WaitForExit();
        return process.ExitCode;
      }
    }
  }
}
