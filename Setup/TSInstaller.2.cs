/*
 * Runs during setup after the base install and reads the TargetDir and UpdateTools parameters from
 * the install context. When UpdateTools is 1 it overwrites ToolTypes.soap with ToolTypes.backup
 * and reports the result in a message box. Otherwise it keeps the existing file and warns if that
 * file was created before the backup. It then rewrites the startup section of the ToolShop.exe
 * configuration to declare the v4.0 runtime and records both parameters in the saved state. Errors
 * are shown in message boxes or swallowed rather than thrown, so the install goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Configuration.Install;
using System.IO;
using System.Windows.Forms;

namespace Setup
{
    /// <summary>
    /// Marks the class so installer tools create it and call Install during setup.
    /// </summary>
    [RunInstaller(true)]
    public class TSInstaller : Installer
    {
        private IContainer components;

        public TSInstaller()
        {
            InitializeComponent();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);

            // Stays empty if reading the parameter throws. The paths below are joined without a
            // separator, so TargetDir must end with one: C:\App\ gives C:\App\ToolTypes.soap.
            string targetDir = "";
            try
            {
                targetDir = Context.Parameters["TargetDir"];
            }
            catch (Exception) { }

            // A missing or non-numeric parameter leaves this at 2, so any value other than 1 takes
            // the keep-existing branch.
            int updateTools = 2;
            string destFileName = "";
            string backupFileName = "";
            try { updateTools = int.Parse(Context.Parameters["UpdateTools"]); }
            catch (Exception) {}

            if (updateTools == 1)   // Yes
            {
                try
                {
                    destFileName = string.Format("{0}ToolTypes.soap", targetDir);
                    backupFileName = string.Format("{0}ToolTypes.backup", targetDir);
                }
                catch (Exception) { }

                bool abort = false;
                string message = "";

                // With an empty TargetDir this checks a relative path.
                if (File.Exists(backupFileName) == true)
                {
                    try
                    {
                        // Passing true lets the copy replace an existing ToolTypes.soap.
                        File.Copy(backupFileName, destFileName, true);
                    }
                    catch (Exception ex)
                    {
                        message = "(" + ex.GetType().ToString() + ") Installation could not update tool type library (ToolTypes.soap) to the latest version."
                            + Environment.NewLine + Environment.NewLine + ex.Message;
                        abort = true;
                    }
                }
                else
                {
                    message = "Installation could not update tool type library (ToolTypes.soap) to the latest version." + Environment.NewLine
                        + Environment.NewLine + "The ToolTypes.backup file is missing.";
                    abort = true;
                }

                if (abort == true)
                {
                    MessageBox.Show(message, "ToolShop");
                }
                else
                {
                    MessageBox.Show("Tool type library (ToolTypes.soap) was updated during installation.");
                }

            }
            else    // No or default: keep current file, warn if it is older than the backup
            {
                // Both times start equal, so the comparison below fails unless both creation times
                // were read.
                DateTime file1Time = DateTime.Now;
                DateTime file2Time = file1Time;
                bool abort = false;

                try
                {
                    destFileName = string.Format("{0}ToolTypes.soap", targetDir);
                    backupFileName = string.Format("{0}ToolTypes.backup", targetDir);
                }
                catch (Exception) { }

                if (File.Exists(destFileName) && File.Exists(backupFileName))
                {
                    try
                    {
                        file1Time = File.GetCreationTime(destFileName);
                        file2Time = File.GetCreationTime(backupFileName);
                    }
                    catch (Exception)
                    {
                        abort = true;
                    }

                    // Compares creation times, not last-write times, and warns only when the
                    // current file is older than the backup.
                    if (abort == false && file1Time < file2Time)
                    {
                        MessageBox.Show("Tool type library (ToolTypes.soap) was not updated during installation." +
                            string.Format("Using existing tool type library '{0}'", file1Time), "ToolShop");
                    }
                }
            }

            string configName = "";
            try
            {
                configName = string.Format("{0}ToolShop.exe", targetDir);
            }
            catch (Exception) { }

            //register .NET 4.0 framework as supported version
            try
            {
                // Given an executable path, this opens the matching .config file next to it.
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(configName);
                // If the config has no startup section, this is null, and the exception is caught
                // and shown below.
                ConfigurationSection section = config.Sections["startup"];
                // Replaces the whole section body, so any runtimes listed there before are
                // dropped.
                section.SectionInformation.SetRawXml("<startup useLegacyV2RuntimeActivationPolicy=\"true\"><supportedRuntime version=\"v4.0\" sku=\".NETFramework,Version=v4.0\" /></startup>");
                // Modified mode writes back only the sections that changed.
                config.Save(ConfigurationSaveMode.Modified);
            }
            catch (Exception ex) 
            {
                MessageBox.Show("(" + ex.GetType().ToString() + ") Installation could not modify ToolShop.config file. " + Environment.NewLine + Environment.NewLine + ex.Message, "ToolShop");
            }

            // Saved values are handed back to the later install phases through the saved state.
            stateSaver.Add("TargetDir", targetDir);
            stateSaver.Add("UpdateTools", updateTools);
        }

        /// <summary>
        /// Disposes the container created in InitializeComponent along with the base installer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
