/*
 * メモメール（mnuMemoMail/tbMemoMail、非モーダル）: 買い物のメモを書いて、メールで送る（既定のメールソフトを
 * mailto: で開く）。メモは日（sday）ごとに buymail の数行で、各行が本文の一行（dsprow 1 から、宛先と件名は
 * どの行も同じ）。左の一覧は 1 行目（GetBuyMailTable()、新しい順に 20 まで）、選ぶとその日の行
 * （GetBuyMailTable(日)）を開く。保存でその日の行を書き直し（WriteBuyMailTable）、「全部消す」は DeleteBuyMail。
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace mom10
{
    public class frmBuyMail : Form
    {
        private ListBox lstMail;
        private TextBox txtTo, txtSubject, txtBody;
        private Button btnNew, btnSave, btnSend, btnDeleteAll;
        private DateTime sday = DateTime.Today;

        public frmBuyMail()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lstMail = new ListBox { Name = "lstMail", Location = new Point(8, 8), Size = new Size(180, 300), IntegralHeight = false };
            var lblTo = new Label { Text = "宛先", Location = new Point(196, 12), AutoSize = true };
            txtTo = new TextBox { Name = "txtTo", Location = new Point(240, 8), Size = new Size(300, 23), MaxLength = 255 };
            var lblSubject = new Label { Text = "件名", Location = new Point(196, 40), AutoSize = true };
            txtSubject = new TextBox { Name = "txtSubject", Location = new Point(240, 36), Size = new Size(300, 23), MaxLength = 255 };
            txtBody = new TextBox { Name = "txtBody", Location = new Point(196, 64), Size = new Size(344, 244), Multiline = true, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical };
            btnNew = new Button { Name = "btnNew", Text = "新しいメモ", Location = new Point(8, 316), Size = new Size(88, 27) };
            btnDeleteAll = new Button { Name = "btnDeleteAll", Text = "全部消す", Location = new Point(100, 316), Size = new Size(88, 27) };
            btnSave = new Button { Name = "btnSave", Text = "保存", Location = new Point(356, 316), Size = new Size(88, 27) };
            btnSend = new Button { Name = "btnSend", Text = "メール送信", Location = new Point(452, 316), Size = new Size(88, 27) };
            lstMail.SelectedIndexChanged += (s, e) => { if (lstMail.SelectedItem is MailItem m) showMail(m.Day); };
            btnNew.Click += (s, e) => { lstMail.ClearSelected(); showMail(DateTime.Today); };
            btnSave.Click += (s, e) => { if (Save()) showList(); };
            btnSend.Click += new EventHandler(btnSend_Click);
            btnDeleteAll.Click += new EventHandler(btnDeleteAll_Click);
            Controls.AddRange(new Control[] { lstMail, lblTo, txtTo, lblSubject, txtSubject, txtBody, btnNew, btnDeleteAll, btnSave, btnSend });
            ClientSize = new Size(548, 351);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmBuyMail";
            Text = "メモメール";
            Load += (s, e) => { showList(); showMail(DateTime.Today); };
        }

        private void showList()
        {
            lstMail.Items.Clear();
            foreach (DataRow r in M10.m10d.GetBuyMailTable().Rows)
                lstMail.Items.Add(new MailItem { Day = Convert.ToDateTime(r["sday"]).Date, Subject = r["subject"].ToString() });
        }

        /* 日 d のメモを開く（無ければ空で、宛先は前に使ったもの） */
        private void showMail(DateTime d)
        {
            sday = d;
            DataTable dt = M10.m10d.GetBuyMailTable(d);
            itemBuyMail[] rows = dt.Rows.Cast<DataRow>().Select(r => { var b = new itemBuyMail(); b.FromRowData(r); return b; }).ToArray();
            if (rows.Length > 0)
            {
                txtTo.Text = rows[0].toaddr;
                txtSubject.Text = rows[0].subject;
            }
            else
            {
                txtTo.Text = lstMail.Items.Count > 0 ? M10.NZ(M10.m10d.GetBuyMailTable().Rows[0]["toaddr"]) : "";
                txtSubject.Text = "買い物メモ " + d.ToString("M/d");
            }
            txtBody.Text = string.Join("\r\n", rows.Select(b => b.body));
            dt.Dispose();
        }

        /// <summary>開いている日のメモを書き直す。本文が空ならその日のメモを消す</summary>
        public bool Save()
        {
            DataTable dt = M10.m10d.GetBuyMailTable(sday);
            foreach (DataRow r in dt.Rows) r.Delete();
            string[] lines = txtBody.Text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            if (txtBody.Text.Trim() != "")
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    DataRow r = dt.NewRow();
                    r["sday"] = sday;
                    r["toaddr"] = txtTo.Text;
                    r["subject"] = txtSubject.Text;
                    r["body"] = lines[i].Length > 255 ? lines[i].Substring(0, 255) : lines[i];
                    r["dsprow"] = i + 1;
                    dt.Rows.Add(r);
                }
            }
            if (dt.Rows.Count > 0) M10.m10d.WriteBuyMailTable(dt);
            dt.Dispose();
            return true;
        }

        /* 保存して、宛先・件名・本文を入れた既定のメールソフトを開く */
        private void btnSend_Click(object sender, EventArgs e)
        {
            if (txtTo.Text.Trim() == "")
            {
                M10.m10d.MsgBox("宛先を入力してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね);
                txtTo.Focus();
                return;
            }
            Save();
            showList();
            M10.OpenUrl("mailto:" + txtTo.Text.Trim() + "?subject=" + Uri.EscapeDataString(txtSubject.Text) + "&body=" + Uri.EscapeDataString(txtBody.Text.Replace("\r\n", "\n")));
        }

        private void btnDeleteAll_Click(object sender, EventArgs e)
        {
            if (M10.m10d.MsgBox("メモメールを全部消しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes) return;
            M10.m10d.DeleteBuyMail();
            showList();
            showMail(DateTime.Today);
        }

        private class MailItem
        {
            public DateTime Day;
            public string Subject;
            public override string ToString() { return Day.ToString("yyyy/MM/dd ") + Subject; }
        }
    }
}
