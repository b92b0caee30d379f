using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace SettingsData.Toolpathing
{
    /// <summary>
    /// The tool types the user has defined: each name with its list of parameters.
    /// </summary>
    [Serializable]
    public class ToolTypes
    {
        private readonly Dictionary<string, IList<ToolParameter>> currentToolTypes = new Dictionary<string, IList<ToolParameter>>();

        public IDictionary<string, IList<ToolParameter>> CurrentToolTypes
        {
            get { return currentToolTypes; }
        }
    }

    /// <summary>The parameters a named tool starts with (see ToolParameter.DefaultD).</summary>
    [Serializable]
    public class ToolDefaults
    {
        /// <summary>The file of the tools' defaults, relative to the data folder.</summary>
        internal const string FileName = "ToolDefaults.dat";

        public ToolDefaults()
        {
            this.Parameters = new List<ToolParameter>();
        }

        /// <summary>The name of the tool these are the defaults of.</summary>
        public string Name { get; set; }

        public IList<ToolParameter> Parameters { get; set; }

        /// <summary>The defaults of every tool, by tool name; empty without the file.</summary>
        public static IDictionary<string, ToolDefaults> GetDefaults()
        {
            return ToolTypeBuilder.Read<Dictionary<string, ToolDefaults>>(FileName) ?? new Dictionary<string, ToolDefaults>();
        }
    }

    /// <summary>A place in the tool changer: the tool that sits there and its defaults.</summary>
    [Serializable]
    public class ToolChangerType
    {
        /// <summary>The file of the tool changer's places, relative to the data folder.</summary>
        internal const string FileName = "ToolChanger.dat";

        public string ToolName { get; set; }

        public ToolDefaults ToolDefaults { get; set; }

        /// <summary>The tool changer's places by number; empty without the file.</summary>
        public static IDictionary<int, ToolChangerType> GetToolChanger()
        {
            return ToolTypeBuilder.Read<Dictionary<int, ToolChangerType>>(FileName) ?? new Dictionary<int, ToolChangerType>();
        }
    }

    /// <summary>
    /// Builds the tools' classes at run time: a tool type's parameters become the public
    /// properties of a class, so a tool is an object whose properties are looked up by the
    /// parameters' names. One class is built per distinct parameter list and kept.
    /// </summary>
    public static class ToolTypeBuilder
    {
        /// <summary>The file of the user's tool types, relative to the data folder.</summary>
        internal const string ToolTypesFileName = "ToolTypes.soap";

        private static readonly object sync = new object();
        private static readonly Dictionary<string, Type> builtTypes = new Dictionary<string, Type>();
        private static ModuleBuilder moduleBuilder;
        private static readonly Dictionary<Type, IList<ToolParameter>> typeParameters = new Dictionary<Type, IList<ToolParameter>>();

        /// <summary>The class for a list of parameters, without display attributes.</summary>
        public static Type GenerateToolType(IList<ToolParameter> parameters, int version)
        {
            return GenerateToolType(parameters, false, version);
        }

        /// <summary>
        /// The class for a list of parameters: one public property per parameter, of its value
        /// type. With forDisplay, each property carries the parameter's display name and
        /// description for the property grids. The version is part of the class's name.
        /// </summary>
        public static Type GenerateToolType(IList<ToolParameter> parameters, bool forDisplay, int version)
        {
            StringBuilder key = new StringBuilder();
            key.Append(forDisplay ? "D" : "T").Append(version);
            foreach (ToolParameter parameter in parameters)
            {
                key.Append('|').Append(parameter.Name).Append(':').Append((int)parameter.ParameterType);
                if (forDisplay)
                    key.Append(':').Append(parameter.DisplayName).Append(':').Append(parameter.Description);
            }
            lock (sync)
            {
                Type type;
                if (builtTypes.TryGetValue(key.ToString(), out type))
                    return type;
                if (moduleBuilder == null)
                {
                    AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("ToolShopTools"), AssemblyBuilderAccess.Run);
                    moduleBuilder = assembly.DefineDynamicModule("ToolShopTools");
                }
                TypeBuilder typeBuilder = moduleBuilder.DefineType("SettingsData.Toolpathing.Tools.Tool" + version + "_" + builtTypes.Count,
                    TypeAttributes.Public | TypeAttributes.Class | TypeAttributes.Serializable);
                typeBuilder.DefineDefaultConstructor(MethodAttributes.Public);
                foreach (ToolParameter parameter in parameters)
                    DefineProperty(typeBuilder, parameter, forDisplay);
                type = typeBuilder.CreateType();
                builtTypes.Add(key.ToString(), type);
                typeParameters.Add(type, parameters.Select(p => new ToolParameter(p)).ToList());
                return type;
            }
        }

        private static void DefineProperty(TypeBuilder typeBuilder, ToolParameter parameter, bool forDisplay)
        {
            Type valueType = parameter.ValueType;
            FieldBuilder field = typeBuilder.DefineField("_" + parameter.Name, valueType, FieldAttributes.Private);
            PropertyBuilder property = typeBuilder.DefineProperty(parameter.Name, PropertyAttributes.None, valueType, null);
            MethodAttributes accessor = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

            MethodBuilder getter = typeBuilder.DefineMethod("get_" + parameter.Name, accessor, valueType, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            property.SetGetMethod(getter);

            MethodBuilder setter = typeBuilder.DefineMethod("set_" + parameter.Name, accessor, null, new Type[] { valueType });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ret);
            property.SetSetMethod(setter);

            if (forDisplay)
            {
                property.SetCustomAttribute(new CustomAttributeBuilder(
                    typeof(DisplayNameAttribute).GetConstructor(new Type[] { typeof(string) }), new object[] { parameter.DisplayName ?? parameter.Name }));
                property.SetCustomAttribute(new CustomAttributeBuilder(
                    typeof(DescriptionAttribute).GetConstructor(new Type[] { typeof(string) }), new object[] { parameter.Description ?? string.Empty }));
            }
        }

        /// <summary>The parameters a tool's class was built from; null for any other object.</summary>
        internal static IList<ToolParameter> GetToolParameters(object tool)
        {
            if (tool == null)
                return null;
            lock (sync)
            {
                IList<ToolParameter> parameters;
                typeParameters.TryGetValue(tool.GetType(), out parameters);
                return parameters;
            }
        }

        /// <summary>
        /// A new tool of the defaults' parameters: each value that may have a default gets it,
        /// and the tool name is the defaults' name.
        /// </summary>
        public static object GenerateTool(ToolDefaults defaults, bool forDisplay)
        {
            Type type = GenerateToolType(defaults.Parameters, forDisplay, 1);
            object tool = Activator.CreateInstance(type);
            foreach (ToolParameter parameter in defaults.Parameters)
            {
                PropertyInfo property = type.GetProperty(parameter.Name);
                if (parameter.Name == ToolParameter.ToolName.Name && property.PropertyType == typeof(string))
                    property.SetValue(tool, defaults.Name, null);
                else if (parameter.CanHaveDefault && property.PropertyType != typeof(string))
                    property.SetValue(tool, Convert.ChangeType(parameter.DefaultD, property.PropertyType), null);
            }
            return tool;
        }

        /// <summary>
        /// True when two parameter lists make tools that work alike: the same parameter names
        /// with the same value types, in any order. Display names, descriptions, codes and
        /// defaults do not count.
        /// </summary>
        public static bool EquivalentTemplates(IList<ToolParameter> first, IList<ToolParameter> second)
        {
            if (first == null || second == null)
                return first == second;
            HashSet<string> a = new HashSet<string>(first.Select(p => p.Name + ":" + (int)p.ParameterType));
            HashSet<string> b = new HashSet<string>(second.Select(p => p.Name + ":" + (int)p.ParameterType));
            return a.SetEquals(b);
        }

        /// <summary>
        /// What would confuse in a tool type: no tool name or number, a parameter without a name,
        /// the same name twice, or two parameters read from the same code letter.
        /// </summary>
        public static IList<string> GenerateWarnings(List<ToolParameter> parameters)
        {
            List<string> warnings = new List<string>();
            if (!parameters.Any(p => p.Name == ToolParameter.ToolName.Name))
                warnings.Add("The tool type has no tool name, so its tools cannot be told apart.");
            if (!parameters.Any(p => p.Name == ToolParameter.ToolNumber.Name))
                warnings.Add("The tool type has no tool number, so its tools cannot be put in the tool changer.");
            if (parameters.Any(p => string.IsNullOrEmpty(p.Name)))
                warnings.Add("A parameter has no name.");
            foreach (IGrouping<string, ToolParameter> same in parameters.Where(p => !string.IsNullOrEmpty(p.Name)).GroupBy(p => p.Name).Where(g => g.Count() > 1))
                warnings.Add(string.Format("The parameter '{0}' is there {1} times.", same.Key, same.Count()));
            foreach (IGrouping<string, ToolParameter> same in parameters.Where(p => p.Code != null && p.Code.Trim().Length > 0 && p.Code.Trim() != "--")
                .GroupBy(p => p.Code.Trim()).Where(g => g.Count() > 1))
                warnings.Add(string.Format("The parameters {0} are all read from the code '{1}'.", string.Join(", ", same.Select(p => p.Name)), same.Key));
            return warnings;
        }

        /// <summary>The user's tool types; none without the file.</summary>
        public static ToolTypes GetToolTypes()
        {
            return Read<ToolTypes>(ToolTypesFileName) ?? new ToolTypes();
        }

        /// <summary>Keeps the tool types in the data folder, where GetToolTypes reads them.</summary>
        public static void SaveToolTypes(ToolTypes toolTypes)
        {
            string path = Globals.GetFullPath(ToolTypesFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream stream = File.Create(path))
                new BinaryFormatter().Serialize(stream, toolTypes);
        }

        /// <summary>Reads a file of the data folder written with the binary formatter; null without it.</summary>
        internal static T Read<T>(string fileName) where T : class
        {
            string path = Globals.GetFullPath(fileName);
            if (!File.Exists(path))
                return null;
            using (FileStream stream = File.OpenRead(path))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new GenericArtSerializationBinder();
                return formatter.Deserialize(stream) as T;
            }
        }
    }
}
