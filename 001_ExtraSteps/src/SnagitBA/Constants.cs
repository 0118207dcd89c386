/*
 * Holds the string constants the installer code shares, so each name is spelled in one place. It
 * groups bootstrapper variables that switch pages and panels on and off, and public and
 * per-feature property names. It also has feature identifiers, the state values for the
 * extra-steps helper, package ids, and product codes. The helper that removes earlier releases
 * uses the product codes at the bottom: its list of codes to remove, and the current code that it
 * passes on each removal.
 */
namespace SnagitBA
{
  public static class Constants
  {
    /// <summary>
    /// This is a relative path with no drive or leading separator, so it needs a base folder before
    /// it can be used.
    /// </summary>
    public const string DEFAULT_INSTALL_DIRECTORY = @"ObsaDex\Snagit 2022";

    #region Bootstrapper variable names

    // 
    // Main Page
    //
    public const string MainPage_InstallVisible = "MainPage_InstallVisible";
    /// <summary>
    /// Each visibility flag is its own bootstrapper variable, and nothing here makes the flags
    /// exclusive of one another.
    /// </summary>
    public const string MainPage_ModifyRepairUninstallVisible = "MainPage_ModifyRepairUninstallVisible";
    public const string MainPage_ProgressVisible = "MainPage_ProgressVisible";
    public const string MainPage_SnagitIsRunningVisible = "MainPage_SnagitIsRunningVisible";
    public const string MainPage_ErrorVisible = "MainPage_ErrorVisible";
    public const string MainPage_FinishedVisible = "MainPage_FinishedVisible";

    //
    // Install Page
    //
    public const string Install_InstallPanelVisible = "Install_InstallPanelVisible";
    public const string Install_OptionsPanelVisible = "Install_OptionsPanelVisible";

    //
    // MRU Page
    //
    public const string ModifyRepairUninstall_MainPageVisible = "ModifyRepairUninstall_MainPageVisible";
    public const string ModifyRepairUninstall_RemovePageVisible = "ModifyRepairUninstall_RemovePageVisible";
    public const string ModifyRepairUninstall_ModifyPageVisible = "ModifyRepairUninstall_ModifyPageVisible";

    #endregion

    #region Public Properties

    /// <summary>
    /// This public property name holds the target install folder.
    /// </summary>
    public const string INSTALLDIR = "INSTALLDIR";

    public const string TSC_START_NOW = "TSC_START_NOW";
    public const string TSC_DESKTOP_LINK = "TSC_DESKTOP_LINK";
    public const string TSC_START_AUTO = "TSC_START_AUTO";
    public const string TSC_DATA_STORE = "TSC_DATA_STORE";
    public const string TSC_TUDI_OPTIN = "TSC_TUDI_OPTIN";

    /// <summary>
    /// This variable's values are the InternalState_* strings below, which are capitalized. The
    /// ExtraSteps* state values further down are lowercase.
    /// </summary>
    public const string TSC_BOOTSTRAPPER_INTERNAL_STATE = "TSC_BOOTSTRAPPER_INTERNAL_STATE";

    public const string InternalState_Install = "Install";
    public const string InternalState_Uninstall = "Uninstall";
    public const string InternalState_Modify = "Modify";
    public const string InternalState_Repair = "Repair";

    /// <summary>
    /// Cancel sits with the state values but apart from the four actions.
    /// </summary>
    public const string InternalState_Cancel = "Cancel";
    #endregion

    #region Feature properties

    /// <summary>
    /// There are nineteen feature properties but twenty-one feature names below, so the two lists
    /// don't pair one-to-one.
    /// </summary>
    public const string TSC_FEATURE_PRINTER = "TSC_FEATURE_PRINTER";
    public const string TSC_FEATURE_EXPLORERMENU = "TSC_FEATURE_EXPLORERMENU";
    public const string TSC_FEATURE_WORDACCESSORY = "TSC_FEATURE_WORDACCESSORY";
    public const string TSC_FEATURE_EXCELACCESSORY = "TSC_FEATURE_EXCELACCESSORY";
    public const string TSC_FEATURE_POWERPOINTACCESSORY = "TSC_FEATURE_POWERPOINTACCESSORY";
    public const string TSC_FEATURE_SCREENCASTACCESSORY = "TSC_FEATURE_SCREENCASTACCESSORY";
    public const string TSC_FEATURE_CAMTASIASTUDIOACCESSORY = "TSC_FEATURE_CAMTASIASTUDIOACCESSORY";
    public const string TSC_FEATURE_YOUTUBEACCESSORY = "TSC_FEATURE_YOUTUBEACCESSORY";
    public const string TSC_FEATURE_GOOGLEDRIVEACCESSORY = "TSC_FEATURE_GOOGLEDRIVEACCESSORY";
    public const string TSC_FEATURE_DROPBOXACCESSORY = "TSC_FEATURE_DROPBOXACCESSORY";
    public const string TSC_FEATURE_ONEDRIVEFORBUSINESSACCESSORY = "TSC_FEATURE_ONEDRIVEFORBUSINESSACCESSORY";
    public const string TSC_FEATURE_ONENOTEACCESSORY = "TSC_FEATURE_ONENOTEACCESSORY";
    public const string TSC_FEATURE_KNOWMIAACCESSORY = "TSC_FEATURE_KNOWMIAACCESSORY";
    public const string TSC_FEATURE_SLACKACCESSORY = "TSC_FEATURE_SLACKACCESSORY";
    public const string TSC_FEATURE_BOXACCESSORY = "TSC_FEATURE_BOXACCESSORY";
    public const string TSC_FEATURE_EVERNOTEACCESSORY = "TSC_FEATURE_EVERNOTEACCESSORY";
    public const string TSC_FEATURE_TWITTERACCESSORY = "TSC_FEATURE_TWITTERACCESSORY";
    public const string TSC_FEATURE_SHAREPOINTACCESSORY = "TSC_FEATURE_SHAREPOINTACCESSORY";
    public const string TSC_FEATURE_PANOPTOACCESSORY = "TSC_FEATURE_PANOPTOACCESSORY";
    #endregion

    #region Feature Names

    /// <summary>
    /// Several string values differ from their constant's name in case or wording. Reference the
    /// constant rather than retyping the string, since only the value has to match.
    /// </summary>
    public const string Images = "Images";
    public const string SnagIt_Printer_Files = "SnagIt_Printer_Files";
    public const string SnagIt_Printer = "SnagIt_Printer";
    public const string Explorer_Menu_Extension = "Explorer_Menu_Extension";
    public const string Accessory_Word = "Accessory_Word";
    public const string Accessory_Excel = "Accessory_Excel";
    public const string Accessory_PowerPoint = "Accessory_PowerPoint";
    public const string Accessory_Screencast = "Accessory_Screeencast";
    public const string Accessory_CamtasiaStudio = "Accessory_CS";
    public const string Accessory_YouTube = "Accessory_Youtube";
    public const string Accessory_GoogleDrive = "Accessory_GoogleDrive";
    public const string Accessory_Dropbox = "Accessory_Dropbox";
    public const string Accessory_OneDriveForBusiness = "Accessory_OneDriveForBusiness";
    public const string Accessory_OneNote = "Accessory_OneNote";
    public const string Accessory_Knowmia = "Accessory_Knowmia";
    public const string Accessory_Slack = "Accessory_Slack";
    public const string Accessory_Box = "Accessory_Box";
    public const string Accessory_Evernote = "Accessory_Evernote";
    public const string Accessory_Twitter = "Accessory_Twitter";
    public const string Accessory_SharePoint = "Accessory_SharePoint";
    public const string Accessory_Panopto = "Accessory_Panopto";
    #endregion

    #region Update Properties
    /// <summary>
    /// PreviousSnagitDetection writes this property name as a literal inside its msiexec arguments
    /// rather than through this constant.
    /// </summary>
    public const string UPGRADINGPRODUCTCODE = "UPGRADINGPRODUCTCODE";
    public const string UPGRADE_1 = "UPGRADE_1";
    #endregion

    #region Extra Steps Properties

    /// <summary>
    /// Program.Main splits each argument on '=' and keeps only pairs with exactly two parts. It
    /// then runs the uninstall of earlier releases only when this key's value is "install". Main
    /// compares against its own literals, so a change here must be matched there.
    /// </summary>
    public const string ExtraStepsState = "ExtraStepsState";
    public const string ExtraStepsInstallState = "install";
    public const string ExtraStepsUninstallState = "uninstall";
    public const string ExtraStepsRepairState = "repair";

    #endregion

    #region Package IDs

    /// <summary>
    /// SnagitInstallerPackageId is static readonly because an array can't be const. Its two
    /// elements can still be reassigned at run time.
    /// </summary>
    public const string DotNetPackageId = "NetFx472Redist";
    public const string WebView2PackageId = "WebView2Setup";

    public static readonly string[] SnagitInstallerPackageId = { "SnagitInstallerX86", "SnagitInstallerX64" };

    public const string UninstallerToolPackageId = "UninstallerTool";
    #endregion

    /// <summary>
    /// TSC_NEWER_MAJORS_TO_KEEP and TSC_UNINSTALL_PREVIOUS_MAJORS are separate property names, and
    /// neither is read in the code shown.
    /// </summary>
    public const string TSC_UNINSTALL_PREVIOUS_MAJORS = "TSC_UNINSTALL_PREVIOUS_MAJORS";
    public const string FORCE_DOTNET_ALREADY_INSTALLED = "FORCE_DOTNET_ALREADY_INSTALLED";
    public const string TSC_NEWER_MAJORS_TO_KEEP = "TSC_NEWER_MAJORS_TO_KEEP";
    public const string ProgramFiles6432Folder = "ProgramFiles6432Folder";
    /// <summary>
    /// This is the current product's code. PreviousSnagitDetection sends it as UPGRADINGPRODUCTCODE
    /// on each removal, and builds its list of codes to remove from the six product codes that
    /// follow.
    /// </summary>
    public const string ProductCode = @"{8EFBB995-3CD6-44E2-A395-CD6DE3A25312}";

    // 22.1.2
    public const string ProductCode22_1_2 = @"{5E410C6B-DBAA-4516-8401-6A77F8EC8764}";
    // 22.1.1
    public const string ProductCode22_1_1 = @"{D9E1189D-1E70-409A-870B-98F48291279B}";
    // 22.1.0
    public const string ProductCode22_1_0 = @"{FC20FD5F-CEAE-459E-B322-0513E640EBCD}";

    // 22.0.2
    public const string ProductCode22_0_2 = @"{49226795-A2D6-49C2-9DD2-06A2A79613B1}";
    // 22.0.1
    public const string ProductCode22_0_1 = @"{5D519D80-A364-4DAE-85A2-615FB41704E3}";
    // 22.0.0
    public const string ProductCode22_0_0 = @"{FC3B8229-3AAC-42D0-88BD-E471146C6322}";
  }
}
