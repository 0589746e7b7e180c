/*
 * データの書き出し画面（mnuExport_Click から開く）。期間の家計データ（getKakeiList4Table、入力日で）か
 * 日記（getDiaryTable）を、CSV（カンマは sp_encodesafecsv で置き換え）かタブ区切りのテキストで、
 * 見出し行を付けてシフトJISのファイルに書く。日記に日記パスワードがあれば先に確かめる。
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmDataExport : Form
    {
        public frmDataExport()
        {
            InitializeComponent();
            dteStart.Value = new DateTime(DateTime.Today.Year, 1, 1);
            dteEnd.Value = DateTime.Today;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            DateTime sd = dteStart.Value.Date, ed = dteEnd.Value.Date;
            if (ed < sd)
            {
                M10.m10d.MsgBox("期間の終わりが始めより前になっています。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (rdoDiary.Checked && M10.m10d.CheckPassword(null, false) && !M10.m10d.DiaryPassReady)
            {
                if (!M10.m10d.CheckPassword(M10.InputBox("日記のパスワードを入力してください。", this), false))
                {
                    M10.m10d.MsgBox("日記パスワードが違います。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    return;
                }
                M10.m10d.DiaryPassReady = true;
            }
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "CSVファイル(*.csv)|*.csv|テキストファイル(*.txt)|*.txt";
            dlg.FileName = (rdoDiary.Checked ? "日記" : "家計データ") + sd.ToString("yyyyMMdd") + "-" + ed.ToString("yyyyMMdd") + ".csv";
            dlg.InitialDirectory = M10.getPersonalFolder();
            dlg.Title = "書き出すファイルを指定してください";
            if (dlg.ShowDialog(this) != DialogResult.OK) return;
            string sep = (dlg.FilterIndex == 2) ? "\t" : ",";

            DataTable dt;
            string[] cols, heads;
            if (rdoDiary.Checked)
            {
                dt = M10.m10d.getDiaryTable(sd, ed);
                cols = new[] { "ddate", "title", "title2", "memo" };
                heads = new[] { "日付", "タイトル", "サブタイトル", "日記" };
            }
            else
            {
                dt = M10.m10d.getKakeiList4Table(sd, ed.AddDays(1), true);
                cols = new[] { "idate", "komokuname", "utiwake", "memo", "money", "bankname2", "shop", "comment" };
                heads = new[] { "日付", "費目", "内訳", "品名", "金額", "口座", "お店", "メモ" };
            }
            try
            {
                using (StreamWriter sw = new StreamWriter(dlg.FileName, false, Encoding.GetEncoding("shift_jis")))
                {
                    sw.WriteLine(string.Join(sep, heads));
                    foreach (DataRow r in dt.Rows)
                    {
                        sw.WriteLine(string.Join(sep, cols.Select(c => field(r[c], sep))));
                    }
                }
            }
            catch (Exception)
            {
                M10.m10d.MsgBox("ファイル「" + dlg.FileName + "」に書き出せませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            M10.m10d.MsgBox(dt.Rows.Count.ToString() + "件を書き出しました。", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, M10data.SoundItem.Talk_出来ました);
            DialogResult = DialogResult.OK;
        }

        /* 1項目の文字。日付は yyyy/MM/dd、改行は空白、CSV のカンマは置き換える */
        private string field(object v, string sep)
        {
            string s = (v is DateTime) ? ((DateTime)v).ToString("yyyy/MM/dd") : (v is decimal) ? ((decimal)v).ToString("0.##") : Convert.ToString(v);
            s = s.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ");
            return (sep == ",") ? M10.m10d.sp_encodesafecsv(s) : s;
        }

        private void InitializeComponent()
        {
            this.grpKind = new System.Windows.Forms.GroupBox();
            this.rdoKakei = new System.Windows.Forms.RadioButton();
            this.rdoDiary = new System.Windows.Forms.RadioButton();
            this.lblPeriod = new System.Windows.Forms.Label();
            this.dteStart = new System.Windows.Forms.DateTimePicker();
            this.lblTo = new System.Windows.Forms.Label();
            this.dteEnd = new System.Windows.Forms.DateTimePicker();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.grpKind.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpKind
            // 
            this.grpKind.Controls.Add(this.rdoKakei);
            this.grpKind.Controls.Add(this.rdoDiary);
            this.grpKind.Location = new System.Drawing.Point(12, 12);
            this.grpKind.Name = "grpKind";
            this.grpKind.Size = new System.Drawing.Size(376, 56);
            this.grpKind.Text = "書き出すデータ";
            // 
            // rdoKakei
            // 
            this.rdoKakei.Checked = true;
            this.rdoKakei.Location = new System.Drawing.Point(16, 22);
            this.rdoKakei.Name = "rdoKakei";
            this.rdoKakei.Size = new System.Drawing.Size(160, 24);
            this.rdoKakei.TabIndex = 0;
            this.rdoKakei.Text = "家計データ";
            // 
            // rdoDiary
            // 
            this.rdoDiary.Location = new System.Drawing.Point(192, 22);
            this.rdoDiary.Name = "rdoDiary";
            this.rdoDiary.Size = new System.Drawing.Size(160, 24);
            this.rdoDiary.TabIndex = 1;
            this.rdoDiary.Text = "日記";
            // 
            // lblPeriod
            // 
            this.lblPeriod.Location = new System.Drawing.Point(12, 84);
            this.lblPeriod.Name = "lblPeriod";
            this.lblPeriod.Size = new System.Drawing.Size(40, 20);
            this.lblPeriod.Text = "期間";
            // 
            // dteStart
            // 
            this.dteStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dteStart.Location = new System.Drawing.Point(56, 80);
            this.dteStart.Name = "dteStart";
            this.dteStart.Size = new System.Drawing.Size(140, 23);
            this.dteStart.TabIndex = 2;
            // 
            // lblTo
            // 
            this.lblTo.Location = new System.Drawing.Point(204, 84);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(36, 20);
            this.lblTo.Text = "～";
            // 
            // dteEnd
            // 
            this.dteEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dteEnd.Location = new System.Drawing.Point(248, 80);
            this.dteEnd.Name = "dteEnd";
            this.dteEnd.Size = new System.Drawing.Size(140, 23);
            this.dteEnd.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(188, 120);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "書き出し";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(292, 120);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmDataExport
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(400, 161);
            this.Controls.Add(this.grpKind);
            this.Controls.Add(this.lblPeriod);
            this.Controls.Add(this.dteStart);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.dteEnd);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataExport";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データの書き出し";
            this.grpKind.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox grpKind;
        private System.Windows.Forms.RadioButton rdoKakei;
        private System.Windows.Forms.RadioButton rdoDiary;
        private System.Windows.Forms.Label lblPeriod;
        private System.Windows.Forms.DateTimePicker dteStart;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.DateTimePicker dteEnd;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
