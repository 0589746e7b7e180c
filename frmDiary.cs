/*
 * 日記（mnuDiary/tbDiary、カレンダーの日の下の方のダブルクリック、日計の見出し行から）。一日ずつ
 * 天気・気温・タイトル・サブタイトル・本文を書き（getDiary/WriteDiary）、写真を付け（WriteDiaryPicture、
 * getDiaryPicture、DeleteDiaryPicture）、行事アイコンはパレット（frmEventIcon）で付ける。文字で探すのは
 * 日記のある期間（getDiaryRange）の getDiaryFind。日を移るときと閉じるときに、変えていれば書く。
 * 天気 tenki は 百の位=天気、十の位=移り方、一の位=後の天気（同じ天気なら百の位だけ、0 はなし）。
 * 気温 -1000 はなし。日記パスワード（setup の diarypass、ヒント diarypasshint）は開く前に確かめる。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public class frmDiary : Form
    {
        /// <summary>
        /// The index in TENKI is the weather digit and the index in TRANS is the transition digit;
        /// index 0 is blank and means none.
        /// </summary>
        private static readonly string[] TENKI = { "", "晴れ", "くもり", "雨", "雪" };
        private static readonly string[] TRANS = { "", "のち", "時々", "一時" };

        /// <summary>書いた日（閉じたあと、メイン画面がカレンダーのその日を描き直す）</summary>
        public readonly HashSet<DateTime> Changed = new HashSet<DateTime>();
        /// <summary>
        /// The date on screen. Until the first load it is default(DateTime), year 1, so the year
        /// &lt;= 1000 checks in save and Activated skip that state.
        /// </summary>
        private DateTime day;
        /// <summary>
        /// The snapshot taken right after the last load or save; save compares against it to detect
        /// edits.
        /// </summary>
        private string loaded = "";

        private DateTimePicker dtpDay;
        private Button btnPrev, btnNext, btnEvent, btnPicture, btnPicDel, btnFind, btnClose;
        private ComboBox cmbTenki1, cmbTrans, cmbTenki2, cmbFind;
        private TextBox txtTemp, txtTitle, txtTitle2, txtMemo, txtFind;
        private PictureBox picCG;
        /// <summary>
        /// One slot for each of event1, event2 and event3.
        /// </summary>
        private PictureBox[] picEvent = new PictureBox[3];
        private ListBox lstFind;

        public frmDiary()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            dtpDay = new DateTimePicker { Name = "dtpDay", Location = new Point(44, 8), Size = new Size(150, 23), Format = DateTimePickerFormat.Custom, CustomFormat = "yyyy/MM/dd (ddd)" };
            btnPrev = new Button { Name = "btnPrev", Text = "◀", Location = new Point(8, 8), Size = new Size(32, 23) };
            btnNext = new Button { Name = "btnNext", Text = "▶", Location = new Point(198, 8), Size = new Size(32, 23) };
            cmbTenki1 = new ComboBox { Name = "cmbTenki1", Location = new Point(8, 40), Size = new Size(72, 23), DropDownStyle = ComboBoxStyle.DropDownList };
            cmbTrans = new ComboBox { Name = "cmbTrans", Location = new Point(84, 40), Size = new Size(60, 23), DropDownStyle = ComboBoxStyle.DropDownList };
            cmbTenki2 = new ComboBox { Name = "cmbTenki2", Location = new Point(148, 40), Size = new Size(72, 23), DropDownStyle = ComboBoxStyle.DropDownList };
            cmbTenki1.Items.AddRange(TENKI); cmbTrans.Items.AddRange(TRANS); cmbTenki2.Items.AddRange(TENKI);
            var lblTemp = new Label { Text = "気温", Location = new Point(228, 44), AutoSize = true };
            txtTemp = new TextBox { Name = "txtTemp", Location = new Point(264, 40), Size = new Size(50, 23), TextAlign = HorizontalAlignment.Right };
            var lblTitle = new Label { Text = "タイトル", Location = new Point(8, 76), AutoSize = true };
            txtTitle = new TextBox { Name = "txtTitle", Location = new Point(84, 72), Size = new Size(230, 23), MaxLength = 40 };
            var lblTitle2 = new Label { Text = "サブタイトル", Location = new Point(8, 106), AutoSize = true };
            txtTitle2 = new TextBox { Name = "txtTitle2", Location = new Point(84, 102), Size = new Size(230, 23), MaxLength = 40 };
            txtMemo = new TextBox { Name = "txtMemo", Location = new Point(8, 132), Size = new Size(306, 220), Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
            for (int i = 0; i < 3; i++) picEvent[i] = new PictureBox { Location = new Point(324 + i * 36, 8), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            btnEvent = new Button { Name = "btnEvent", Text = "イベント...", Location = new Point(434, 8), Size = new Size(90, 26) };
            picCG = new PictureBox { Name = "picCG", Location = new Point(324, 44), Size = new Size(200, 150), SizeMode = PictureBoxSizeMode.Zoom, BorderStyle = BorderStyle.FixedSingle };
            btnPicture = new Button { Name = "btnPicture", Text = "写真...", Location = new Point(324, 198), Size = new Size(98, 26) };
            btnPicDel = new Button { Name = "btnPicDel", Text = "写真を外す", Location = new Point(426, 198), Size = new Size(98, 26) };
            cmbFind = new ComboBox { Name = "cmbFind", Location = new Point(324, 236), Size = new Size(100, 23), DropDownStyle = ComboBoxStyle.DropDownList };
            cmbFind.Items.AddRange(new object[] { "タイトルと本文", "タイトル", "本文" });
            cmbFind.SelectedIndex = 0;
            txtFind = new TextBox { Name = "txtFind", Location = new Point(324, 262), Size = new Size(140, 23) };
            btnFind = new Button { Name = "btnFind", Text = "探す", Location = new Point(468, 261), Size = new Size(56, 25) };
            lstFind = new ListBox { Name = "lstFind", Location = new Point(324, 290), Size = new Size(200, 62), IntegralHeight = false };
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(434, 360), Size = new Size(90, 27), DialogResult = DialogResult.OK };
            btnPrev.Click += (s, e) => dtpDay.Value = day.AddDays(-1);
            btnNext.Click += (s, e) => dtpDay.Value = day.AddDays(1);
            dtpDay.ValueChanged += (s, e) => { save(); showDay(dtpDay.Value.Date); };
            btnEvent.Click += new EventHandler(btnEvent_Click);
            btnPicture.Click += new EventHandler(btnPicture_Click);
            btnPicDel.Click += new EventHandler(btnPicDel_Click);
            btnFind.Click += new EventHandler(btnFind_Click);
            lstFind.SelectedIndexChanged += (s, e) => { if (lstFind.SelectedItem is FindItem f) dtpDay.Value = f.Day; };
            Controls.AddRange(new Control[] { btnPrev, dtpDay, btnNext, cmbTenki1, cmbTrans, cmbTenki2, lblTemp, txtTemp, lblTitle, txtTitle, lblTitle2, txtTitle2, txtMemo,
                picEvent[0], picEvent[1], picEvent[2], btnEvent, picCG, btnPicture, btnPicDel, cmbFind, txtFind, btnFind, lstFind, btnClose });
            AcceptButton = btnFind;
            CancelButton = btnClose;
            ClientSize = new Size(532, 396);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmDiary";
            Text = "日記";
            // パレットでアイコンを付けて戻ってきたら並べ直す
            Activated += (s, e) => { if (day.Year > 1000) showEvents(M10.m10d.getDiary(day)); };
            FormClosing += (s, e) => save();
        }

        /// <summary>
        /// Loads the day directly first, so if the picker's ValueChanged fires, save finds nothing
        /// changed and showDay returns early on the same day.
        /// </summary>
        public void setupstat(DateTime d)
        {
            showDay(d.Date);
            dtpDay.Value = d.Date;
        }

        /// <summary>日記パスワードがあり、この起動中にまだ通っていなければ聞く（ヒントがあれば添える）。違えば断る</summary>
        public static bool CheckDiaryPass(Form owner)
        {
            M10data m = M10.m10d;
            // No prompt is shown when CheckPassword with null returns false, or when the password
            // has already passed during this run.
            if (!m.CheckPassword(null, false) || m.DiaryPassReady) return true;
            string hint = m.getDefStr("diarypasshint");
            if (!m.CheckPassword(M10.InputBox("日記のパスワードを入力してください。" + (hint != "" ? "\nヒント: " + hint : ""), owner), false))
            {
                m.MsgBoard("日記パスワードが違います。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                return false;
            }
            // Recorded so that later calls return true without asking again.
            m.DiaryPassReady = true;
            return true;
        }

        private void showDay(DateTime d)
        {
            // Returns early for the same day, so reselecting it does not overwrite edits not yet
            // saved.
            if (d == day) return;
            day = d;
            itemDiary dy = M10.m10d.getDiary(d);
            long t = dy.tenki;
            // Example: tenki 132 gives 132/100=1 (晴れ), 132/10%10=3 (一時), 132%10=2 (くもり). Taking
            // the modulo by array length keeps any stored code a valid index.
            cmbTenki1.SelectedIndex = (int)(t / 100) % TENKI.Length;
            cmbTrans.SelectedIndex = (int)(t / 10 % 10) % TRANS.Length;
            cmbTenki2.SelectedIndex = (int)(t % 10) % TENKI.Length;
            // Any value of -1000 or less is shown as blank.
            txtTemp.Text = dy.temp <= -1000 ? "" : dy.temp.ToString();
            txtTitle.Text = dy.title;
            txtTitle2.Text = dy.title2;
            // Stored text uses LF only; it is converted to CRLF for the multiline TextBox, and
            // save converts it back.
            txtMemo.Text = dy.memo.Replace("\r\n", "\n").Replace("\n", "\r\n");
            showEvents(dy);
            Image old = picCG.Image;
            picCG.Image = M10.m10d.getDiaryPicture(d);
            old?.Dispose();
            // Taken after all controls are filled, so the load itself never counts as an edit.
            loaded = snapshot();
        }

        private void showEvents(itemDiary dy)
        {
            int[] ev = { dy.event1, dy.event2, dy.event3 };
            for (int i = 0; i < 3; i++) picEvent[i].Image = ev[i] > 0 ? M10.m10d.getEventIconPicture(ev[i]) : null;
        }

        private string snapshot()
        {
            // Tab-joined form of every edited field; event icons and the picture are left out
            // because they are written directly elsewhere.
            return string.Join("\t", cmbTenki1.SelectedIndex, cmbTrans.SelectedIndex, cmbTenki2.SelectedIndex, txtTemp.Text, txtTitle.Text, txtTitle2.Text, txtMemo.Text);
        }

        /* 天気: 前の天気だけか、移り方と後の天気が前と同じなら百の位だけ */
        private long tenkicode()
        {
            int a = cmbTenki1.SelectedIndex, t = cmbTrans.SelectedIndex, b = cmbTenki2.SelectedIndex;
            // Examples: 晴れ(1) のち(1) 雨(3) gives 113; くもり 時々 くもり gives 200, because a == b; a blank
            // first weather gives 0 whatever follows.
            if (a <= 0) return 0;
            return (t <= 0 || b <= 0 || a == b) ? a * 100 : a * 100 + t * 10 + b;
        }

        /* 変えていれば今の日の日記を書く（アイコンはパレットが書いたものを読み直して残す） */
        private void save()
        {
            if (day.Year <= 1000 || snapshot() == loaded) return;
            // Rereads the record so that icons written meanwhile by the palette are kept rather
            // than overwritten.
            itemDiary dy = M10.m10d.getDiary(day);
            dy.tenki = tenkicode();
            // A blank or unparsable temperature is stored as -1000, meaning none.
            dy.temp = float.TryParse(txtTemp.Text.Trim(), out float t) ? t : -1000;
            dy.title = txtTitle.Text;
            dy.title2 = txtTitle2.Text;
            dy.memo = txtMemo.Text.Replace("\r\n", "\n");
            M10.m10d.WriteDiary(dy);
            Changed.Add(day);
            // Refreshes the baseline so that the next save with no edits writes nothing.
            loaded = snapshot();
        }

        private void btnEvent_Click(object sender, EventArgs e)
        {
            // Saves text edits first. The day is marked changed even without edits, because the
            // palette may write icons for it.
            save();
            Changed.Add(day);
            M10.SetEventDate(0, day, this);
            // An already open palette is brought forward instead of a second one being opened.
            foreach (Form f in Application.OpenForms)
            {
                if (f is frmEventIcon) { f.Activate(); return; }
            }
            new frmEventIcon().Show(this);
        }

        private void btnPicture_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "画像ファイル|*.jpg;*.jpeg;*.png;*.bmp;*.gif|すべてのファイル|*.*";
                dlg.InitialDirectory = M10.getPersonalFolder();
                if (dlg.ShowDialog(this) != DialogResult.OK) return;
                SetPicture(dlg.FileName);
            }
        }

        /// <summary>ファイルの画像を今の日の写真にする（640×480 を超えれば縮めて残る）</summary>
        public void SetPicture(string file)
        {
            Image img;
            try
            {
                // Copying into a new Bitmap lets the using block dispose the FromFile image, which
                // releases the file.
                using (Image f = Image.FromFile(file)) img = new Bitmap(f);
            }
            catch (Exception)
            {
                M10.m10d.MsgBox("画像を読めませんでした。\n" + file, MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            save();
            // Passes the extension without its dot, for example "a.JPG" gives "JPG".
            M10.m10d.WriteDiaryPicture(day, Path.GetExtension(file).TrimStart('.'), img, null, null);
            img.Dispose();
            Changed.Add(day);
            picCG.Image = M10.m10d.getDiaryPicture(day);
        }

        private void btnPicDel_Click(object sender, EventArgs e)
        {
            // Nothing happens when there is no picture, and the picture is removed only on Yes.
            if (picCG.Image == null) return;
            if (M10.m10d.MsgBox("この日の写真を外しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes) return;
            M10.m10d.DeleteDiaryPicture(day);
            Changed.Add(day);
            picCG.Image = null;
        }

        /* 日記のある期間を、タイトルと本文／タイトル／本文で探す */
        private void btnFind_Click(object sender, EventArgs e)
        {
            if (txtFind.Text == "") return;
            save();
            DataTable rg = M10.m10d.getDiaryRange();
            // The search is bounded by the mindate and maxdate of the range row; the cmbFind index
            // (0, 1 or 2) picks which fields are searched.
            DataTable dt = M10.m10d.getDiaryFind(cmbFind.SelectedIndex, txtFind.Text, (DateTime)rg.Rows[0]["mindate"], (DateTime)rg.Rows[0]["maxdate"]);
            lstFind.Items.Clear();
            // Selecting a result sets dtpDay, which saves the current day and then loads the one
            // found.
            foreach (DataRow r in dt.Rows) lstFind.Items.Add(new FindItem { Day = (DateTime)r["ddate"], Title = Convert.ToString(r["title"]) });
            if (dt.Rows.Count == 0) M10.m10d.MsgBoard("見つかりませんでした。", MessageBoxIcon.Information, M10data.SoundItem.Talk_あれ, 2000, true);
            dt.Dispose();
            rg.Dispose();
        }

        /// <summary>
        /// A list entry that displays as "yyyy/MM/dd title" and carries its date for jumping.
        /// </summary>
        private class FindItem
        {
            public DateTime Day;
            public string Title;
            public override string ToString() { return Day.ToString("yyyy/MM/dd ") + Title; }
        }
    }
}
