/*
 * Returns strings by integer id, reading them from an embedded manifest resource whose records are
 * keyed, masked and optionally compressed. The static constructor classifies the method that
 * triggered it and folds that into callerKey. The first DecodeString call opens the resource,
 * reads its header and the assembly's public key token, and turns callerKey and other values into
 * streamKey. Each lookup seeks to a position derived from the id and streamKey, may follow
 * redirect records to another id, removes the key and token layers, decompresses, and decodes the
 * bytes as text. Results go into a small hash cache under a lock, and once the cache holds 27
 * strings the resource is closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

static class StringDecoder
{
    /// <summary>
    /// Derived on the first read of the resource and reused for every later position and key-byte
    /// calculation.
    /// </summary>
    private static int streamKey;
    /// <summary>
    /// Accumulates caller checks from the first read. Some values change the token layer and text
    /// decoding below, and one value makes DecodeString return a fixed string.
    /// </summary>
    private static int state;
    private static StringCache cache;
    private static BinaryStreamReader reader;
    /// <summary>
    /// Per-string key length, used when the header gives no shared key; -1 means each record stores
    /// its own length.
    /// </summary>
    private static short sharedKeyLength;
    private static CallerFlags callerFlags;
    private static byte[] publicKeyToken;
    private static byte[] sharedKey;
    /// <summary>
    /// Set by the static constructor and cleared to 0 once folded into streamKey.
    /// </summary>
    private static int callerKey;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringDecoder()
    {
        int seed = -165870995;
        int salt = -1639758149 + seed;

        cache = new StringCache(27);

        // After skipping one frame, frame 0 is the method that caused the type to be initialised.
        // Whether it has a declaring type, and which assembly that type belongs to, selects one of
        // four values mixed into callerKey and one CallerFlags bit.
        StackFrame frame = new StackTrace(1, false).GetFrame(0);
        int mix = (1 - ((seed ^ -1490981917) + salt)) ^ (-(2009263534 - seed - salt) - 3);
        MethodBase method = frame == null ? null : frame.GetMethod();
        if (frame != null)
        {
            mix ^= -((-1359432520 ^ seed) + salt) - 3;
        }

        Type declaringType = method == null ? null : method.DeclaringType;
        if (declaringType == typeof(RuntimeMethodHandle))
        {
            mix ^= -1971499332 - seed - salt;
            callerFlags |= CallerFlags.RuntimeInvoke;
        }
        else if (declaringType == null)
        {
            mix ^= -(-1652415485 ^ seed ^ salt) - 4;
            callerFlags |= CallerFlags.NoCaller;
        }
        else if (declaringType.Assembly != typeof(StringDecoder).Assembly)
        {
            mix ^= seed - 915555932 - salt;
            callerFlags |= CallerFlags.ExternalCaller;
        }
        else
        {
            mix ^= -((seed ^ -1652401505) + salt) - 2;
            callerFlags |= CallerFlags.InternalCaller;
        }
        callerKey += mix;
    }

    /// <summary>
    /// Expands a back-reference stream in which a flag byte precedes every eight items, each set
    /// bit marking a two-byte copy instead of a literal byte. The starting bit of 128 shifts to 256
    /// on the first step, so the first byte read is a flag byte.
    /// </summary>
    static void Decompress(byte[] source, int offset, byte[] target)
    {
        int written = 0;
        int flagByte = 0;
        int bit = 128;
        int targetLength = target.Length;

        while (written < targetLength)
        {
            if ((bit = bit << 1) == 256)
            {
                bit = 1;
                flagByte = source[offset++];
            }

            if ((flagByte & bit) != 0)
            {
                // The top six bits give a length of 3 to 66 bytes, and the low two bits plus the
                // next byte give a distance of up to 1023. Copying one byte at a time lets a copy
                // overlap its own output to repeat a short run.
                int count = (source[offset] >> 2) + 3;
                int distance = (source[offset] << 8 | source[offset + 1]) & 1023;
                offset += 2;
                int from = written - distance;

                // A distance reaching before the start of the output ends decoding and leaves the
                // rest of target zero.
                if (from < 0)
                    return;

                while ((count = count - 1) >= 0 && written < targetLength)
                {
                    target[written++] = target[from++];
                }
            }
            else
                target[written++] = source[offset++];
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string DecodeString(int id)
    {
        int seed = 941341471;
        int salt = seed ^ -1183237705;

        // The lock guards the cache and all shared reader and key state, which the first call
        // initialises.
        lock (cache)
        {
            byte[] stringKey;
            int flags;
            // Each pass handles one id. A redirect record replaces id and loops, so the cache is
            // checked again for the new id.
            while (true)
            {
                string cached = cache.Find(id);
                if (cached != null)
                {
                    return cached;
                }

                int mixedKey;
                if (reader == null)
                {
                    Assembly assembly = Assembly.GetExecutingAssembly();
                    state |= 1184519355 + seed + salt;

                    // Builds the resource name from characters packed two per integer.
                    StringBuilder resourceName = new StringBuilder();
                    int packed = seed ^ -1719985740 ^ salt;
                    resourceName.Append((char)(packed >> 16)).Append((char)packed);
                    packed = -692496262 - seed + salt;
                    resourceName.Append((char)packed).Append((char)(packed >> 16));
                    packed = (1766778762 + seed) ^ salt;
                    resourceName.Append((char)(packed >> 16)).Append((char)packed);
                    packed = (seed ^ -1498208698) + salt;
                    resourceName.Append((char)packed).Append((char)(packed >> 16));
                    packed = 1766778770 + seed - salt;
                    resourceName.Append((char)(packed >> 16)).Append((char)packed);
                    packed = (seed ^ 1183196738) + salt;
                    resourceName.Append((char)packed);
                    Stream stream = assembly.GetManifestResourceStream(resourceName.ToString());

                    // Repeats the caller check on DecodeString's own caller, changing state when
                    // there is no frame, no declaring type, or a RuntimeMethodHandle caller.
                    StackTrace trace = new StackTrace(1, false);
                    state ^= ((-1182902515 - seed) ^ salt) | 1;
                    StackFrame frame = trace.GetFrame(0);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= seed + 1229375497 - salt;
                    Type declaringType = method == null ? null : method.DeclaringType;
                    if (frame == null)
                    {
                        state ^= -1229156054 - seed + salt;
                    }
                    bool unusualCaller = declaringType == typeof(RuntimeMethodHandle);
                    state ^= (1229375209 + seed) ^ salt;
                    if (!unusualCaller)
                    {
                        unusualCaller = declaringType == null;
                        if (unusualCaller)
                        {
                            state ^= -1229156086 - seed + salt;
                        }
                    }
                    if (unusualCaller)
                    {
                        state ^= 32;
                    }
                    state ^= (1229381871 + seed - salt) | 1;

                    reader = new BinaryStreamReader(stream);
                    // A header length of 0 means no shared key, and a following value gives
                    // sharedKeyLength. Otherwise the header bytes themselves are the key shared by
                    // all strings.
                    short headerLength = (short)(reader.ReadInt16() ^ (short)(1 - ((1183217183 ^ seed) + salt)));
                    if (headerLength == 0)
                    {
                        sharedKeyLength = (short)(reader.ReadInt16() ^ (short)(1182913237 + seed + salt));
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(headerLength);
                    }

                    AssemblyName assemblyName;
                    try
                    {
                        // If GetName throws, the name is parsed from FullName instead. An empty
                        // token is then treated as no token.
                        assemblyName = assembly.GetName();
                    }
                    catch
                    {
                        assemblyName = new AssemblyName(assembly.FullName);
                    }
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                    {
                        publicKeyToken = null;
                    }

                    // callerKey is consumed here and zeroed, so a later reopen of the resource
                    // mixes in 0 for that term.
                    mixedKey = callerKey;
                    callerKey = 0;
                    long moduleValue = f.ak();
                    mixedKey ^= (int)moduleValue;
                    mixedKey ^= (-1754990807 ^ seed) + salt;
                    mixedKey ^= (1619692199 + seed) ^ salt;
                    mixedKey ^= (-1183395643 ^ seed) - salt + (-(seed + 1182908676 + salt) - 3);
                    mixedKey ^= -(1424671004 - seed - salt);
                    streamKey = mixedKey;

                    state = (state & ((1451344571 + seed) ^ salt)) ^ ((seed ^ -1183242701) - salt);
                    // If no CallerFlags bit in the mask is set, state is overwritten with a fixed
                    // value.
                    if (((int)callerFlags & (-((-1229375388 - seed) | salt) - 3)) == 0)
                    {
                        state = (1229352435 + seed) ^ salt;
                    }
                }
                else
                {
                    mixedKey = streamKey;
                }

                if (state == -1182865023 - seed - salt)
                {
                    return new string(new[] { (char)(seed + 1182909073 + salt), '0', (char)((-1183238113 ^ seed) - salt) });
                }

                // The record position depends on both the id and streamKey, so the same id lands
                // elsewhere if any key input differs.
                int position = id ^ (1320745447 - seed + salt) ^ mixedKey;
                position ^= (seed ^ -1434202747) - salt;
                reader.GetBaseStream().Position = position;

                if (sharedKey != null)
                {
                    stringKey = sharedKey;
                }
                else
                {
                    short keyLength;
                    if (sharedKeyLength == -1)
                    {
                        keyLength = (short)(reader.ReadInt16() ^ (-1229363878 - seed + salt) ^ position);
                    }
                    else
                    {
                        keyLength = sharedKeyLength;
                    }

                    if (keyLength == 0)
                    {
                        stringKey = null;
                    }
                    else
                    {
                        stringKey = reader.ReadBytes(keyLength);
                        // XORs each key byte with byte i mod 4 of streamKey, lowest byte first.
                        for (int i = 0; i != stringKey.Length; i++)
                        {
                            stringKey[i] ^= (byte)(streamKey >> ((3 & i) << 3));
                        }
                    }
                }

                // The flags word is unmasked with the position and key. One exact value marks a
                // redirect record rather than a string.
                flags = reader.ReadInt32() ^ position ^ (-(134897653 + seed - salt) - 2) ^ mixedKey;
                if (flags != ((-1229375371 - seed) | salt))
                {
                    break;
                }

                byte[] redirect = reader.ReadBytes(4);
                id = (seed - 2008864229) ^ salt ^ mixedKey;
                // Combines the four redirect bytes in the order 1, 3, 0, 2 from high to low and
                // XORs them with a negated key term to give the next id.
                id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
            }

            // Reads the bit fields of flags: whether to skip the cache, whether the text is one
            // byte per char, whether it is compressed, and the stored length in the low bits.
            bool skipCache = (flags & (-155633545 - seed + salt)) != 0;
            bool isSingleByte = (flags & (-692504457 - seed + salt)) != 0;
            bool isCompressed = (flags & (-918108279 + seed - salt)) != 0;
            int length = flags & ((seed + 1451344440) ^ salt);

            byte[] data = o.bd(stringKey, reader.ReadBytes(length));
            // The token layer runs when token presence and the state check disagree. Each byte is
            // XORed with a token byte, cycling over the first eight and rotated left three bits.
            if ((publicKeyToken != null) != (state != (seed ^ 1185791681) + salt))
            {
                for (int i = 0; i < length; i++)
                {
                    byte tokenByte = publicKeyToken[7 & i];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }

            int format = state - 12;
            byte[] plain;
            int plainLength;
            if (!isCompressed)
            {
                plain = data;
                plainLength = length;
            }
            else
            {
                // Compressed data starts with the plain length, its bytes ordered 1, 0, 3, 2 from
                // high to low.
                plainLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[plainLength];
                Decompress(data, 4, plain);
            }

            string result;
            // Single-byte text widens each byte to a char, but only when format also matches.
            // Otherwise the bytes are read as UTF-16 little-endian.
            if (isSingleByte && format == seed + 1230983171 - salt)
            {
                char[] chars = new char[plainLength];
                for (int i = 0; i < plainLength; i++)
                    chars[i] = (char)plain[i];
                result = new string(chars);
            }
            else
                result = Encoding.Unicode.GetString(plain, 0, plain.Length);

            format += (((-1182908938 - seed) ^ salt) + (3 & format)) << 5;
            // When the adjusted state differs from the expected value, the decoded text is
            // replaced by a number built from id and length, formatted with a one-character format
            // string.
            if (format != (seed ^ -1184849827) - salt)
            {
                int number = (id + length) ^ (-1228438801 - seed + salt) ^ (format & ((seed + 1229376646) ^ salt));
                StringBuilder numberFormat = new StringBuilder();
                int formatChar = (1183237807 ^ seed) + salt;
                numberFormat.Append((char)(byte)formatChar);
                result = number.ToString(numberFormat.ToString());
            }

            // Cached strings are interned and stored under the final id, which after a redirect is
            // the target id. At 27 entries the reader and key material are dropped, and a later
            // cache miss reopens the resource through the reader == null branch.
            if (!skipCache)
            {
                result = string.Intern(result);
                cache.Add(id, result);
                if (cache.GetCount() == 27)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Open-addressed table from int keys to strings with linear probing. The size is a power of
    /// two, so key &amp; (size - 1) picks the home slot, and a null value marks a free slot.
    /// </summary>
    [DefaultMember("Item")]
    internal sealed class StringCache
    {
        private CacheSlot[] slots;
        private int count;

        public StringCache()
        {
            slots = new CacheSlot[16];
        }

        /// <summary>
        /// The size is the smallest power of two from 16 up that is at least twice capacity,
        /// falling back to 16 on overflow; 27 gives 54 and so 64 slots.
        /// </summary>
        public StringCache(int capacity)
        {
            int size = 16;
            capacity <<= 1;
            while (size < capacity && size > 0)
            {
                size <<= 1;
            }
            if (size < 0)
            {
                size = 16;
            }
            slots = new CacheSlot[size];
        }

        public int GetCount()
        {
            return count;
        }

        /// <summary>
        /// Doubles the table and reinserts every occupied slot at its new home slot. If doubling
        /// overflows, the table is kept as it is.
        /// </summary>
        private void Grow()
        {
            CacheSlot[] oldSlots = slots;
            int oldSize = oldSlots.Length;
            int newSize = oldSize * 2;
            if (newSize <= 0)
            {
                return;
            }
            CacheSlot[] newSlots = new CacheSlot[newSize];
            int used = 0;
            for (int i = 0; i < oldSize; i++)
            {
                string value = oldSlots[i].value;
                if (value != null)
                {
                    int key = oldSlots[i].key;
                    int index = key & newSize - 1;
                    while (true)
                    {
                        if (newSlots[index].value == null)
                        {
                            newSlots[index].value = value;
                            newSlots[index].key = key;
                            used++;
                            break;
                        }
                        index++;
                        if (index >= newSize)
                        {
                            index = 0;
                        }
                    }
                }
            }
            slots = newSlots;
            count = used;
        }

        /// <summary>
        /// Probes from the home slot until it finds the key or a free slot. A free slot's key is 0,
        /// so looking up key 0 stops at the first free slot and returns null.
        /// </summary>
        public string Find(int key)
        {
            CacheSlot[] table = slots;
            int size = table.Length;
            int index = key & size - 1;
            string found = null;
            while (true)
            {
                if (table[index].key == key)
                {
                    found = table[index].value;
                    break;
                }
                if (table[index].value == null)
                {
                    break;
                }
                index++;
                if (index >= size)
                {
                    index = 0;
                }
            }
            return found;
        }

        /// <summary>
        /// Replaces the value for an existing key or takes the first free slot. The table grows
        /// once more than half its slots are used, so 64 slots grow only after a 33rd key and never
        /// for the 27 strings DecodeString caches.
        /// </summary>
        public void Add(int key, string value)
        {
            CacheSlot[] table = slots;
            int size = table.Length;
            int limit = size >> 1;
            int index = key & size - 1;
            while (true)
            {
                int slotKey = table[index].key;
                bool isFree = table[index].value == null;
                if (slotKey == key || isFree)
                {
                    table[index].value = value;
                    if (isFree)
                    {
                        table[index].key = key;
                        count++;
                        if (count > limit)
                        {
                            Grow();
                        }
                    }
                    return;
                }
                index++;
                if (index >= size)
                {
                    index = 0;
                }
            }
        }

        internal struct CacheSlot
        {
            public int key;
            public string value;
        }
    }

    /// <summary>
    /// Little-endian reader over the resource stream. It must not be used after Close, which drops
    /// the stream and the buffer.
    /// </summary>
    private sealed class BinaryStreamReader
    {
        private Stream stream;
        private byte[] buffer;

        public BinaryStreamReader(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[4];
        }

        public Stream GetBaseStream()
        {
            return stream;
        }

        public short ReadInt16()
        {
            FillBuffer(2);
            return (short)(buffer[0] | buffer[1] << 8);
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return buffer[0] | buffer[1] << 8 | buffer[2] << 16 | buffer[3] << 24;
        }

        private void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops until count bytes are read, because Stream.Read may return fewer. End of stream
        /// throws EndOfStreamException.
        /// </summary>
        private void FillBuffer(int count)
        {
            int offset = 0;
            int read = 0;
            if (count == 1)
            {
                read = stream.ReadByte();
                if (read == -1)
                {
                    ThrowEndOfStream();
                }
                buffer[0] = (byte)read;
                return;
            }
            do
            {
                read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    ThrowEndOfStream();
                }
                offset += read;
            } while (offset < count);
        }

        public void Close()
        {
            Stream current = stream;
            stream = null;
            if (current != null)
            {
                current.Close();
            }
            buffer = null;
        }

        /// <summary>
        /// Unlike FillBuffer, this stops quietly at end of stream and returns only the bytes read.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] result = new byte[count];
            int offset = 0;
            do
            {
                int read = stream.Read(result, offset, count);
                if (read == 0)
                {
                    break;
                }
                offset += read;
                count -= read;
            } while (count > 0);
            if (offset != result.Length)
            {
                byte[] shortened = new byte[offset];
                Buffer.BlockCopy(result, 0, shortened, 0, offset);
                result = shortened;
            }
            return result;
        }
    }

    /// <summary>
    /// Single-bit values so they can be combined; the static constructor sets one of them.
    /// </summary>
    private enum CallerFlags
    {
        NoCaller = 1,
        ExternalCaller = 2,
        RuntimeInvoke = 4,
        InternalCaller = 16
    }
}
