/*
 * Drives a FeliCa reader/writer through a wrapper over a native control library and turns the
 * blocks read from a card into balance, point and history records. A caller runs init to load and
 * open the reader, polls for a card, reads, and finally calls CloseFelica. ReadFelica walks the
 * cardlist table, polls each new system code with GetServiceList, reads the matching services with
 * GetData, and hands the raw bytes to one MakeData decoder chosen by card type. GetData takes the
 * card IDm pointer from the udtCardInformation field that the last poll filled, so a read depends
 * on an earlier poll. Buffers given to the library are pinned through GCHandle slots in
 * HandleContainer; init, the polls, GetServiceList and GetData signal failure by returning true,
 * usually appending text to ErrorMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace mom10
{
    /// <summary>
    /// FeliCaカード読取用ラッパークラスです
    /// </summary>
    public class FeliCa
    {
        /// <summary>
        /// ラッパーDLLクラス
        /// </summary>
        private felica_dll_wrapper_basic _FeliCaDllWrapperBasicClass;

        /// <summary>
        /// カード情報を持つ意味不明な構造体
        /// </summary>
        private StructureCardInformation udtCardInformation;

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMsg = "";

        /// <summary>
        /// 日本国内で主に流通している各種カードの情報
        /// </summary>
        private FelicaCard[] cardlist = new FelicaCard[] {
            // SFCard
            new(CardType.SFCard, 0x0003, -1, 0, 0x008b, 1, 0x090f, 20, -1, 0),
            // 楽天Edy
            new(CardType.Edy, 0xfe00, 0x110b, 2, 0x1317, 1, 0x170f, 6, -1, 0),
            // nanaco
            new(CardType.nanaco, 0xfe00, 0x558b, 2, 0x5597, 1, 0x564f, 5, 0x560b, 2),
            // WAON
            new(CardType.WAON, 0xfe00, 0x67cf, 7, 0x6817, 1, 0x680b, 9, 0x684b, 3),
            // QUIC Pay
            new(CardType.QUICPay, 0xfe00, 0x35cb, 8, -1, 0, 0x360f, 6, -1, 0),
            // PASPY
            new(CardType.PASPY, 0x8592, -1, 0, 0x008b, 1, 0x090f, 20, -1, 0),
            // CI-CA
            new(CardType.CICA, 0x8157, -1, 0, 0x884b, 1, 0x898f, 20, -1, 0),
            // SAPICA
            new(CardType.SAPICA, 0x865e, -1, 0, 0x008b, 1, 0x090f, 20, -1, 0),
            // りゅーと
            new(CardType.RYUTO, 0x8b5d, -1, 0, 0x884b, 1, 0x898f, 20, -1, 0),
            // passca
            new(CardType.passca, 0x832c, -1, 0, 0x884b, 1, 0x898f, 20, -1, 0),
            // ICARD@IruCa
            new(CardType.IruCa, 0x80de, -1, 0, 0x008b, 1, 0x090f, 20, -1, 0),
            // NORUCA
            new(CardType.NORUCA, 0x8B43, -1, 0, 0x884b, 1, 0x898f, 20, -1, 0),
        };

        /// <summary>
        /// FeliCaカードの情報を持つ構造体
        /// </summary>
        private struct FelicaCard
        {
            /// <summary>
            /// カードの種類
            /// </summary>
            public CardType cardtype;
            /// <summary>
            /// システムコード
            /// </summary>
            public int systemcode;
            /// <summary>
            /// 1000番台（カード番号
            /// </summary>
            public int servicecodeCardno;
            /// <summary>
            /// 1000番台サイズ（ブロック数
            /// </summary>
            public int blocksizeCardno;
            /// <summary>
            /// 2000番台（残高
            /// </summary>
            public int servicecodeBalance;
            /// <summary>
            /// 2000番台サイズ（ブロック数
            /// </summary>
            public int blocksizeBalance;
            /// <summary>
            /// 3000番台（利用履歴
            /// </summary>
            public int servicecodeDetail;
            /// <summary>
            /// 3000番台サイズ（ブロック数
            /// </summary>
            public int blocksizeDetail;
            /// <summary>
            /// 5000番台（ポイント）
            /// </summary>
            public int servicecodePoint;
            /// <summary>
            /// 5000番台サイズ(ブロック数)
            /// </summary>
            public int blocksizePoint;

            /// <summary>
            /// Arguments follow the field order: system code, then a service code and block count
            /// for card number, balance, history and points. In cardlist a service code of -1
            /// paired with a block count of 0 marks an area the card type lacks. ReadFelica skips
            /// an area only by its block count, so the 0 is what keeps it from being read. For
            /// example the SFCard row reads one balance block from 0x008b and twenty 16-byte
            /// history blocks from 0x090f.
            /// </summary>
            public FelicaCard(CardType cardtype, int systemcode, int servicecodeCardno, int blocksizeCardno, int servicecodeBalance, int blocksizeBalance, int servicecodeDetail, int blocksizeDetail, int servicecodePoint, int blocksizePoint)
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
        /// FeliCaカードの種類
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
            NORUCA,
        }

        /// <summary>
        /// SFCardサービスコード定義
        /// </summary>
        private enum SFCardList
        {
            /// <summary>
            /// Suica
            /// </summary>
            Suica = 0x1808,
            /// <summary>
            /// ICOCA
            /// </summary>
            ICOCA = 0x1a48,
            /// <summary>
            /// TOICA
            /// </summary>
            TOICA = 0x1E08,
            /// <summary>
            /// PASMO
            /// </summary>
            PASMO = 0x1d0a,
            /// <summary>
            /// manaca
            /// </summary>
            manaca = 0x9888,
            /// <summary>
            /// nimoca
            /// </summary>
            nimoca = 0x1f48,
            /// <summary>
            /// Kitaca
            /// </summary>
            Kitaca = 0x2088,
            /// <summary>
            /// SUGOCA
            /// </summary>
            SUGOCA = 0x21c8,
            /// <summary>
            /// PiTaPa
            /// </summary>
            PiTaPa = 0x1b88,
            /// <summary>
            /// はやかけん
            /// </summary>
            はやかけん = 0x2448,
            /// <summary>
            /// PASPY
            /// </summary>
            PASPY = 0xaf08,
            /// <summary>
            /// icsca
            /// </summary>
            icsca = 0xbd48,
            /// <summary>
            /// SAPICA
            /// </summary>
            SAPICA = 0xba48,
            /// <summary>
            /// passca
            /// </summary>
            passca = 0x832c,
            /// <summary>
            /// MakeDataSuica walks the card's service list and gives the card the name of the first
            /// service code that equals a value in this enum, via Enum.GetName, so the member's
            /// spelling is the name callers see.
            /// </summary>
            IruCa = 0x3388,
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FeliCa()
        {
            // Takes the wrapper object exposed by M10 instead of building one, so init, the polls
            // and the reads all act on whatever library and reader state that object holds.
            _FeliCaDllWrapperBasicClass = M10.FeliCaDllWrapperBasicClass;
        }

        /// <summary>
        /// FeliCaカード関連DLLの初期化
        /// </summary>
        /// <returns></returns>
        public bool init()
        {
            // Returns false on success and true on any failure, so callers treat true as an error
            // and read ErrorMsg for the reason.
            try
            {
                // ret stays true and is returned from every early failure exit. The library path
                // joins M10.m10d.SysPath, a DLL folder, x64 or x86 chosen by
                // Environment.Is64BitProcess, and rw.dll, so a 64-bit process loads the x64 build.
                bool ret = true;

                // ReaderWriterControlProgram ファイル パス名
                String strReaderWriterControlProgramFilePath = M10.m10d.SysPath + @"\DLL\" + ((Environment.Is64BitProcess ? "x64" : "x86")) + @"\rw.dll";

                // 1番目の関数
                // ReaderWriterControlProgram ファイル パス名の設定
                if (!(_FeliCaDllWrapperBasicClass.SetReaderWriterControlLibrary(strReaderWriterControlProgramFilePath)))
                {
                    // ErrorMsg is appended to rather than replaced, so messages left by earlier
                    // calls on the same instance stay in front of this one.
                    this.ErrorMsg += "Can't Set library file name.(" + strReaderWriterControlProgramFilePath + ")";
                    return ret;
                }

                // 2番目の関数
                // ReaderWriterControlProgram(ReaderWriter.ocx)の初期化
                if (!(_FeliCaDllWrapperBasicClass.InitializeLibrary()))
                {
                    this.ErrorMsg += "Can't initialize library.(" + strReaderWriterControlProgramFilePath + ")";
                    return ret;
                }

                // 3番目の関数
                // リーダ/ライタのオープン(引数：自動捜索)
                StructureOpenReaderWriterModeWithoutEncryption udtOpenReaderWriterMode = new();
                // Automatic port search is tried first; only when it fails is an explicit open on
                // port USB0 attempted, with the baud rate left at 0.
                if (!(_FeliCaDllWrapperBasicClass.OpenReaderWriterAuto()))
                {
                    // オートじゃダメなら、USBを試す
                    udtOpenReaderWriterMode.strPortName = "USB0";
                    udtOpenReaderWriterMode.lngBaudRate = 0;
                    // If this explicit USB0 open also fails, init appends a message and returns
                    // true.
                    if (!(_FeliCaDllWrapperBasicClass.OpenReaderWriterWithoutEncryption(ref udtOpenReaderWriterMode)))
                    {
                        this.ErrorMsg += "Can't open reader writer.";
                        return ret;
                    }
                }
            }
            catch (Exception ex)
            {
                // 4番目の関数
                // ReaderWriterControlProgram(ReaderWriter.ocx)の終了
                try
                {
                    // Any exception from the steps above lands here. The library is disposed
                    // before reporting, and a failed dispose replaces ErrorMsg entirely with both
                    // messages instead of appending.
                    if (!(_FeliCaDllWrapperBasicClass.DisposeLibrary()))
                    {
                        this.ErrorMsg = "Can't dispose library.\n" + ex.ToString();
                        return true;
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                }
                // Reached when DisposeLibrary succeeded or threw; an exception from the dispose is
                // swallowed above so the original exception text is still appended here, and init
                // reports failure.
                this.ErrorMsg += ex.ToString();
                return true;
            }
            // The only success exit: all three steps returned true without throwing.
            return false;
        }

        /// <summary>
        /// DLL同士の通信が生きている（うまく初期化された）かを確認
        /// </summary>
        /// <returns></returns>
        public bool ChekOpenFelica()
        {
            // Like init, this returns true on failure and false only when the reader is alive, its
            // port is open and its mode could be read.
            bool ret = true;

            // 5番目の関数
            // リーダ/ライタの通信が生きている(ILLEGAL_PARAMETERではない)かを調べる
            bool blnOpenOrNot = false;
            // The query reports on two channels: the return value says whether the query itself
            // worked, and blnOpenOrNot says whether the reader is alive. Each gets its own
            // message.
            if (!(_FeliCaDllWrapperBasicClass.ReaderWriterIsAlive(ref blnOpenOrNot)))
            {
                this.ErrorMsg += "Can't check reader writer. (alive or not alive)";
                return ret;
            }
            else if (!(blnOpenOrNot))
            {
                this.ErrorMsg += "Reader writer is not alive.";
                return ret;
            }
            // 6番目の関数
            // リーダ/ライタのポートが開かれているかを調べる
            blnOpenOrNot = false;
            // The flag variable was reset to false before this call, so a true left from the alive
            // check cannot pass the open test.
            if (!(_FeliCaDllWrapperBasicClass.ReaderWriterIsOpen(ref blnOpenOrNot)))
            {
                this.ErrorMsg += "Can't check reader writer. (open or not open)";
                return ret;
            }
            else if (!(blnOpenOrNot))
            {
                this.ErrorMsg += "Reader writer is not open.";
                return ret;
            }

            // 7番目の関数
            // リーダ/ライタのモードを取得(ポート名、ボーレート、暗号化)
            StructureReaderWriterMode udtReadMode = new();
            // The port name starts as 256 spaces and the baud rate and encryption mode as 0 before
            // GetReaderWriteMode fills the structure.
            udtReadMode.strPortName = new String(' ', 256);
            udtReadMode.lngBaudRate = 0;
            udtReadMode.bytEncryptionMode = 0;

            // 暗号化キーAの読込
            byte[] bytKeyA = new byte[8];
            // The two 8-byte key buffers are pinned so their addresses stay fixed while the
            // library writes into them; the handles go into HandleContainer slots rather than
            // locals.
            HandleContainer.gchKar = System.Runtime.InteropServices.GCHandle.Alloc(bytKeyA, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtReadMode.ptrKar = HandleContainer.gchKar.AddrOfPinnedObject();

            // 暗号化キーBの読込
            byte[] bytKeyB = new byte[8];
            HandleContainer.gchKbr = System.Runtime.InteropServices.GCHandle.Alloc(bytKeyB, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtReadMode.ptrKbr = HandleContainer.gchKbr.AddrOfPinnedObject();

            // リーダ/ライタのモードを取得
            if (!(_FeliCaDllWrapperBasicClass.GetReaderWriteMode(ref udtReadMode)))
            {
                this.ErrorMsg += "Can't get reader writer mode.";
                return ret;
            }

            // Success only after all three queries passed; the mode values read into the local
            // udtReadMode are not returned to the caller.
            return false;
        }

        /// <summary>
        /// FeliCaカードの検出
        /// </summary>
        /// <returns></returns>
        public bool PollingFelicaLite()
        {
            // 1番目の関数
            // LOOP時の定義
            StructurePolling udtPolling = new();
            // The system code is sent high byte first, so 0x88, 0xb4 polls for system code 0x88B4,
            // the same code ReadFelicaLite reads from.
            byte[] bytSystemCode = new byte[2] { 0x88, 0xb4 };
            HandleContainer.gchSystemCode = System.Runtime.InteropServices.GCHandle.Alloc(bytSystemCode, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();
            udtPolling.bytTimeSlot = 0;

            // Fills the udtCardInformation field, not a local, so the IDm pointer set here is the
            // one GetData passes to the library when ReadFelicaLite runs next.
            udtCardInformation = new();
            byte[] bytCardIdm = new byte[8];
            byte[] bytCardPmm = new byte[8];
            // IDm and PMm are 8 bytes each; the arrays are pinned so the library can write the
            // card's identifiers into them through the stored pointers.
            HandleContainer.gchCardIdm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardIdm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();
            HandleContainer.gchCardPmm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardPmm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();

            // 2番目の関数
            // LOOP開始
            byte bytNumberOfCardsFound = 0;
            bool ret = false;
            // The card count written into bytNumberOfCardsFound is not inspected; only the call's
            // own success decides the result, and a failed poll returns true.
            if (!(this._FeliCaDllWrapperBasicClass.PollingAndGetCardInformation(ref udtPolling, ref bytNumberOfCardsFound, ref udtCardInformation)))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// FeliCaカードの検出
        /// </summary>
        /// <returns></returns>
        public bool PollingFelica()
        {
            // 1番目の関数
            // LOOP時の定義
            StructurePolling udtPolling = new();
            // 0xFF 0xFF is the FeliCa wildcard system code, so this poll accepts a card of any
            // system.
            byte[] bytSystemCode = new byte[2] { 0xff, 0xff };
            HandleContainer.gchSystemCode = System.Runtime.InteropServices.GCHandle.Alloc(bytSystemCode, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();
            udtPolling.bytTimeSlot = 0;

            // Here the card information is a local that hides the field of the same name, so this
            // poll leaves the udtCardInformation field that GetData reads unchanged.
            StructureCardInformation udtCardInformation = new();
            byte[] bytCardIdm = new byte[8];
            byte[] bytCardPmm = new byte[8];
            HandleContainer.gchCardIdm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardIdm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();
            HandleContainer.gchCardPmm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardPmm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();

            // 2番目の関数
            // LOOP開始
            byte bytNumberOfCardsFound = 0;
            bool ret = false;
            // Returns true when polling fails and false when the library call succeeds, whatever
            // number of cards it reports.
            if (!(this._FeliCaDllWrapperBasicClass.PollingAndGetCardInformation(ref udtPolling, ref bytNumberOfCardsFound, ref udtCardInformation)))
            {
                ret = true;
            }
            return ret;
        }
        /// <summary>
        /// FeliCaカードの検出
        /// </summary>
        /// <returns></returns>
        public int ReadFelicaLite(out List<FelicaData> felicaDatas, bool logmode = false)
        {
            // Idm and Pmm are fresh 8-byte arrays that no poll fills here; the read relies on the
            // udtCardInformation field left by an earlier PollingFelicaLite or GetServiceList.
            byte[] Idm = new byte[8];
            byte[] Pmm = new byte[8];
            // System code 0x88B4, service 0x0009 and 14 blocks, so GetData asks for blocks 0 to 13
            // and returns 14 × 16 = 224 bytes.
            int systemcode = 0x88B4;
            int servicecode = 0x0009;
            int blockcount = 14;
            int result = 0;

            // felicaDatas is returned empty; the block data goes only into the local fdata.
            felicaDatas = new List<FelicaData>();
            FelicaRawData fdata = new();
            fdata.Idm = Idm;
            fdata.Pmm = Pmm;

            byte[] bytReadBlockData;
            // GetData returns true on failure, so result becomes 1 when the read fails and stays 0
            // when it succeeds.
            if (GetData(systemcode, servicecode, blockcount, out bytReadBlockData))
                result = 1;
            fdata.CardNoData = bytReadBlockData;

            return result;
        }
        /// <summary>
        /// FeliCaカードの検出
        /// </summary>
        /// <returns></returns>
        public int ReadFelica(out List<FelicaData> felicaDatas, bool logmode = false)
        {
            byte[] Idm = new byte[8];
            byte[] Pmm = new byte[8];
            // ServiceList, Idm and Pmm are replaced whenever the system code changes.
            // lastsystemcode starts at 0, which differs from every system code in cardlist, so the
            // first entry always polls.
            int[] ServiceList = Array.Empty<int>();
            int lastsystemcode = 0;
            int result = 0;
            bool error = false;

            felicaDatas = new List<FelicaData>();
            // cardlist is walked in order, and the four rows with system code 0xfe00 sit next to
            // each other, so they share one poll and one service list.
            foreach (FelicaCard fcard in this.cardlist)
            {
                // A new poll happens only when this entry's system code differs from the previous
                // entry's; a code seen earlier but not adjacent would poll again.
                if (lastsystemcode != fcard.systemcode)
                {
                    lastsystemcode = fcard.systemcode;
                    // GetServiceList's own result is ignored; on failure it leaves ServiceList
                    // empty, and the inner loop then finds no match for this entry.
                    GetServiceList(lastsystemcode, out Idm, out Pmm, out ServiceList);
                    // error is set whenever a poll returned any service codes; it matters only at
                    // the end, to pick -1 rather than -2 when no card produced a record.
                    if (ServiceList.Length > 0)
                        error = true;

                }
                // The first listed service code equal to any of the entry's four codes triggers a
                // full read of that entry. The -1 codes never match, because a code built from two
                // unsigned bytes is never negative.
                for (int i = 0; i < ServiceList.Length; i++)
                {
                    if (fcard.servicecodeCardno == ServiceList[i] || fcard.servicecodeBalance == ServiceList[i] || fcard.servicecodeDetail == ServiceList[i] || fcard.servicecodePoint == ServiceList[i])
                    {
                        // One fdata per matched entry; Idm, Pmm and serviceList are the arrays
                        // from the latest poll, shared with other entries of the same system code.
                        FelicaRawData fdata = new();
                        fdata.cardtype = fcard.cardtype;
                        fdata.serviceList = ServiceList;
                        fdata.Idm = Idm;
                        fdata.Pmm = Pmm;

                        byte[] bytReadBlockData;

                        // Each area is read only when its block count is positive. A failing
                        // GetData breaks out of the service loop, so this entry yields no record
                        // and the next cardlist entry is tried.
                        if (fcard.blocksizeCardno > 0)
                        {
                            if (GetData(lastsystemcode, fcard.servicecodeCardno, fcard.blocksizeCardno, out bytReadBlockData))
                                break;
                            fdata.CardNoData = bytReadBlockData;
                        }
                        if (fcard.blocksizeBalance > 0)
                        {
                            if (GetData(lastsystemcode, fcard.servicecodeBalance, fcard.blocksizeBalance, out bytReadBlockData))
                                break;
                            fdata.BalanceData = bytReadBlockData;
                        }
                        if (fcard.blocksizeDetail > 0)
                        {
                            if (GetData(lastsystemcode, fcard.servicecodeDetail, fcard.blocksizeDetail, out bytReadBlockData))
                                break;
                            fdata.DetailData = bytReadBlockData;
                        }
                        if (fcard.blocksizePoint > 0)
                        {
                            if (GetData(lastsystemcode, fcard.servicecodePoint, fcard.blocksizePoint, out bytReadBlockData))
                                break;
                            fdata.PointData = bytReadBlockData;
                        }
                        // With logmode set the raw fdata goes to M10.WriteDebugXlog before
                        // decoding, so the log holds the bytes even when the decoder adds no
                        // record.
                        if (logmode)
                            M10.WriteDebugXlog("mom10felica.log", fdata);
                        FelicaData fd;
                        // Each decoder returns true only when it built at least one history entry,
                        // and only then is the record added. Several transit types share
                        // MakeDataSuica, and four others share MakeDataBUSFORM with their own
                        // multiplier, name and area code.
                        switch (fdata.cardtype)
                        {
                            case CardType.Edy:
                                if (MakeDataEdy(fdata, out fd))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.nanaco:
                                if (MakeDataNanaco(fdata, out fd))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.SFCard:
                            case CardType.PASPY:
                            case CardType.SAPICA:
                            case CardType.IruCa:
                                if (MakeDataSuica(fdata, out fd))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.WAON:
                                if (MakeDataWaon(fdata, out fd))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.QUICPay:
                                if (MakeDataQuicpay(fdata, out fd))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.CICA:
                                // For CICA every amount is multiplied by 10 and stations are
                                // looked up with area code 8157; the other three BUSFORM cards use
                                // multiplier 1 and area code 32767.
                                if (MakeDataBUSFORM(fdata, out fd, 10, CardType.CICA, "CI-CA", "奈良交通", 8157))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.RYUTO:
                                if (MakeDataBUSFORM(fdata, out fd, 1, CardType.RYUTO, "りゅーと", "新潟交通", 32767))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.passca:
                                if (MakeDataBUSFORM(fdata, out fd, 1, CardType.passca, "passca", "富山ライトレール", 32767))
                                    felicaDatas.Add(fd);
                                break;
                            case CardType.NORUCA:
                                if (MakeDataBUSFORM(fdata, out fd, 1, CardType.NORUCA, "NORUCA", "福島交通", 32767))
                                    felicaDatas.Add(fd);
                                break;
                        }
                        // After one matched service the loop stops, so each cardlist entry is read
                        // at most once per ReadFelica call.
                        break;
                    }
                }
            }

            // result is the record count; with none it is -1 if any poll returned services and -2
            // if none did. With no card present every poll fails, all lists stay empty, and the
            // result is -2.
            result  = felicaDatas.Count;
            if (result == 0)
            {
                if (error)
                    result = -1;
                else
                    result = -2;
            }
            return result;
        }
        /// <summary>
        /// 楽天Edyカード
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        private bool MakeDataEdy(FelicaRawData fdata, out FelicaData fd)
        {
            // Card number is bytes 2 to 9 of the card-number block as four groups of four hex
            // digits joined by spaces; bytes 12 34 56 78 9A BC DE F0 give 1234 5678 9ABC DEF0 once
            // the leading space is cut.
            string cardno = "";
            for (int i = 2; i <= 9; i += 2)
            {
                cardno = cardno + " " + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }
            fd = new();
            fd.cardType = CardType.Edy;
            fd.cardNo = cardno.Substring(1);
            fd.cardName = CardType.Edy.ToString();
            // Balance is the first four bytes of the balance block, least significant first: 10 27
            // 00 00 gives 0x2710 = 10000.
            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x10000 * 0x100;
            try
            {
                // Balance date comes from bytes 4 and 5 of the first history record, whose top 15
                // bits count days from 2000-01-01; a value DateTime rejects falls back to today.
                fd.balancedate = new DateTime(2000, 1, 1).AddDays((fdata.DetailData[4] * 0x100 + fdata.DetailData[5]) / 2);
            }
            catch (Exception)
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;

            fd.detail = Array.Empty<FelicaDetail>();

            // Six 16-byte history records are decoded (i = 0 to 80), matching the six history
            // blocks in this card's cardlist row; byte 0 picks the kind and unknown kinds are
            // skipped.
            for (int i = 0; i < 96; i += 16)
            {
                bool getdata = false;
                // Amount is bytes 8 to 11, most significant first. Kind 0x20 turns it negative;
                // kinds 0x02, 0x04 and 0x08 keep it positive, the last two adding a label.
                long money = fdata.DetailData[i + 8] * 0x10000 * 0x100 + fdata.DetailData[i + 9] * 0x10000 + fdata.DetailData[i + 10] * 0x100 + fdata.DetailData[i + 11];
                string hinmei = "";
                switch (fdata.DetailData[i + 0])
                {
                    case 0x20:
                        money = -money;
                        getdata = true;
                        break;
                    case 0x02:
                        getdata = true;
                        break;
                    case 0x04:
                        hinmei = "Edyギフト";
                        getdata = true;
                        break;
                    case 0x08:
                        hinmei = "リカバリ";
                        getdata = true;
                        break;
                    default:
                        break;
                }
                if (getdata)
                {
                    // 0x00:引き継ぎ
                    // 0x02:Edy使用
                    long balance = fdata.DetailData[i + 12] * 0x10000 * 0x100 + fdata.DetailData[i + 13] * 0x10000 + fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15];

                    // Bytes 4 to 7 hold a 32-bit time stamp: the top 15 bits are days since
                    // 2000-01-01 and the low 17 bits seconds into that day. For 1F 40 01 2C, days
                    // = 0x1F40 / 2 = 4000 and seconds = 0x0012C = 300, i.e. 00:05:00. The sequence
                    // number is bytes 2 and 3.
                    int seqno = fdata.DetailData[i + 2] * 0x100 + fdata.DetailData[i + 3];
                    int postdays = (fdata.DetailData[i + 4] * 0x100 + fdata.DetailData[i + 5]) / 2;
                    int postseconds = (fdata.DetailData[i + 5] * 0x10000 + fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7]) & 0x0001FFFF;

                    DateTime dt = new DateTime(2000, 1, 1);
                    dt = dt.AddDays(postdays);
                    DateTime postdt = dt.AddSeconds(postseconds);
                    string postdatestr = postdt.ToString("yyyy/MM/dd HH:mm:ss");
                    // fitid joins the formatted time and the sequence number as four hex digits,
                    // so two records in the same second still get different ids.
                    string fitid = postdatestr + "-" + seqno.ToString("X4");

                    FelicaDetail fdetail = new();
                    // org is IDm and PMm as hex without separators, joined by a dash; every
                    // decoder builds it the same way.
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    fdetail.accid = cardno;
                    fdetail.acctype = "Edy";
                    fdetail.trntype = "";
                    fdetail.postdate = postdt;
                    fdetail.amount = money;
                    fdetail.total = balance;
                    fdetail.fitid = fitid;
                    fdetail.aname = "";
                    fdetail.sic = "";
                    // memo is the time of day followed directly by any kind label, with no space
                    // between.
                    fdetail.memo = postdt.ToString("HH:mm:ss") + hinmei;

                    // The detail array grows by one element per accepted record, keeping the
                    // card's record order.
                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                }
            }

            // True only when at least one record was accepted, which is what lets ReadFelica add
            // this card.
            return fd.detail.Length != 0;
        }
        /// <summary>
        /// nanacoカード
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        private bool MakeDataNanaco(FelicaRawData fdata, out FelicaData fd)
        {
            string cardno = "";
            // Card number is bytes 0 to 7 of the card-number block, four groups of four hex digits
            // joined by dashes.
            for (int i = 0; i <= 7; i += 2)
            {
                cardno = cardno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }
            cardno = cardno.Substring(1);
            fd = new();
            fd.cardType = CardType.nanaco;
            fd.cardNo = cardno;
            fd.cardName = CardType.nanaco.ToString();
            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x10000 * 0x100;
            // 1900-01-01 marks that no record has been dated yet; each record moves it forward to
            // its own date, and if it is still in 1900 at the end it becomes today.
            fd.balancedate = new DateTime(1900, 1, 1);
            // Points add two 24-bit values, each most significant first: bytes 16 to 18 and bytes
            // 21 to 23. For 00 01 F4 and 00 00 0A the sum is 500 + 10 = 510.
            fd.point = fdata.PointData[18] + fdata.PointData[17] * 0x100 + fdata.PointData[16] * 0x10000 + fdata.PointData[23] + fdata.PointData[22] * 0x100 + fdata.PointData[21] * 0x10000;
            fd.pointEnable = true;

            fd.detail = Array.Empty<FelicaDetail>();

            // Five 16-byte records (i = 0 to 64); byte 0 is the kind, only the kinds listed below
            // make a record, and 0x47 makes the amount negative.
            for (int i = 0; i < 80; i += 16)
            {
                // Amount is bytes 1 to 4, most significant first; the balance after it is read the
                // same way from bytes 5 to 8.
                long money = fdata.DetailData[i + 1] * 0x10000 * 0x100 + fdata.DetailData[i + 2] * 0x10000 + fdata.DetailData[i + 3] * 0x100 + fdata.DetailData[i + 4];
                string hinmei = "";
                bool getdata = true;

                switch (fdata.DetailData[i + 0])
                {
                    case 0x47:
                        money = -money;
                        break;
                    case 0x35:
                        hinmei = "引き継ぎ";
                        break;
                    case 0x5c:
                        hinmei = "ギフト";
                        break;
                    case 0x6f:
                    case 0x70:
                        hinmei = "チャージ";
                        break;
                    case 0x73:
                        hinmei = "クレジットチャージ";
                        break;
                    case 0x74:
                        hinmei = "チャージ/預り分反映";
                        break;
                    case 0x77:
                        hinmei = "オートチャージ";
                        break;
                    case 0x83:
                    case 0x85:
                        hinmei = "ポイント交換";
                        break;
                    default:
                        getdata = false;
                        break;
                }
                if (getdata)
                {
                    // Bytes 9 to 12 pack year offset (11 bits), month (4), day (5), hour (5) and
                    // minute (6). The sum binds before the shift, so the year is (byte9 × 256 +
                    // byte10) >> 5. For 02 A6 E2 5E: 0x02A6 >> 5 = 21 gives 2021, (0xA6 & 0x1E) /
                    // 2 = 3, 0xE2 >> 4 = 14, and 0xE25E & 0x7FF = 606 gives hour 9 and minute 30.
                    int year = (fdata.DetailData[i + 9] * 0x100 + fdata.DetailData[i + 10] >> 5) + 2000;
                    int month = (fdata.DetailData[i + 10] & 0x1e) / 2;
                    int day = ((fdata.DetailData[i + 10] & 0x01) * 0x100 + fdata.DetailData[i + 11]) >> 4;
                    long balance = fdata.DetailData[i + 5] * 0x10000 * 0x100 + fdata.DetailData[i + 6] * 0x10000 + fdata.DetailData[i + 7] * 0x100 + fdata.DetailData[i + 8];

                    // The sequence number is bytes 13 and 14; with the invariant-culture time
                    // string it forms fitid.
                    int seqno = fdata.DetailData[i + 13] * 0x100 + fdata.DetailData[i + 14];
                    int posttime = ((fdata.DetailData[i + 11] * 0x100) + fdata.DetailData[i + 12]) & 0x7ff;
                    DateTime dt = new DateTime(year, month, day);
                    dt = dt.AddHours(posttime >> 6);
                    DateTime postdt = dt.AddMinutes(posttime & 0x3F); ;
                    string postdatestr = postdt.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    string fitid = postdatestr + "-" + seqno.ToString("X4");

                    FelicaDetail fdetail = new();
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    fdetail.accid = cardno;
                    fdetail.acctype = CardType.nanaco.ToString();
                    fdetail.trntype = "";
                    fdetail.postdate = postdt;
                    fdetail.amount = money;
                    fdetail.total = balance;
                    fdetail.fitid = fitid;
                    fdetail.aname = "";
                    fdetail.sic = "";
                    fdetail.memo = postdt.ToString("HH:mm");
                    fdetail.hinmei = hinmei;

                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                    // balancedate keeps the latest record date, without the time.
                    if (fd.balancedate < postdt.Date)
                        fd.balancedate = postdt.Date;
                }
            }
            if (fd.balancedate.Year == 1900)
                fd.balancedate = DateTime.Today;


            return fd.detail.Length != 0;
        }
        /// <summary>
        /// Edy、nanaco以外のカード
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        private bool MakeDataSuica(FelicaRawData fdata, out FelicaData fd)
        {
            // モバイルネクサスの利用履歴を参考に作りました

            // 未確認ネタ(たぶんOKです。。。)
            // 在来線のIC運賃が正しくない場合がある。
            // 切符(Suica等が付以外)未対応

            M10.m10d.OpenEmoneyDB();

            // The emoney database opened above stays open while records are decoded, because
            // station and shop names are looked up there. Card number is the 8-byte IDm as 16 hex
            // digits.
            string cardno = "";
            for (int i = 0; i <= 7; i++)
            {
                cardno += fdata.Idm[i].ToString("X2");
            }
            fd = new();
            fd.cardType = CardType.SFCard;
            fd.cardNo = cardno;
            fd.cardName = CardType.SFCard.ToString();
            // cardName starts as the generic SFCard name and is replaced by the SFCardList member
            // of the first listed service code that has one; acctype on each record stays SFCard.
            foreach (int i in fdata.serviceList)
            {
                if (Enum.IsDefined(typeof(SFCardList), i))
                {
                    fd.cardName = Enum.GetName(typeof(SFCardList), i)!;
                    break;
                }
            }

            int year, month, day;
            // Header balance date comes from bytes 4 and 5 of the first history record: year
            // offset in the top 7 bits, month in the next 4, day in the low 5. For 2A 6E: 0x2A / 2
            // = 21 gives 2021, (0x2A6E & 0x1E0) >> 5 = 3 and 0x6E & 0x1F = 14, so 2021-03-14.
            year = (fdata.DetailData[4] / 2) + 2000;
            month = ((fdata.DetailData[4] * 0x100 + fdata.DetailData[5]) & 0x01E0) >> 5;
            day = (fdata.DetailData[5] & 0x1F);
            // A month or day of 0, as in an all-zero record, is raised to 1 so the DateTime
            // constructor accepts it; other invalid dates fall back to today in the catch.
            if (month == 0)
                month = 1;
            if (day == 0)
                day = 1;

            // Balance is bytes 11 and 12 of the balance block, low byte first.
            fd.balance = fdata.BalanceData[11] + fdata.BalanceData[12] * 0x100;
            try
            {
                fd.balancedate = new DateTime(year, month, day);
            }
            catch (Exception)
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;

            fd.detail = Array.Empty<FelicaDetail>();

            // Nineteen records are decoded (i = 0 to 288), one fewer than the 20 history blocks
            // read, because each record's amount needs the balance stored in the following, older
            // record at i + 16.
            for (int i = 0; i < 304; i += 16)
            {
                string place = "";
                string shop = "";
                string hinmei = "";
                string bikou = "";
                bool getdata = true;
                bool hanbai = false;
                int matubi = 0;

                // Byte 0 is kept as the terminal code and byte 1 as the process code; the switch
                // groups process codes and drops unlisted ones.
                int termcode = fdata.DetailData[i + 0];
                int procno = fdata.DetailData[i + 1];
                switch (fdata.DetailData[i + 1])
                {
                    case 0x01:
                    case 0x03:
                    case 0x10:
                    case 0x13:
                    case 0x23:  // チャージ
                        break;
                    case 0x02:
                    case 0x07:
                    case 0x14:
                    case 0x15:
                    case 0x1f:
                    case 0x48:
                    case 0x49:
                        // A true hanbai keeps a shop terminal's unmatched lookup from being
                        // labelled as a sale further down.
                        hanbai = true;
                        break;
                    case 0x4a:  // 入場
                        hanbai = true;
                        break;
                    case 0x04:
                    case 0x05:
                    case 0x06:
                    case 0x08:
                    case 0x84:  // 精算
                    case 0x85:  // 精算
                        break;
                    case 0x0d:
                    case 0x0f:
                        break;
                    case 0x46:  // ビューカード
                    case 0x4b:
                    case 0xc6:  // ビューカード
                    case 0xc7:  // ビューカード
                    case 0xcb:  // ビューカード
                        // For these codes bikou is bytes 0, 8, 9 and 15 as hex, stored in the
                        // record's sic field.
                        bikou = fdata.DetailData[i + 0].ToString("X2") + fdata.DetailData[i + 8].ToString("X2") + fdata.DetailData[i + 9].ToString("X2") + fdata.DetailData[i + 15].ToString("X2");
                        break;
                    default:
                        getdata = false;
                        break;
                }
                if (getdata)
                {
                    // Record date uses the same 7/4/5-bit layout as the header date.
                    year = (fdata.DetailData[i + 4] / 2) + 2000;
                    month = ((fdata.DetailData[i + 4] * 0x100 + fdata.DetailData[i + 5]) & 0x01E0) >> 5;
                    day = (fdata.DetailData[i + 5] & 0x1F);

                    // balance here is bytes 12 to 14, most significant first, and is used only as
                    // six hex digits in fitid; the stored total is prmoney.
                    int balance = fdata.DetailData[i + 12] * 0x010000 + fdata.DetailData[i + 13] * 0x100 + fdata.DetailData[i + 14];
                    int seqno = fdata.DetailData[i + 7] * 0x100 + fdata.DetailData[i + 6];
                    DateTime postdate = new DateTime(year, month, day);
                    // prmoney is this record's balance from bytes 10 and 11, low byte first, and
                    // nowmoney the same field of the next record. The amount is their difference:
                    // 1000 after a record showing 1200 gives 1000 - 1200 = -200.
                    long prmoney = fdata.DetailData[i + 10] + fdata.DetailData[i + 11] * 0x100;
                    long nowmoney = fdata.DetailData[i + 10 + 16] + fdata.DetailData[i + 11 + 16] * 0x100;
                    long money = prmoney - nowmoney;
                    // fitid is the date plus the six-digit hex balance, so two records on one day
                    // differ as long as their bytes 12 to 14 differ.
                    string fitid = postdate.ToString("yyyy/MM/dd ") + balance.ToString("X6");
                    DataTable dtable;
                    int route;
                    int idx = 0;
                    // Terminal codes 0xc7 and 0xc8 are looked up in ShopCode by terminal, line
                    // (byte 8) and station (byte 9); other terminals go to StationCode.
                    if (termcode == 0xc7 || termcode == 0xc8)
                    {
                        matubi = fdata.DetailData[i + 8];
                        route = fdata.DetailData[i + 9];
                        dtable = M10.m10d.GetEmoneyDBTable("ShopCode", "TerminalCode=" + termcode.ToString() + " AND LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                    }
                    else
                    {
                        switch (procno)
                        {
                            // Process codes 0x0d, 0x0f and 0x1f read 16-bit line and station codes
                            // from bytes 6-7 and 8-9; when the exact pair is missing, route is set
                            // to 0 and any row for the line is used.
                            case 0x0d:
                            case 0x0f:
                            case 0x1f:
                                matubi = fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7];
                                route = fdata.DetailData[i + 8] * 0x100 + fdata.DetailData[i + 9];
                                dtable = M10.m10d.GetEmoneyDBTable("StationCode", "LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                                if (dtable.Rows.Count == 0)
                                {
                                    route = 0;
                                    dtable = M10.m10d.GetEmoneyDBTable("StationCode", "LineCode=" + matubi.ToString());
                                }
                                break;
                            default:
                                // Otherwise line and station are bytes 6 and 7 and the area is the
                                // top two bits of byte 15. A miss in that area retries area 0, and
                                // for a non-zero area the last row of the retry is used. If the
                                // retry finds nothing, idx is -1, but no row is read because the
                                // count check below comes first.
                                matubi = fdata.DetailData[i + 6];
                                route = fdata.DetailData[i + 7];
                                int areano = (fdata.DetailData[i + 15] & 0xc0) / 0x40;
                                dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + areano.ToString() + " AND LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                                if (dtable.Rows.Count == 0)
                                {
                                    dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=0 AND LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                                    if (areano != 0)
                                    {
                                        idx = dtable.Rows.Count - 1;
                                    }
                                }
                                break;
                        }
                    }

                    if (dtable.Rows.Count == 0)
                    {
                        if (procno == 0x07)
                            place = "新規作成";
                        else
                        {
                            if (hanbai == false && (termcode == 0xc7 || termcode == 0xc8))
                                place = "物販";
                            else
                                place = "";
                        }
                    }
                    else
                    {
                        // With both codes non-zero the row gives company and station; when either
                        // is zero, as after the route-dropping retry, only the company is kept.
                        if (matubi != 0 && route != 0)
                        {
                            shop = M10.NZ(dtable.Rows[idx]["CompanyName"]);
                            place = M10.NZ(dtable.Rows[idx]["StationName"]);
                        }
                        else
                        {
                            shop = M10.NZ(dtable.Rows[idx]["CompanyName"]);
                            place = "";
                        }
                    }

                    // Shop terminals label an empty place as a sale, add an entry tag for 0x48 and
                    // a charge label for 0x49, then prefix the time.
                    if (termcode == 0xc7 || termcode == 0xc8)
                    {
                        if (place == "")
                            place = "物販";

                        switch (procno)
                        {
                            case 0x48:
                                place = "入場、" + place;
                                break;
                            case 0x49:
                                if (place == "物販")
                                    place = "";
                                hinmei = "チャージ";
                                break;
                        }

                        // Bytes 6 and 7 hold the time: hour in the top 5 bits, minute in the next
                        // 6. For 4B C0: 0x4BC0 / 0x800 = 9 and (0x4BC0 / 0x20) & 0x3F = 30, so the
                        // memo begins 09:30.
                        int postime = (fdata.DetailData[i + 6] * 0x100 + fdata.DetailData[i + 7]);
                        int posthour = postime / 0x800;
                        int postminute = (postime / 0x20) & 0x3F;
                        place = new DateTime(2000, 1, 1, posthour, postminute, 0).ToString("HH:mm") + " " + place;

                    }
                    else
                    {

                        // Other terminals get a label from the process code; codes 0x02 and 0x07
                        // at terminal 0x18 add a credit note, and bus codes fill an empty place
                        // with fixed text.
                        switch (procno)
                        {
                            case 0x01:
                            case 0x03:
                                hinmei = "乗車賃";
                                break;
                            case 0x04:
                            case 0x05:
                            case 0x06:
                            case 0x84: // 精算
                            case 0x85: // 精算
                                hinmei = "乗車賃精算";
                                break;
                            case 0x02:
                            case 0x07:
                                hinmei = "チャージ";
                                if (termcode == 0x18)
                                    place += "クレジット";
                                break;
                            case 0x14:
                                hinmei = "オートチャージ";
                                break;
                            case 0x1f:
                                hinmei = "車内チャージ";
                                place = "バス・路面電車";
                                break;
                            case 0x48:
                                hinmei = "特典チャージ";
                                break;
                            case 0x0d:
                            case 0x0f:
                                hinmei = "運賃";
                                if (place == "")
                                    place = "バス・路面電車";
                                break;
                        }

                        // For all but the bus codes a second lookup uses bytes 8 and 9 with the
                        // area from bits 4 and 5 of byte 15 and appends the station after a tilde,
                        // giving entry～exit; a miss appends a suffix chosen by process code
                        // instead.
                        switch (procno)
                        {
                            case 0x0d:
                            case 0x0f:
                            case 0x1f:
                                break;
                            default:
                                matubi = fdata.DetailData[i + 8];
                                route = fdata.DetailData[i + 9];
                                int areano = (fdata.DetailData[i + 15] & 0x30) / 0x10;
                                idx = 0;
                                dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + areano.ToString() + " AND LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                                if (dtable.Rows.Count == 0)
                                {
                                    dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=0 AND LineCode=" + matubi.ToString() + " AND StationCode=" + route.ToString());
                                    if (areano != 0)
                                    {
                                        idx = dtable.Rows.Count - 1;
                                    }
                                }
                                if (dtable.Rows.Count == 0)
                                {
                                    switch (procno)
                                    {
                                        case 0x01:
                                            place += "～";
                                            break;
                                        case 0x03:
                                            place += "～ 切符購入";
                                            break;
                                        case 0x04:
                                        case 0x05:
                                        case 0x84:
                                        case 0x85:
                                            place += " 精算";
                                            break;
                                        case 0x06:
                                            place += " 窓出精算";
                                            break;
                                        case 0x02:
                                            break;
                                    }
                                }
                                else
                                {
                                    switch (procno)
                                    {
                                        case 0x04:
                                            place += " 精算";
                                            break;
                                        case 0x06:
                                            place += " 窓出精算";
                                            break;
                                        default:
                                            place += "～" + dtable.Rows[idx]["stationname"]?.ToString();
                                            break;
                                    }
                                }
                                break;
                        }

                    }

                    FelicaDetail fdetail = new();
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    // cardno is exactly 16 characters, so accid is the whole card number.
                    fdetail.accid = cardno.Substring(0, 16);
                    fdetail.acctype = CardType.SFCard.ToString();
                    fdetail.trntype = "";
                    fdetail.postdate = postdate;
                    fdetail.amount = money;
                    // total is this record's own balance (prmoney), not the bytes 12 to 14 value
                    // used in fitid.
                    fdetail.total = prmoney;
                    fdetail.fitid = fitid;
                    fdetail.aname = "";
                    fdetail.sic = bikou;
                    fdetail.memo = place;
                    fdetail.hinmei = hinmei;
                    fdetail.shop = shop;

                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                }
            }

            // Closed after all records are decoded, matching the open at the start; ReadFelica
            // calls this once per matched entry.
            M10.m10d.CloseEmoneyDB();
            return fd.detail.Length != 0;
        }
        /// <summary>
        /// 交通系傍聴データ処理
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <param name="mulnum"></param>
        /// <param name="cardtype"></param>
        /// <param name="cardname"></param>
        /// <param name="shop"></param>
        /// <param name="areacode"></param>
        /// <returns></returns>
        private bool MakeDataBUSFORM(FelicaRawData fdata, out FelicaData fd, int mulnum, CardType cardtype, string cardname, string shop, int areacode)
        {
            // モバイルナビの利用履歴を参考に作りました

            // 未確認ネタ(たぶんOKです。。。)
            // 在来線のIC運賃が正しくない場合がある。
            // 切符(Suica等が付以外)未対応

            M10.m10d.OpenEmoneyDB();

            // Shared decoder for four card types: mulnum scales every stored amount, areacode
            // selects their stations in StationCode, and shop is copied into each record. Card
            // number is the IDm as 16 hex digits.
            string cardno = "";
            for (int i = 0; i <= 7; i++)
            {
                cardno += fdata.Idm[i].ToString("X2");
            }
            fd = new();
            fd.cardType = cardtype;
            fd.cardNo = cardno;
            fd.cardName = cardname;

            int year, month, day;
            // The header date is fixed at 2000-01-01, so the catch below does not run for these
            // values.
            year = 2000;
            month = 1;
            day = 1;

            // Balance adds byte 1, byte 0 × 256, the low nibble of byte 2 × 256 and byte 3, as
            // written, and is not scaled by mulnum.
            fd.balance = fdata.BalanceData[1] + fdata.BalanceData[0] * 0x100 + (fdata.BalanceData[2] & 0x0f) * 0x100 + fdata.BalanceData[3];
            try
            {
                fd.balancedate = new DateTime(year, month, day);
            }
            catch (Exception)
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;

            fd.detail = Array.Empty<FelicaDetail>();

            // Nineteen 16-byte records are examined. The low nibble of byte 9 decides the kind: 2,
            // 3 and 7 are fares, 9 a charge, 0x0a a new card; anything else is skipped.
            for (int i = 0; i < 304; i += 16)
            {
                string place = "";
                string shop2 = "";
                string hinmei = "";
                bool getdata = true;

                // money (bytes 14-15) becomes the record's total and prmoney (low 12 bits of bytes
                // 10-11) its amount, both times mulnum. With mulnum 10, bytes 01 2C give (0x012C &
                // 0xFFF) × 10 = 3000, stored as -3000 for a fare.
                long money = (fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15]) * mulnum;
                long prmoney = ((fdata.DetailData[i + 10] * 0x100 + fdata.DetailData[i + 11]) & 0x0FFF) * mulnum;
                int lid = (fdata.DetailData[i + 10] / 0x10);
                int cid = (fdata.DetailData[i + 9]);
                if (fdata.DetailData[i + 0] == 0)
                    lid = 0xff;
                switch (cid & 0x0f)
                {
                    case 0x02:
                    case 0x03:
                    case 0x07:
                        prmoney = -prmoney;
                        hinmei = "乗車賃";
                        break;
                    case 0x09:
                        hinmei = "チャージ";
                        break;
                    case 0x0a:
                        hinmei = "新規";
                        break;
                    default:
                        getdata = false;
                        break;
                }
                if (getdata)
                {
                    // Date uses the same packed layout as MakeDataSuica, here from bytes 0 and 1.
                    year = (fdata.DetailData[i + 0] / 2) + 2000;
                    month = ((fdata.DetailData[i + 0] * 0x100 + fdata.DetailData[i + 1]) & 0x01E0) >> 5;
                    day = (fdata.DetailData[i + 1] & 0x1F);

                    // The time is first bytes 2-3 shifted right by 4; the value 0x7FF switches to
                    // the low 12 bits of bytes 3-4. Either way hour = value / 64 and minute =
                    // value & 63, so 606 gives 09:30.
                    int postime = (fdata.DetailData[i + 2] * 0x100 + fdata.DetailData[i + 3]) / 16;
                    int posttime2 = (fdata.DetailData[i + 3] * 0x100 + fdata.DetailData[i + 4]) & 0xFFF;

                    int posthour, postminute;
                    if (postime != 0x7ff)
                    {
                        posthour = postime / 0x40;
                        postminute = postime & 0x3F;
                    }
                    else
                    {
                        posthour = posttime2 / 0x40;
                        postminute = posttime2 & 0x3F;
                    }
                    DateTime postdate = new DateTime(year, month, day);
                    postdate = postdate.AddHours(posthour);
                    postdate = postdate.AddMinutes(postminute);

                    string postdatestr = postdate.ToString("yyyy/MM/dd HH:mm");
                    place = postdate.ToString("HH:mm ");

                    int routest = fdata.DetailData[i + 5] * 0x100 + fdata.DetailData[i + 6];
                    int routeed = fdata.DetailData[i + 7] * 0x100 + fdata.DetailData[i + 8];
                    DataTable dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + areacode + " AND LineCode=0 AND StationCode=" + routest.ToString());
                    if (dtable.Rows.Count > 0)
                    {
                        place += dtable.Rows[0]["stationname"]?.ToString();
                    }
                    place += "～";
                    dtable = M10.m10d.GetEmoneyDBTable("StationCode", "AreaCode=" + areacode + " AND LineCode=0 AND StationCode=" + routeed.ToString());
                    if (dtable.Rows.Count > 0)
                    {
                        place += dtable.Rows[0]["stationname"]?.ToString();
                    }

                    FelicaDetail fdetail = new();
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    fdetail.accid = cardno.Substring(0, 16);
                    // acctype is SFCard for every card type handled here, while fd.cardType
                    // carries the passed type.
                    fdetail.acctype = CardType.SFCard.ToString();
                    fdetail.trntype = "";
                    fdetail.postdate = postdate;
                    fdetail.amount = prmoney;
                    fdetail.total = money;
                    // fitid is the date and minute only, so two records in the same minute share
                    // an id.
                    fdetail.fitid = postdatestr;
                    fdetail.aname = "";
                    fdetail.sic = shop2;
                    fdetail.memo = place;
                    fdetail.hinmei = hinmei;
                    fdetail.shop = shop;

                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                }
            }

            M10.m10d.CloseEmoneyDB();
            return fd.detail.Length != 0;
        }
        /// <summary>
        /// WAONカード
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        private bool MakeDataWaon(FelicaRawData fdata, out FelicaData fd)
        {
            string cardno = "";
            // Card number is bytes 12 to 19 of the card-number block, four dash-joined groups of
            // four hex digits.
            for (int i = 12; i <= 19; i += 2)
            {
                cardno = cardno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }
            fd = new();
            fd.cardType = CardType.WAON;
            fd.cardNo = cardno.Substring(1);
            fd.cardName = CardType.WAON.ToString();

            int year, month, day;
            year = 2000;
            month = 1;
            day = 1;

            fd.balance = fdata.BalanceData[0] + fdata.BalanceData[1] * 0x100 + fdata.BalanceData[2] * 0x10000 + fdata.BalanceData[3] * 0x10000 * 0x100;
            fd.balancedate = new DateTime(1900, 1, 1);
            // Points add bytes 0 to 2 and bytes 3 to 5, each most significant first.
            fd.point = fdata.PointData[2] + fdata.PointData[1] * 0x100 + fdata.PointData[0] * 0x10000 + fdata.PointData[5] + fdata.PointData[4] * 0x100 + fdata.PointData[3] * 0x10000;
            fd.pointEnable = true;

            fd.detail = Array.Empty<FelicaDetail>();

            // Three 32-byte records are decoded (i = 0, 32, 64), each spanning two blocks; byte 17
            // is the kind, 0x04 a payment and 0x0c, 0x10 and 0x1c charges.
            for (int i = 0; i < 96; i += 32)
            {
                int seqno = fdata.DetailData[i + 14];
                // Three values overlap in bytes 21 to 27: balance is bits 22 to 5 of bytes 21-23,
                // money2 bits 20 to 3 of bytes 23-25, and money bits 18 to 2 of bytes 25-27, each
                // cut out by mask and divide.
                long money = ((fdata.DetailData[i + 25] * 0x010000 + fdata.DetailData[i + 26] * 0x100 + fdata.DetailData[i + 27]) & 0x07FFFC) / 4;
                long money2 = ((fdata.DetailData[i + 23] * 0x010000 + fdata.DetailData[i + 24] * 0x100 + fdata.DetailData[i + 25]) & 0x1FFFF8) / 8;
                long balance = ((fdata.DetailData[i + 21] * 0x010000 + fdata.DetailData[i + 22] * 0x100 + fdata.DetailData[i + 23]) & 0x7FFFE0) / 32;
                string hinmei = "";
                bool getdata = true;
                long prmoney = 0;
                int type = 0;
                switch (fdata.DetailData[i + 17])
                {
                    case 0x00:
                        getdata = false;
                        break;
                    case 0x04:
                        // A payment is recorded as -money2; when money is also non-zero it is
                        // taken off the stored balance here and given back as a second record
                        // below.
                        prmoney = -money2;
                        if (money != 0 && money2 != 0)
                            balance -= money;
                        type = 1;
                        break;
                    case 0x0c:  // 通常チャージ
                    case 0x10:
                    case 0x1c:  // オートチャージ
                        // Charges are labelled by byte 28 first: 0 means point exchange, otherwise
                        // kind 0x1c is an auto charge and the rest plain charges.
                        if (fdata.DetailData[i + 28] == 0)
                            hinmei = "ポイント交換";
                        else if (fdata.DetailData[i + 17] == 0x1c)
                            hinmei = "オートチャージ";
                        else
                            hinmei = "チャージ";
                        prmoney = money;
                        // When money2 is also non-zero it is added to the balance here and
                        // subtracted again in a second record below.
                        if (money != 0 && money2 != 0)
                            balance += money2;
                        type = 2;
                        break;
                    default:
                        getdata = false;
                        break;
                }
                if (getdata)
                {
                    // Bytes 18 to 21 pack year from 2005 (5 bits), month (4), day (5), hour (5)
                    // and minute (6). For 81 B9 2F 00: 0x81 / 8 = 16 gives 2021, (0x81B9 & 0x780)
                    // / 128 = 3, (0xB9 & 0x7C) / 4 = 14, (0xB92F & 0x3E0) / 32 = 9 and (0x2F00 &
                    // 0x1F80) / 128 = 30.
                    year = (fdata.DetailData[i + 18] / 8) + 2005;
                    month = ((fdata.DetailData[i + 18] * 0x100 + fdata.DetailData[i + 19]) & 0x0780) / 128;
                    day = (fdata.DetailData[i + 19] & 0x7C) / 4;
                    int hour = ((fdata.DetailData[i + 19] * 0x100 + fdata.DetailData[i + 20]) & 0x03E0) / 32;
                    int minute = ((fdata.DetailData[i + 20] * 0x100 + fdata.DetailData[i + 21]) & 0x1F80) / 128;

                    DateTime dt = new DateTime(year, month, day);
                    dt = dt.AddHours(hour);
                    DateTime postdate = dt.AddMinutes(minute);
                    // Here balancedate takes the full time; the check for the second record
                    // compares dates only.
                    if (fd.balancedate < postdate)
                        fd.balancedate = postdate;
                    string postdatestr = postdate.ToString("yyyy/MM/dd HH:mm:ss");
                    // fitid is the time plus byte 14 in decimal; the second record of a split adds
                    // a trailing b.
                    string fitid = postdatestr + " " + seqno.ToString();

                    FelicaDetail fdetail = new();
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    fdetail.accid = cardno;
                    fdetail.acctype = CardType.WAON.ToString();
                    fdetail.trntype = "";
                    fdetail.postdate = postdate;
                    fdetail.amount = prmoney;
                    fdetail.total = balance;
                    fdetail.fitid = fitid;
                    fdetail.aname = "";
                    fdetail.sic = "";
                    fdetail.memo = postdate.ToString("HH:mm");
                    fdetail.hinmei = hinmei;

                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);

                    // A record with both money and money2 non-zero is split in two. A payment with
                    // money2 500, money 200 and stored balance B gives a first record of -500 with
                    // total B - 200, then a charge of +200 with total B.
                    if (money != 0 && money2 != 0)
                    {
                        switch (type)
                        {
                            case 2:
                                hinmei = "";
                                prmoney = -money2;
                                break;
                            case 1:
                                hinmei = "チャージ";
                                prmoney = money;
                                break;

                        }
                        balance += prmoney;
                        fitid = fitid + "b";

                        fdetail = new();
                        fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                        fdetail.accid = cardno;
                        fdetail.acctype = CardType.WAON.ToString();
                        fdetail.trntype = "";
                        fdetail.postdate = postdate;
                        fdetail.amount = prmoney;
                        fdetail.total = balance;
                        fdetail.fitid = fitid;
                        fdetail.aname = "";
                        fdetail.sic = "";
                        fdetail.memo = postdate.ToString("HH:mm");
                        fdetail.hinmei = hinmei;

                        Array.Resize(ref fd.detail, fd.detail.Length + 1);
                        fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                        if (fd.balancedate < postdate.Date)
                            fd.balancedate = postdate.Date;
                    }
                }
            }
            if (fd.balancedate.Year == 1900)
                fd.balancedate = DateTime.Today;

            return fd.detail.Length != 0;
        }
        /// <summary>
        /// QUICPayカード
        /// </summary>
        /// <param name="fdata"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        private bool MakeDataQuicpay(FelicaRawData fdata, out FelicaData fd)
        {
            string cardno = "";
            // Card number is bytes 64 to 73 of the eight card-number blocks, five dash-joined
            // groups of four hex digits.
            for (int i = 64; i <= 73; i += 2)
            {
                cardno = cardno + "-" + fdata.CardNoData[i].ToString("X2") + fdata.CardNoData[i + 1].ToString("X2");
            }
            cardno = cardno.Substring(1);
            fd = new();
            fd.cardType = CardType.QUICPay;
            fd.cardNo = cardno;
            fd.cardName = CardType.QUICPay.ToString();

            int year, month, day;
            year = 2000;
            month = 1;
            day = 1;

            // The balance is 0 and balancedate is fixed at 2000-01-01.
            fd.balance = 0;
            try
            {
                fd.balancedate = new DateTime(year, month, day);
            }
            catch (Exception)
            {
                fd.balancedate = DateTime.Today;
            }
            fd.point = 0;
            fd.pointEnable = false;

            fd.detail = Array.Empty<FelicaDetail>();

            string shop = "";

            // Six 16-byte records; the high nibble of byte 4 decides the kind: 2 is a payment with
            // a negative amount, 1 and 3 are cancellations kept positive with a memo, others are
            // skipped.
            for (int i = 0; i < 96; i += 16)
            {
                string place = "";
                string hinmei = "";
                string bikou = "";
                bool getdata = true;

                // Amount is bytes 13 to 15, most significant first.
                long money = fdata.DetailData[i + 13] * 0x010000 + fdata.DetailData[i + 14] * 0x100 + fdata.DetailData[i + 15];

                int td = fdata.DetailData[i + 4] / 0x10;
                switch (td)
                {
                    case 0x02:
                        money = -money;
                        break;
                    case 0x03:
                        place = "取り消し";
                        break;
                    case 0x01:
                        place = "取り消し";
                        break;
                    default:
                        getdata = false;
                        break;
                }
                if (getdata)
                {
                    // Date bytes are printed as hex and parsed as decimal, so 20 21 03 14 gives
                    // year 2021, month 3, day 14.
                    year = int.Parse(fdata.DetailData[i + 0].ToString("X2") + fdata.DetailData[i + 1].ToString("X2"));
                    month = int.Parse(fdata.DetailData[i + 2].ToString("X2"));
                    day = int.Parse(fdata.DetailData[i + 3].ToString("X2"));
                    DateTime dt = new DateTime(year, month, day);
                    // fitid is the date with time 00:00 plus bytes 11-12 as a decimal number;
                    // total stays 0.
                    string fitid = dt.ToString("yyyy/MM/dd HH:mm") + " " + (fdata.DetailData[i + 11] * 0x100 + fdata.DetailData[i + 12]).ToString();

                    FelicaDetail fdetail = new();
                    fdetail.org = BitConverter.ToString(fdata.Idm).Replace("-", "") + "-" + BitConverter.ToString(fdata.Pmm).Replace("-", "");
                    fdetail.accid = cardno;
                    fdetail.acctype = CardType.QUICPay.ToString();
                    fdetail.trntype = "";
                    fdetail.postdate = dt;
                    fdetail.amount = money;
                    fdetail.total = 0;
                    fdetail.fitid = fitid;
                    fdetail.aname = "";
                    fdetail.sic = bikou;
                    fdetail.memo = place;
                    fdetail.hinmei = hinmei;
                    fdetail.shop = shop;

                    Array.Resize(ref fd.detail, fd.detail.Length + 1);
                    fd.detail.SetValue(fdetail, fd.detail.Length - 1);
                }
            }

            return fd.detail.Length != 0;
        }
        /// <summary>
        /// FeliCaカードの読取の後始末
        /// </summary>
        public void CloseFelica()
        {
            // 15番目の関数
            // リーダ/ライタのCLOSE
            try
            {
                // Closes the reader, then disposes the library. If closing fails the library is
                // still disposed and its result ignored; a failed dispose replaces ErrorMsg
                // instead of appending.
                if (!(_FeliCaDllWrapperBasicClass.CloseReaderWriter()))
                {
                    this.ErrorMsg += "Can't close reader writer.";
                    _FeliCaDllWrapperBasicClass.DisposeLibrary();
                    return;
                }
                // 16番目の関数
                // ReaderWriterControlProgram(ReaderWriter.ocx)の終了
                if (!(_FeliCaDllWrapperBasicClass.DisposeLibrary()))
                {
                    this.ErrorMsg = "Can't dispose library.";
                    return;
                }
            }
            finally
            {
            }
        }
        /// <summary>
        /// FeliCaサービスコードの取得
        /// </summary>
        /// <param name="systemcode"></param>
        /// <param name="Idm"></param>
        /// <param name="Pmm"></param>
        /// <param name="ServiceList"></param>
        /// <returns></returns>
        private bool GetServiceList(int systemcode, out byte[] Idm, out byte[] Pmm, out int[] ServiceList)
        {
            // Returns true on failure with ServiceList empty; Idm and Pmm are the two new arrays
            // the library fills during the poll.
            bool ret = true;

            // 1番目の関数
            // LOOP時の定義
            StructurePolling udtPolling = new();
            // The 16-bit system code is split high byte first: 0xfe00 becomes FE 00.
            byte[] bytSystemCode = new byte[] { Convert.ToByte(systemcode >> 8), Convert.ToByte(systemcode & 0xFF) };
            HandleContainer.gchSystemCode = System.Runtime.InteropServices.GCHandle.Alloc(bytSystemCode, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtPolling.ptrSystemCode = HandleContainer.gchSystemCode.AddrOfPinnedObject();
            udtPolling.bytTimeSlot = 0;

            // Polls into the udtCardInformation field, so the card found here is the one the
            // following GetData calls read.
            udtCardInformation = new();
            byte[] bytCardIdm = new byte[8];
            byte[] bytCardPmm = new byte[8];
            Idm = bytCardIdm;
            Pmm = bytCardPmm;
            ServiceList = Array.Empty<int>();
            HandleContainer.gchCardIdm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardIdm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardIdm = HandleContainer.gchCardIdm.AddrOfPinnedObject();
            HandleContainer.gchCardPmm = System.Runtime.InteropServices.GCHandle.Alloc(bytCardPmm, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtCardInformation.ptrCardPmm = HandleContainer.gchCardPmm.AddrOfPinnedObject();

            // 11番目の関数
            // ポーリング、サービスコード検索(引数：ポーリング定義、入力定義、出力定義)
            StructureInputSearchServiceCode udtInputSearchServiceCode = new();
            // Room for 127 area codes and 127 service codes, two bytes each, so each output buffer
            // is 254 bytes.
            int Buffsize = 0x7f;
            udtInputSearchServiceCode.lngBufferSizeOfAreaCodes = (uint)Buffsize;
            udtInputSearchServiceCode.lngBufferSizeOfServiceCodes = (uint)Buffsize;
            udtInputSearchServiceCode.I16OffsetOfAreaServiceIndex = 0;

            StructureOutputSearchServiceCode udtOutputSearchServiceCode = new();
            byte[] bytServiceCodeList = new byte[2 * Buffsize];
            HandleContainer.gchServiceCodeList = System.Runtime.InteropServices.GCHandle.Alloc(bytServiceCodeList, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrServiceCodeList = HandleContainer.gchServiceCodeList.AddrOfPinnedObject();
            byte[] bytAreaCodeList = new byte[2 * Buffsize];
            HandleContainer.gchAreaCodeList = System.Runtime.InteropServices.GCHandle.Alloc(bytAreaCodeList, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrAreaCodeList = HandleContainer.gchAreaCodeList.AddrOfPinnedObject();
            byte[] bytEndServiceCodeList = new byte[2 * Buffsize];
            HandleContainer.gchEndServiceCodeList = System.Runtime.InteropServices.GCHandle.Alloc(bytEndServiceCodeList, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputSearchServiceCode.ptrEndServiceCodeList = HandleContainer.gchEndServiceCodeList.AddrOfPinnedObject();

            if (!(this._FeliCaDllWrapperBasicClass.PollingAndSearchServiceCode(ref udtPolling, ref udtInputSearchServiceCode, ref udtCardInformation, ref udtOutputSearchServiceCode)))
            {
                this.ErrorMsg += "Can't search service codes.";
                return ret;
            }
            // Service codes come back low byte first, so 8B 00 is 0x008B; only
            // lngNumberOfServiceCodes entries are converted.
            ServiceList = new int[udtOutputSearchServiceCode.lngNumberOfServiceCodes];
            for (uint i = 0, j = 0; i < udtOutputSearchServiceCode.lngNumberOfServiceCodes * 2; i += 2, j++)
            {
                ServiceList[j] = bytServiceCodeList[i] + bytServiceCodeList[i + 1] * 0x100;
            }

            return false;
        }
        /// <summary>
        /// FeliCaの読取ブロック処理
        /// </summary>
        /// <param name="systemcode"></param>
        /// <param name="servicecode"></param>
        /// <param name="blockcount"></param>
        /// <param name="bytReadBlockData"></param>
        /// <returns></returns>
        private bool GetData(int systemcode, int servicecode, int blockcount, out byte[] bytReadBlockData)
        {
            // Returns true on failure; bytReadBlockData is allocated before the call, so the
            // caller gets a full-size buffer either way.
            bool ret = true;

            // 17番目の関数
            // ブロック読込(暗号強度：なし)
            // 入力定義
            InputStructureReadBlockWithoutEncryption udtInputReadBlockMode = new();
            // Uses the IDm pointer in the udtCardInformation field, so the read targets the card
            // from the latest poll that set that field.
            udtInputReadBlockMode.ptrCardIdm = udtCardInformation.ptrCardIdm; // カード情報
            udtInputReadBlockMode.bytNumberOfServices = 1;  // サービスコードリスト長
            byte[] bytServiceCodeListWithoutEncryption = new byte[2];
            // The single service code is sent low byte first: 0x1317 becomes 17 13.
            bytServiceCodeListWithoutEncryption[0] = Convert.ToByte(servicecode & 0xFF);    // サービスコードリスト
            bytServiceCodeListWithoutEncryption[1] = Convert.ToByte(servicecode / 0x100);    // サービスコードリスト
            // Each HandleContainer slot is freed before reuse, so the buffer pinned by the
            // previous read is released.
            if (HandleContainer.gchServiceCodeList.IsAllocated)
                HandleContainer.gchServiceCodeList.Free();
            HandleContainer.gchServiceCodeList = System.Runtime.InteropServices.GCHandle.Alloc(bytServiceCodeListWithoutEncryption, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtInputReadBlockMode.ptrServiceCodeList = HandleContainer.gchServiceCodeList.AddrOfPinnedObject();
            // (byte)blockcount keeps only the low 8 bits; every count in cardlist is at most 20.
            udtInputReadBlockMode.bytNumberOfBlocks = (byte)blockcount;
            byte[] bytBlockListWithoutEncryption = new byte[2 * blockcount];
            // Block list elements are two bytes, 0x80 then block number i, so a count of 3 gives
            // 80 00 80 01 80 02 and requests blocks 0 to 2 of the service.
            for (int i = 0; i < blockcount; i++)
            {
                bytBlockListWithoutEncryption[i * 2] = 0x80;    // ブロック数
                bytBlockListWithoutEncryption[i * 2 + 1] = (byte)i;    // ブロック数
            }
            if (HandleContainer.gchBlockList.IsAllocated)
                HandleContainer.gchBlockList.Free();
            HandleContainer.gchBlockList = System.Runtime.InteropServices.GCHandle.Alloc(bytBlockListWithoutEncryption, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtInputReadBlockMode.ptrBlockList = HandleContainer.gchBlockList.AddrOfPinnedObject();

            // 出力定義
            OutputStructureReadBlockWithoutEncryption udtOutputReadBlockMode = new();
            byte[] bytStatusFlag1 = new byte[1];     // ステータスflag1
            byte[] bytStatusFlag2 = new byte[1];     // ステータスflag2
            bytStatusFlag1[0] = 0;
            bytStatusFlag2[0] = 0;
            if (HandleContainer.gchStatusFlag1.IsAllocated)
                HandleContainer.gchStatusFlag1.Free();
            HandleContainer.gchStatusFlag1 = System.Runtime.InteropServices.GCHandle.Alloc(bytStatusFlag1, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputReadBlockMode.ptrStatusFlag1 = HandleContainer.gchStatusFlag1.AddrOfPinnedObject();
            if (HandleContainer.gchStatusFlag2.IsAllocated)
                HandleContainer.gchStatusFlag2.Free();
            HandleContainer.gchStatusFlag2 = System.Runtime.InteropServices.GCHandle.Alloc(bytStatusFlag2, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputReadBlockMode.ptrStatusFlag2 = HandleContainer.gchStatusFlag2.AddrOfPinnedObject();
            byte[] bytResultNumberOfBlocks = new byte[1];    // ブロックデータ数
            if (HandleContainer.gchResultNumberOfBlocks.IsAllocated)
                HandleContainer.gchResultNumberOfBlocks.Free();
            HandleContainer.gchResultNumberOfBlocks = System.Runtime.InteropServices.GCHandle.Alloc(bytResultNumberOfBlocks, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputReadBlockMode.ptrResultNumberOfBlocks = HandleContainer.gchResultNumberOfBlocks.AddrOfPinnedObject();
            // The result buffer holds 16 bytes per block: 20 blocks give 320 bytes.
            bytReadBlockData = new byte[16 * blockcount];    // ブロックデータ
            if (HandleContainer.gchReadBlockData.IsAllocated)
                HandleContainer.gchReadBlockData.Free();
            HandleContainer.gchReadBlockData = System.Runtime.InteropServices.GCHandle.Alloc(bytReadBlockData, System.Runtime.InteropServices.GCHandleType.Pinned);
            udtOutputReadBlockMode.ptrBlockData = HandleContainer.gchReadBlockData.AddrOfPinnedObject();
            if (!(_FeliCaDllWrapperBasicClass.ReadBlockWithoutEncryption(ref udtInputReadBlockMode, ref udtOutputReadBlockMode)))
            {
                ErrorMsg += "Can't read blocks without encryption.";
                return ret;
            }
            return false;
        }

        /// <summary>
        /// Raw bytes for one card entry as ReadFelica read them, before decoding; each data array
        /// holds 16 bytes per block read, and an area with block count 0 leaves its array null.
        /// </summary>
        public class FelicaRawData
        {
            public CardType cardtype;
            public byte[] Idm;
            public byte[] Pmm;
            public int[] serviceList;
            public byte[] CardNoData;
            public byte[] BalanceData;
            public byte[] DetailData;
            public byte[] PointData;
        }

        /// <summary>
        /// 利用履歴の情報
        /// </summary>
        public class FelicaDetail
        {
            public string org;              // 元情報
            public string accid;				// 貯金種目
            public string acctype;				// 口座種別(任意
            public string trntype;				// 取引タイプ(
            public System.DateTime postdate;    // 取引日 (YYYY/MM/DD HH:MM:SS)
            public long amount;				// 金額 (負の場合は支出)
            public long total;				// 取引後残高 (FITID指定した場合は設定されない)
            public string fitid;				// ネット上で一意のトランザクションID
            public string aname;				// 取引先 (活用されない)
            public string shop;				// 取引先 (活用されない)
            public string sic;					// 標準業種コード (活用されない)
            public string memo;				// 取引詳細 (取得先により内容異なる logmemo.txtに詳細情報を記録している)
            public string hinmei;				// 品名(モバイルネクサスを楽天Edyの商品名はこれも利用している)
        }

        /// <summary>
        /// FeliCaカードの内容
        /// </summary>
        public class FelicaData
        {
            public CardType cardType;       // 種別
            public string cardNo;       // カード番号
            public string cardName;     // カード番号項目名
            public long balance;        // 残高
            public System.DateTime balancedate;     // 現在残高日
            public long point;          // ポイント
            public bool pointEnable;    // ポイント項目が利用している
            /// <summary>
            /// Filled in the order the decoder appends records, one element per accepted history
            /// entry.
            /// </summary>
            public FelicaDetail[] detail; // 利用履歴
        }
    }
}
