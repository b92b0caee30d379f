/*
 * Exposes the native pcomm32W.dll motion-controller library to managed code as static extern
 * methods, plus a few managed helpers built on them. Most native calls take a uint device number,
 * and text comes back through caller-sized StringBuilder buffers. empty_buffer keeps reading lines
 * from device 0 until a read yields nothing. returnResponseEx_geobrick sends one command through
 * PmacGetResponseExA and returns the reply text. A static flag, set by InitiateSimulationMode and
 * read by SimulationMode, is the only state the class holds.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VME_IO
{
#pragma warning disable
    /// <summary>
    /// Every import uses DllImport defaults: the Winapi calling convention and ANSI marshaling, so
    /// string, char and StringBuilder arguments cross as single-byte characters, and bool results
    /// are read as a 4-byte Win32 BOOL. The DLL loads at the first call to any import, and a
    /// missing DLL or entry point surfaces at that call as DllNotFoundException or
    /// EntryPointNotFoundException.
    /// </summary>
    internal sealed class PComm32W
    {
        /// <summary>
        /// Starts false and, being private to this non-partial class, is written only by
        /// InitiateSimulationMode and read only by SimulationMode; the imports and both helpers
        /// call the DLL whatever its value.
        /// </summary>
        private static bool m_SimulatePowerpmac;

        /// <summary>
        /// The uint passed here is the same device number the other per-device imports take; the
        /// bool result is the marshaled BOOL.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern bool OpenPmacDevice(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool ClosePmacDevice(uint lDevice);

        /// <summary>
        /// Unlike most imports it takes a window handle rather than a device number.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacSelect(IntPtr phDlg);

        /// <summary>
        /// Returns nothing, so neither this nor ReleasePmac reports success or failure to the
        /// caller.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void LockPmac(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern void ReleasePmac(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacSetCriticalIVars(uint lDevice);

        /// <summary>
        /// Here the device number is the second argument, after the handle, unlike the other
        /// per-device imports.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern bool PmacConfigure(IntPtr hFile, uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacGetDpramAvailable(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacInBootStrapMode(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacFlush(uint lDevice);

        /// <summary>
        /// The marshaller sizes the native buffer from the builder's capacity, so nMaxLength must
        /// stay below that capacity, as the two helpers do with 255 against 256 and 1023 against
        /// 1024; afterwards the builder holds the text up to the first null.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacBUSGetBufferA(uint lDevice, StringBuilder sBuffer, int nMaxLength);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetLineA(uint lDevice, StringBuilder sLine, int nMaxLength);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetLineExA(uint lDevice, StringBuilder sLine, int nMaxLength);

        /// <summary>
        /// sCommand goes out as an ANSI string, and the int result is separate from the reply text,
        /// which arrives only in sResponse.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetResponseA(uint lDevice, StringBuilder sResponse, int nMaxLength, string sCommand);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetResponseExA(uint lDevice, StringBuilder sResponse, int nMaxLength,  string sCommand);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacReadReady(uint lDevice);

        /// <summary>
        /// The marshaller converts the char to one ANSI byte; the sbyte overload further down
        /// reaches the same entry point with a raw byte and no conversion.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern bool PmacSendCharA(uint lDevice, char ch);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacSendCommandA(uint lDevice, string sCommand);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacSendLineA(uint lDevice, string sLine);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacAbortDownload(uint lDevice);

        /// <summary>
        /// All three text arguments are StringBuilders, so the native side receives writable
        /// buffers sized by their capacities rather than read-only strings.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacAddDownloadFileA(uint lDevice, StringBuilder sFilename, StringBuilder sType, StringBuilder sDescription);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacRemoveDownloadFile(uint lDevice, StringBuilder sFilename, StringBuilder sType, StringBuilder sDescription);

        /// <summary>
        /// One of the few imports with no device argument.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacSetMaxDownloadErrors(int iMaxErrors);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRControlPanel(uint lDevice, int iMotor);

        /// <summary>
        /// Like the other PmacDPRSet...Bit imports, bSet is a plain int, and the matching Get...Bit
        /// import returns an int, not a bool.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetJogPosBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetJogPosBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetJogNegBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetJogNegBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetJogReturnBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetJogReturnBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetRunBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetRunBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetStopBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetStopBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetHomeBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetHomeBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetHoldBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetHoldBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetStepBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetStepBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetFOEnableBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetFOEnableBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetFOValue(uint lDevice, int iMotor, int iValue);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetFOValue(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetRequestBit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetRequestBit(uint lDevice, int iMotor, int bSet);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetServoTimer(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysServoError(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysReEntryError(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysMemChecksumError(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysPromChecksumError(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRMotionBufOpen(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRRotBufOpen(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRPhasedMotor(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRMotorEnabled(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRHandwheelEnabled(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPROpenLoop(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPROnNegativeLimit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPROnPositiveLimit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetJogReturn(uint lDevice, int iMotor);

        /// <summary>
        /// The position comes back through dPos, not a return value, so callers read it after the
        /// call returns; PmacDPRGetCompensationPos has the same shape.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRGetMasterPos(uint lDevice, int iMotor, double dScale, out double dPos);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRGetCompensationPos (uint lDevice, int iMotor, double dScale, out double dPos);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRBackground(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSetBackground(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetMotors(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRAmpEnabled(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRWarnFError(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRFatalFError(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRAmpFault(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPROnPositionLimit(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRHomeComplete(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRInposition(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRPe(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRProgRemaining(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRTimeRemInMove(uint lDevice, int iMotor);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRTimeRemInTATS(uint lDevice, int iMotor);

        /// <summary>
        /// From here the int argument is named iBuf rather than iMotor, though it marshals as the
        /// same 32-bit int.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRRotBufFull(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysInposition(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysWarnFError(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysFatalFError(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysRunTimeError(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysCircleRadError(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRSysAmpFaultError(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRProgRunning(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRProgStepping(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRProgContMotion(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRProgContRequest(uint lDevice, int iBuf);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRBackgroundEx(uint lDevice, int iMotor, int iConfirm, int iTimeOut);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRBufLast(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern UInt32 PmacDPRGetVBGAddress(uint lDevice, int iEntry, int iValueOffset);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGNumEntries(uint lDevice, int iValueOffset);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGDataOffset(uint lDevice, int iEntry);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGAddrOffset(uint lDevice, int iEntry);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGServoTimer(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGStartAddr(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRGetVBGTotalEntries(uint lDevice);

        /// <summary>
        /// The offset is delivered through the out int plOffset; the return value is a separate
        /// int.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRVarBufInit(uint lDevice, int iSize, out int plOffset);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRVarBufRemove(uint lDevice, int lIDmove);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacDPRRotBufRemove(uint lDevice, int iRotBuf);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRRotBufClr(uint lDevice, int iRotBuf);

        /// <summary>
        /// bCreate marshals as a 4-byte BOOL, so true crosses as 1 and false as 0.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern Int32 PmacDPRRotBuf(uint lDevice, bool bCreate);

        /// <summary>
        /// wData is 16 bits and PmacDPRSetuint takes 32, so callers holding an int must cast; in an
        /// unchecked context a cast of 70000 to UInt16 wraps to 4464.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetWord(uint lDevice, int lIndex, UInt16 wData);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetuint(uint lDevice, int lIndex, UInt32 dwData);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetFloat(uint lDevice, int lIndex, float fData);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacDPRDWordBitSet(uint lDevice, int lIndex, int iBit);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetDWordBit(uint lDevice, int lIndex, int iBit);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRResetDWordBit(uint lDevice, int lIndex, int iBit);

        /// <summary>
        /// Together with the int overload below, a call passing true or false binds here and one
        /// passing an int binds there; both send a 32-bit value, since bool marshals as a 4-byte
        /// BOOL.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetDWordMask(uint lDevice, int lIndex, UInt32 dwMask, bool bSet);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacDPRSetDWordMask(uint lDevice, int lIndex, UInt32 dwMask, int bSet);

        /// <summary>
        /// Lets double values reach the float import: a double argument binds to this wrapper, a
        /// float argument straight to the extern. The cast rounds to the nearest single, so 0.1
        /// arrives as 0.100000001490116, and doubles beyond float range become infinity.
        /// </summary>
        public static void PmacDPRSetFloat(uint lDevice, int lIndex, double fData)
        {
            // The explicit float cast selects the extern overload; without it this call would bind
            // back to this wrapper and recurse.
            PmacDPRSetFloat(lDevice, lIndex, (float)fData);
        }

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacintRTerminate(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacintRWndMsgInit(uint lDevice, IntPtr hWnd, int lRequest, uint iMsg);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacSERDoChecksums(uint lDevice, int iEnable);

        /// <summary>
        /// cSente and cRes are single out chars, each marshaled as one byte rather than a string
        /// buffer, so one character comes back in each.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacSERCheckResponseA(uint lDevice, out char cSente, int iResLen, out char cRes);

        [DllImport("pcomm32W.dll")]
        public static extern bool PmacSERCheckSendLineA(uint lDevice, out char cSent, out char cErlogsent);

        /// <summary>
        /// This form takes a 16-bit offset; PmacGetVariableInteger below binds to the separate
        /// PmacGetVariableint entry and takes a 32-bit one.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetVariable(uint lDevice, char type, int index, Int16 offset);

        [DllImport("pcomm32W.dll", EntryPoint = "PmacGetVariableint")]
        public static extern int PmacGetVariableInteger(uint lDevice, char type, int index, int offset);

        /// <summary>
        /// The Int16, int and Double setters map to three distinct native entries: PmacSetVariable,
        /// PmacSetVariableint and PmacSetVariableDouble.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern void PmacSetVariable(uint lDevice, char type, int index, Int16 offset);

        [DllImport("pcomm32W.dll", EntryPoint = "PmacSetVariableint")]
        public static extern void PmacSetVariableInteger(uint lDevice, char type, int index, int lOffset);

        [DllImport("pcomm32W.dll")]
        public static extern void PmacSetVariableDouble(uint lDevice, char type, int index, Double dOffset);

        [DllImport("pcomm32W.dll")]
        public static extern int PmacGetPmacType(uint lDevice);

        [DllImport("pcomm32W.dll")]
        public static extern bool Outp(uint lDevice, byte addrHi, byte addrLow);

        /// <summary>
        /// Neither this nor hex_long2 takes a device number; each returns one character through its
        /// out parameter alongside the int result.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern int getBitValue(out char c, int i);

        [DllImport("pcomm32W.dll")]
        public static extern int hex_long2(out char ch, int n);

        // PmacDPRBackgroundEx also takes iConfirm and iTimeOut; the two-argument form is PmacDPRBackground.
        [DllImport("pcomm32W.dll", EntryPoint = "PmacDPRBackground")]
        public static extern bool PmacDPRBackgroundEx(uint lDevice, int iMotor);

        /// <summary>
        /// Binds to the same PmacSendCharA entry as the char overload; a char argument still binds
        /// there, so callers must pass an sbyte, such as (sbyte)13, to reach this one.
        /// </summary>
        [DllImport("pcomm32W.dll")]
        public static extern bool PmacSendCharA(uint lDevice, sbyte ch);

        /// <summary>
        /// An explicit static constructor, even an empty one, keeps the type from being marked
        /// beforefieldinit, so type initialization happens exactly at first access to a static
        /// member.
        /// </summary>
        static PComm32W()
        {
        }

        /// <summary>
        /// Reports the value last set by InitiateSimulationMode, or false if it was never called.
        /// </summary>
        public static bool SimulationMode()
        {
            return m_SimulatePowerpmac;
        }

        /// <summary>
        /// A plain static write, so the most recent call wins, and the setting applies to the whole
        /// class rather than to one device.
        /// </summary>
        public static void InitiateSimulationMode(bool enabled)
        {
            m_SimulatePowerpmac = enabled;
        }

        /// <summary>
        /// Don't pollute the buffer: Empty before send a command!
        /// </summary>
        public static void empty_buffer()
        {
            // Capacity 256 against the 255-character limit below leaves room for the terminating
            // null the native side writes.
            StringBuilder str = new StringBuilder(256);
            // Reads at least once and stops only when a read leaves the builder empty; each call
            // replaces the builder's contents, so Length reflects only the latest line.
            do
            {
                // Always reads device 0, whatever device later commands target, and ignores the
                // int result.
                PComm32W.PmacGetLineExA(0, str, 255);
            } while (str.Length > 0);
        }

        /// <summary>
        /// Sends a command and returns its response; the request is repeated once
        /// when the driver raises an access violation.
        /// </summary>
        public static string returnResponseEx_geobrick(string command, uint device)
        {
            string str_value;
            // One builder serves both attempts; capacity 1024 against the 1023 limit leaves room
            // for the terminating null.
            StringBuilder str1 = new StringBuilder(1024);
            // At most two attempts: the first that completes without AccessViolationException
            // returns its text immediately.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    // The int result is discarded; the caller sees only the text left in str1,
                    // never the call's result code.
                    PComm32W.PmacGetResponseExA(device, str1, 1023, command);
                    string str2 = str1.ToString();
                    str_value = str2;
                    return str_value;
                }
                catch (AccessViolationException)
                { }
            }
            // Reached only when both attempts threw AccessViolationException.
            return string.Empty;
        }
    }

}
