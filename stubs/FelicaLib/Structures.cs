// Stand-in for the FeliCa reader library (FelicaLib): the parameter structures and the pinned-handle
// holder that FeliCa.cs fills before calling felica_dll_wrapper_basic. Only the fields the code sets.
using System;
using System.Runtime.InteropServices;

namespace FelicaLib
{
    // The caller keeps its pinned buffers here while the wrapper writes into them.
    public static class HandleContainer
    {
        public static GCHandle gchSystemCode, gchCardIdm, gchCardPmm, gchServiceCodeList, gchAreaCodeList, gchEndServiceCodeList,
            gchBlockList, gchStatusFlag1, gchStatusFlag2, gchResultNumberOfBlocks, gchReadBlockData, gchKar, gchKbr;
    }

    public struct StructureOpenReaderWriterModeWithoutEncryption
    {
        public string strPortName;
        public int lngBaudRate;
    }

    public struct StructureReaderWriterMode
    {
        public string strPortName;
        public int lngBaudRate;
        public byte bytEncryptionMode;
        public IntPtr ptrKar;   // 8 bytes each: the reader's keys (none without encryption)
        public IntPtr ptrKbr;
    }

    public struct StructurePolling
    {
        public IntPtr ptrSystemCode;   // 2 bytes, high byte first; FF in a byte matches any
        public byte bytTimeSlot;
    }

    public struct StructureCardInformation
    {
        public IntPtr ptrCardIdm;      // 8 bytes each, written by polling
        public IntPtr ptrCardPmm;
    }

    public struct StructureInputSearchServiceCode
    {
        public uint lngBufferSizeOfAreaCodes;
        public uint lngBufferSizeOfServiceCodes;
        public short I16OffsetOfAreaServiceIndex;
    }

    public struct StructureOutputSearchServiceCode
    {
        public uint lngNumberOfServiceCodes;
        public IntPtr ptrServiceCodeList;      // 2 bytes per code, low byte first
        public IntPtr ptrAreaCodeList;
        public IntPtr ptrEndServiceCodeList;
    }

    public struct InputStructureReadBlockWithoutEncryption
    {
        public IntPtr ptrCardIdm;
        public byte bytNumberOfServices;
        public IntPtr ptrServiceCodeList;      // 2 bytes per service, low byte first
        public byte bytNumberOfBlocks;
        public IntPtr ptrBlockList;            // 0x80|service index + block number, or 3-byte elements
    }

    public struct OutputStructureReadBlockWithoutEncryption
    {
        public IntPtr ptrStatusFlag1;
        public IntPtr ptrStatusFlag2;
        public IntPtr ptrResultNumberOfBlocks;
        public IntPtr ptrBlockData;            // 16 bytes per block
    }
}
