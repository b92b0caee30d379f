/*
 * Runs as a custom install step after the base install. Depending on the UpdateTools parameter, it
 * either restores the tool type library from its backup copy or warns when the existing library is
 * older than the backup. It then rewrites the startup and runtime sections of the installed
 * executable's configuration and grants authenticated users modify rights on a folder under common
 * application data. Finally, it records the target folder, the update choice and that folder path
 * in the saved state. Failures are swallowed or shown in a message box, so installation carries on
 * past them.
 */
using System;
using System.Configuration;
using System.Configuration.Install;
using System.Windows.Forms;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security;
using System.Collections;

namespace Setup
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling discover and run this class as a custom action.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class TSInstaller : Installer
    {
        private System.ComponentModel.IContainer components;

        public TSInstaller()
        {
            InitializeComponent();
        }

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);

            string targetDir = "";
            try
            {
                // TargetDir is concatenated directly with file names below, so it must end with a
                // separator: "C:\App\" gives "C:\App\ToolTypes.soap".
                targetDir = this.Context.Parameters["TargetDir"];
            }
            catch (Exception)
            {
            }

            // The default of 2 means a missing or non-numeric UpdateTools value takes the
            // no-update branch; only exactly 1 restores from the backup.
            int updateTools = 2;

            string backupFile = "";
            string toolTypesFile = "";
            try
            {
                updateTools = Int32.Parse(this.Context.Parameters["UpdateTools"]);
            }
            catch (Exception)
            {
            }

            if (updateTools == 1)
            {
                try
                {
                    toolTypesFile = string.Format("{0}ToolTypes.soap", targetDir);
                    backupFile = string.Format("{0}ToolTypes.backup", targetDir);  
                }
                catch (Exception)
                {
                }

                bool hasError = false;
                string strMsg = "";

                // With an update requested, the backup overwrites ToolTypes.soap. A missing backup
                // or a failed copy both end in a message box rather than an exception.
                if (File.Exists(backupFile))
                {
                    try
                    {
                        File.Copy(backupFile, toolTypesFile, true);
                    }
                    catch(Exception ex)
                    {
                        strMsg = "(" + ex.GetType().ToString() + ") Installation could not update tool type library (ToolTypes.soap) to the latest version." + Environment.NewLine + Environment.NewLine + ex.Message;
                        hasError = true;
                    }
                }
                else
                {
                    strMsg = "Installation could not update tool type library (ToolTypes.soap) to the latest version." + Environment.NewLine + Environment.NewLine + "The ToolTypes.backup file is missing.";

                    hasError = true;
                }

                if (hasError)
                {
                    MessageBox.Show(strMsg, "ToolShop");
                }
                else
                {
                    MessageBox.Show("Tool type library (ToolTypes.soap) was updated during installation.");
                }
            }
            else
            {
                // Both dates start equal, so the comparison below stays false unless both creation
                // times are actually read.
                DateTime toolFileCreationDate = DateTime.Now;
                DateTime backupCreationDate = toolFileCreationDate;
                
                bool dateError = false;

                try
                {
                    toolTypesFile = string.Format("{0}ToolTypes.soap", targetDir);
                    backupFile = string.Format("{0}ToolTypes.backup", targetDir);
                }
                catch (Exception)
                {
                }

                if (File.Exists(toolTypesFile) && File.Exists(backupFile))
                {
                    try
                    {
                        toolFileCreationDate = File.GetCreationTime(toolTypesFile);
                        backupCreationDate = File.GetCreationTime(backupFile);
                    }
                    catch (Exception)
                    {
                        dateError = true;
                    }

                    // Warns only when the existing library was created before the backup, meaning
                    // a newer backup exists but was not applied.
                    if (!dateError && toolFileCreationDate < backupCreationDate)
                    {
                        MessageBox.Show("Tool type library (ToolTypes.soap) was not updated during installation."
                            + String.Format("Using existing tool type library '{0}'", toolFileCreationDate), "ToolShop");
                    }
                }
            }

            // Force update 'ToolShop.exe.config'
            string fullname = "";
            try
            {
                fullname = string.Format("{0}ToolShop.exe", targetDir);
            }
            catch (Exception)
            {
            }

            try
            {
                // Given an executable path, OpenExeConfiguration opens that path with ".config"
                // appended.
                Configuration toolshopConfig = ConfigurationManager.OpenExeConfiguration(fullname);
                
                // modify Configuration setting
                toolshopConfig.Sections["startup"].SectionInformation.SetRawXml("<startup useLegacyV2RuntimeActivationPolicy=\"true\"><supportedRuntime version=\"v4.0\" sku=\".NETFramework,Version=v4.5\" /></startup>");
                // The probing privatePath makes the runtime also look for assemblies in the
                // Components subfolder.
                toolshopConfig.Sections["runtime"].SectionInformation.SetRawXml("<runtime><assemblyBinding xmlns=\"urn:schemas-microsoft-com:asm.v1\"><probing privatePath=\"Components\"/></assemblyBinding></runtime>");

                // Modified mode writes back only the changed sections. If either section is
                // absent, the indexer returns null and the resulting exception is reported by the
                // catch below.
                toolshopConfig.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex)
            {
                MessageBox.Show("(" + ex.GetType().ToString() + ") Installation could not modify ToolShop.config file. " + Environment.NewLine + Environment.NewLine + ex.Message, "ToolShop");
            }

            // set modify access at common app folder
            string commonAppPath = "";
            try
            {
                string mfg = this.Context.Parameters["Manufacturer"];
                string prodName = this.Context.Parameters["ProductName"];

                // If either parameter is missing, Path.Combine throws on the null and
                // commonAppPath stays empty, so the permission step below silently fails.
                commonAppPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), mfg, prodName);
            }
            catch (Exception)
            {
            }

            try
            {
                DirectorySecurity dir = System.IO.Directory.GetAccessControl(commonAppPath);
                SecurityIdentifier authenticatedUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
                const FileSystemRights fsRights = FileSystemRights.Modify | FileSystemRights.Synchronize;
                // The inheritance flags apply the rule to the folder's files and subfolders.
                // Synchronize is included alongside Modify.
                FileSystemAccessRule rule = new FileSystemAccessRule(authenticatedUsers, fsRights, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
                dir.AddAccessRule(rule);
                // The rule takes effect only when the updated security object is written back
                // here; any failure is ignored.
                System.IO.Directory.SetAccessControl(commonAppPath, dir);
            }
            catch (Exception)
            {
            }

            // save for uninstall
            stateSaver.Add("TargetDir", targetDir);
            // The saved state persists these values for later installer phases, such as uninstall,
            // under these key names.
            stateSaver.Add("UpdateTools", updateTools);
            stateSaver.Add("CommonAppFolder", commonAppPath);
        }

        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and is disposed only on an explicit
            // dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
