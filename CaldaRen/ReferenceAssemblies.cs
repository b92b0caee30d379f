    internal static partial class ReferenceAssemblies
    {
        /// <summary>
        /// The assembly that contains this type.
        /// </summary>
        private static readonly System.Reflection.Assembly ThisAssembly;
        /// <summary>
        /// Maps assembly names to reference assembly metadata.
        /// </summary>
        private static volatile System.Collections.Generic.Dictionary<string, ReferenceAssembly> referenceAssemblies;
        /// <summary>
        /// This static constructor runs when this type is first accessed.
        /// </summary>
        static ReferenceAssemblies()
        {
                    // The lock in EnsureInitialized is taken on this assembly object, so it must
                    // be set before any handler runs.
                    ThisAssembly = typeof(ReferenceAssemblies).Assembly;
        }
        /// <summary>
        /// This method registers the resource resolution handler.
        /// </summary>
        internal static void Initialize()
        {
                System.AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
        }
        /// <summary>
        /// This method runs when runtime resource resolution fails.
        /// </summary>
        private static System.Reflection.Assembly OnResourceResolve(
            object sender,
            System.ResolveEventArgs e)
        {
                EnsureInitialized();
                // Answers only names listed in the map, and only while this library is on the call
                // stack; all other requests get null.
                return referenceAssemblies.TryGetValue((e).Name, out var referenceAssembly) ? 
                    (!IsCalledFromThisAssembly() ? null : (referenceAssembly).Load()) : null;
        }
        /// <summary>
        /// This method initializes the global data for this type.
        /// </summary>
        private static void EnsureInitialized()
        {
                // The volatile field is read without the lock, and the map is published only after
                // it is fully built, so readers never see a partly filled map.
                if (referenceAssemblies == null)
                {
                    lock (ThisAssembly)
                    {
                        if (referenceAssemblies == null)
                        {
                            var info = LoadReferenceAssemblyInfo();
                            // Entries are split on ':' and fields on '|'. The first field is the
                            // assembly name and each later field is a key. For example, "A|k1|k2"
                            // maps k1 and k2 to one shared ReferenceAssembly for A.
                            var entries =
                                info.Split(
                                    new[] { ':' });
                            var count = entries.Length;
                            var map = new System.Collections.Generic.Dictionary<string, ReferenceAssembly>(
                                count, System.StringComparer.Ordinal);
                            for (var i = 0; i < count; i++)
                            {
                                var entry = 
                                    entries[i];
                                var parts = 
                                    entry.Split(new[] { '|' });
                                var referenceAssembly = 
                                    new ReferenceAssembly(parts[0]);
                                for (int length = parts.Length, j = 1; j != length; j++)
                                {
                                    var key = parts[j];
                                    // Add throws on a duplicate key. The field then stays null, so
                                    // the next resolution parses everything again.
                                    map.Add(key, referenceAssembly);
                                }
                            }
                            referenceAssemblies = map;
                        }
                    }
                }
        }
        /// <summary>
        /// This method determines whether this assembly is on the call stack.
        /// </summary>
        private static bool IsCalledFromThisAssembly()
        {
                try
                {
                    var frames = 
                        new System.Diagnostics.StackTrace().GetFrames();
                    {
                        // Starts at 2 to skip this method and OnResourceResolve. Both are in this
                        // assembly and would always give true.
                        for (var index = 2; index < frames.Length; index++)
                        {
                            var frame = frames[index];
                            if ((frame).GetMethod().Module.Assembly == ThisAssembly)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                catch
                {
                    // If the stack cannot be walked, the caller counts as this assembly and the
                    // load goes ahead.
                    return true;
                }
        }
        /// <summary>
        /// This type encapsulates metadata about a reference assembly.
        /// </summary>
        private sealed class ReferenceAssembly
        {
            /// <summary>
            /// The name of the assembly to load.
            /// </summary>
            private readonly string assemblyName;
            /// <summary>
            /// The cached assembly.
            /// </summary>
            private volatile System.Reflection.Assembly assembly;
            /// <summary>
            /// This constructor initializes a new instance of this class.
            /// </summary>
            internal ReferenceAssembly(
                string name) =>
                assemblyName = name;
            /// <summary>
            /// This method loads the assembly during resolution.
            /// </summary>
            internal System.Reflection.Assembly Load()
            {
                    if (assembly == null)
                    {
                        // Keys from one entry share this instance, so the assembly loads once for
                        // all of them.
                        lock (this)
                        {
                            if (assembly == null)
                            {
                                // If Load throws, the field stays null and a later call tries
                                // again.
                                assembly = System.Reflection.Assembly.Load(assemblyName);
                            }
                        }
                    }
                    return assembly;
            }
        }
    }
