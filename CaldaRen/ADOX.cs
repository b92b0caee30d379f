using System;
using System.Diagnostics;

namespace CaldaRen
{
    /// <summary>
    /// Error logger of the serialization helpers: StrInfo names what was being worked on (a file
    /// path) and TraceException writes it with the exception to the trace listeners.
    /// </summary>
    public static class ADOX
    {
        public static string StrInfo;

        public static void TraceException(Exception ex)
        {
            Trace.WriteLine(string.Format("{0:u} {1}: {2}", DateTime.Now, StrInfo, ex));
        }
    }
}
