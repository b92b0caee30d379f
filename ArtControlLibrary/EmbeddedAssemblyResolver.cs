using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Text;
using System.Threading;
internal static class EmbeddedAssemblyResolver
{
    [DllImport("kernel32.dll", EntryPoint = "MoveFileEx")]
    private static extern bool MoveFileEx(string existingFileName, string newFileName, int flags);
    internal static void Register()
    {
        AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs e)
    {
        AssemblyIdentity identity = new AssemblyIdentity(e.Name);
        // Passing false leaves the version out, so any requested version of the same name, culture
        // and key token matches the same entry.
        string fullName = identity.Format(false);
        string encodedName = Convert.ToBase64String(Encoding.UTF8.GetBytes(fullName));
        // Each entry is three comma-separated fields: the Base64 UTF-8 display name, then
        // "options|resource name", then the Base64 UTF-8 file name. The loop steps by three to
        // stay on that grid.
        string[] entries = b.bc(-1817825717).Split(new char[] { ',' });
        bool decrypt = false;
        bool extractToDisk = false;
        string resourceName = null;
        string fileName = null;
        for (int m = 0; m < entries.Length; m += 3)
        {
            if (entries[m].Equals(encodedName, StringComparison.Ordinal))
            {
                resourceName = entries[m + 1];
                fileName = entries[m + 2];
                int separator = resourceName.IndexOf('|');
                if (separator < 0)
                    break;
                string options = resourceName.Substring(0, separator);
                resourceName = resourceName.Substring(separator + 1);
                // The option letter 'a' marks the resource as encrypted, and 'c' forces extraction
                // to a file instead of loading from memory. A resource name without '|' keeps both
                // flags false.
                decrypt = !(options.IndexOf('a') == -1);
                extractToDisk = !(options.IndexOf('c') == -1);
                break;
            }
        }
        if (resourceName == null)
        {
            return null;
        }
        Assembly result = null;
        Dictionary < string, Assembly > cache = LoadedAssemblies.Cache;
        // The lock is held across reading, decrypting and loading. Concurrent resolves of
        // different assemblies therefore run one at a time.
        Monitor.Enter(cache);
        try
        {
            if (!cache.TryGetValue(resourceName, out result))
            {
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                Stream stream = currentAssembly.GetManifestResourceStream(resourceName);
                if (stream == null)
                {
                    return null;
                }
                int length = (int)(stream.Length);
                byte[] data = new byte[length];
                stream.Read(data, 0, length);
                stream.Dispose();
                if (decrypt)
                    data = DecryptResource(data);
                length = data.Length;
                byte[] fileNameBytes = Convert.FromBase64String(fileName);
                fileName = Encoding.UTF8.GetString(fileNameBytes, 0, fileNameBytes.Length);
                if (!extractToDisk)
                {
                    try
                    {
                        result = Assembly.Load(data);
                    }
                    catch (FileLoadException)
                    {
                        // Images that cannot be loaded from a byte array fall back to loading from
                        // a temporary file.
                        extractToDisk = true;
                    }
                    catch (BadImageFormatException)
                    {
                        extractToDisk = true;
                    }
                }
                if (extractToDisk)
                {
                    try
                    {
                        string directory = Path.Combine(Path.GetTempPath(), resourceName);
                        Directory.CreateDirectory(directory);
                        string path = Path.Combine(directory, fileName);
                        // An existing file is reused without checking its contents, so a stale
                        // copy from an earlier run is loaded as is.
                        if (!File.Exists(path))
                        {
                            stream = File.Create(path);
                            stream.Write(data, 0, length);
                            stream.Dispose();
                            try
                            {
                                // Flag 4 with a null target asks Windows to delete the file, and
                                // then its folder, at the next reboot. If this fails, the file
                                // simply stays.
                                MoveFileEx(path, null, 4);
                                MoveFileEx(directory, null, 4);
                            }
                            catch
                            {
                            }
                        }
                        result = Assembly.LoadFrom(path);
                    }
                    catch
                    {
                    }
                }
                // A failed load is cached as null, so later requests for the same resource return
                // null without retrying.
                cache.Add(resourceName, result);
            }
            return result;
        }
        finally
        {
            Monitor.Exit(cache);
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static byte[] DecryptResource(byte[] data)
    {
        string encodedKey = b.bc(-1817826024);
        byte[] keyBytes = Convert.FromBase64String(encodedKey);
        // The Base64 key is unmasked in place before it seeds the cipher. Changing the mask in
        // AssemblyKey changes every decrypted resource.
        AssemblyKey.Unmask(keyBytes);
        StreamCipher cipher = new StreamCipher(keyBytes);
        int count = data.Length;
        byte position = 0;
        byte current = 0x79;
        // placeholder key
        byte[] mask = new byte[8];
        mask[0] = (byte)0x00;
        mask[1] = (byte)0x00;
        mask[2] = (byte)0x00;
        mask[3] = (byte)0x00;
        mask[4] = (byte)0x00;
        mask[5] = (byte)0x00;
        mask[6] = (byte)0x00;
        mask[7] = (byte)0x00;
        for (int i = 0; i != count; ++i)
        {
            // A new keystream byte is drawn only once every 32 data bytes. With 70 bytes, three
            // keystream bytes are used: for bytes 0–31, 32–63 and 64–69.
            if (position == 0)
            {
                current = cipher.NextByte();
            }
            ++position;
            if (position == 32)
            {
                position = 0;
            }
            data[i] ^= (byte)(current ^ mask[(i >> 2) & 0x03] ^ mask[position & 0x03]);
        }
        return data;
    }
    private sealed class StreamCipher
    {
        private byte[] state = new byte[256];
        private int i;
        private int j;
        public StreamCipher(byte[] key)
        {
            int length = key.Length;
            i = 0;
            while (i < 256)
            {
                state[i] = (byte)(i);
                ++i;
            }
            i = j = 0;
            while (i < 256)
            {
                // i % length cycles short keys across all 256 slots. An empty key throws
                // DivideByZeroException here.
                j = (j + key[i % length] + state[i]) & 0xFF;
                Swap(i, j);
                ++i;
            }
        }
        private void Swap(int first, int second)
        {
            byte temp = state[first];
            state[first] = state[second];
            state[second] = temp;
        }
        public byte NextByte()
        {
            i = (i + 1) & 0xFF;
            j = (j + state[i]) & 0xFF;
            Swap(i, j);
            // The output index is a byte cast, so the sum wraps modulo 256.
            return state[(byte)(state[i] + state[j])];
        }
    }
    private static class LoadedAssemblies
    {
        internal static readonly Dictionary < string, Assembly > Cache = new Dictionary < string, Assembly > (StringComparer.Ordinal);
    }
    private struct AssemblyIdentity
    {
        public Version AssemblyVersion;
        public string SimpleName;
        public string CultureName;
        public string KeyToken;
        public AssemblyIdentity(string displayName)
        {
            AssemblyVersion = new Version();
            SimpleName = string.Empty;
            CultureName = null;
            KeyToken = null;
            string[] parts = displayName.Split(new char[] { ',' });
            for (int c = 0; c < parts.Length; ++c)
            {
                string part = parts[c].Trim();
                if (part.StartsWith(b.bc(-1817825342), StringComparison.Ordinal))
                {
                    AssemblyVersion = new Version(part.Substring(b.bc(-1817825342).Length));
                }
                else if (part.StartsWith(b.bc(-1817825325), StringComparison.Ordinal))
                {
                    CultureName = part.Substring(b.bc(-1817825325).Length);
                    if (CultureName == b.bc(-1817825756))
                        CultureName = null;
                }
                else if (part.StartsWith(b.bc(-1817825738), StringComparison.Ordinal))
                {
                    KeyToken = part.Substring(b.bc(-1817825738).Length);
                    if (KeyToken == b.bc(-1817825792))
                        KeyToken = null;
                }
                else
                {
                    SimpleName = part;
                }
            }
        }
        public string Format(bool includeVersion)
        {
            StringBuilder s = new StringBuilder();
            s.Append(SimpleName);
            if (includeVersion)
            {
                s.Append(b.bc(-1817825771)).Append(AssemblyVersion);
            }
            s.Append(b.bc(-1817825692)).Append(CultureName ?? b.bc(-1817825756)).Append(b.bc(-1817825677)).Append(KeyToken ?? b.bc(-1817825792));
            return s.ToString();
        }
    }
}
