/*
 * Exposes the DalveRen user settings as static properties and reads a setup form's list of nesting
 * template names through reflection. Every property getter and setter goes straight to
 * Settings.Default, so a write is seen at once by every later read. ReadNestingSettings asks
 * SETTINGS_FE_mi_ReadNestingSettings for a cached MethodInfo, which in turn asks
 * SETTINGS_FE_ModuleForm for the cached form. Both caches are static and shared by all callers.
 * When either lookup fails, its cache stays null and the next call tries again.
 */
using System;
using System.Collections.Generic;

namespace SettingsData
{
    /// <summary>
    /// Static front for the DalveRen settings. Each property reads and writes Settings.Default
    /// directly and none of them calls Save, so a change is only in memory until the settings are
    /// saved elsewhere.
    /// </summary>
    public static class Globals_ATP
    {
        /// <summary>The cut orders that run a cut-order command: inside shapes first, or outside first.</summary>
        public const string InsideOut = "Inside Out";
        public const string OutsideIn = "Outside In";

        /// <summary>
        /// Property <c>EnableATP</c> EnableATP
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Enable ATP"), System.ComponentModel.Bindable(false)]
        public static bool EnableATP
        {
            get
            {
                // When no user value is stored, the Settings attributes supply the defaults:
                // EnableATP, Toolpath and Nest start True, while Group, CutOrder, MoveStartPoints
                // and OutputNC start False.
                return DalveRen.Properties.Settings.Default.EnableATP;
            }
            set
            {
                DalveRen.Properties.Settings.Default.EnableATP = value;
            }
        }

        /// <summary>
        /// Property <c>Toolpath</c> Toolpath
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Toolpath"), System.ComponentModel.Bindable(false)]
        public static bool Toolpath
        {
            get
            {
                return DalveRen.Properties.Settings.Default.Toolpath;
            }
            set
            {
                DalveRen.Properties.Settings.Default.Toolpath = value;
            }
        }
        /// <summary>
        /// Property <c>Group</c> Group
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Group"), System.ComponentModel.Bindable(false)]
        public static bool Group
        {
            get
            {
                return DalveRen.Properties.Settings.Default.Group;
            }
            set
            {
                DalveRen.Properties.Settings.Default.Group = value;
            }
        }
        /// <summary>
        /// Property <c>Nest</c> Nest
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Nest"), System.ComponentModel.Bindable(false)]
        public static bool Nest
        {
            get
            {
                return DalveRen.Properties.Settings.Default.Nest;
            }
            set
            {
                DalveRen.Properties.Settings.Default.Nest = value;
            }
        }

        /// <summary>
        /// Property <c>NestingTemplate</c> NestingTemplate
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Nesting template"), System.ComponentModel.Bindable(false)]
        public static string NestingTemplate
        {
            get
            {
                return DalveRen.Properties.Settings.Default.NestingTemplate;
            }
            set
            {
                DalveRen.Properties.Settings.Default.NestingTemplate = value;
            }
        }
        /// <summary>
        /// Property <c>CutOrder</c> CutOrder
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Cut Order"), System.ComponentModel.Bindable(false)]
        public static bool CutOrder
        {
            get
            {
                return DalveRen.Properties.Settings.Default.CutOrder;
            }
            set
            {
                DalveRen.Properties.Settings.Default.CutOrder = value;
            }
        }
        /// <summary>
        /// Property <c>CutOrderMode</c> CutOrderMode
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Cut Order Mode"), System.ComponentModel.Bindable(false)]
        public static string CutOrderMode
        {
            get
            {
                // With no stored user value this returns the default Rows, which is neither
                // InsideOut nor OutsideIn; the setter accepts any string.
                return DalveRen.Properties.Settings.Default.CutOrderMode;
            }
            set
            {
                DalveRen.Properties.Settings.Default.CutOrderMode = value;
            }
        }
        /// <summary>
        /// Property <c>MoveStartPoints</c> MoveStartPoints
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Move Startpoints"), System.ComponentModel.Bindable(false)]
        public static bool MoveStartPoints
        {
            get
            {
                return DalveRen.Properties.Settings.Default.MoveStartPoints;
            }
            set
            {
                DalveRen.Properties.Settings.Default.MoveStartPoints = value;
            }
        }
        /// <summary>
        /// Property <c>MoveStartPointsMode</c> MoveStartPointsMode
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Move Startpoints Mode"), System.ComponentModel.Bindable(false)]
        public static string MoveStartPointsMode
        {
            get
            {
                // The stored default is SW; as with CutOrderMode, the setter does no check on the
                // text it is given.
                return DalveRen.Properties.Settings.Default.MoveStartPointsMode;
            }
            set
            {
                DalveRen.Properties.Settings.Default.MoveStartPointsMode = value;
            }
        }
        /// <summary>
        /// Property <c>OutputNC</c> OutputNC
        /// </summary>
        [System.ComponentModel.Category("User"), System.ComponentModel.Description("Output NC"), System.ComponentModel.Bindable(false)]
        public static bool OutputNC
        {
            get
            {
                return DalveRen.Properties.Settings.Default.OutputNC;
            }
            set
            {
                DalveRen.Properties.Settings.Default.OutputNC = value;
            }
        }

        /// <summary>
        /// Form object cached after the first non-null lookup; it stays null until
        /// Globals.ModuleForm gives one back.
        /// </summary>
        private static object m_moduleForm;
        /// <summary>
        /// Reflected NestingTemplateNames method of that form, cached the same way.
        /// </summary>
        private static System.Reflection.MethodInfo m_mi_ReadNestingSettings;

        /// <summary>
        /// Lazily fetches the form by name; a null answer is not cached, so each later call asks
        /// again.
        /// </summary>
        private static object SETTINGS_FE_ModuleForm()
        {
            if (m_moduleForm == null)
            {
                m_moduleForm = Globals.ModuleForm("SetupForm");
            }
            return m_moduleForm;
        }
        /// <summary>
        /// Looks up a public instance method named NestingTemplateNames on the runtime type of the
        /// form and caches it. Any exception inside the try, including one from the form lookup, is
        /// swallowed and the method returns null, which the caller treats as no templates.
        /// </summary>
        private static System.Reflection.MethodInfo SETTINGS_FE_mi_ReadNestingSettings()
        {
            if (m_mi_ReadNestingSettings == null)
            {
                try
                {
                    if (SETTINGS_FE_ModuleForm() != null)
                    {
                        Type type = SETTINGS_FE_ModuleForm().GetType();
                        System.Reflection.MethodInfo mi = type.GetMethod("NestingTemplateNames",
                            System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance |
                            System.Reflection.BindingFlags.InvokeMethod);
                        // The cache is written before the check, so a missing method leaves it
                        // null and the lookup is repeated on the next call.
                        m_mi_ReadNestingSettings = mi;
                        if (m_mi_ReadNestingSettings == null)
                        {
                            // Caught by the empty catch below, so this only ends the attempt;
                            // nothing reaches the caller.
                            throw new NotImplementedException("Method 'NestingTemplateNames' not found or not implemented.");
                        }
                    }
                }
                catch
                {
                }
            }
            return m_mi_ReadNestingSettings;
        }

        /// <summary>
        /// Returns an empty list when the form or the method cannot be found. Otherwise the method
        /// is invoked with no arguments and its result cast to List&lt;string&gt;; a result of
        /// another type throws InvalidCastException, and a null result makes the Add below throw.
        /// </summary>
        public static List<string> ReadNestingSettings()
        {
            List<string> names = new List<string>();
            if (SETTINGS_FE_mi_ReadNestingSettings() != null)
            {
                // Calls the getter again, which now returns the cached MethodInfo without another
                // reflection lookup.
                names = (List<string>)SETTINGS_FE_mi_ReadNestingSettings().Invoke(SETTINGS_FE_ModuleForm(), null);
                // Appends one empty string after the names, so two template names give a list of
                // three. The Add goes into the very list the reflected method returned.
                names.Add(string.Empty);
            }
            return names;
        }
    }
}
