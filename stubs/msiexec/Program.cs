// Stand-in for Windows Installer's msiexec.exe, so that ExtraSteps can run under Mono. It does
// only what ExtraSteps asks of it: "/X {product code}" deletes that product's Uninstall key from
// the registry that Mono serves and exits 0, or exits 1605 (unknown product) when there is no such
// key. Every other argument (/qn, UPGRADINGPRODUCTCODE=...) is ignored.
using System;
using Microsoft.Win32;

namespace Msiexec
{
  internal static class Program
  {
    private const string UninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";
    private const int UnknownProduct = 1605;

    private static int Main(string[] args)
    {
      var index = Array.FindIndex(args, a => a.Equals("/X", StringComparison.OrdinalIgnoreCase));
      if (index < 0 || index + 1 >= args.Length)
      {
        return UnknownProduct;
      }

      var productKey = UninstallRegKey + args[index + 1];
      using (var product = Registry.LocalMachine.OpenSubKey(productKey))
      {
        if (product == null)
        {
          return UnknownProduct;
        }
      }

      Registry.LocalMachine.DeleteSubKeyTree(productKey);
      return 0;
    }
  }
}
