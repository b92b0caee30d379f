using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace SettingsData
{
    /// <summary>
    /// Finds the types of saved layer and tool data in this program whatever assembly wrote
    /// them: the program's parts were once assemblies of their own, and a saved type name still
    /// names the assembly it came from.
    /// </summary>
    public class GenericArtSerializationBinder : SerializationBinder
    {
        private static readonly Regex AssemblyInName = new Regex(@",\s*[^\[\],]+,\s*Version=[^\],]+,\s*Culture=[^\],]+,\s*PublicKeyToken=[^\],]+");

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = null;
            try
            {
                type = Type.GetType(typeName + ", " + assemblyName, false);
            }
            catch (FileLoadException)
            {
            }
            if (type != null)
                return type;
            // Generic arguments carry their own assembly names; those of other assemblies are
            // dropped so that the names are looked up here and in the framework.
            string plainName = AssemblyInName.Replace(typeName, match => IsFramework(match.Value) ? match.Value : string.Empty);
            type = typeof(GenericArtSerializationBinder).Assembly.GetType(plainName, false);
            if (type == null)
                type = Type.GetType(plainName, false);
            return type;
        }

        private static bool IsFramework(string assemblyPart)
        {
            return assemblyPart.Contains("mscorlib") || assemblyPart.Contains("System");
        }
    }
}
