// Stand-in for the FeliCa reader library (FelicaLib): the reader-writer wrapper FeliCa.cs calls.
// No native reader library is loaded. The reader counts as attached when the environment variable
// MOM10_FELICA_CARD is set; it names a text file holding the raw blocks of the card lying on the
// reader (read at every polling; no such file = no card). Without the variable the wrapper answers
// as one with no reader attached: the library initialises, but opening the reader fails.
//
// Card file, one item a line (hex is case-insensitive; blank lines and lines starting with # are skipped):
//   idm 0123456789ABCDEF          card IDm, 16 hex digits (default all zero)
//   pmm 0123456789ABCDEF          card PMm, 16 hex digits (default all zero)
//   system FE00                   system code, 4 hex digits; the block lines below belong to it
//   110B 0 00112233445566778899AABBCCDDEEFF
//                                 service code (4 hex digits, e.g. 090F), block number (decimal),
//                                 block data (32 hex digits)
// A service exists on the card when it has at least one block line; its blocks not listed read as zeros.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace FelicaLib
{
    public class felica_dll_wrapper_basic
    {
        private string library;
        private bool initialized, open;
        private string portName;
        private int baudRate;
        private Card polled;        // card and system that answered the last polling
        private int polledSystem;

        private static string CardFile => Environment.GetEnvironmentVariable("MOM10_FELICA_CARD");

        public bool SetReaderWriterControlLibrary(string path)
        {
            library = path;
            return !string.IsNullOrEmpty(path);
        }

        public bool InitializeLibrary()
        {
            initialized = library != null;
            return initialized;
        }

        public bool DisposeLibrary()
        {
            if (!initialized) return false;
            initialized = open = false;
            polled = null;
            return true;
        }

        public bool OpenReaderWriterAuto() => Open("AUTO", 0);

        public bool OpenReaderWriterWithoutEncryption(ref StructureOpenReaderWriterModeWithoutEncryption mode) => Open(mode.strPortName, mode.lngBaudRate);

        private bool Open(string port, int baud)
        {
            if (!initialized || string.IsNullOrEmpty(CardFile)) return false;
            open = true;
            portName = port;
            baudRate = baud;
            return true;
        }

        public bool CloseReaderWriter()
        {
            if (!open) return false;
            open = false;
            polled = null;
            return true;
        }

        public bool ReaderWriterIsAlive(ref bool alive)
        {
            if (!initialized) return false;
            alive = open;
            return true;
        }

        public bool ReaderWriterIsOpen(ref bool isOpen)
        {
            if (!initialized) return false;
            isOpen = open;
            return true;
        }

        public bool GetReaderWriteMode(ref StructureReaderWriterMode mode)
        {
            if (!open) return false;
            mode.strPortName = portName;
            mode.lngBaudRate = baudRate;
            mode.bytEncryptionMode = 0;
            return true;
        }

        public bool PollingAndGetCardInformation(ref StructurePolling polling, ref byte numberOfCards, ref StructureCardInformation info)
        {
            numberOfCards = 0;
            if (!Poll(polling, info)) return false;
            numberOfCards = 1;
            return true;
        }

        public bool PollingAndSearchServiceCode(ref StructurePolling polling, ref StructureInputSearchServiceCode input, ref StructureCardInformation info, ref StructureOutputSearchServiceCode output)
        {
            output.lngNumberOfServiceCodes = 0;
            if (!Poll(polling, info)) return false;
            var codes = new List<int>(polled.Systems[polledSystem].Keys);
            uint n = 0;
            for (int i = input.I16OffsetOfAreaServiceIndex; i < codes.Count && n < input.lngBufferSizeOfServiceCodes; i++, n++)
            {
                Marshal.WriteByte(output.ptrServiceCodeList, (int)n * 2, (byte)(codes[i] & 0xFF));
                Marshal.WriteByte(output.ptrServiceCodeList, (int)n * 2 + 1, (byte)(codes[i] >> 8));
            }
            output.lngNumberOfServiceCodes = n;
            return true;
        }

        public bool ReadBlockWithoutEncryption(ref InputStructureReadBlockWithoutEncryption input, ref OutputStructureReadBlockWithoutEncryption output)
        {
            // Only the card of the last polling answers, and only when addressed by its IDm.
            if (polled == null) return false;
            byte[] idm = new byte[8];
            Marshal.Copy(input.ptrCardIdm, idm, 0, 8);
            if (BitConverter.ToString(idm) != BitConverter.ToString(polled.Idm)) return false;

            var services = polled.Systems[polledSystem];
            var codes = new int[input.bytNumberOfServices];
            for (int i = 0; i < codes.Length; i++)
            {
                codes[i] = Marshal.ReadByte(input.ptrServiceCodeList, i * 2) + Marshal.ReadByte(input.ptrServiceCodeList, i * 2 + 1) * 0x100;
            }
            var data = new List<byte[]>();
            for (int i = 0, p = 0; i < input.bytNumberOfBlocks; i++)
            {
                // A block-list element is 2 bytes (0x80 | service index, block number) or 3 bytes
                // (service index, block number low, high).
                byte head = Marshal.ReadByte(input.ptrBlockList, p);
                int block = Marshal.ReadByte(input.ptrBlockList, p + 1);
                if ((head & 0x80) == 0) block += Marshal.ReadByte(input.ptrBlockList, p + 2) * 0x100;
                p += (head & 0x80) != 0 ? 2 : 3;
                int index = head & 0x0F;
                if (index >= codes.Length || !services.TryGetValue(codes[index], out var blocks))
                {
                    // Status flag 2 A6: a service code the card does not have.
                    Marshal.WriteByte(output.ptrStatusFlag1, (byte)(i + 1));
                    Marshal.WriteByte(output.ptrStatusFlag2, 0xA6);
                    Marshal.WriteByte(output.ptrResultNumberOfBlocks, 0);
                    return false;
                }
                data.Add(blocks.TryGetValue(block, out var b) ? b : new byte[16]);
            }
            Marshal.WriteByte(output.ptrStatusFlag1, 0);
            Marshal.WriteByte(output.ptrStatusFlag2, 0);
            Marshal.WriteByte(output.ptrResultNumberOfBlocks, (byte)data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                Marshal.Copy(data[i], 0, output.ptrBlockData + i * 16, 16);
            }
            return true;
        }

        // Answers a polling: the card on the reader (if any) with the first of its systems that
        // matches the requested code, FF in either byte matching anything.
        private bool Poll(StructurePolling polling, StructureCardInformation info)
        {
            polled = null;
            if (!open || !File.Exists(CardFile)) return false;
            var card = Card.Load(CardFile);
            int hi = Marshal.ReadByte(polling.ptrSystemCode), lo = Marshal.ReadByte(polling.ptrSystemCode, 1);
            foreach (int system in card.Systems.Keys)
            {
                if ((hi == 0xFF || hi == system >> 8) && (lo == 0xFF || lo == (system & 0xFF)))
                {
                    polled = card;
                    polledSystem = system;
                    Marshal.Copy(card.Idm, 0, info.ptrCardIdm, 8);
                    Marshal.Copy(card.Pmm, 0, info.ptrCardPmm, 8);
                    return true;
                }
            }
            return false;
        }

        private class Card
        {
            public byte[] Idm = new byte[8], Pmm = new byte[8];
            // system code -> service code -> block number -> 16 bytes
            public Dictionary<int, SortedDictionary<int, Dictionary<int, byte[]>>> Systems = new Dictionary<int, SortedDictionary<int, Dictionary<int, byte[]>>>();

            public static Card Load(string path)
            {
                var card = new Card();
                SortedDictionary<int, Dictionary<int, byte[]>> services = null;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    switch (f[0].ToLowerInvariant())
                    {
                        case "idm": card.Idm = Hex(f[1], 8); break;
                        case "pmm": card.Pmm = Hex(f[1], 8); break;
                        case "system":
                            services = new SortedDictionary<int, Dictionary<int, byte[]>>();
                            card.Systems[Convert.ToInt32(f[1], 16)] = services;
                            break;
                        default:
                            if (services == null) throw new InvalidDataException(path + ": block line before any system line: " + line);
                            int service = Convert.ToInt32(f[0], 16);
                            if (!services.ContainsKey(service)) services[service] = new Dictionary<int, byte[]>();
                            services[service][int.Parse(f[1])] = Hex(f[2], 16);
                            break;
                    }
                }
                return card;
            }

            private static byte[] Hex(string s, int length)
            {
                if (s.Length != length * 2) throw new InvalidDataException("expected " + length * 2 + " hex digits: " + s);
                var b = new byte[length];
                for (int i = 0; i < length; i++) b[i] = Convert.ToByte(s.Substring(i * 2, 2), 16);
                return b;
            }
        }
    }
}
