using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using Objects;

using ArtMessageBox;

using ArtControlLibrary;

using ArtDataSet;

using ArtTouch;

using CylaRen.Tools;

namespace CylaRen
{
    public class ToolLibrary
    {

        #region Singleton Base
        private static ToolLibrary mInstance;
        /// <summary>
        /// Get Tool Libarary Object
        /// </summary>
        public static ToolLibrary I
        {
            get
            {
                if (mInstance == null)
                    mInstance = new ToolLibrary(true);
                return mInstance;
            }
        }
        #endregion

        public ToolLibrary(bool Load)
        {
            if (mInstance == null)
            {
                mInstance = this;
            }

            if (Load)
            {
                this.Load();
            }
        }

        /// <summary>
        /// Each path is joined to Settings.ExeDir with no separator added, so that value must
        /// already end in one.
        /// </summary>
        private static String mToolLibPath = Settings.ExeDir + @"Settings\ToolLibrary.xml";
        private static String mToolLibTempPath = Settings.ExeDir + @"Temp\ToolLibraryTemp.xml";
        private static String mToolLibNCDPath = Settings.ExeDir + @"Toolbits\ToolLibrary.xml";
        private static String mToolLibBackupFolderPath = Settings.ExeDir + @"Toolbits\ToolLibraryBackups\";

        /// <summary>
        /// Caches the Type found for each ToolbitType, null included when no class matched, so the
        /// name lookup runs only once per type.
        /// </summary>
        private static Dictionary<ToolbitType, Type> TypeDictionary = new Dictionary<ToolbitType, Type>();

        /// <summary>
        /// Stays null until Load runs, so an instance built with Load false must be loaded before
        /// any helper below that reads Items.
        /// </summary>
        public List<Tool> Items;
        #region Create New Tool
        public static Tool CreateNewTool()
        {
            ToolbitType toolType;

            Tool tool = null;
            using (DynListInput toolForm = new DynListInput())
            {
                toolForm.CloseOnButton = true;
                toolForm.Text = "Select a Tool Class";
                // Lists each enum value by its description, and the chosen text is mapped back to
                // a value by that same description.
                foreach(ToolbitType t in Enum.GetValues(typeof(ToolbitType)))
                    toolForm.ListBoxMember.Items.Add(ToolbitTypeTypeConverter.GetEnumDescription(t));
                toolForm.TopMost = true;
                // Closing the dialog with anything but OK cancels creation and returns null.
                if (toolForm.ShowDialog() == DialogResult.OK)
                    toolType = (ToolbitType)ToolbitTypeTypeConverter.GetEnumValue(typeof(ToolbitType), toolForm.ListBoxMember.SelectedItem.ToString());
                else
                    return null;
            }
            // ToolFromToolbitType already sets Type; the user's choice is assigned again here.
            tool = ToolFromToolbitType(toolType);
            tool.Type = toolType;

            string name = "";
            // Repeats until a non-empty name is entered: Retry asks again, and Cancel drops the
            // tool and returns null.
            while (name == "")
            {
                name = DynKeyboard.GetValue("Tool Name (" + ToolbitTypeTypeConverter.GetEnumDescription(toolType) + ")", "", false, false);
                if (name == "" && MessageBoxEx.Show("A name is required, do you want to cancel?", "That was not a valid name!", MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
                    return null;
            }
            tool.Name = name;


            return tool;
        }
        #endregion

        #region Tool type Helpers
        /// <summary>
        /// A member named X resolves to CylaRen.Tools.X. Type.GetType with a
        /// namespace-qualified name only searches the calling assembly and mscorlib, so the class
        /// must live there and have a public parameterless constructor.
        /// </summary>
        public static Tool ToolFromToolbitType(ToolbitType type)
        {
            Type toolType = null;
            if(TypeDictionary.ContainsKey(type))
                toolType = TypeDictionary[type];
            else
            {
                var s = Enum.GetName(typeof(ToolbitType), type);
                toolType = Type.GetType("CylaRen.Tools." + s);
                // The result is cached even when null, so a name with no matching class falls back
                // to a plain Tool on later calls without searching again.
                TypeDictionary.Add(type, toolType);
            }

            object tool = null;

            // When no class matched, or creation gives null, a plain Tool stands in, so the caller
            // still gets a Tool carrying the requested Type.
            if(toolType != null)
                tool = Activator.CreateInstance(toolType);

            if (tool == null)
                tool = new Tool();

            if (tool is Tool)
                ((Tool)tool).Type = type;

            return(Tool)tool;
        }
        /// <summary>
        /// Generate a None tool in case we don't have one
        /// </summary>
        public static Tool GenerateNoneTool()
        {
            Tool t = new Tool();
            t.Type = ToolbitType.None;
            t.Name = "None";
            t.TotalLength = 50;
            t.Type = ToolbitType.None;
            t.DefaultFeed = 4000;
            return t;
        }
        #endregion

        // get the backup file path format
        private string BackupFilePath
        {
            get
            {
                // With the fixed library path this formats as
                // ToolLibraryBackups\ToolLibrary-{0}.bak, and CreateBackup fills in the {0}.
                return mToolLibBackupFolderPath + System.IO.Path.GetFileNameWithoutExtension(mToolLibPath) + "-{0}.bak";
            }
        }

        #region Loading and saving tool library
        /// <summary>
        /// Load the tools from harddrive
        /// </summary>
        public void Load()
        {
            // get the files to load from so we can attempt to use a backup file
            string[] toLoad = new string[] { mToolLibPath, mToolLibTempPath, mToolLibNCDPath };

            // Each path is passed with its own label in the same order: main file, then temp copy,
            // then the Toolbits copy.
            Items = Functions.FailSafeDeserializing<List<Tool>>(toLoad, "Active Tool Library", "Backup Tool Library", "JalnoVan Tool Library");
            // make sure we do have some default tools in the library
            if (Items == null)
            {
                Items = new List<Tool>();
                Items.Add(GenerateNoneTool());
            }
        }
        /// <summary>
        /// Save tools to harddrive
        /// </summary>
        public void Save()
        {
            Save(false);
        }

        public void Save(bool Closing)
        {
            Functions.SerializeObjXml(Items, mToolLibPath, true);

            // Closing also refreshes the temp and Toolbits copies, which are the fallbacks Load
            // reads after the main file.
            if (Closing)
            {
                Functions.SerializeObjXml(Items, mToolLibTempPath, true);
                Functions.SerializeObjXml(Items, mToolLibNCDPath, true);
            }
        }

        /// <summary>
        /// Create a backup file
        /// </summary>
        public void CreateBackup()
        {
            // a string that contains the valid date/time (had to remove invalid characters)
            string DateTimeString = DateTime.Now.ToString().Replace('/', '-').Replace(':', '.').Replace('\\', '-');
            // serialize the tool library
            Functions.SerializeObjXml(Items, string.Format(BackupFilePath, DateTimeString), true);
        }
        #endregion

        #region Sorting and Helpers
        /// <summary>
        /// Get the "None" tool from the tool list
        /// </summary>
        public Tool GetNoneTool()
        {
            // Matches the exact, case-sensitive name "None" rather than the Type, and returns null
            // when there is no such tool.
            return Items.FirstOrDefault(a => a.Name == "None");
        }

        /// <summary>
        /// Sort tools by Name, Type, Width, Material, Thickness
        /// </summary>
        public void SortTools()
        {
            // Sorting first and then moving the None tool keeps it at index 0. Only the first tool
            // named None moves; any others with that name stay in sorted place.
            Items = SortTools(Items);
            Tool t = GetNoneTool();
            if (t == null)
                t = GenerateNoneTool();
            else
                Items.Remove(t);
            Items.Insert(0, t);
        }
        /// <summary>
        /// Sort the given tools
        /// </summary>
        public List<Tool> SortTools(List<Tool> tools)
        {
            // OrderBy builds a new list and leaves the passed list unchanged. Its sort is stable,
            // so tools equal on all five keys keep their earlier order.
            tools = tools.OrderBy(a => a.Name).ThenBy(a => a.Type).ThenBy(a => a.Width).ThenBy(a => a.MaterialType).ThenBy(a => a.MaterialThickness).ToList();
            
            return tools;
        }
        #endregion

        #region Get tool Functions
        public Tool GetTool(string ToolName, double MaterialThickness, string MaterialType)
        {
            // Names match ignoring case under the current culture. The second filter then needs an
            // exact double match on thickness, so 3.0 and 2.9999 count as different.
            var list = Items.FindAll(t => t.Name.Equals(ToolName, StringComparison.CurrentCultureIgnoreCase));
            if (list.Count == 0)
                return null;
            list = list.FindAll(a => a.MaterialThickness == MaterialThickness && a.MaterialType.Equals(MaterialType, StringComparison.CurrentCultureIgnoreCase));
            // When a name matches but no entry fits the thickness and material, a message box is
            // shown and null is returned, just as for an unknown name.
            if (list.Count == 0)
            {
                MessageBoxEx.Show("Multiple Tools found, Using First!");
                return null;
            }
            // When several entries fit, the first in Items order is returned.
            return list.First();
        }
        #endregion
    
    }
}
