/*
 * Drives a FeliCa reader/writer through a native wrapper library, reads raw blocks from
 * contactless cards and decodes them into balance, point and transaction records. init loads the
 * native DLL that matches the process bitness and opens the reader. ReadFelica then walks a fixed
 * table of card layouts. For each distinct system code it calls GetServiceList, calls GetData for
 * each service configured in a matching row, and passes the raw blocks to a per-type MakeData
 * method. These methods share the wrapper, the polled card information (GetData reuses its IDm
 * pointer), pinned buffers in HandleContainer, and ErrorMsg, which collects failure text.
 * Reader-facing methods return true on failure and false on success; MakeData methods return true
 * when they decoded at least one record.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FelicaLib;
using System.Runtime.InteropServices;
using System.Data;

namespace mom10
{
    /// <summary>
    /// Every reader call goes through one wrapper object. A card must be polled, through
    /// GetServiceList or PollingFelicaLite, before GetData can read from it, because GetData takes
    /// the card's IDm from the card information that the poll stored.
    /// </summary>
    public class FeliCa
    {


        /// <summary>
        /// Assigned once in the constructor from M10.FeliCaDllWrapperBasicClass. All library,
        /// reader and card operations in this class are made through it.
        /// </summary>
        private felica_dll_wrapper_basic _FeliCaDllWrapperBasicClass;

        /// <summary>
        /// Most failures append their text with +=, so messages from several calls pile up. The
        /// exception path in init and a dispose failure in CloseFelica assign with = instead, which
        /// replaces the earlier text. Nothing in this class clears it.
        /// </summary>
        public string ErrorMsg = "";

        /// <summary>
        /// Set by GetServiceList and PollingFelicaLite. It holds pointers to the pinned IDm and PMm
        /// buffers of the most recently polled card, and GetData copies its IDm pointer into each
        /// read request. PollingFelica fills a local variable of the same name, so it leaves this
        /// field unchanged.
        /// </summary>
        private StructureCardInformation udtCardInformation;

        /// <summary>
        /// One row of the layout table: a system code, plus a service code and block count for each
        /// of four data kinds (card number, balance, transaction detail, points). A row uses
        /// service code -1 with block count 0 for a kind it does not read. ReadFelica checks the
        /// block count, not the service code, to decide whether to read a kind.
        /// </summary>
        private struct FelicaCard
        {
            public FeliCa.CardType cardtype;
            public int systemcode;
            public int servicecodeCardno;
            public int blocksizeCardno;
            public int servicecodeBalance;
            public int blocksizeBalance;
            public int servicecodeDetail;
            public int blocksizeDetail;
            public int servicecodePoint;
            public int blocksizePoint;

            public FelicaCard(FeliCa.CardType cardtype, int systemcode, int servicecodeCardno, int blocksizeCardno, int servicecodeBalance, int blocksizeBalance, int servicecodeDetail, int blocksizeDetail, int servicecodePoint, int blocksizePoint)
            {
                this.cardtype = cardtype;
                this.systemcode = systemcode;
                this.servicecodeCardno = servicecodeCardno;
                this.blocksizeCardno = blocksizeCardno;
                this.servicecodeBalance = servicecodeBalance;
                this.blocksizeBalance = blocksizeBalance;
                this.servicecodeDetail = servicecodeDetail;
                this.blocksizeDetail = blocksizeDetail;
                this.servicecodePoint = servicecodePoint;
                this.blocksizePoint = blocksizePoint;
            }
        }

        /// <summary>
        /// Row order matters because ReadFelica runs a new service search only when a row's system
        /// code differs from the previous row's. The second to fifth rows all use 65024, so a
        /// single GetServiceList call serves all four. Rows that share a system code but are not
        /// adjacent each trigger a fresh search. A card can produce more than one record if several
        /// rows match its services.
        /// </summary>
        private FelicaCard[] cardlist = {
                new FelicaCard(FeliCa.CardType.SFCard,3,-1,0,139,1,2319,20,-1,0),
                new FelicaCard(FeliCa.CardType.Edy,65024,4363,2,4887,1,5903,6,-1,0),
                new FelicaCard(FeliCa.CardType.nanaco,65024,21899,2,21911,1,22095,5,22027,2),
                new FelicaCard(FeliCa.CardType.WAON,65024,26575,7,26647,1,26635,9,26699,3),
                new FelicaCard(FeliCa.CardType.QUICPay,65024,13771,8,-1,0,13839,6,-1,0),
                new FelicaCard(FeliCa.CardType.PASPY,34194,-1,0,139,1,2319,20,-1,0),
                new FelicaCard(FeliCa.CardType.CICA,33111,-1,0,34891,1,35215,20,-1,0),
                new FelicaCard(FeliCa.CardType.SAPICA,34398,-1,0,139,1,2319,20,-1,0),
                new FelicaCard(FeliCa.CardType.RYUTO,35677,-1,0,34891,1,35215,20,-1,0),
                new FelicaCard(FeliCa.CardType.passca,33580,-1,0,34891,1,35215,20,-1,0),
                new FelicaCard(FeliCa.CardType.IruCa,32990,-1,0,139,1,2319,20,-1,0),
                new FelicaCard(FeliCa.CardType.NORUCA,35651,-1,0,34891,1,35215,20,-1,0)
            };

        /// <summary>
        /// Only stores the wrapper reference. The library is not loaded and the reader is not
        /// opened until init runs.
        /// </summary>
        public FeliCa()
        {
            _FeliCaDllWrapperBasicClass = M10.FeliCaDllWrapperBasicClass;
        }

        // 初期化メソッド
        public bool init()
        {
            try
            {
                bool blnReturn = true;
                // Picks the native library folder from Environment.Is64BitProcess so the DLL's
                // bitness matches the process. For example, a 32-bit process loads
                // SysPath\DLL\x86\rw.dll.
                string DLLPath = M10.m10d.SysPath + "\\DLL\\" + (Environment.Is64BitProcess ? "x64" : "x86") + "\\rw.dll";

                // DLLの読み込み
                if (!(this._FeliCaDllWrapperBasicClass.SetReaderWriterControlLibrary(DLLPath)))
                {
                    ErrorMsg += "Can't Set library file name.(" + DLLPath + ")";
                    // blnReturn is still true here, so each early return reports failure and the
                    // steps after it do not run.
                    return blnReturn;
                }

                // ライブラリの初期化
                if (!(this._FeliCaDllWrapperBasicClass.InitializeLibrary()))
                {
                    ErrorMsg += "Can't initialize library.(" + DLLPath + ")";
                    return blnReturn;
                }

                StructureOpenReaderWriterModeWithoutEncryption udtOpenReaderWriterModeWithoutEncryption = new StructureOpenReaderWriterModeWithoutEncryption();

                // Automatic opening is tried first. Only if it fails does the method fall back to
                // an explicit port name "USB0" with baud rate 0, and if that also fails the method
                // reports failure.
                if (!(_FeliCaDllWrapperBasicClass.OpenReaderWriterAuto()))
                {
                    udtOpenReaderWriterModeWithoutEncryption.strPortName = "USB0";
                    udtOpenReaderWriterModeWithoutEncryption.lngBaudRate = 0;
                    if (!(_FeliCaDllWrapperBasicClass.OpenReaderWriterWithoutEncryption(ref udtOpenReaderWriterModeWithoutEncryption)))
                    {
                        ErrorMsg += "Can't open reader writer.";
                        return blnReturn;
                    }
                }

            }
            catch (Exception ex)
            {
                // On any exception the library is disposed. If dispose reports failure, ErrorMsg
                // is replaced by the dispose text plus the exception. If dispose itself throws,
                // that exception is ignored and the original exception text is appended. All of
                // these paths return true.
                try
                {
                    if (!(_FeliCaDllWrapperBasicClass.DisposeLibrary()))
                    {
                        ErrorMsg = "Can't dispose library.\n" + ex.ToString();
                        return true;
                    }
                }

                catch (Exception)
                {
                }
                ErrorMsg += ex.ToString();
                return true;
            }

            // Reached only when the library was set, initialised and a reader was opened, so false
            // means success.
            return false;
        }
        
        // 接続確認
        public bool ChekOpenFelica()
        {

            // The checks run in a fixed order: the reader is alive, then open, then its mode can
            // be read. The first check that fails appends its own message and returns true.
            bool blnReturn = true;
            bool blnAlive = false;
            // リーダー／ライターと接続されているか確認する

            if (!(_FeliCaDllWrapperBasicClass.ReaderWriterIsAlive(ref blnAlive)))
            {
                ErrorMsg += "Can't check reader writer. (alive or not alive)";
                return blnReturn;
            }

            if (!(blnAlive))
            {
                ErrorMsg += "Reader writer is not alive.";
                return blnReturn;
            }

            // リーダー／ライターがオープンしているか確認する
            bool blnOpen = false;

            if (!(_FeliCaDllWrapperBasicClass.ReaderWriterIsOpen(ref blnOpen)))
            {
                ErrorMsg += "Can't check reader writer. (open or not open)";
                return blnReturn;
            }

            if (!(blnOpen))
            {
                ErrorMsg += "Reader writer is not open.";
                return blnReturn;
            }

            // リーダー／ライターのオープンモードを取得する
            StructureReaderWriterMode udtReaderWriterMode = new StructureReaderWriterMode();

            // The port name field is given a 256-character space-filled string, and the baud rate
            // and encryption mode are zeroed before the mode query.
            udtReaderWriterMode.strPortName = new string(' ', 256);
            udtReaderWriterMode.lngBaudRate = 0;
            udtReaderWriterMode.bytEncryptionMode = 0;

            // Two pinned 8-byte buffers are passed by address in the mode structure. Their handles
            // stay in HandleContainer after this method returns.
            HandleContainer.gchKar = GCHandle.Alloc(new byte[8], GCHandleType.Pinned);
            udtReaderWriterMode.ptrKar = HandleContainer.gchKar.AddrOfPinnedObject();

            HandleContainer.gchKbr = GCHandle.Alloc(new byte[8], GCHandleType.Pinned);
            udtReaderWriterMode.ptrKbr = HandleContainer.gchKbr.AddrOfPinnedObject();

            if (!(_FeliCaDllWrapperBasicClass.GetReaderWriteMode(ref udtReaderWriterMode)))
            {
                ErrorMsg += "Can't get reader writer mode.";
                return blnReturn;

            }

            // Success means only that GetReaderWriteMode returned true. The mode values it placed
            // in the structure are not examined here.
            return false;
        }


        /// <summary>
        /// Polls with a fixed system code and keeps the returned IDm and PMm for GetData. Returns true when
        /// polling fails.
        /// </summary>
        public bool PollingFelicaLite()
        {

            // Pollingするデータ
            StructurePolling udtPolling = new StructurePolling();

            // Pollingするカードのシステムコードを指定する
            HandleContainer.gchSystemCode = GCHandle.Alloc(new byte[] { 0x88, 0xB4 }, GCHandleType.Pinned);
            // The system code is passed to the native call as a pointer, so the two bytes are
            // pinned and the handle is kept in HandleContainer for as long as the call needs the
            // address.
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();

            // タイムスロット(Polling命令のスロット、0, 1, 3, 7, 15)を指定する
            udtPolling.bytTimeSlot = 0;

            // 返値(カードのIDmとPMm)を受け取るバッファを用意する
            udtCardInformation = new StructureCardInformation();

            // The IDm and PMm buffers are pinned and their addresses are stored in the
            // udtCardInformation field. That field outlives this method, which is what lets
            // GetData reuse the polled IDm.
            byte[] bytCardIdm = new byte[8];

            HandleContainer.gchCardIdm = GCHandle.Alloc(bytCardIdm, GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();

            byte[] bytCardPmm = new byte[8];

            HandleContainer.gchCardPmm = GCHandle.Alloc(bytCardPmm, GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();

            // 返値としてr/wのステータス(0:OK、1:NG)を受け取るバッファを用意する
            byte bytPollingAndGetCardInformationStatusFlag = 0;

            // Only the wrapper's boolean result decides the outcome. The status flag byte that the
            // call fills is not read.
            bool blnReturn = false;

            if (!(_FeliCaDllWrapperBasicClass.PollingAndGetCardInformation(ref udtPolling, ref bytPollingAndGetCardInformationStatusFlag, ref udtCardInformation)))
            {
                blnReturn = true;
            }

            return blnReturn;
        }


        // PollingFelica
        public bool PollingFelica()
        {

            // Pollingするデータ
            StructurePolling udtPolling = new StructurePolling();

            // Pollingするカードのシステムコードを指定する
            HandleContainer.gchSystemCode = GCHandle.Alloc(new byte[] { 0xFF, 0xFF }, GCHandleType.Pinned);
            // The setup matches PollingFelicaLite apart from the system code bytes. Because
            // udtCardInformation is local here, the IDm and PMm this poll returns are not
            // available to GetData.
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();

            // タイムスロット(Polling命令のスロット、0, 1, 3, 7, 15)を指定する
            udtPolling.bytTimeSlot = 0;

            // 返値(カードのIDmとPMm)を受け取るバッファを用意する
            StructureCardInformation udtCardInformation = new StructureCardInformation();

            byte[] bytCardIdm = new byte[8];

            HandleContainer.gchCardIdm = GCHandle.Alloc(bytCardIdm, GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();

            byte[] bytCardPmm = new byte[8];

            HandleContainer.gchCardPmm = GCHandle.Alloc(bytCardPmm, GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();

            // 返値としてr/wのステータス(0:OK、1:NG)を受け取るバッファを用意する
            byte bytPollingAndGetCardInformationStatusFlag = 0;

            bool blnReturn = false;

            // true is returned when PollingAndGetCardInformation reports failure; the status flag
            // byte is not checked.
            if (!(_FeliCaDllWrapperBasicClass.PollingAndGetCardInformation(ref udtPolling, ref bytPollingAndGetCardInformationStatusFlag, ref udtCardInformation)))
            {
                blnReturn = true;
            }


            return blnReturn;
        }

        /// <summary>
        /// Reads 0x0E (14) blocks, 224 bytes, from service 0x09 under system code 0x88B4 through
        /// GetData. This relies on a card already polled by PollingFelicaLite, since GetData takes
        /// the IDm from udtCardInformation. Returns 0 when the read succeeds and 1 when GetData
        /// fails.
        /// </summary>
        public int ReadFelicaLite(out List<FelicaData> felicaDatas, bool logmode = false)
        {
            byte[] Idm = new byte[8];
            byte[] Pmm = new byte[8];
            int systemCode = 0x88B4;
            int ServiceCode = 0x09;
            int BlockSize = 0x0E;

            int result = 0;
            felicaDatas = new List<FelicaData>();

            FelicaRawData felicaData = new FelicaRawData();
            felicaData.Idm = Idm;
            felicaData.Pmm = Pmm;
            byte[] Data;

            // GetData returns true on failure, so result is set to 1 only when the
            // read fails.
            if (GetData(systemCode, ServiceCode, BlockSize, out Data))
            {
                result = 1;
            }
            // GetData always returns a buffer sized for the requested blocks, zero-filled if the
            // read failed, so Data is assigned on both outcomes.
            felicaData.CardNoData = Data;


            return result;
        }

        /// <summary>
        /// Returns the number of decoded records. When none were produced, it returns -1 if at
        /// least one service search found services on the card and -2 if every search found none.
        /// </summary>
        public int ReadFelica(out List<FelicaData> felicaDatas, bool logmode = false)
        {
            byte[] Idm = new byte[8];
            byte[] Pmm = new byte[8];
            int systemCode = 0;
            int[] services = new int[0];

            int result = 0;
            bool anyservice = false;

            felicaDatas = new List<FelicaData>();

            foreach (FelicaCard card in cardlist)
            {
                // Idm, Pmm and services carry over from the previous row while the system code
                // stays the same, so rows sharing a system code reuse one poll and one service
                // list.
                if (systemCode != card.systemcode)
                {
                    systemCode = card.systemcode;
                    // The boolean result is not checked. GetServiceList sets ServiceList to an
                    // empty array before it polls, so a failed search leaves services empty and
                    // this row's loop does nothing.
                    GetServiceList(systemCode, out Idm, out Pmm, out services);
                    if (services.Length != 0)
                    {
                        anyservice = true;
                    }
                }
                // A row matches the card when any of its four service codes is in the card's list.
                // The service list is built from two unsigned bytes per code, so it holds only
                // values from 0 to 65535, and the -1 placeholders never match.
                for (int i = 0; i < services.Length; i++)
                {
                    if (card.servicecodeCardno == services[i] ||
                        card.servicecodeBalance == services[i] ||
                        card.servicecodeDetail == services[i] ||
                        card.servicecodePoint == services[i])
                    {
                        FelicaRawData felicaData = new FelicaRawData();
                        felicaData.cardtype = card.cardtype;
                        felicaData.serviceList = services;
                        felicaData.Idm = Idm;
                        felicaData.Pmm = Pmm;
                        byte[] Data;

                        if (card.blocksizeCardno > 0)
                        {
                            // A failed read breaks out of the service loop for this row without
                            // adding a record, and scanning continues with the next row in
                            // cardlist.
                            if (GetData(systemCode, card.servicecodeCardno, card.blocksizeCardno, out Data))
                            {
                                break;
                            }
                            felicaData.CardNoData = Data;
                        }

                        if (card.blocksizeBalance > 0)
                        {
                            if (GetData(systemCode, card.servicecodeBalance, card.blocksizeBalance, out Data))
                            {
                                break;
                            }
                            felicaData.BalanceData = Data;

                        }

                        if (card.blocksizeDetail > 0)
                        {
                            if (GetData(systemCode, card.servicecodeDetail, card.blocksizeDetail, out Data))
                            {
                                break;
                            }
                            felicaData.DetailData = Data;

                        }

                        if (card.blocksizePoint > 0)
                        {
                            if (GetData(systemCode, card.servicecodePoint, card.blocksizePoint, out Data))
                            {
                                break;
                            }
                            felicaData.PointData = Data;
                        }

                        // When logmode is set, the undecoded blocks are written to the debug log
                        // before any decoding is attempted.
                        if (logmode)
                        {
                            M10.WriteDebugXlog("mom10felica.log", felicaData);
                        }

                        FelicaData fd;

                        // Picks the decoder by card type. SFCard, PASPY, SAPICA and IruCa share
                        // MakeDataSuica. CICA, RYUTO, passca and NORUCA share MakeDataBUSFORM,
                        // which takes an amount multiplier, a display name, a shop label and a
                        // station-table area code. A record is added only when its decoder returns
                        // true.
                        switch (felicaData.cardtype)
                        {
                            case CardType.Edy:
                                if (MakeDataEdy(felicaData, out fd))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.nanaco:
                                if (MakeDataNanaco(felicaData, out fd))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.SFCard:
                            case CardType.PASPY:
                            case CardType.SAPICA:
                            case CardType.IruCa:
                                if (MakeDataSuica(felicaData, out fd))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.WAON:
                                if (MakeDataWaon(felicaData, out fd))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.QUICPay:
                                if (MakeDataQuicpay(felicaData, out fd))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.CICA:
                                // The multiplier 10 scales both the amounts and the remaining
                                // values in each history record. For example, a stored amount of
                                // 50 becomes 500. Only this type uses area code 8157; the other
                                // three bus-form rows use 0x7fff.
                                if (MakeDataBUSFORM(felicaData, out fd, 10, CardType.CICA, "CI-CA", "奈良交通", 8157))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.RYUTO:
                                if (MakeDataBUSFORM(felicaData, out fd, 1, CardType.RYUTO, "りゅーと", "新潟交通", 0x7fff))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.passca:
                                if (MakeDataBUSFORM(felicaData, out fd, 1, CardType.passca, "passca", "富山ライトレール", 0x7fff))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                            case CardType.NORUCA:
                                if (MakeDataBUSFORM(felicaData, out fd, 1, CardType.NORUCA, "NORUCA", "福島交通", 0x7fff))
                                {
                                    felicaDatas.Add(fd);
                                }
                                break;
                        }
                        // Ends the service loop after the first matching service, so each table
                        // row produces at most one record.
                        break;
                    }
                }
            }

            result = felicaDatas.Count;
            if (result == 0)
            {
                if (anyservice)
                {
                    result = -1;
                }
                else
                {
                    result = -2;
                }
            }

            return result;
        }

        /// <summary>
        /// Holds the undecoded bytes for one card, 16 bytes per block read, together with the IDm,
        /// PMm and full service list that the decoders use for card numbers, the org field and card
        /// naming.
        /// </summary>
        public class FelicaRawData
        {
            public FeliCa.CardType cardtype;
            public byte[] Idm;
            public byte[] Pmm;
            public int[] serviceList;
            public byte[] CardNoData;
            public byte[] BalanceData;
            public byte[] DetailData;
            public byte[] PointData;

        }

        /// <summary>
        /// One decoded transaction. postdate, amount and total carry the date, signed amount and
        /// remaining value, and fitid is a string built to tell records apart. Each MakeData method
        /// fills memo, hinmei and shop in its own way.
        /// </summary>
        public class FelicaDetail
        {
            public string org;
            public string accid;
            public string acctype;
            public string trntype;
            public DateTime postdate;
            public long amount;
            public long total;
            public string fitid;
            public string aname;
            public string shop;
            public string sic;
            public string memo;
            public string hinmei;
        }
        /// <summary>
        /// One decoded card: identity, balance and the date it applies to, optional points (valid
        /// only when pointEnable is true), and its transaction list.
        /// </summary>
        public class FelicaData
        {
            public FeliCa.CardType cardType;
            public string cardNo;
            public string cardName;
            public long balance;
            public DateTime balancedate;
            public long point;
            public bool pointEnable;
            public FeliCa.FelicaDetail[] detail;
        }
        /// <summary>
        /// Builds the card number from CardNoData bytes 2 to 9, as four groups of four hex digits
        /// separated by spaces. For example, bytes 12 34 56 78 9A BC DE F0 give "1234 5678 9ABC
        /// DEF0" once the leading space is dropped.
        /// </summary>
        private bool MakeDataEdy(FelicaRawData fdata, out FelicaData fd)
        {
            string cardno = "";
            for (int i = 2; i <= 9; i += 2)
            {
                cardno = cardno + " " + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }

            fd = new FelicaData();
            fd.cardType = FeliCa.CardType.Edy;
            fd.cardNo = cardno.Substring(1);
            fd.cardName = FeliCa.CardType.Edy.ToString();
            // The balance is read little-endian from the first four balance bytes. For example, E8
            // 03 00 00 gives 1000.
            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x1000000;
            try
            {
                // The balance date comes from the first detail record: bytes 4-5 read big-endian
                // and halved, counted as days from 2000-01-01. Any exception falls back to today's
                // date.
                fd.balancedate = new DateTime(2000, 1, 1).AddDays((fdata.DetailData[4] * 0x100 + fdata.DetailData[5]) / 2);
            }
            catch (Exception)
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;
            fd.detail = new FelicaDetail[0];
            // Walks six 16-byte records, which covers the 96 bytes of the six detail blocks in the
            // layout table. Records whose type byte is not one of the four listed are skipped.
            for (int i = 0; i < 96; i += 16)
            {
                bool valid = false;
                // The amount is big-endian over bytes 8 to 11. For type 0x02 it is negated, so
                // payments come out negative and charges positive.
                long amount = fdata.DetailData[i + 8] * 0x1000000 + fdata.DetailData[i + 9] * 0x10000 + fdata.DetailData[i + 10] * 0x100 + fdata.DetailData[i + 11];
                string str = "";
                switch (fdata.DetailData[i])
                {
                    case 0x20://チャージ・ポイントアップなど
                        valid = true;
                        break;
                    case 0x02://支払い
                        amount = -amount;
                        valid = true;
                        break;
                    case 0x04://ギフト
                        str = "Edyギフト";
                        valid = true;
                        break;
                    case 0x08://リカバリ
                        str = "リカバリ";
                        valid = true;
                        break;
                }
                if (valid)
                {
                    // The remaining balance is big-endian in bytes 12-15, and a 16-bit serial
                    // number is in bytes 2-3.
                    long remain = fdata.DetailData[i + 12] * 0x1000000 + fdata.DetailData[i + 13] * 0x10000 + fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15];
                    int ser = fdata.DetailData[i + 2] * 0x100 + fdata.DetailData[i + 3];
                    // Byte 5 is split between two fields. Its high seven bits end the 15-bit day
                    // count, and its low bit begins the 17-bit seconds count. For example, bytes
                    // 4-7 of 0x20 0x01 0x00 0x3C give day 0x2001/2 = 4096 and seconds 0x1003C =
                    // 65596, which is 18:13:16.
                    int baseday = (fdata.DetailData[i + 4] * 0x100 + fdata.DetailData[i + 5]) / 2;
                    int baseseconds = (fdata.DetailData[i + 5] * 0x10000 + fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7]) & 0x1ffff;

                    DateTime workdt = new DateTime(2000, 1, 1);
                    workdt = workdt.AddDays(baseday);
                    DateTime postdt = workdt.AddSeconds(baseseconds);
                    
                    // The ID is the full timestamp plus the serial as four hex digits. The format
                    // uses the current culture, so the "/" separators follow that culture's date
                    // separator.
                    string fitid = postdt.ToString("yyyy/MM/dd HH:mm:ss")+"-"+ser.ToString("X4");

                    FelicaDetail workdata = new FelicaDetail();

                    // The org value is the IDm hex, a dash, and the PMm hex: 16 characters, "-",
                    // 16 characters.
                    workdata.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    workdata.accid = cardno.Substring(1);
                    workdata.acctype = "Edy";
                    workdata.trntype = "";
                    workdata.postdate = postdt;
                    workdata.amount = amount;
                    workdata.total = remain;
                    workdata.fitid = fitid;
                    workdata.aname = "";
                    workdata.sic = "";
                    workdata.memo = postdt.ToString("HH:mm:ss") + str;
                    // The array grows by one element for each valid record, so the detail order
                    // follows the record order on the card.
                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(workdata, fd.detail.Length - 1);

                }
            }
            // false tells ReadFelica to drop the card when no record type was recognised.
            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Builds the card number from CardNoData bytes 0 to 7 as four dash-separated groups of
        /// four hex digits, such as "1234-5678-9ABC-DEF0".
        /// </summary>
        private bool MakeDataNanaco(FelicaRawData fdata, out FelicaData fd)
        {
            // カード番号取得
            string cardno = "";
            for (int i = 0; i <= 7; i += 2)
            {
                cardno = cardno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }
            cardno = cardno.Substring(1);

            fd = new FelicaData();
            fd.cardType = FeliCa.CardType.nanaco;
            fd.cardNo = cardno;
            fd.cardName = FeliCa.CardType.nanaco.ToString();
            // The balance is four bytes, little-endian.
            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x1000000;
            // 1900-01-01 marks "no date yet". It is raised to the newest transaction date below
            // and replaced by today if no valid record raised it.
            fd.balancedate = new DateTime(1900, 1, 1);
            // Points are the sum of two big-endian 3-byte values at PointData bytes 16-18 and
            // 21-23, which lie in the second of the two point blocks. For example, 00 01 F4 and 00
            // 00 0A give 500 + 10 = 510.
            fd.point = fdata.PointData[18] + fdata.PointData[17] * 0x100 + fdata.PointData[16] * 0x10000 + fdata.PointData[23] + fdata.PointData[22] * 0x100 + fdata.PointData[21] * 0x10000;
            fd.pointEnable = true;
            fd.detail = new FelicaDetail[0];
            // Five 16-byte records, matching the five detail blocks read. The amount is big-endian
            // in bytes 1-4, and byte 0 selects the type, written as character codes. Only 'G' is
            // negated, and unlisted codes make the record invalid.
            for (int i = 0; i < 80; i += 16)
            {
                long amount = fdata.DetailData[i + 1] * 0x1000000 + fdata.DetailData[i + 2] * 0x10000 + fdata.DetailData[i + 3] * 0x100 + fdata.DetailData[i + 4];
                string str = "";
                bool valid = true;
                switch (fdata.DetailData[i])
                {

                    case (byte)'G':// 支払い
                        amount = -amount;
                        break;

                    case (byte)'5':// 引き継ぎ
                        str = "引き継ぎ";
                        break;

                    case (byte)'\\':// ギフト
                        str = "ギフト";
                        break;

                    case (byte)'o':
                    case (byte)'p':// チャージ
                        str = "チャージ";
                        break;

                    case (byte)'s':// クレジットチャージ
                        str = "クレジットチャージ";
                        break;

                    case (byte)'t':// チャージ/預り分反映
                        str = "チャージ/預り分反映";
                        break;

                    case (byte)'w':// オートチャージ
                        str = "オートチャージ";
                        break;

                    case 0x83: //ポイント交換
                        str = "ポイント交換";
                        break;

                    case 0x85:
                        str = "ポイント交換";
                        break;
                    default:
                        valid = false;
                        break;
                }

                if (valid)
                {
                    int y, m, d;
                    // The date is packed into bytes 9-11: the year is the top 11 bits of bytes
                    // 9-10 plus 2000, the month is bits 1-4 of byte 10, and the day joins the low
                    // bit of byte 10 with the top four bits of byte 11. For example, 0x01 0x78
                    // 0x50 gives 2011-12-05.
                    y = ((fdata.DetailData[i + 9] * 0x100 + fdata.DetailData[i + 10]) >> 5) + 2000;
                    m = ((fdata.DetailData[i + 10] & 0x1E) / 2);
                    d = (((fdata.DetailData[i + 10] & 0x1) * 0x100 + fdata.DetailData[i + 11]) >> 4);

                    // The remaining balance is big-endian in bytes 5-8, and the serial used in the
                    // ID is bytes 13-14.
                    long remain = fdata.DetailData[i + 5] * 0x1000000 + fdata.DetailData[i + 6] * 0x10000 + fdata.DetailData[i + 7] * 0x100 + fdata.DetailData[i + 8];

                    long ser = fdata.DetailData[i + 13] * 0x100 + fdata.DetailData[i + 14];

                    // The time is the low 11 bits of bytes 11-12, with the hours in the upper five
                    // bits and the minutes in the lower six. For example, 0x31E is 798, which
                    // gives 12 hours and 30 minutes.
                    int dts = ((fdata.DetailData[i + 11] * 0x100 + fdata.DetailData[i + 12]) & 2047);
                    // A packed month or day of 0 makes this DateTime constructor throw, and
                    // nothing in this method catches it.
                    DateTime workdt = new DateTime(y, m, d);
                    DateTime postdt = workdt.AddHours(dts >> 6).AddMinutes(dts & 63);
                    // Uses InvariantCulture, so the ID always has "/" and ":" separators whatever
                    // the current culture.
                    string fitid = postdt.ToString("yyyy/MM/dd HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture) + "-" + ser.ToString("X4");

                    FelicaDetail workdata = new FelicaDetail();

                    workdata.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    workdata.accid = cardno;
                    workdata.acctype = FeliCa.CardType.nanaco.ToString();
                    workdata.trntype = "";
                    workdata.postdate = postdt;
                    workdata.amount = amount;
                    workdata.total = remain;
                    workdata.fitid = fitid;
                    workdata.aname = "";
                    workdata.sic = "";
                    workdata.memo = postdt.ToString("HH:mm");
                    // The type label goes into hinmei, while memo holds only the HH:mm time.
                    workdata.hinmei = str;
                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(workdata, fd.detail.Length - 1);
                    // Keeps the latest transaction date, without the time of day, as the balance
                    // date.
                    if (fd.balancedate < postdt.Date)
                    {
                        fd.balancedate = postdt.Date;
                    }
                }
            }
            if (fd.balancedate.Year == 1900)
            {
                fd.balancedate = DateTime.Today;
            }

            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        private bool MakeDataSuica(FelicaRawData fdata, out FelicaData fd)
        {
            // The station database is opened here and closed at the end, also when an exception
            // occurs in between.
            M10.m10d.OpenEmoneyDB();
            try
            {

            // The card number is the IDm as 16 hex digits, not data read from the card's blocks.
            string cardno = "";
            for (int i = 0; i <= 7; i++)
            {
                cardno = cardno + fdata.Idm[i].ToString("X2");
            }

            fd = new FelicaData();
            fd.cardType = FeliCa.CardType.SFCard;
            fd.cardNo = cardno;
            fd.cardName = FeliCa.CardType.SFCard.ToString();
            // The name comes from the first entry in the card's service list that is a defined
            // SFCardList value. If none is defined, the name stays "SFCard".
            foreach (int sc in fdata.serviceList)
            {
                if (Enum.IsDefined(typeof(SFCardList), sc))
                {
                    fd.cardName = Enum.GetName(typeof(SFCardList), sc);
                    break;
                }
            }

            // The balance date comes from bytes 4-5 of the first history record. The year is byte
            // 4 / 2 + 2000, the month is bits 5-8 and the day is the low five bits. For example,
            // 0x16 0x85 gives 2011-04-05. A month or day of 0 is raised to 1 before the DateTime
            // is built.
            int y = fdata.DetailData[4] / 2 + 2000;
            int m = ((fdata.DetailData[4] * 0x100 + fdata.DetailData[5]) & 0x1E0) >> 5;
            int d = fdata.DetailData[5] & 0x1F;
            if (m == 0) m = 1;
            if (d == 0) d = 1;
            // The balance is little-endian in bytes 11-12 of the balance block.
            fd.balance = fdata.BalanceData[11] + fdata.BalanceData[12] * 0x100;
            try
            {
                fd.balancedate = new DateTime(y, m, d);
            }
            catch
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;
            fd.detail = new FelicaDetail[0];

            // Covers 19 of the 20 records read (304 bytes of 320), because each record's amount is
            // computed against the record 16 bytes after it, and the last record has no such
            // neighbour.
            for (int i = 0; i < 304; i += 16)
            {

                string sic = "";
                string str = "";
                string trntype = "";
                string shop = "";

                bool valid = true;
                bool olc = false;
                int term = 0;

                int TerminalCode = fdata.DetailData[i];
                int ProcessCode = fdata.DetailData[i+1];

                // Listed process codes make the record valid. Charge-type and entry codes also set
                // olc, which later suppresses the default shop label when no station is found.
                // Some codes build a sic string from bytes 0, 8, 9 and 15. Any other code skips
                // the record. The decimal cases 20, 21 and 31 are 0x14, 0x15 and 0x1F.
                switch (ProcessCode)
                {
                    case 0x02://チャージ
                    case 0x07:
                    case 20:
                    case 21:
                    case 31:
                    case 0x48: //特典チャージ
                    case 0x49:
                        olc = true;
                        break;
                    case 0x4A: // 入場
                        olc = true;
                        break;
                    case 0x46: // VIEW ALTTE
                    case 0x4B:
                    case 0xc6:
                    case 0xc7:
                    case 0xcb: // VIEW ALTTE
                        sic = fdata.DetailData[i].ToString("X2") + fdata.DetailData[i + 8].ToString("X2") + fdata.DetailData[i + 9].ToString("X2") + fdata.DetailData[i + 15].ToString("X2");
                        break;
                    case 0x01: // 運賃支払
                    case 0x03: // 切符購入
                    case 0x04: // 入金(精算) 乗り継ぎ以外
                    case 0x05: // 入金(精算) 乗り越し
                    case 0x06: // 窓出(精算)
                    case 0x08:
                    case 0x0d:
                    case 0x0f: // バス
                    case 0x10:
                    case 0x13: // バス
                    case 0x23: // 物販
                    case 0x84: // 入金(精算) 乗り継ぎ以外
                    case 0x85:
                        break;
                    default:
                        valid = false;
                        break;
                }

                if (valid)
                {
                    // Uses the same date packing as the balance date, but without the 0-to-1
                    // adjustment, so a zero month or day makes the DateTime constructor throw.
                    y = fdata.DetailData[i + 4] / 2 + 2000;
                    m = ((fdata.DetailData[i + 4] * 0x100 + fdata.DetailData[i + 5]) & 0x1E0) >> 5;
                    d = fdata.DetailData[i + 5] & 0x1F;
                   
                    // A 24-bit big-endian value from bytes 12-14. It appears in the ID as six hex
                    // digits after the date.
                    long rev = (fdata.DetailData[i + 12] * 0x10000) + (fdata.DetailData[i + 13] * 0x100
                                + fdata.DetailData[i + 14]);
                    
                    // Both balances are little-endian in bytes 10-11, and the amount is this
                    // record's balance minus the following record's. For example, 1500 here and
                    // 2000 in the next record give -500.
                    long totalamt = fdata.DetailData[i + 10] + fdata.DetailData[i + 11] * 0x100;
                    long diffamt = fdata.DetailData[i + 10 + 16] + fdata.DetailData[i + 11 + 16] * 0x100;
                    long amount = totalamt - diffamt;
                    DateTime workdt = new DateTime(y, m, d);
                    string fitid = workdt.ToString("yyyy/MM/dd ") + rev.ToString("X6");


                    DataTable tdata;
                    int station, line;

                    int inout;

                    // For terminal codes 0xC7 and 0xC8, bytes 8-9 give a line and station, and the
                    // ShopCode table is searched using the terminal, line and station.
                    if (TerminalCode == 0xc7 || TerminalCode == 0xc8)
                    {
                        // 物販端末
                        line = fdata.DetailData[i + 8];
                        station = fdata.DetailData[i + 9];
                        tdata = M10.m10d.GetEmoneyDBTable("ShopCode", "TerminalCode=" + TerminalCode.ToString() + " AND LineCode=" + line.ToString() + " AND StationCode=" + station.ToString());
                    }
                    else
                    {
                        // For codes 0x0D, 0x0F and 0x1F, the line and station are 16-bit
                        // big-endian values in bytes 6-7 and 8-9. If there is no exact row,
                        // station is set to 0 and the search is repeated by line only.
                        switch (ProcessCode)
                        {
                            case 0x0d:
                            case 0x0f://バス
                            case 0x1f:
                                line = fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7];
                                station = fdata.DetailData[i + 8] * 0x100 + fdata.DetailData[i + 9];
                                tdata = M10.m10d.GetEmoneyDBTable("StationCode", "LineCode=" + line.ToString() + " AND StationCode="+station.ToString());
                                if (tdata.Rows.Count == 0)
                                {
                                    station = 0;
                                    tdata = M10.m10d.GetEmoneyDBTable("StationCode", "LineCode=" + line.ToString());
                                }
                                break;
                            default:
                                // For other codes, line and station are single bytes 6 and 7, and
                                // the area is the top two bits of byte 15 (0x80 gives area 2). If
                                // that finds no row, area 0 is tried. When the original area was
                                // not 0, term points at the last row returned.
                                line = fdata.DetailData[i + 6];
                                station = fdata.DetailData[i + 7];
                                inout = (fdata.DetailData[i + 15] & 0xc0) / 0x40;
                                tdata = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + inout.ToString() + " AND LineCode=" + line.ToString() + " AND StationCode=" + station.ToString());
                                if (tdata.Rows.Count == 0)
                                {
                                    tdata = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=0 AND LineCode=" + line.ToString() + " AND StationCode=" + station.ToString());
                                    if (inout != 0)
                                    {
                                        term = tdata.Rows.Count - 1;
                                    }
                                }
                                break;
                        }
                    }

                    // With no row found, the label becomes the new-card text for code 0x07, or the
                    // sales text for shop terminals whose code did not set olc, and otherwise
                    // stays empty. With a row found, shop takes CompanyName, and str takes
                    // StationName only when both the line and station numbers are nonzero.
                    if (tdata.Rows.Count == 0)
                    {
                        if (ProcessCode == 0x07)
                        {
                            str = "新規作成";
                        } else
                        {
                            if (! olc) {
                                if (TerminalCode == 0xc7 || TerminalCode == 0xc8)
                                {
                                    str = "物販";
                                }
                                else
                                {
                                    str = "";
                                }
                            } else
                            {
                                str = "";
                            }
                        }
                    } else
                    {
                        if (line != 0 && station != 0)
                        {
                            shop = M10.NZ(tdata.Rows[term]["CompanyName"]);
                            str = M10.NZ(tdata.Rows[term]["StationName"]);
                        }
                        else
                        {
                            shop = M10.NZ(tdata.Rows[term]["CompanyName"]);
                            str = "";
                        }
                    }

                    // For shop terminals the time comes from bytes 6-7: the hour is the value /
                    // 2048 and the minute is bits 5-10. For example, 0x9A40 gives 19:18, and it is
                    // put before the label as "HH:mm ".
                    if (TerminalCode == 0xc7 || TerminalCode == 0xc8)
                    {
                        // 物販端末
                        if (str == "")
                        {
                            str = "物販";
                        }
                        switch (ProcessCode)
                        {
                            case 0x48:
                                str = "入場、" + str;
                                break;
                            case 0x49:
                                if (str == "物販")
                                {
                                    str = "";
                                }
                                trntype = "チャージ";
                                break;
                        }
                        term = fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7];
                        str = new DateTime(2000, 1, 1, term / 2048, (term / 32) & 0x3F, 0).ToString("HH:mm") + " " + str;
                        
                    } else {

                        // Sets the transaction type text by process code. A charge or new-card
                        // record from terminal 0x18 also gets a credit suffix added to its label.
                        switch (ProcessCode)
                        {
                            case 0x01://運賃支払
                            case 0x03://切符購入
                                trntype = "乗車賃";
                                break;
                            case 0x04://入金(精算) 乗り継ぎ以外
                            case 0x05://入金(精算) 乗り越し
                            case 0x06://窓出(精算)
                            case 0x84://入金(精算) 乗り継ぎ以外
                            case 0x85:
                                trntype = "乗車賃精算";
                                break;
                            case 0x02://チャージ
                            case 0x07://新規
                                trntype = "チャージ";
                                if (TerminalCode == 0x18)
                                {
                                    str = str + "クレジット";
                                }
                                break;
                            case 0x14://オートチャージ
                                trntype = "オートチャージ";
                                break;
                            case 0x1f://車内チャージ
                                trntype = "車内チャージ";
                                str = "バス・路面電車";
                                break;
                            case 0x48://特典チャージ
                                trntype = "特典チャージ";
                                break;
                            case 0x0d:
                            case 0x0f://バス
                                trntype = "運賃";
                                if (str == "")
                                {
                                    str = "バス・路面電車";
                                }
                                break;
                        }

                        // For every code except the bus codes, the exit station is looked up from
                        // bytes 8-9, with its area in bits 4-5 of byte 15 and the same area-0
                        // fallback as above. Its name is appended after "～". When no exit station
                        // is found, a suffix chosen by the process code is appended instead.
                        switch (ProcessCode)
                        {
                            case 0x0d:
                            case 0x0f:
                            case 0x1f:
                                break;
                            default:
                                line = fdata.DetailData[i + 8];
                                station = fdata.DetailData[i + 9];
                                inout = (fdata.DetailData[i + 15] & 0x30) / 0x10;
                                term = 0;

                                tdata = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + inout.ToString() +" AND LineCode=" + line.ToString() + " AND StationCode=" + station.ToString());
                                if (tdata.Rows.Count == 0)
                                {
                                    tdata = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=0 AND LineCode=" + line.ToString() + " AND StationCode=" + station.ToString());
                                    if (inout != 0)
                                    {
                                        term = tdata.Rows.Count - 1;
                                    }
                                }

                                if (tdata.Rows.Count == 0)
                                {
                                    switch (ProcessCode)
                                    {
                                        case 0x03: // 切符購入
                                            str = str + "～ 切符購入";
                                            break;
                                        case 0x01: // 運賃支払
                                            str = str + "～";
                                            break;
                                        case 0x04: // 入金(精算) 乗り継ぎ以外
                                        case 0x05:
                                        case 0x84:
                                        case 0x85:
                                            str = str + " 精算";
                                            break;
                                        case 0x06: // 窓出(精算)
                                            str = str + " 窓出精算";
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (ProcessCode)
                                    {
                                        case 0x04: // 入金(精算) 乗り継ぎ以外
                                            str = str + " 精算";
                                            break;
                                        case 0x06: // 窓出(精算)
                                            str = str + " 窓出精算";
                                            break;
                                        default:
                                            str = str + "～" + tdata.Rows[term]["stationname"].ToString();
                                            break;
                                    }
                                }
                                break;

                        }
                    }

                    // The transaction type text is stored in hinmei and the route or label text in
                    // memo, while trntype is left empty.
                    FelicaDetail work = new FelicaDetail();
                    work.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    // The whole 16-digit IDm hex string becomes the account ID.
                    work.accid = cardno.Substring(0,16);
                    work.acctype = FeliCa.CardType.SFCard.ToString();
                    work.trntype = "";
                    work.postdate = workdt;
                    work.amount = amount;
                    work.total = totalamt;
                    work.fitid = fitid;
                    work.aname = "";
                    work.sic = sic;
                    work.memo = str;
                    work.hinmei = trntype;
                    work.shop = shop;
                    Array.Resize(ref fd.detail, (fd.detail.Length + 1));
                    fd.detail.SetValue(work, fd.detail.Length - 1);

                }
            }

            }
            finally
            {
                // Runs even if decoding throws, so the database opened at the start of the method
                // is always closed.
                M10.m10d.CloseEmoneyDB();
            }

            // false tells ReadFelica to drop the card when no record had a listed process code.
            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        /// <summary>
        /// Decodes the bus-style history used by four card types. mulnum scales the amounts and
        /// remaining values, and areacode picks the station-table rows for the stop names. The card
        /// number is the IDm hex. The database is opened at the start and closed after the loop.
        /// </summary>
        private bool MakeDataBUSFORM(FelicaRawData fdata, out FelicaData fd, int mulnum, CardType cardtype, string cardname, string shop, int areacode)
        {
            M10.m10d.OpenEmoneyDB();

            string cardno = "";
            for (int i = 0; i <= 7; i++)
            {
                cardno = cardno + fdata.Idm[i].ToString("X2");
            }

            fd = new FelicaData();
            fd.cardType = cardtype;
            fd.cardNo = cardno;
            fd.cardName = cardname;

            // y, m and d are constants at this point, so the balance date is always 2000-01-01.
            int y = 2000;
            int m = 1;
            int d = 1;
            // Combines the four balance bytes as byte1 + byte0 × 256 + (byte2 & 0x0F) × 256 +
            // byte3. For example, 0x03 0xE8 0x00 0x00 gives 232 + 768 = 1000. The balance is not
            // scaled by mulnum.
            fd.balance = fdata.BalanceData[1] + (fdata.BalanceData[0] * 0x100) + ((fdata.BalanceData[2] & 0x0f) * 0x100) + fdata.BalanceData[3];
            try
            {
                fd.balancedate = new DateTime(y, m, d);
            }
            catch
            {
                fd.balancedate = DateTime.Today;
            }

            fd.point = 0;
            fd.pointEnable = false;
            fd.detail = new FelicaDetail[0];

            // Walks 20 records of 16 bytes, the 320 bytes of the 20 detail blocks in the table.
            for (int i = 0; i < 320; i += 16)
            {
                string telegram = "";
                string hinmei = "";
                string sic = "";

                bool valid = true;
                // The amount is the low 12 bits of bytes 10-11 and the remaining value is bytes
                // 14-15, both multiplied by mulnum. For example, with mulnum 10, bytes 14-15 of
                // 0x00 0x64 give 100 × 10 = 1000.
                long amount = ((fdata.DetailData[i + 10] * 0x100 + fdata.DetailData[i + 11]) & 0xfff) * mulnum;
                long remain = (fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15]) * mulnum;

                byte bytTelegramType = fdata.DetailData[i + 9];

                // The low nibble of byte 9 sets the type. Values 2, 3 and 7 are fares and make the
                // amount negative, 9 is a charge and 10 is a new card. Any other value skips the
                // record.
                switch (bytTelegramType&0xf)
                {
                    case 2:
                    case 3:
                    case 7:
                        amount = -amount;
                        hinmei = "乗車賃";
                        break;
                    case 9:
                        hinmei = "チャージ";
                        break;
                    case 10: //新規作成
                        hinmei = "新規";
                        break;
                    default:
                        valid = false;
                        break;

                }

                if (valid)
                {
                    // The date uses the same packing as the SF records, but starting at bytes 0-1
                    // of the record.
                    y = fdata.DetailData[i ] / 2 + 2000;
                    m = ((fdata.DetailData[i]*0x100 + fdata.DetailData[i+1]) & 0x1E0) >> 5;
                    d = fdata.DetailData[i+1] & 0x1F;

                    // The time normally comes from the top 12 bits of bytes 2-3, split into hours
                    // (>> 6) and minutes (& 0x3F). For example, 0x1E 0xA0 gives 490, which is
                    // 07:42. When that value is 2047, the low 12 bits of bytes 3-4 are used
                    // instead.
                    int hours = ((fdata.DetailData[i + 2] * 0x100 + fdata.DetailData[i + 3]) / 16);
                    int minutes = ((fdata.DetailData[i + 3] * 0x100 + fdata.DetailData[i + 4]) & 0x0FFF);
                    int hh, mm;

                    if (hours != 2047)
                    {
                        hh = hours >> 6;
                        mm = hours & 0x3f;
                    } else
                    {
                        hh = minutes >> 6;
                        mm = minutes & 0x3f;
                    }
                    
                    DateTime workdt = new DateTime(y, m, d);
                    DateTime postdt = workdt.AddHours(hh).AddMinutes(mm);
                    // The ID has minute precision only, so two records in the same minute get the
                    // same ID.
                    string fitid = postdt.ToString("yyyy/MM/dd HH:mm");
                    telegram = postdt.ToString("HH:mm ");

                    // The boarding stop is bytes 5-6 and the alighting stop is bytes 7-8. Both are
                    // looked up with LineCode 0 under the area code given by the caller, and a
                    // stop that is not found leaves its side of "～" empty.
                    int fst = fdata.DetailData[i + 5] * 0x100 + fdata.DetailData[i + 6];
                    int tst = fdata.DetailData[i + 7] * 0x100 + fdata.DetailData[i + 8];
                    DataTable tdata = M10.m10d.GetEmoneyDBTable("StationCode","AreaCode="+areacode.ToString() +" AND LineCode=0 AND StationCode=" + fst.ToString());
                    if (tdata.Rows.Count > 0)
                    {
                        telegram = telegram + tdata.Rows[0]["stationname"].ToString();
                    }
                    telegram = telegram + "～";
                    tdata = M10.m10d.GetEmoneyDBTable("StationCode","AreaCode="+areacode.ToString() +" AND LineCode=0 AND StationCode=" + tst.ToString());
                    if (tdata.Rows.Count > 0)
                    {
                        telegram = telegram + tdata.Rows[0]["stationname"].ToString();
                    }

                    FelicaDetail work = new FelicaDetail();
                    work.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    work.accid = cardno.Substring(0,16);
                    work.acctype = FeliCa.CardType.SFCard.ToString();
                    work.trntype = "";
                    work.postdate = postdt;
                    work.amount = amount;
                    work.total = remain;
                    work.fitid = fitid;
                    work.aname = "";
                    work.sic = sic;
                    work.memo = telegram;
                    work.hinmei = hinmei;
                    work.shop = shop;
                    Array.Resize(ref fd.detail, (fd.detail.Length + 1));
                    fd.detail.SetValue(work, fd.detail.Length - 1);

                }
            }

            M10.m10d.CloseEmoneyDB();

            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }



        private bool MakeDataWaon(FelicaRawData fdata, out FelicaData fd)
        {
            // 詳しくは公開されていないので、
            // デバッグが大変できる気がしない
            string waonno = "";
            // Builds the card number from CardNoData bytes 12 to 19 as four dash-separated groups
            // of four hex digits.
            for (int i = 12; i <= 19; i += 2)
            {
                waonno = waonno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }


            fd = new FelicaData();
            fd.cardType = FeliCa.CardType.WAON;
            fd.cardNo = waonno.Substring(1);
            fd.cardName = FeliCa.CardType.WAON.ToString();
            int y = 1900;
            int m = 1;
            int d = 1;
            // The balance is four bytes, little-endian. Points are the sum of two big-endian
            // 3-byte values at PointData bytes 0-2 and 3-5.
            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x1000000;
            fd.balancedate = new DateTime(1900, 1, 1);
            fd.point = fdata.PointData[2] + fdata.PointData[1] * 0x100 + fdata.PointData[0] * 0x10000 + fdata.PointData[5] + fdata.PointData[4] * 0x100 + fdata.PointData[3] * 0x10000;
            fd.pointEnable = true;
            fd.detail = new FelicaDetail[0];

            // Walks three 32-byte records, 96 of the 144 detail bytes read. Byte 14 is used only
            // in the ID.
            for (int i = 0; i < 32 * 3; i += 32)
            {
                int className = fdata.DetailData[i + 14];
                // Three overlapping bit fields: pt is 17 bits taken from bytes 25-27, amount is 18
                // bits from bytes 23-25, and remain is 18 bits from bytes 21-23.
                long pt = ((fdata.DetailData[i + 25] * 0x10000 + fdata.DetailData[i + 26] * 0x100 + fdata.DetailData[i + 27]) & 0x7fffc) >> 2;
                long amount = ((fdata.DetailData[i + 23] * 0x10000 + fdata.DetailData[i + 24] * 0x100 + fdata.DetailData[i + 25]) & 0x1ffff8) >> 3;
                long remain = ((fdata.DetailData[i + 21] * 0x10000 + fdata.DetailData[i + 22] * 0x100 + fdata.DetailData[i + 23]) & 0x7fffe0) >> 5;

                string str = "";
                bool valid = true;
                long pay = 0;
                int mode = 0;
                // Type 4 is a payment: pay is -amount, and when pt and amount are both nonzero, pt
                // is taken off remain. Types 12, 16 and 28 pay pt and choose their label from byte
                // 28 and the type, and when both values are nonzero, amount is added to remain.
                // Type 0 and unlisted types skip the record.
                switch (fdata.DetailData[i + 17])
                {
                    case 0:
                        valid = false;
                        break;
                    case 4: //支出
                        pay = -amount;
                        if (pt != 0 && amount != 0)
                        {
                            remain -= pt;
                        }
                        mode = 1;
                        break;
                    case 12: //期限払い戻し
                    case 16: //株主優待
                    case 28: // オートチャージ
                        if (fdata.DetailData[i + 28] == 0)
                        {
                            str = "ポイント交換";
                        }
                        else if (fdata.DetailData[i + 17] == 28)
                        {
                            str = "オートチャージ";
                        }
                        else
                        {
                            str = "チャージ";
                        }
                        pay = pt;
                        if (pt != 0 && amount != 0)
                        {
                            remain += amount;
                        }
                        mode = 2;
                        break;
                    default:
                        valid = false;
                        break;
                }

                if (valid)
                {
                    // The year is byte 18 / 8 + 2005. The month is bits 7-10 of bytes 18-19 and
                    // the day is bits 2-6 of byte 19. The hour is bits 5-9 of bytes 19-20 and the
                    // minute is bits 7-12 of bytes 20-21.
                    y = fdata.DetailData[i + 18] / 8 + 2005;
                    m = ((fdata.DetailData[i + 18] * 0x100 + fdata.DetailData[i + 19]) & 0x780) / 0x80;
                    d = ((fdata.DetailData[i + 19] & 0x7C) / 0x04);
                    int hh = ((fdata.DetailData[i + 19] * 0x100 + fdata.DetailData[i + 20]) & 0x3E0) / 0x20;
                    int mm = ((fdata.DetailData[i + 20] * 0x100 + fdata.DetailData[i + 21]) & 0x1F80) / 0x80;
                    DateTime workdt = new DateTime(y, m, d);
                    DateTime postdt = workdt.AddHours(hh).AddMinutes(mm);
                    // The balance date takes the latest full timestamp here, while the
                    // second-record branch below compares and stores only dates.
                    if (fd.balancedate < postdt)
                    {
                        fd.balancedate = postdt;
                    }
                    string fitid = postdt.ToString("yyyy/MM/dd HH:mm:ss") + " " + className.ToString();

                    FelicaDetail workdata = new FelicaDetail();
                    workdata.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    workdata.accid = waonno.Substring(1);
                    workdata.acctype = FeliCa.CardType.WAON.ToString();
                    workdata.trntype = "";
                    workdata.postdate = postdt;
                    workdata.amount = pay;
                    workdata.total = remain;
                    workdata.fitid = fitid;
                    workdata.aname = "";
                    workdata.sic = "";
                    workdata.memo = postdt.ToString("HH:mm");
                    workdata.hinmei = str;
                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(workdata, fd.detail.Length - 1);
                    // When pt and amount are both nonzero, a second record with "b" added to its
                    // ID is created. For example, a payment with amount 300, pt 100 and remain 500
                    // gives a first record of -300 with total 400, then a charge of +100 with
                    // total 500. In the charge branch, pt 1000 with amount 300 gives +1000 with
                    // total 800, then -300 with total 500.
                    if (pt != 0 && amount != 0)
                    {
                        switch (mode)
                        {
                            case 1:
                                str = "チャージ";
                                pay = pt;
                                break;
                            case 2:
                                str = "";
                                pay = -amount;
                                break;
                        }
                        remain += pay;

                        fitid = fitid + "b";
                        workdata = new FelicaDetail();
                        workdata.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                        workdata.accid = waonno.Substring(1);
                        workdata.acctype = FeliCa.CardType.WAON.ToString();
                        workdata.trntype = "";
                        workdata.postdate = postdt;
                        workdata.amount = pay;
                        workdata.total = remain;
                        workdata.fitid = fitid;
                        workdata.aname = "";
                        workdata.sic = "";
                        workdata.memo = postdt.ToString("HH:mm");
                        workdata.hinmei = str;
                        Array.Resize(ref fd.detail, fd.detail.Length + 1);
                        fd.detail.SetValue(workdata, fd.detail.Length - 1);

                        if (fd.balancedate < postdt.Date)
                        {
                            fd.balancedate = postdt.Date;
                        }
                    }
                }
            }
            if (fd.balancedate.Year == 1900)
            {
                fd.balancedate = DateTime.Today;
            }
            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }

        private bool MakeDataQuicpay(FelicaRawData fdata, out FelicaData fd)
        {
            // 詳しくは公開されていないので、
            // デバッグが大変できる気がしない
            string workno = "";
            // Builds the card number from CardNoData bytes 64 to 73 as five dash-separated groups
            // of four hex digits. The balance is fixed at 0 and the balance date at 2000-01-01.
            for (int i = 64; i <= 64 + 9; i += 2)
            {
                workno = workno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }


            fd = new FelicaData();
            fd.cardType = FeliCa.CardType.QUICPay;
            fd.cardNo = workno.Substring(1);
            fd.cardName = FeliCa.CardType.QUICPay.ToString();
            int y = 2000;
            int m = 1;
            int d = 1;
            fd.balance = 0;
            try
            {
                fd.balancedate = new DateTime(y, m, d);
            }
            catch
            {
                fd.balancedate = DateTime.Today;
            }

            fd.point = 0;
            fd.pointEnable = false;
            fd.detail = new FelicaDetail[0];

            string shop = "";
            // Walks six 16-byte records, the 96 bytes of the six detail blocks.
            for (int i = 0; i < 32 * 3; i += 16)
            {
                string telegram = "";
                string hinmei = "";
                string sic = "";

                bool valid = true;
                // The transaction amount is big-endian in bytes 13-15, and the upper nibble of
                // byte 4 chooses the type. Type 2 makes the amount negative, types 1 and 3 keep it
                // positive, and any other nibble skips the record.
                long remain = fdata.DetailData[i + 13] * 0x010000 + fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15];

                int reftype = fdata.DetailData[i + 4]/0x10;
                switch (reftype)
                {
                    case 2: //利用時
                        remain = -remain;
                        break;
                    case 3: //取消時
                        telegram = "取り消し";
                        break;
                    case 1: //追加時
                        telegram = "取り消し";
                        break;
                    default:
                        valid = false;
                        break;

                }

                if (valid)
                {
                    // Date bytes hold two decimal digits each, and their hex text is parsed as
                    // decimal. For example, 0x20 0x11 0x03 0x15 gives 2011-03-15. A nibble above 9
                    // makes int.Parse throw.
                    y = int.Parse(fdata.DetailData[i].ToString("X2") + fdata.DetailData[i + 1].ToString("X2"));
                    m = int.Parse(fdata.DetailData[i + 2].ToString("X2"));
                    d = int.Parse(fdata.DetailData[i + 3].ToString("X2"));

                    DateTime workdt = new DateTime(y, m, d);
                    DateTime postdt = workdt;
                    // The ID is the date, with the time always 00:00, followed by bytes 11-12 as a
                    // decimal number.
                    string fitid = postdt.ToString("yyyy/MM/dd HH:mm") + " " + (fdata.DetailData[i + 11] * 0x100+ fdata.DetailData[i + 12]).ToString();

                    FelicaDetail workdata = new FelicaDetail();
                    workdata.org = BitConverter.ToString(fdata.Idm).Replace("-","") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-","");
                    workdata.accid = workno.Substring(1);
                    workdata.acctype = FeliCa.CardType.QUICPay.ToString();
                    workdata.trntype = "";
                    workdata.postdate = postdt;
                    workdata.amount = remain;
                    workdata.total = 0;
                    workdata.fitid = fitid;
                    workdata.aname = "";
                    workdata.sic = sic;
                    workdata.memo = telegram;
                    workdata.hinmei = hinmei;
                    workdata.shop = shop;
                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(workdata, fd.detail.Length - 1);
                }
            }

            if (fd.detail.Length == 0)
            {
                return false;
            }
            else
            {
                return true;
            }

        }
        /// <summary>
        /// The reader is closed first and the library is disposed afterwards, also when closing
        /// fails.
        /// </summary>
        public void CloseFelica()
        {

            // ハンドルを閉じる
            if (!(this._FeliCaDllWrapperBasicClass.CloseReaderWriter()))
            {
                ErrorMsg += "Can't close reader writer.";
                this._FeliCaDllWrapperBasicClass.DisposeLibrary();
                return;
            }

            // ライブラリを終了する
            if (!(this._FeliCaDllWrapperBasicClass.DisposeLibrary()))
            {
                ErrorMsg = "Can't dispose library.";
                return;
            }
        }

        /// <summary>
        /// Polls the given system code and asks the card for up to 127 area and service codes. Idm
        /// and Pmm are the very arrays the native call fills, and udtCardInformation is replaced so
        /// that later GetData calls target this card. Returns true on failure, with ServiceList
        /// already empty.
        /// </summary>
        private bool GetServiceList(int systemcode, out byte[] Idm, out byte[] Pmm ,out int[] ServiceList)
        {
            bool blnReturn = true;
            
            StructurePolling udtPolling = new StructurePolling();

            // The system code is sent big-endian; for example, 65024 (0xFE00) becomes {0xFE,
            // 0x00}. A value above 0xFFFF makes Convert.ToByte throw an OverflowException.
            HandleContainer.gchSystemCode = GCHandle.Alloc(new byte[2] { System.Convert.ToByte((systemcode >> 8)), System.Convert.ToByte((systemcode & 0xFF)) }, GCHandleType.Pinned);
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();

            // タイムスロット(Polling命令のスロット、0, 1, 3, 7, 15)を指定する
            udtPolling.bytTimeSlot = 0;

            // 返値(カードのIDmとPMm)を受け取るバッファを用意する
            udtCardInformation = new StructureCardInformation();

            // These arrays are pinned below and their addresses are handed to the poll, so after
            // the call they hold the card's IDm and PMm.
            Idm = new byte[8];
            Pmm = new byte[8];
            ServiceList = new int[0];

            HandleContainer.gchCardIdm = GCHandle.Alloc(Idm, GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();

            HandleContainer.gchCardPmm = GCHandle.Alloc(Pmm, GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();


            StructureInputSearchServiceCode udtInputSearchServiceCode = new StructureInputSearchServiceCode();
            // Room for 127 codes of 2 bytes each, so each output buffer is 254 bytes.
            int servicebuffer = 127;
            udtInputSearchServiceCode.lngBufferSizeOfAreaCodes = (uint)servicebuffer;
            udtInputSearchServiceCode.lngBufferSizeOfServiceCodes = (uint)servicebuffer;
            udtInputSearchServiceCode.I16OffsetOfAreaServiceIndex = 0;

            StructureOutputSearchServiceCode udtOutputSearchServiceCode = new StructureOutputSearchServiceCode();

            //Pollingするカードのサービスコード
            byte[] bytAreaServiceCodes = new byte[2 * servicebuffer];
            HandleContainer.gchServiceCodeList = GCHandle.Alloc(bytAreaServiceCodes, GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrServiceCodeList = HandleContainer.gchServiceCodeList.AddrOfPinnedObject();

            //Pollingするカードのエリアコード
            HandleContainer.gchAreaCodeList = GCHandle.Alloc(new byte[2 * servicebuffer], GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrAreaCodeList = HandleContainer.gchAreaCodeList.AddrOfPinnedObject();

            HandleContainer.gchEndServiceCodeList = GCHandle.Alloc(new byte[2 * servicebuffer], GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrEndServiceCodeList = HandleContainer.gchEndServiceCodeList.AddrOfPinnedObject();


            if (!(_FeliCaDllWrapperBasicClass.PollingAndSearchServiceCode(ref udtPolling, ref udtInputSearchServiceCode, ref udtCardInformation, ref udtOutputSearchServiceCode)))
            {
                ErrorMsg += "Can't search service codes.";
                return blnReturn;
            }

            // Each service code is rebuilt little-endian from two bytes. For example, 0x8B 0x00
            // gives 139, which matches the way the table rows are written.
            ServiceList = new int[udtOutputSearchServiceCode.lngNumberOfServiceCodes];

            int i = 0;
            int j = 0;
            while (i < udtOutputSearchServiceCode.lngNumberOfServiceCodes*2)
            {
                ServiceList[j] = bytAreaServiceCodes[i] + bytAreaServiceCodes[i + 1] * 0x100;
                i += 2;
                j++;
            }

            return false;
        }



        /// <summary>
        /// Reads blockcount blocks, numbered from 0, from one service of the card last polled by
        /// GetServiceList or PollingFelicaLite. Each block is 16 bytes. Returns true on failure; the buffer is still
        /// returned, zero-filled.
        /// </summary>
        private bool GetData(int systemcode, int servicecode, int blockcount, out byte[] bytReadBlockData)
        {
            bool blnReturn = true;

            InputStructureReadBlockWithoutEncryption udtInputReadBlockWithoutEncryption = new InputStructureReadBlockWithoutEncryption();

            // 引数１：カードのIDmを指定する
            udtInputReadBlockWithoutEncryption.ptrCardIdm = udtCardInformation.ptrCardIdm;

            // 引数２：読み込むサービスコードの個数（１～１６個）を指定する
            udtInputReadBlockWithoutEncryption.bytNumberOfServices = 1;

            // 引数３：読み込むサービスコードリストを指定する
            if (HandleContainer.gchServiceCodeList.IsAllocated) HandleContainer.gchServiceCodeList.Free();
            // The service code is sent low byte first, the same order GetServiceList uses to read
            // codes back. For example, 2319 (0x090F) becomes {0x0F, 0x09}.
            HandleContainer.gchServiceCodeList = GCHandle.Alloc(new byte[] { System.Convert.ToByte((servicecode & 0xFF)), System.Convert.ToByte((servicecode / 0x100)) }, GCHandleType.Pinned);
            udtInputReadBlockWithoutEncryption.ptrServiceCodeList = HandleContainer.gchServiceCodeList.AddrOfPinnedObject();

            // 引数４：読み込むブロックの個数（１～１６個）を指定する
            udtInputReadBlockWithoutEncryption.bytNumberOfBlocks = (byte)blockcount;

            // 引数５：読み込むブロックリストを指定する
            byte[] bytBlockList = new byte[2*blockcount];
            // Each block list entry is two bytes, 0x80 followed by the block number, so blocks 0
            // to blockcount-1 are requested in order.
            for(int i=0; i<blockcount; i++){
                bytBlockList[i * 2] = 0x80;
                bytBlockList[i*2+1] = (byte)i;
            }
            // The pinned handles from the previous call are freed before new ones are made, so
            // repeated reads do not leave old buffers pinned in the same slots.
            if (HandleContainer.gchBlockList.IsAllocated) HandleContainer.gchBlockList.Free();
            HandleContainer.gchBlockList = GCHandle.Alloc(bytBlockList, GCHandleType.Pinned);
            udtInputReadBlockWithoutEncryption.ptrBlockList = HandleContainer.gchBlockList.AddrOfPinnedObject();


            // 戻り値を受け取るバッファを用意する

            OutputStructureReadBlockWithoutEncryption udtOutputReadBlockWithoutEncryption = new OutputStructureReadBlockWithoutEncryption();

            byte[] bytStatusFlag1 = new byte[1];
            byte[] bytStatusFlag2 = new byte[1];
            bytStatusFlag1[0] = 0;
            bytStatusFlag2[0] = 0;

            // 戻り値１：エラーフラグ１を受け取るバッファ
            if (HandleContainer.gchStatusFlag1.IsAllocated) HandleContainer.gchStatusFlag1.Free();
            HandleContainer.gchStatusFlag1 = GCHandle.Alloc(bytStatusFlag1, GCHandleType.Pinned);
            udtOutputReadBlockWithoutEncryption.ptrStatusFlag1 = HandleContainer.gchStatusFlag1.AddrOfPinnedObject();

            // 戻り値２：エラーフラグ２を受け取るバッファ
            if (HandleContainer.gchStatusFlag2.IsAllocated) HandleContainer.gchStatusFlag2.Free();
            HandleContainer.gchStatusFlag2 = GCHandle.Alloc(bytStatusFlag2, GCHandleType.Pinned);
            udtOutputReadBlockWithoutEncryption.ptrStatusFlag2 = HandleContainer.gchStatusFlag2.AddrOfPinnedObject();

            // 戻り値３：読み込んだブロック数を受け取るバッファ
            if (HandleContainer.gchResultNumberOfBlocks.IsAllocated) HandleContainer.gchResultNumberOfBlocks.Free();
            HandleContainer.gchResultNumberOfBlocks = GCHandle.Alloc(new byte[1], GCHandleType.Pinned);
            udtOutputReadBlockWithoutEncryption.ptrResultNumberOfBlocks = HandleContainer.gchResultNumberOfBlocks.AddrOfPinnedObject();

            // 戻り値４：読み込んだブロックデータの先頭ポインタを受け取るバッファ
            bytReadBlockData = new byte[16 * blockcount];
            if (HandleContainer.gchReadBlockData.IsAllocated) HandleContainer.gchReadBlockData.Free();
            HandleContainer.gchReadBlockData = GCHandle.Alloc(bytReadBlockData, GCHandleType.Pinned);
            udtOutputReadBlockWithoutEncryption.ptrBlockData = HandleContainer.gchReadBlockData.AddrOfPinnedObject();

            // ブロックデータを読む
            if (!(_FeliCaDllWrapperBasicClass.ReadBlockWithoutEncryption(ref udtInputReadBlockWithoutEncryption, ref udtOutputReadBlockWithoutEncryption)))
            {
                // Success depends only on the wrapper's return value. The two status flag bytes
                // are not examined.
                ErrorMsg += "Can't read blocks without encryption.";
                return blnReturn;
            }


            return false;
        }

        /// <summary>
        /// The member names become cardName and acctype text through ToString, so renaming a member
        /// changes the output text.
        /// </summary>
        public enum CardType
        {
            SFCard,
            Edy,
            nanaco,
            WAON,
            QUICPay,
            PASPY,
            CICA,
            SAPICA,
            RYUTO,
            passca,
            IruCa,
            NORUCA
        }

        /// <summary>
        /// The values are compared with the service codes that GetServiceList returns.
        /// MakeDataSuica names the card after the first code in the card's list that matches one of
        /// these members.
        /// </summary>
        private enum SFCardList
        {
            Suica = 0x1808,
            ICOCA = 0x1A48,
            TOICA = 0x1E08,
            PASMO = 0x1D0A,
            manaca = 0x9888,
            nimoca = 0x1F48,
            Kitaca = 0x2088,
            SUGOCA = 0x21C8,
            PiTaPa = 0x1B88,
            はやかけん = 0x2448,
            PASPY = 0xAF08,
            icsca = 0xBD48,
            SAPICA = 0xBA48,
            passca = 0x832C,
            IruCa = 0x3388
        }
    }
}
