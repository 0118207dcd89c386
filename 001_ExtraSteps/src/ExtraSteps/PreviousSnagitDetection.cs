/*
 * Removes earlier installs of the product, identified by a fixed list of product codes, before the
 * current install goes ahead. Each code is checked in the machine-wide Uninstall registry key; on
 * 64-bit Windows both the 64-bit and 32-bit registry views are checked. A code whose key has an
 * UninstallString value is removed with a silent msiexec run, and the code waits for that run to
 * exit. Every code is tried even after a failure, and the result is true only if no attempt fails.
 */
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using SnagitBA;


namespace ExtraSteps
{
  internal static class PreviousSnagitDetection
    {
        /// <summary>
        /// The array order is the order the uninstalls run.
        /// </summary>
        private static readonly string[] PreviousSnagitVersions =
        {
            Constants.ProductCode22_1_2,
            Constants.ProductCode22_1_1,
            Constants.ProductCode22_1_0,
            Constants.ProductCode22_0_2,
            Constants.ProductCode22_0_1,
            Constants.ProductCode22_0_0
        };

        private const string HklmUninstallRegKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

        public static bool DetectAndUninstallPreviousVersions()
        {
            var successful = true;
            foreach (var productCode in PreviousSnagitVersions)
            {
                // The uninstall call comes before && so that an earlier failure doesn't
                // short-circuit it. For example, if the second code fails, successful becomes
                // false, but the last four codes are still tried.
                successful = RunMsiExecUninstall(productCode) && successful;
            }

            return successful;
        }

        private static bool CheckForUninstallString(string productCode)
        {
            // if 64 bit operating system we need to check both registry paths (32 and 64 bit),
            // if not we need to check the 32 bit registry path.

            if (!System.Environment.Is64BitOperatingSystem)
                return CheckForUninstallString(productCode, RegistryView.Registry32);

            // Because of ||, the 32-bit view is read only when the 64-bit view has no matching
            // value.
            return CheckForUninstallString(productCode, RegistryView.Registry64) ||
                   CheckForUninstallString(productCode, RegistryView.Registry32);
        }

        private static bool CheckForUninstallString(string productCode, RegistryView view)
        {
            using (var localMachineRegistryKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
            {
                using (var programProductCodeRegistryKey = localMachineRegistryKey.OpenSubKey(HklmUninstallRegKey + productCode))
                {
                    // The key containing the UninstallString value is deleted, assume the uninstall was successful
                    if (programProductCodeRegistryKey != null)
                    {
                        var valueNames = programProductCodeRegistryKey.GetValueNames();
                        // Only whether the value name exists is checked, not what the value holds.
                        // List.Contains matches the name by exact, case-sensitive string equality.
                        if (valueNames.ToList().Contains("UninstallString"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private static bool RunMsiExecUninstall(string productCode)
        {
            try
            {
                if (CheckForUninstallString(productCode))
                {
                    // /X removes the given product and /qn suppresses all UI. UPGRADINGPRODUCTCODE
                    // is set to the current product's code for the removal.
                    using var msiexec = new Process
                    {
                        StartInfo =
                        {
                            FileName = "msiexec.exe",
                            Arguments = $"/X {productCode} /qn UPGRADINGPRODUCTCODE={Constants.ProductCode}",
                            UseShellExecute = false,
                            Verb = "runas"
                        }
                    };
                    msiexec.Start();
                    msiexec.WaitForExit();

                    // A code with no uninstall entry skips this block and falls through to true.
                    if (msiexec.ExitCode != 0)
                        return false;
                }
            }
            catch (System.Exception)
            {
                // A registry or process-start exception fails only this code; the caller's loop
                // still moves on to the next one.
                return false;
            }

            return true;
        }
    }
}
