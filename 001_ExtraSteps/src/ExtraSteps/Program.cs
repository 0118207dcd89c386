using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace
namespace ExtraSteps
{
  /// <summary>
  /// Exit code 1 means removal of an earlier release failed, and 0 covers every other case.
  /// </summary>
  internal static class Program
  {
    private static int Main(string[] args)
    {
      var argMap = new Dictionary<string, string>();
      args.ToList().ForEach(a =>
      {
        // Only arguments of the form key=value are kept. One with no '=' or with more than one '='
        // is ignored.
        var argPair = a.Split('=');
        if (argPair.Length == 2)
        {
          // A repeated key makes Add throw, and nothing here catches it.
          argMap.Add(argPair[0], argPair[1]);
        }
      });


      if (argMap.ContainsKey("ExtraStepsState"))
      {
        var state = argMap["ExtraStepsState"];
        // The comparison is case-sensitive. Any other state, or no ExtraStepsState argument at
        // all, does nothing and returns 0.
        if (state == "install")
        {
          if (!PreviousSnagitDetection.DetectAndUninstallPreviousVersions())
          {
            // Extra Steps returns integer codes instead of captured error messages because it doesn't import WiSetProperty.
            // It is a weird wrapper type app because it doesn't link to any COM modules in WiX, so it doesn't play nicely
            // with our guidance of C# only in the bootstrapper and native code everywhere else.
            // To make managing the error codes easier, we should assume they should always match up with the native error codes specified in ErrorDefs.wxi
            return 1;
          }
        }
      }

      return 0;
    }
  }
}
