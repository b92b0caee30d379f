using System;
using System.IO;

namespace CylaRen
{
    public static class FileChecker
    {
        public static bool isGZip(String filepath)
        {
            // Return true where the file is a GZip archive, false otherwise.
            return CheckSignature(filepath,3,"1F-8B-08");    
        }

        /// <summary>
        /// Checks the file identified by filePath to make sure the signature at the beginning
        /// of the file is the one specified by the expectedSignature. Ex: 1F-8B-08, etc.
        /// </summary>
        /// <param name="filepath">The path to the file to be checked.</param>
        /// <param name="signatureSize">The size of the signature in bytes</param>
        /// <param name="expectedSignature">The expected signature, with hyphen seperated hex bytes. Don't include the ox. Ex: FF-00-23, etc.</param>
        /// <returns></returns>
        public static bool CheckSignature(String filepath, int signatureSize, String expectedSignature)
        {
            if (String.IsNullOrEmpty(filepath))
                throw new ArgumentException("Argument can't be empty");
            if (String.IsNullOrEmpty(expectedSignature))
                throw new ArgumentException("Argument can't be empty");

            // FileShare.ReadWrite lets the check open a file that another process still holds open
            // for writing.
            using (FileStream temp = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {

                // A file shorter than the signature cannot match.
                if (temp.Length < signatureSize)
                {
                    return false;
                }

                byte[] signatureBytes = new byte[signatureSize];
                int delivered = signatureSize;
                int offset = 0;
                // Read may return fewer bytes than requested, so keep reading until the buffer is
                // full.
                while (delivered > 0)
                {
                    int read = temp.Read(signatureBytes, offset, delivered);
                    delivered -= read;
                    offset += read;
                }
                // BitConverter gives uppercase, hyphen-separated hex such as 1F-8B-08, and the
                // comparison is ordinal, so expectedSignature must use exactly that form.
                String signature = BitConverter.ToString(signatureBytes);

                if (signature == expectedSignature)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
