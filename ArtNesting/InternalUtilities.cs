/*
 * Resolves a request for a named assembly by looking the requested name up in a built-in map and
 * loading the mapped assembly by its full name, but only when a method from this assembly is on
 * the call stack. RegisterResolver hooks the handler onto the current AppDomain. The map is built
 * once on first use, and each mapped entry loads its assembly at most once, both under
 * double-checked locks. BackgroundWorkerSession pairs a BackgroundWorker with a flag that callers
 * can read back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

internal static class EmbeddedAssemblyResolver
{
    private static readonly Assembly s_assembly = typeof(EmbeddedAssemblyResolver).Assembly;
    /// <summary>
    /// Built lazily by LoadAssemblyMap. It is volatile so that a thread seeing it non-null outside
    /// the lock sees the fully filled dictionary.
    /// </summary>
    private static volatile Dictionary<string, EmbeddedAssembly> s_assemblies;

    internal static void RegisterResolver()
    {
        AppDomain.CurrentDomain.ResourceResolve += ResolveAssembly;
    }

    /// <summary>
    /// Returns null, which lets the runtime keep looking elsewhere, when the name is not in the map
    /// or when no caller on the stack is from this assembly.
    /// </summary>
    private static Assembly ResolveAssembly(object sender, ResolveEventArgs args)
    {
        LoadAssemblyMap();
        EmbeddedAssembly assemblyLoader;
        if (!s_assemblies.TryGetValue(args.Name, out assemblyLoader))
            return null;

        if (!IsBeingLoadedFromOurAssembly())
            return null;

        return assemblyLoader.LoadAssembly();
    }

    /// <summary>
    /// The string is split on ':' into entries, and each entry is split on '|'. The first part is
    /// the name passed to Assembly.Load and every later part is a lookup key. The string here holds
    /// no ':', so it gives one entry with one key. Keys match case-sensitively, and a repeated key
    /// would make Add throw.
    /// </summary>
    private static void LoadAssemblyMap()
    {
        if (s_assemblies != null)
            return;

        lock (s_assembly)
        {
            if (s_assemblies == null)
            {
                string assemblyMap = "Qios.DevSuite.Components, Version=4.0.21.326, Culture=neutral, PublicKeyToken=7967e2cbf60bcb09|ArtSuite.Qios.DevSuite.Components";
                string[] identities = assemblyMap.Split(':');
                int identityCount = identities.Length;
                Dictionary<string, EmbeddedAssembly> assemblies = new Dictionary<string, EmbeddedAssembly>(23, StringComparer.Ordinal);

                for (int identityIndex = 0; identityIndex < identityCount; identityIndex++)
                {
                    string identity = identities[identityIndex];
                    string[] names = identity.Split('|');

                    EmbeddedAssembly resource = new EmbeddedAssembly(names[0]);
                    for (int nameIndex = 1, nameCount = names.Length; nameIndex != nameCount; nameIndex++)
                    {
                        string name = names[nameIndex];
                        assemblies.Add(name, resource);
                    }
                }

                s_assemblies = assemblies;
            }
        }
    }

    /// <summary>
    /// Starts at frame 2 to skip this method and ResolveAssembly itself. If the stack cannot be
    /// read, it returns true so that resolution still goes ahead.
    /// </summary>
    private static bool IsBeingLoadedFromOurAssembly()
    {
        try
        {
            StackFrame[] frames = new StackTrace().GetFrames();
            for (int i = 2, n = frames.Length; i < n; i++)
            {
                StackFrame sf = frames[i];
                if (sf.GetMethod().Module.Assembly == s_assembly)
                    return true;
            }
            return false;
        }
        catch
        {
            return true;
        }
    }

    private sealed class EmbeddedAssembly
    {
        private readonly string AssemblyName;
        private volatile Assembly Assembly;

        internal EmbeddedAssembly(string assemblyName)
        {
            AssemblyName = assemblyName;
        }

        /// <summary>
        /// If Assembly.Load throws, the field stays null and the next call tries again.
        /// </summary>
        internal Assembly LoadAssembly()
        {
            if (Assembly == null)
            {
                lock (this)
                {
                    if (Assembly == null)
                        Assembly = System.Reflection.Assembly.Load(AssemblyName);
                }
            }

            return Assembly;
        }
    }
}

/// <summary>
/// IsRunning returns the completeNesting value given at construction, and nothing in this class
/// changes it.
/// </summary>
internal sealed class BackgroundWorkerSession
{
    private BackgroundWorker backgroundWorker1;
    private bool CompleteNesting;

    public BackgroundWorkerSession(BackgroundWorker worker, bool completeNesting)
    {
        backgroundWorker1 = worker;
        CompleteNesting = completeNesting;
    }

    public BackgroundWorker GetWorker()
    {
        return this.backgroundWorker1;
    }

    public bool IsRunning()
    {
        return this.CompleteNesting;
    }
}
