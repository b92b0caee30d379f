using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Diagnostics;
using System.Threading;
internal static class AssemblyKey
{
    private static KeyStore keyStore
        = new KeyStore();
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static long GetKey()
    {
        long key = 0;
        Assembly assembly;
        List < byte > buffer;
        AssemblyName assemblyName;
        KeyStore lockObject = null;
        // Only callers from this assembly get a key; anyone else receives 0.
        if (Assembly.GetCallingAssembly() != typeof(AssemblyKey).Assembly || !IsTrustedCaller())
        {
            return 0L;
        }
        // A single lock guards the lazy computation, so the key is derived and stored at most once
        // per successful pass.
        Monitor.Enter(lockObject = keyStore);
        try
        {
            key = keyStore.Load();
            if (key == 0L)
            {
                Assembly currentAssembly = Assembly.GetExecutingAssembly();
                buffer = new List < byte > ();
                assembly = currentAssembly;
                try
                {
                    AssemblyName name = assembly.GetName();
                    assemblyName = name;
                }
                catch
                {
                    assemblyName = new AssemblyName(assembly.FullName);
                }
                byte[] publicKeyToken = assemblyName.GetPublicKeyToken();
                if (publicKeyToken != null && publicKeyToken.Length == 0)
                    publicKeyToken = null;
                if (publicKeyToken != null)
                    buffer.AddRange(publicKeyToken);
                buffer.AddRange(System.Text.Encoding.Unicode.GetBytes(assemblyName.Name));
                // The metadata tokens and the PartF seed tie the key to this exact assembly
                // layout. Adding, removing or reordering types changes the key.
                int typeToken = TokenOf(typeof(AssemblyKey));
                int seed = PartF.Value();
                // The bytes of the two ints are interleaved in this fixed order. Any reordering
                // yields a different hash and key.
                buffer.Add((byte)(typeToken >> 24));
                buffer.Add((byte)(seed >> 16));
                buffer.Add((byte)(typeToken >> 8));
                buffer.Add((byte)(seed));
                buffer.Add((byte)(typeToken >> 16));
                buffer.Add((byte)(seed >> 8));
                buffer.Add((byte)(typeToken));
                buffer.Add((byte)(seed >> 24));
                int count = buffer.Count;
                ulong hash = 0;
                for (int i = 0; i != count; i++)
                {
                    hash += buffer[i];
                    hash += hash << 20;
                    hash ^= hash >> 12;
                    // Each input byte is zeroed right after it is consumed, so the buffer holds no
                    // input when the loop ends.
                    buffer[i] = (byte)(0);
                }
                // The final shifts mix the last input bytes into the whole 64 bits before the
                // constant is XORed in.
                hash += hash << 6;
                hash ^= hash >> 22;
                hash += hash << 30;
                key = (long)(hash);
                key ^= -1959068270614033764L;
                keyStore.Store(key);
            }
            return key;
        }
        finally
        {
            Monitor.Exit(lockObject);
        }
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void Unmask(byte[] data)
    {
        if (Assembly.GetCallingAssembly() != typeof(AssemblyKey).Assembly || !IsTrustedCaller())
        {
            return;
        }
        long key = GetKey();
        byte[] keyBytes = new byte[8];
        keyBytes[0] = (byte)(key);
        keyBytes[1] = (byte)(key >> 40);
        keyBytes[2] = (byte)(key >> 56);
        keyBytes[3] = (byte)(key >> 48);
        keyBytes[4] = (byte)(key >> 32);
        keyBytes[5] = (byte)(key >> 24);
        keyBytes[6] = (byte)(key >> 16);
        keyBytes[7] = (byte)(key >> 8);
        // Byte i is XORed with keyBytes[i & 7] + i, truncated to a byte. For example, byte 9 uses
        // keyBytes[1] + 9. Applying the method twice restores the data.
        for (int n = data.Length, i = 0; i != n; i++)
            data[i] ^= (byte)(keyBytes[i & 7] + i);
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool IsTrustedCaller()
    {
        if (!CheckCallerFrame())
            return false;
        return true;
    }
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool CheckCallerFrame()
    {
        StackTrace trace = new StackTrace();
        // Frame 3 is the method three calls above this one. Its type must come from this assembly,
        // which depends on the NoInlining attributes keeping the frames in place.
        StackFrame frame = trace.GetFrame(3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        Type type = method == null ? null : method.DeclaringType;
        if (type == typeof(System.RuntimeMethodHandle))
            return false;
        if (type == null)
            return false;
        if (type.Assembly != typeof(AssemblyKey).Assembly)
            return false;
        return true;
    }
    private static int TokenOf(Type type)
    {
        return type.MetadataToken;
    }
    private sealed class PartA
    {
        private PartA()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            // These values feed only from type tokens through the Mixer functions. All arithmetic
            // is unchecked and wraps on overflow.
            return Mixer.MixC(AssemblyKey.TokenOf(typeof(PartA)), Mixer.MixA(AssemblyKey.TokenOf(typeof(PartF)), Mixer.MixB(AssemblyKey.TokenOf(typeof(PartB)), Mixer.MixC(AssemblyKey.TokenOf(typeof(PartC)), Mixer.MixA(AssemblyKey.TokenOf(typeof(PartD)), AssemblyKey.TokenOf(typeof(PartE)))))));
        }
    }
    private sealed class PartB
    {
        private PartB()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            return Mixer.MixA(AssemblyKey.TokenOf(typeof(PartC)), AssemblyKey.TokenOf(typeof(PartA)) ^ Mixer.MixB(AssemblyKey.TokenOf(typeof(PartB)), Mixer.MixC(AssemblyKey.TokenOf(typeof(PartE)), PartA.Value())));
        }
    }
    private static class Mixer
    {
        internal static int MixA(int a, int b)
        {
            return unchecked(a ^ (b - (-1867225781)));
        }
        internal static int MixB(int a, int b)
        {
            return unchecked((a - 273522552) ^ (b + (-1391596105)));
        }
        internal static int MixC(int a, int b)
        {
            return unchecked(a ^ ((b - 1497280778) ^ (a - b)));
        }
    }
    private sealed class PartC
    {
        private PartC()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            return unchecked(Mixer.MixC(Mixer.MixA(PartB.Value() ^ 527758446, AssemblyKey.TokenOf(typeof(PartA))), Mixer.MixB(AssemblyKey.TokenOf(typeof(PartF)) ^ AssemblyKey.TokenOf(typeof(PartE)), -1159594724)));
        }
    }
    private sealed class PartD
    {
        private PartD()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            return Mixer.MixB(Mixer.MixB(PartC.Value(), Mixer.MixA(AssemblyKey.TokenOf(typeof(PartD)), PartB.Value())), AssemblyKey.TokenOf(typeof(PartE)));
        }
    }
    /// <summary>
    /// Holds the 64-bit key only in enciphered form, as two ints. Store and Load are exact inverses
    /// over 32 rounds.
    /// </summary>
    private sealed class KeyStore
    {
        private int low;
        private int high;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal long Load()
        {
            if (Assembly.GetCallingAssembly() != typeof(KeyStore).Assembly)
            {
                // Callers from outside this assembly get a fixed value instead of the stored key.
                return 2918384L;
            }
            if (!AssemblyKey.IsTrustedCaller())
            {
                return 2918384L;
            }
            // placeholder key
            int[] kk = new int[4];
            kk[3] = 0x00000000;
            kk[1] = 0x00000000;
            kk[2] = 0x00000000;
            kk[0] = 0x00000000;
            int first = low, second = high;
            int delta = unchecked((int)0x9E3779B9);
            // 0xC6EF3720 is 32 × delta modulo 2^32, the sum after 32 encrypt rounds, so decryption
            // starts where encryption ended.
            int sum = unchecked((int)0xC6EF3720), round;
            for (round = 0; round != 32; ++round)
            {
                second -= (first << 4 ^ first >> 5) + first ^ sum + kk[sum >> 11 & 0x03];
                sum -= delta;
                first -= (second << 4 ^ second >> 5) + second ^ sum + kk[sum & 0x03];
            }
            // The round keys are zeroed after use so they do not linger in the array.
            for (round = 0; round != 4; ++round)
            {
                kk[round] = 0;
            }
            ulong value = (ulong)(second) << 32;
            value |= (uint)(first);
            return (long)(value);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Store(long value)
        {
            if (Assembly.GetCallingAssembly() != typeof(KeyStore).Assembly)
            {
                return;
            }
            if (!AssemblyKey.IsTrustedCaller())
            {
                return;
            }
            // placeholder key
            int[] kk = new int[4];
            kk[1] = 0x00000000;
            kk[0] = 0x00000000;
            kk[2] = 0x00000000;
            kk[3] = 0x00000000;
            int delta = unchecked((int)0x9E3779B9);
            int first = (int)(value), second = (int)(value >> 32);
            int sum = 0, round;
            for (round = 0; round != 32; ++round)
            {
                first += (second << 4 ^ second >> 5) + second ^ sum + kk[sum & 0x03];
                sum += delta;
                second += (first << 4 ^ first >> 5) + first ^ sum + kk[sum >> 11 & 0x03];
            }
            for (round = 0; round != 4; ++round)
            {
                kk[round] = 0;
            }
            low = first;
            high = second;
        }
    }
    private sealed class PartE
    {
        private PartE()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            return Mixer.MixA(AssemblyKey.TokenOf(typeof(PartE)), Mixer.MixC(Mixer.MixB(AssemblyKey.TokenOf(typeof(PartD)), AssemblyKey.TokenOf(typeof(PartF))), Mixer.MixC(AssemblyKey.TokenOf(typeof(PartC)) ^ 1050496371, PartD.Value())));
        }
    }
    private sealed class PartF
    {
        private PartF()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int Value()
        {
            return Mixer.MixC(Mixer.MixB(AssemblyKey.TokenOf(typeof(PartB)), Mixer.MixC(AssemblyKey.TokenOf(typeof(PartF)), AssemblyKey.TokenOf(typeof(PartD)))), PartE.Value());
        }
    }
}
