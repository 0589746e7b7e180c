/*
 * Supplies the program's images, icons and drag cursors as placeholders built in code at the size
 * each caller draws them. Every bitmap property goes through Blank and makes a new transparent
 * bitmap on each read. The application icon and the cursors come from IconFile, which writes a
 * complete one-entry icon or cursor file into memory. Callers that look up resources by name go
 * through NamedResources, which answers only the cursor names and the built-in event numbers.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace mom10.Properties
{
    /// <summary>
    /// プログラムのリソース。元の画像・カーソルは手元に無いため、どれも呼び出し側が表示する大きさの
    /// 透明な空の画像(アイコン・カーソルは空のファイル)をコードで作って返す。
    /// 画像は取り出すたびに新しく作る(呼び出し側が Dispose してもよい)。
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; the ?? assignment then creates one
        /// NamedResources and hands back that same instance on later reads.
        /// </summary>
        private static ResourceManager resourceMan;

        // 名前で読まれるリソース: "drag"/"dragdis"(カーソルのファイル), "event<n>"(行事アイコン), "EventIconCaption<n>"
        internal static ResourceManager ResourceManager => resourceMan ?? (resourceMan = new NamedResources());

        /// <summary>
        /// Width and height must be positive, or the Bitmap constructor throws ArgumentException.
        /// </summary>
        private static Bitmap Blank(int w, int h) => new Bitmap(w, h);   // 32bppArgb、全面透明

        // 1bpp のアイコン(type 1)/カーソル(type 2)ファイル: 全面透明(AND マスクが全部 1)
        private static byte[] IconFile(short type, int size)
        {
            // Mask rows are padded to whole 4-byte words, and bits counts the 40-byte header, the
            // 8-byte palette and both masks. Example: size 32 gives stride (32+31)/32*4 = 4 and
            // bits 40+8+4*32*2 = 304; size 128 gives stride 16.
            int stride = (size + 31) / 32 * 4, bits = 40 + 8 + stride * size * 2;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            // File header: a reserved zero, then the type, then an entry count of one.
            w.Write((short)0); w.Write(type); w.Write((short)1);
            // The entry stores width and height in one byte each, so a size above 255 would not
            // fit; the 2 is the colour count of the one-bit palette.
            w.Write((byte)size); w.Write((byte)size); w.Write((byte)2); w.Write((byte)0);
            w.Write((short)(type == 1 ? 1 : 0)); w.Write((short)(type == 1 ? 1 : 0));   // planes,bitcount / hotspot
            // The image data begins at offset 22, right after the 6-byte file header and this
            // single 16-byte entry.
            w.Write(bits); w.Write(22);
            // The bitmap header gives double the height because the XOR mask and the AND mask are
            // stacked in one bitmap.
            w.Write(40); w.Write(size); w.Write(size * 2); w.Write((short)1); w.Write((short)1);
            // No compression, then the mask size; resolution and colour-use fields are left at
            // zero.
            w.Write(0); w.Write(stride * size * 2); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
            w.Write(0); w.Write(0x00FFFFFF);                  // パレット: 黒, 白
            w.Write(new byte[stride * size]);                 // XOR マスク
            // An AND bit of 1 with an XOR bit of 0 leaves the screen pixel unchanged, which is
            // what makes every pixel transparent.
            for (int i = 0; i < stride * size; i++) w.Write((byte)0xFF);   // AND マスク
            return ms.ToArray();
        }

        private class NamedResources : ResourceManager
        {
            /// <summary>
            /// Forwards with a null culture, so both overloads apply the same name checks; the
            /// culture is never consulted.
            /// </summary>
            public override object GetObject(string name) => GetObject(name, null);
            public override object GetObject(string name, CultureInfo culture)
            {
                // The cursors come back as raw file bytes, not as Cursor objects, and both names
                // get identical bytes.
                if (name == "drag" || name == "dragdis") return IconFile(2, 32);
                // 組み込みの行事アイコンは 1000 未満の番号
                if (name.StartsWith("event") && int.TryParse(name.Substring(5), out int n) && n > 0 && n < 1000) return Blank(32, 32);
                // Example: "event12" parses to 12 and gets a blank 32x32 bitmap, while "event0",
                // "event1000", "eventX" and any "EventIconCaption" name fall through to null.
                return null;
            }
            // 行事アイコンの名前の文字列は同梱されていない
            public override string GetString(string name) => null;
            /// <summary>
            /// Every string lookup gives null, so callers asking for event captions must cope with
            /// a null caption.
            /// </summary>
            public override string GetString(string name, CultureInfo culture) => null;
        }

        /// <summary>
        /// Each read builds a new Icon from a fresh 128-pixel one-bit file.
        /// </summary>
        internal static Icon mom10exe128 => new Icon(new MemoryStream(IconFile(1, 128)));

        // ツリーの節の画像
        internal static Bitmap FILE_close => Blank(16, 16);
        /// <summary>
        /// The closed, open and leaf node images are identical blanks, so a node's state is not
        /// shown by its picture.
        /// </summary>
        internal static Bitmap FILE_open => Blank(16, 16);
        internal static Bitmap FILE_leaf => Blank(16, 16);

        // frmMain のツールバー tsToolbar (ImageScalingSize 44x32)
        internal static Bitmap _01mnu_07resito3 => Blank(44, 32);
        internal static Bitmap _01mnu_18syuunyuu3 => Blank(44, 32);
        internal static Bitmap _01mnu_09idou3 => Blank(44, 32);
        internal static Bitmap _01mnu_06meisai3 => Blank(44, 32);
        internal static Bitmap _01mnu_03zandaka3 => Blank(44, 32);
        internal static Bitmap _01mnu_20tsukigime3 => Blank(44, 32);
        internal static Bitmap _01mnu_19bunkatsu3 => Blank(44, 32);
        internal static Bitmap _01mnu_00nenkanmeisai3 => Blank(44, 32);
        internal static Bitmap _01mnu_16felica3 => Blank(44, 32);
        internal static Bitmap line => Blank(44, 32);
        internal static Bitmap _01mnu_21shopcalc3 => Blank(44, 32);
        internal static Bitmap _01mnu_01sokone3 => Blank(44, 32);
        internal static Bitmap _01mnu_05siyouryou3 => Blank(44, 32);
        internal static Bitmap _01mnu_12glaph3 => Blank(44, 32);
        internal static Bitmap _04prn_07gyouji3 => Blank(44, 32);
        internal static Bitmap _04prn_06tukicaleprnt3 => Blank(44, 32);
        internal static Bitmap _04prn_00insatsu3 => Blank(44, 32);
        internal static Bitmap _01mnu_17memomail3 => Blank(44, 32);
        internal static Bitmap _00sys_04calcu3 => Blank(44, 32);
        internal static Bitmap _00sys_02kankyou31 => Blank(44, 32);
        internal static Bitmap _01mnu_11cardchk3 => Blank(44, 32);
        internal static Bitmap _01mnu_10kouzazandaka3 => Blank(44, 32);
        internal static Bitmap _01mnu_04kyuuyo3 => Blank(44, 32);
        internal static Bitmap _01mnu_15memo3 => Blank(44, 32);
        internal static Bitmap _01mnu_02diary3 => Blank(44, 32);
        internal static Bitmap バックアップ => Blank(44, 32);
        internal static Bitmap _00sys_00syuryou3 => Blank(44, 32);
        internal static Bitmap _06etc_01gyouji3 => Blank(44, 32);
        internal static Bitmap _00sys_01kaisetu3 => Blank(44, 32);

        // frmMain の tsMainMode (32x32) と frmReceipt・frmSystem のボタン
        internal static Bitmap _07cld_00kyoua31 => Blank(32, 32);
        internal static Bitmap _07cld_01hia31 => Blank(32, 32);
        internal static Bitmap _07cld_02yba31 => Blank(32, 32);
        internal static Bitmap _07cld_03mba31 => Blank(32, 32);
        internal static Bitmap _07cld_04wba31 => Blank(32, 32);
        internal static Bitmap _07cld_06yfa31 => Blank(32, 32);
        internal static Bitmap _07cld_07mfa31 => Blank(32, 32);
        internal static Bitmap _07cld_08wfa31 => Blank(32, 32);
        internal static Bitmap _02sht_00nikkei3 => Blank(32, 32);
        internal static Bitmap _02sht_01gekkei3 => Blank(32, 32);
        internal static Bitmap _02sht_02nenkei33 => Blank(32, 32);
        internal static Bitmap _02sht_03yosan3 => Blank(32, 32);
        internal static Bitmap _02sht_04shindan3 => Blank(32, 32);
        internal static Bitmap _02sht_06calen3 => Blank(32, 32);
        internal static Bitmap _06etc_00event3 => Blank(32, 32);
        /// <summary>
        /// The mode tab background is a blank of the same 32x32 size as the mode buttons.
        /// </summary>
        internal static Bitmap modetabbg0 => Blank(32, 32);
        internal static Bitmap _07cld_01hia3 => Blank(32, 32);
        internal static Bitmap _07cld_05dba3 => Blank(32, 32);
        internal static Bitmap _07cld_09dfa3 => Blank(32, 32);
        internal static Bitmap _03edt_00_hensyuu3 => Blank(32, 32);
        internal static Bitmap _03edt_02sakujyo3 => Blank(32, 32);
        internal static Bitmap _03edt_05sounyuu3 => Blank(32, 32);
        internal static Bitmap _08arw_15ub3 => Blank(32, 32);
        internal static Bitmap _08arw_16db3 => Blank(32, 32);
        internal static Bitmap 中止 => Blank(32, 32);
        internal static Bitmap 分類 => Blank(32, 32);

        // 小さいボタン・ドロップダウンの画像
        internal static Bitmap sorttool => Blank(16, 16);
        internal static Bitmap dt => Blank(16, 16);

        // frmReceipt の転写モード (iLstMode 44x32) とレシート画像の枠 picCG (109x70)
        internal static Bitmap 転写は行追加 => Blank(44, 32);
        /// <summary>
        /// The on and off images of each mode pair are identical blanks, so the images do not show
        /// which state is chosen.
        /// </summary>
        internal static Bitmap 転写は行追加_オフ => Blank(44, 32);
        internal static Bitmap 金額も転写 => Blank(44, 32);
        internal static Bitmap 金額も転写_オフ => Blank(44, 32);
        /// <summary>
        /// Both no-image pictures match the picCG frame size, so the frame looks the same whichever
        /// one is shown.
        /// </summary>
        internal static Bitmap no_image_11_1020 => Blank(109, 70);
        internal static Bitmap no_image_unknown => Blank(109, 70);
    }
}
