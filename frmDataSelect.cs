/*
 * データ選択画面。データフォルダの家計簿データ（*.m10d）を一覧にし、選んだデータに
 * パスワードがあれば入力されたものと照らす（M10data.CheckPassword(pass, true)）。
 * 結果: OK = selectedname を開いてよい、Cancel = やめる（起動時は終了）、
 * Abort = パスワード違い（呼び出し側がもう一度聞く）。
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace mom10
{
    public partial class frmDataSelect : Form
    {
        /// <summary>選ばれたデータ名（データフォルダ内なら拡張子なしの名前、外ならフルパス）</summary>
        public string selectedname = "";

        public frmDataSelect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 一覧を作り、いま開いているデータを選んでおく。selectable が false なら一覧は選べない。
        /// boot（起動時）はキャンセルボタンを「終了」にする。
        /// </summary>
        public void SetupStat(bool selectable, bool boot)
        {
            // The list is rebuilt on every call. If the folder is missing or unreadable, GetFiles
            // throws, the exception is swallowed and the list is left empty.
            lstData.Items.Clear();
            try
            {
                foreach (string f in Directory.GetFiles(M10.m10d.DataFolder, "*" + M10data.DataEXT))
                {
                    // Names are added without the extension, which is the same form selectedname
                    // takes for data inside the folder.
                    lstData.Items.Add(Path.GetFileNameWithoutExtension(f));
                }
            }
            catch (Exception)
            {
            }
            // The open data's name is selected, and setDataName puts it at the top if it is not
            // among the folder's files.
            if (M10.m10d.CheckOpenDB()) setDataName(M10.m10d.DataName, selectable);
            // Otherwise the first entry is selected; with an empty list nothing is selected and OK
            // does nothing.
            if (lstData.SelectedIndex < 0 && lstData.Items.Count > 0) lstData.SelectedIndex = 0;
            lstData.Enabled = selectable;
            btnCancel.Text = boot ? "終了" : "キャンセル";
        }

        /// <summary>name を一覧で選ぶ（無ければ加える）。selectable が false なら一覧は選べない。</summary>
        public void setDataName(string name, bool selectable)
        {
            // Contains compares the string items, so a name already listed is not added twice.
            if (!lstData.Items.Contains(name)) lstData.Items.Insert(0, name);
            lstData.SelectedItem = name;
            lstData.Enabled = selectable;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (lstData.SelectedItem == null) return;
            selectedname = lstData.SelectedItem.ToString();
            // いま開いているデータはそのまま、ほかのデータは別の M10data で開いてパスワードを見る
            M10data d = M10.m10d;
            // The data that is already open is checked in place. Any other choice, or any choice
            // when nothing is open, is opened in a separate M10data just to test its password.
            bool probe = !M10.m10d.CheckOpenDB() || selectedname != M10.m10d.DataName;
            if (probe)
            {
                d = new M10data();
                // If opening fails, the probe is disposed, a warning is shown and the dialog stays
                // open.
                if (!d.OpenDB(selectedname, true))
                {
                    d.Dispose();
                    M10.m10d.MsgBox("データ「" + selectedname + "」を開けませんでした。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                    return;
                }
            }
            // ok is true when CheckPassword with null returns false; otherwise it is true only
            // when the typed text passes.
            bool ok = !d.CheckPassword(null, true) || d.CheckPassword(txtPass.Text, true);
            if (probe)
            {
                // The probe instance is closed and disposed before the result is acted on, so only
                // M10.m10d stays open.
                d.CloseDB(true);
                d.Dispose();
            }
            if (!ok)
            {
                M10.m10d.MsgBox("パスワードが違います。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                DialogResult = DialogResult.Abort;
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.lblData = new System.Windows.Forms.Label();
            this.lstData = new System.Windows.Forms.ListBox();
            this.lblPass = new System.Windows.Forms.Label();
            this.txtPass = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblData
            // 
            this.lblData.Name = "lblData";
            this.lblData.Location = new System.Drawing.Point(12, 12);
            this.lblData.Size = new System.Drawing.Size(336, 20);
            this.lblData.Text = "開くデータを選んでください。";
            // 
            // lstData
            // 
            this.lstData.Name = "lstData";
            this.lstData.Location = new System.Drawing.Point(12, 36);
            this.lstData.Size = new System.Drawing.Size(336, 140);
            this.lstData.TabIndex = 0;
            this.lstData.DoubleClick += new System.EventHandler(this.btnOK_Click);
            // 
            // lblPass
            // 
            this.lblPass.Name = "lblPass";
            this.lblPass.Location = new System.Drawing.Point(12, 190);
            this.lblPass.Size = new System.Drawing.Size(100, 20);
            this.lblPass.Text = "パスワード";
            // 
            // txtPass
            // 
            this.txtPass.Name = "txtPass";
            this.txtPass.Location = new System.Drawing.Point(116, 187);
            this.txtPass.Size = new System.Drawing.Size(232, 23);
            this.txtPass.TabIndex = 1;
            this.txtPass.UseSystemPasswordChar = true;
            // 
            // btnOK
            // 
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new System.Drawing.Point(148, 224);
            this.btnOK.Size = new System.Drawing.Size(96, 29);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "開く";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(252, 224);
            this.btnCancel.Size = new System.Drawing.Size(96, 29);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "キャンセル";
            // 
            // frmDataSelect
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(360, 265);
            this.Controls.Add(this.lblData);
            this.Controls.Add(this.lstData);
            this.Controls.Add(this.lblPass);
            this.Controls.Add(this.txtPass);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataSelect";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "データ選択";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblData;
        /// <summary>
        /// Double-clicking an entry runs the same handler as the OK button.
        /// </summary>
        private System.Windows.Forms.ListBox lstData;
        private System.Windows.Forms.Label lblPass;
        private System.Windows.Forms.TextBox txtPass;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
