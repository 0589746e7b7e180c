/*
 * The program's global module: the shared data object (m10d), the main window, title, icon and
 * licence state, the boot and debug logs, dialogs (ShowDialog, Confirm, InputBox), help and web
 * pages, update and activation checks, layout helpers for the forms and the Spread grids (text
 * metrics, "rect:" tags, column widths in the ini file), colour conversion and small helpers.
 * Outside addresses come from the ini setting [Setup]ServerURL, which points at this machine
 * unless changed. The activation check always refuses.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using C1.Win.C1Input;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using Microsoft.Win32;

namespace mom10
{
    public static partial class M10
    {
        #region 共有状態
        public static M10data m10d;
        public static frmMain frmmaster;
        public static Form LastForm;
        public static string mytitle = "";
        public static Icon myicon;
        public enum LicenseTypeEnum { Trial, Permanet }
        public static LicenseTypeEnum LicenseType = LicenseTypeEnum.Trial;
        public static string LicenseTitle = "体験版";
        /// <summary>
        /// Prefix a stored serial must start with to count as registered. No longer than "Trial",
        /// which the registration menu compares in its place when there is no serial.
        /// </summary>
        public static string activateProduct = "KT10-";
        public static bool TestLogMode;
        public static int MaxDropDownLine = 20;
        /// <summary>Last key pressed in a grid's editor (see ss_EditModeOn).</summary>
        public static Keys EditKeyCode;
        public static int sfontHeight, sfontWidth, sfontBoxHeight;
        public static FelicaLib.felica_dll_wrapper_basic FeliCaDllWrapperBasicClass = new FelicaLib.felica_dll_wrapper_basic();

        private static string ServerURL => m10d.getIniString("Setup", "ServerURL", "http://127.0.0.1/mom10/");
        public static string HomePageURL => ServerURL;
        public static string HomePageQAURL => ServerURL + "qa/";
        public static string RegstryBaseURL => ServerURL + "regist/";
        #endregion

        #region ログ
        private static string LogFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "cybevel");
        private static bool bootLogStarted;
        private static readonly object logLock = new object();

        /// <summary>
        /// One line per start-up step; the file is started afresh by the first line of a run.
        /// </summary>
        public static void WriteBootLog(string key, string value)
        {
            WriteLog("mom10boot.log", key + "\t" + value, bootLogStarted);
            bootLogStarted = true;
        }

        public static void WriteDebugLog(string head, string category, string where, string text)
        {
            WriteLog("mom10debug.log", head + "\t" + category + "\t" + where + "\t" + text, true);
        }

        /// <summary>Appends the object as XML (its public fields) to the log file.</summary>
        public static void WriteDebugXlog(string file, object data)
        {
            var sw = new StringWriter();
            new XmlSerializer(data.GetType()).Serialize(sw, data);
            WriteLog(file, sw.ToString(), true);
        }

        private static void WriteLog(string file, string text, bool append)
        {
            lock (logLock)
            {
                Directory.CreateDirectory(LogFolder);
                string line = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + "\t" + text + Environment.NewLine;
                if (append) File.AppendAllText(Path.Combine(LogFolder, file), line);
                else File.WriteAllText(Path.Combine(LogFolder, file), line);
            }
        }

        public static string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion

        #region ダイアログ
        /// <summary>
        /// Shows a dialog over its owner; while it is up it is the fallback owner of message boxes.
        /// </summary>
        public static DialogResult ShowDialog(Form dialog, Form owner)
        {
            Form last = LastForm;
            LastForm = dialog;
            try
            {
                if (dialog.StartPosition == FormStartPosition.WindowsDefaultLocation)
                    dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                return dialog.ShowDialog(owner);
            }
            finally { LastForm = last; }
        }

        /* 画面上の位置 pt（画面からはみ出さないよう寄せる）に value から始まる電卓を出す。OK なら答え、やめたときは value のまま */
        public static decimal ShowCalc(Point pt, decimal value)
        {
            using (frmCalc f = new frmCalc(value))
            {
                Rectangle wa = Screen.GetWorkingArea(pt);
                f.StartPosition = FormStartPosition.Manual;
                f.Location = new Point(Math.Max(wa.Left, Math.Min(pt.X, wa.Right - f.Width)), Math.Max(wa.Top, Math.Min(pt.Y, wa.Bottom - f.Height)));
                return ShowDialog(f, Form.ActiveForm ?? LastForm ?? frmmaster) == DialogResult.OK ? f.Value : value;
            }
        }

        /* 画面上の位置 pt にカレンダーを出して日付を選ばせる。min～max の外は範囲内に収め、やめたときは value のまま */
        public static DateTime ShowDateIn(Point pt, DateTime value, DateTime min, DateTime max)
        {
            frmDateIn f = new frmDateIn();
            f.SetValue(value);
            f.StartPosition = FormStartPosition.Manual;
            f.Location = pt;
            f.ShowDialog();
            DateTime d = (DateTime)f.GetValue();
            f.Dispose();
            return d < min ? min : (d > max ? max : d);
        }

        /// <summary>Opens the system settings on a tab; OK means something was changed.</summary>
        public static DialogResult frmSystemOpen(frmSystem.Tab tab, Form owner)
        {
            using (frmSystem f = new frmSystem())
            {
                f.SetTabPage(tab, 0);
                return ShowDialog(f, owner);
            }
        }

        /// <summary>
        /// Yes/No/Cancel question whose buttons carry the given texts; returns Yes, No or Cancel.
        /// </summary>
        public static DialogResult Confirm(string msg, string yes, string no, string cancel, MessageBoxIcon icon, M10data.SoundItem sound)
        {
            m10d.MsgBox("", null, icon, sound);     // empty message: sound only
            using (Form f = new Form())
            {
                f.Text = mytitle;
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.MaximizeBox = f.MinimizeBox = f.ShowInTaskbar = false;
                f.AutoSize = true;
                f.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                f.Font = m10d.sfont ?? f.Font;
                Icon ic = icon == MessageBoxIcon.Question ? SystemIcons.Question : icon == MessageBoxIcon.Warning ? SystemIcons.Warning
                    : icon == MessageBoxIcon.Error ? SystemIcons.Error : SystemIcons.Information;
                var pic = new PictureBox { Image = ic.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
                var lbl = new Label { Text = msg, AutoSize = true, Location = new Point(56, 16), MaximumSize = new Size(480, 0) };
                var flp = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, Location = new Point(12, 0) };
                foreach (var b in new[] { (yes, DialogResult.Yes), (no, DialogResult.No), (cancel, DialogResult.Cancel) })
                    flp.Controls.Add(new Button { Text = b.Item1, DialogResult = b.Item2, AutoSize = true });
                f.Controls.AddRange(new Control[] { pic, lbl, flp });
                f.Load += (s, e) => flp.Top = Math.Max(pic.Bottom, lbl.Bottom) + 16;
                f.AcceptButton = (IButtonControl)flp.Controls[0];
                f.CancelButton = (IButtonControl)flp.Controls[2];
                DialogResult r = ShowDialog(f, Form.ActiveForm ?? LastForm ?? frmmaster);
                return r == DialogResult.Yes || r == DialogResult.No ? r : DialogResult.Cancel;
            }
        }

        /// <summary>Asks for a line of text; "" when cancelled.</summary>
        public static string InputBox(string prompt, Form owner)
        {
            using (frmInputBox f = new frmInputBox())
            {
                f.setupmsg(prompt);
                return ShowDialog(f, owner) == DialogResult.Cancel ? "" : f.resstr;
            }
        }
        #endregion

        #region 行事アイコン
        /// <summary>Where the event icon palette puts an icon: day, slot (0 = first free) and the window to redraw.</summary>
        public static DateTime EventDate = DateTime.Today;
        public static int EventPos;
        public static Form EventOwner;

        public static void SetEventDate(int pos, DateTime date, Form owner)
        {
            EventPos = pos;
            EventDate = date;
            EventOwner = owner;
            foreach (Form f in Application.OpenForms)
                if (f is frmEventIcon ei) ei.ShowDate();
        }
        #endregion

        #region ヘルプ・ホームページ
        /// <summary>
        /// Opens help on a topic (目次, or a window's name): SysPath\help\topic.html when present,
        /// else the help pages under the server address.
        /// </summary>
        public static void HelpView(string topic)
        {
            string file = Path.Combine(m10d.SysPath, "help", topic + ".html");
            OpenUrl(File.Exists(file) ? file : ServerURL + "help/?topic=" + Uri.EscapeDataString(topic));
        }

        public static void HelpView(Form form)
        {
            HelpView(form.Name);
        }

        /// <summary>Help on the form that holds the clicked item (a menu item, toolbar button or control), as F1 does.</summary>
        public static void HelpView_Click(object sender, EventArgs e)
        {
            object o = sender;
            while (o is ToolStripItem t) o = (object)(t.Owner as ToolStripDropDown)?.OwnerItem ?? t.Owner;
            if ((o as Control)?.FindForm() is Form f) HelpView(f);
        }

        /// <summary>F1 opens help on the form whose key it was.</summary>
        public static void HelpView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1 && sender is Form f) HelpView(f);
        }

        /// <summary>Opens an address or file with the desktop's opener.</summary>
        public static void OpenUrl(string url)
        {
            try
            {
                if (Path.DirectorySeparatorChar == '\\') Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
                else Process.Start("xdg-open", "\"" + url + "\"");
            }
            catch (Exception ex)
            {
                m10d.MsgBox("開けませんでした。\n" + url + "\n" + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region ライセンス・更新
        /// <summary>Licence values live in the registry under HKCU\Software\mom10.</summary>
        public static string GetLicenseKeyReg(string key, string def = "")
        {
            using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\mom10"))
            {
                return rk?.GetValue(key, def) as string ?? def;
            }
        }

        public static string GetLicenseSerial()
        {
            return GetLicenseKeyReg("Serial", "");
        }

        private static System.Threading.Timer activateTimer, updateTimer;

        /// <summary>
        /// A registered licence is confirmed with the server now and every six hours. The check
        /// always refuses, which puts the program back to the trial licence.
        /// </summary>
        public static void CheckActivateIntervalStart()
        {
            if (LicenseType != LicenseTypeEnum.Permanet || activateTimer != null) return;
            string url = ServerURL + "activate?P=mom10";
            activateTimer = new System.Threading.Timer(_ =>
            {
                WriteBootLog("Activate", Download(url) ?? "no answer");
                OnUi(() =>
                {
                    activateTimer?.Dispose();
                    activateTimer = null;
                    LicenseType = LicenseTypeEnum.Trial;
                    LicenseTitle = "体験版";
                    mytitle = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute))).Title + LicenseTitle;
                    frmmaster.Text = mytitle;
                    m10d.MsgBoard("ライセンスを確認できませんでした。体験版として動作します。", MessageBoxIcon.Warning);
                });
            }, null, 10000, 6 * 3600 * 1000);
        }

        /// <summary>
        /// Online activation of a serial (registration screen). The server is asked, but the
        /// activation always refuses: the result is false and nothing is stored.
        /// </summary>
        public static bool ActivateOnline(string serial, string email)
        {
            WriteBootLog("Activate", Download(ServerURL + "activate?P=mom10") ?? "no answer");
            return false;
        }

        /// <summary>
        /// Looks for a newer version in the background now and once a day; a newer one is
        /// announced on the message board. With report, "up to date" and failures are shown too.
        /// </summary>
        public static void CheckUpdateIntervalStart(bool report)
        {
            if (updateTimer != null) return;
            string url = ServerURL + "version.txt";
            updateTimer = new System.Threading.Timer(_ =>
            {
                string latest = Download(url);
                OnUi(() =>
                {
                    if (IsNewer(latest)) m10d.MsgBoard("新しいバージョン " + latest.Trim() + " があります。（ヘルプ→更新の確認）", MessageBoxIcon.Information, M10data.SoundItem.Talk_おしらせだよ, 5000);
                    else if (report) m10d.MsgBoard(latest == null ? "更新情報を取得できませんでした。" : "最新のバージョンです。", MessageBoxIcon.Information);
                });
            }, null, 5000, 24 * 3600 * 1000);
        }

        /// <summary>
        /// Asks the server for the latest version now. True when the user chose to update: the
        /// download page is opened and the caller ends the program.
        /// </summary>
        public static bool CheckUpdateNow()
        {
            string latest = Download(ServerURL + "version.txt");
            if (latest == null)
            {
                m10d.MsgBox("更新情報を取得できませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!IsNewer(latest))
            {
                m10d.MsgBox("最新のバージョンです。", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            if (m10d.MsgBox("新しいバージョン " + latest.Trim() + " があります。\n終了して更新しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes)
                return false;
            OpenUrl(ServerURL + "download/");
            return true;
        }

        // Runs on the main window's thread; dropped when the window is gone.
        private static void OnUi(Action a)
        {
            try
            {
                if (frmmaster != null && frmmaster.IsHandleCreated) frmmaster.BeginInvoke(a);
            }
            catch (InvalidOperationException) { }
        }

        private static bool IsNewer(string latest)
        {
            return latest != null && Version.TryParse(latest.Trim(), out Version v) && v > Assembly.GetExecutingAssembly().GetName().Version;
        }

        // The answer's text, or null when the server does not answer.
        private static string Download(string url)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.Timeout = 10000;
                using (var res = req.GetResponse())
                using (var rd = new StreamReader(res.GetResponseStream()))
                    return rd.ReadToEnd();
            }
            catch (Exception) { return null; }
        }
        #endregion

        #region フォルダ
        /// <summary>The data folder is usable when a file can be written into it.</summary>
        public static bool checkDataFolder(string folder, bool ok)
        {
            try
            {
                string f = Path.Combine(folder, "$$mom10check$$.tmp");
                File.WriteAllText(f, "");
                File.Delete(f);
                return ok;
            }
            catch (Exception) { return false; }
        }

        public static string getPersonalFolder()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        public static void SetupImportPlugin(ToolStripMenuItem importMenu)
        {
            // 取り込みの種類は各項目の Tag（FeliCa/LINE/CSV/OFX）。外部の取り込みプラグインは無いので、種類を持つ項目だけを出す
            foreach (ToolStripItem t in importMenu.DropDownItems) t.Visible = t.Tag is string;
        }
        #endregion

        #region 画面レイアウト
        public static int getTextHeight(Font f = null)
        {
            return TextRenderer.MeasureText("あ", f ?? m10d.sfont).Height;
        }

        public static int getTextWidth(string sample)
        {
            return TextRenderer.MeasureText(sample, m10d.sfont, Size.Empty, TextFormatFlags.NoPadding).Width;
        }

        private static void SetupFontUnits()
        {
            if (sfontWidth > 0) return;
            sfontHeight = getTextHeight();
            sfontWidth = getTextWidth("嗚呼") / 2;
            sfontBoxHeight = frmmaster != null ? frmmaster.GetBoxHeight() : sfontHeight + 6;
        }

        /// <summary>
        /// Lays out the controls tagged "rect:x,y,w,h[,c]" in the screen font: x and w count
        /// full-width characters, y and h input-box heights; a negative value keeps the current
        /// position or size, w or h 0 keeps the size; c centres a label's text.
        /// </summary>
        public static void setupFormReform(Form form)
        {
            SetupFontUnits();
            Reform(form);
        }

        private static void Reform(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c.Tag is string tag && tag.StartsWith("rect:"))
                {
                    string[] p = tag.Substring(5).Split(',');
                    float[] v = p.Take(4).Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    c.Font = m10d.sfont;
                    if (v[0] >= 0) c.Left = (int)(v[0] * sfontWidth);
                    if (v[1] >= 0) c.Top = (int)(v[1] * sfontBoxHeight);
                    if (v[2] > 0) c.Width = (int)(v[2] * sfontWidth);
                    if (v[3] > 0) c.Height = (int)(v[3] * sfontBoxHeight);
                    if (p.Length > 4 && p[4] == "c" && c is Label l) l.TextAlign = ContentAlignment.MiddleCenter;
                }
                Reform(c);
            }
        }

        /// <summary>Gives every Spread grid of the form the screen font.</summary>
        public static void setupFPspread(Form form)
        {
            foreach (FpSpread ss in AllControls(form).OfType<FpSpread>())
                ss.Font = m10d.sfont;
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control cc in AllControls(c)) yield return cc;
            }
        }

        /// <summary>
        /// Sizes the children of a tool strip panel to one input-box line in the screen font,
        /// with margin pixels around each, and fits the panel's height to them.
        /// </summary>
        public static void RemapRectangle(Control panel, int margin)
        {
            SetupFontUnits();
            int h = 0;
            foreach (Control c in panel.Controls)
            {
                c.Font = m10d.sfont;
                c.Margin = new Padding(margin);
                c.Height = sfontBoxHeight;
                h = Math.Max(h, c.Height + margin * 2);
            }
            if (h > 0) panel.Height = h + panel.Padding.Vertical;
        }

        public static void SetRoundRect(Control c, int radius)
        {
            var gp = new GraphicsPath();
            int d = radius * 2;
            gp.AddArc(0, 0, d, d, 180, 90);
            gp.AddArc(c.Width - d, 0, d, d, 270, 90);
            gp.AddArc(c.Width - d, c.Height - d, d, d, 0, 90);
            gp.AddArc(0, c.Height - d, d, d, 90, 90);
            gp.CloseFigure();
            c.Region = new Region(gp);
        }

        /// <summary>Default client size for a form without a saved position: the designed size grown to the room asked for (its grid's), within the working area; centred on the main window.</summary>
        public static void setupWinPos(Form form, int width, int height)
        {
            Rectangle wa = Screen.GetWorkingArea(frmmaster ?? form);
            form.ClientSize = new Size(Math.Min(Math.Max(width, form.ClientSize.Width), wa.Width), Math.Min(Math.Max(height, form.ClientSize.Height), wa.Height));
            CenterOn(form, frmmaster != null ? frmmaster.Bounds : wa, wa);
        }

        public static void SetWinPosParentCenter(Form form)
        {
            Form parent = form.Owner ?? frmmaster;
            Rectangle wa = Screen.GetWorkingArea(parent ?? form);
            CenterOn(form, parent != null ? parent.Bounds : wa, wa);
        }

        private static void CenterOn(Form form, Rectangle r, Rectangle wa)
        {
            form.StartPosition = FormStartPosition.Manual;
            form.Left = Math.Max(wa.Left, Math.Min(r.Left + (r.Width - form.Width) / 2, wa.Right - form.Width));
            form.Top = Math.Max(wa.Top, Math.Min(r.Top + (r.Height - form.Height) / 2, wa.Bottom - form.Height));
        }

        /// <summary>Shows the year in the era or the western calendar, as set up.</summary>
        public static void setCalendarFormat(C1DateEdit dte)
        {
            string fmt = m10d.CalendarYear == M10data.CalendarYearMode.Japanese ? "ggyy年MM月dd日" : "yyyy年MM月dd日";
            dte.CustomFormat = fmt;
            dte.DisplayFormat.CustomFormat = fmt;
            dte.EditFormat.CustomFormat = fmt;
        }

        /// <summary>A date outside min..max is put back into the range and the message shown.</summary>
        public static void SetupDateEditRange(C1DateEdit dte, DateTime min, DateTime max, string message)
        {
            dte.ValueChanged += (s, e) =>
            {
                if (dte.Value is DateTime d && (d < min || d > max))
                {
                    dte.Value = d < min ? min : max;
                    m10d.MsgBoard(message, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_それはできないよ);
                }
            };
        }
        #endregion

        #region Spread
        /// <summary>
        /// Column widths from the ini file ([Style] name_CW_n; name = key or the grid's name),
        /// for one column or all (col -1). True when a width was missing, so the caller applies
        /// its defaults.
        /// </summary>
        public static bool getColW(FpSpread ss, int col, string key = "")
        {
            string name = key == "" ? ss.Name : key;
            bool missing = false;
            for (int c = col < 0 ? 0 : col; c < (col < 0 ? ss.ActiveSheet.Columns.Count : col + 1); c++)
            {
                long w = m10d.getIniColWidth(name, c);
                if (w <= 0) missing = true;
                else ss.ActiveSheet.Columns[c].Width = w;
            }
            return missing;
        }

        public static void WriteColW(FpSpread ss, string key = "")
        {
            string name = key == "" ? ss.Name : key;
            for (int c = 0; c < ss.ActiveSheet.Columns.Count; c++)
                m10d.writeIniColWidth(name, c, (long)ss.ActiveSheet.Columns[c].Width);
        }

        /// <summary>Each column as wide as its sample text (null = leave the column).</summary>
        public static void setupColWidth(FpSpread ss, string[] samples, Font f)
        {
            for (int c = 0; c < Math.Min(samples.Length, ss.ActiveSheet.Columns.Count); c++)
                if (samples[c] != null) ss.ActiveSheet.Columns[c].Width = TextRenderer.MeasureText(samples[c], f).Width;
        }

        /// <summary>
        /// Gives a breakdown cell the list that fits its category: the accounts (as ID) for a
        /// transfer, the electronic money accounts for a charge, else the category's breakdowns.
        /// </summary>
        public static void SetSSUtiwakeList(SheetView ss, int komoku, int row, int col)
        {
            var cbt = new ComboBoxCellType();
            cbt.MaxDrop = MaxDropDownLine;
            cbt.EditorValue = EditorValue.ItemData;
            if (komoku == m10d.getMoveKomoku() || komoku == m10d.getChargeKomoku())
            {
                itemBank[] banks = m10d.getBankList(komoku == m10d.getMoveKomoku() ? itemBank.SelectBtype.ALL : itemBank.SelectBtype.EMONEY, true);
                cbt.Editable = false;
                cbt.Items = banks.Select(b => b.bankname2).ToArray();
                cbt.ItemData = banks.Select(b => b.bank.ToString()).ToArray();
            }
            else
            {
                string[] names = m10d.getUtiwakeList(komoku).Select(u => u.utiwakename).ToArray();
                cbt.Editable = true;
                cbt.Items = names;
                cbt.ItemData = names;
            }
            ss.Cells[row, col].CellType = cbt;
        }

        /// <summary>
        /// An item name not yet in the item list is registered (with its reading) when the user
        /// agrees. True when the list changed.
        /// </summary>
        public static bool checkHinmei(Form owner, itemKakei kr)
        {
            if (kr.memo == "" || m10d.GetHinmeiTable(kr.memo).Rows.Count > 0) return false;
            string kana = AskRegister(owner, "品名", kr.memo);
            if (kana == null) return false;
            m10d.UpdateHinmei(kr, kana);
            return true;
        }

        /// <summary>As checkHinmei, for a shop name.</summary>
        public static bool checkShop(Form owner, string shop)
        {
            if (shop == "" || m10d.GetShopTable(shop).Rows.Count > 0) return false;
            string kana = AskRegister(owner, "店名", shop);
            if (kana == null) return false;
            m10d.UpdateShop(shop, kana);
            return true;
        }

        // The reading to register with, or null when the user declines.
        private static string AskRegister(Form owner, string what, string name)
        {
            if (m10d.MsgBox("『" + name + "』は" + what + "に登録されていません。\n登録しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes)
                return null;
            return InputBox("『" + name + "』のよみがなを入力してください。", owner);
        }

        /// <summary>Entering a cell starts editing it at once.</summary>
        public static void ss_EnterCell(object sender, EnterCellEventArgs e)
        {
            ((FpSpread)sender).StartCellEditing(null, false);
        }

        /// <summary>
        /// While a cell is edited, the last key is kept in EditKeyCode. The form's change handler
        /// (onChange) is not run on each key: the grid's Change event runs it with the committed
        /// value, after Enter or leaving the cell.
        /// </summary>
        public static void ss_EditModeOn(FpSpread ss, ChangeEventHandler onChange)
        {
            Control ec = ss.EditingControl;
            if (ec == null) return;
            ec.KeyDown -= EditKeyDown;
            ec.KeyDown += EditKeyDown;
        }

        private static void EditKeyDown(object sender, KeyEventArgs e)
        {
            EditKeyCode = e.KeyCode;
        }
        #endregion

        #region 色・値
        /// <summary>
        /// Hue 0..359 (360 and above: grey), saturation and value 0..255; returns an ARGB value.
        /// </summary>
        public static int HSV2RGB(int h, int s, int v)
        {
            if (h >= 360 || s <= 0) return Color.FromArgb(v, v, v).ToArgb();
            h = ((h % 360) + 360) % 360;
            int i = h / 60, f = h % 60;
            int p = v * (255 - s) / 255, q = v * (255 * 60 - s * f) / (255 * 60), t = v * (255 * 60 - s * (60 - f)) / (255 * 60);
            switch (i)
            {
                case 0: return Color.FromArgb(v, t, p).ToArgb();
                case 1: return Color.FromArgb(q, v, p).ToArgb();
                case 2: return Color.FromArgb(p, v, t).ToArgb();
                case 3: return Color.FromArgb(p, q, v).ToArgb();
                case 4: return Color.FromArgb(t, p, v).ToArgb();
                default: return Color.FromArgb(v, p, q).ToArgb();
            }
        }

        /// <summary>The alpha byte is ignored; a grey gives hue 360 (the grey end of the hue strip).</summary>
        public static void RGB2HSV(int argb, out int h, out int s, out int v)
        {
            Color c = Color.FromArgb(argb);
            int max = Math.Max(c.R, Math.Max(c.G, c.B)), min = Math.Min(c.R, Math.Min(c.G, c.B)), d = max - min;
            v = max;
            s = max == 0 ? 0 : d * 255 / max;
            if (d == 0) { h = 360; return; }
            if (max == c.R) h = 60 * (c.G - c.B) / d;
            else if (max == c.G) h = 60 * (c.B - c.R) / d + 120;
            else h = 60 * (c.R - c.G) / d + 240;
            if (h < 0) h += 360;
        }

        /// <summary>"" for null or DBNull, else the value's text.</summary>
        public static string NZ(object o)
        {
            return o == null || o is DBNull ? "" : o.ToString();
        }
        #endregion
    }
}
