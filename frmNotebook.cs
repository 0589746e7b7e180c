/*
 * メモ帳（mnuMemoNote/tbMemoNote、非モーダル）。左にメモ帳の一覧（notebook の fldno 0 の行、GetNoteList）、
 * 右にそのページの表: 列は fldno 1..20 の行（fldname が見出し、colwidth が幅）、行は notedata の Col1..Col20
 * （GetNoteData）。列の追加（InsertNoteCol、今の列の後ろ）・削除（DeleteNoteCol）・名前の変更（WriteNote）、
 * 行の追加（Delete キーで行を消す）、メモ帳の追加（make_memotable）と削除（DeleteNotebook）。表は「保存」か、ほかのメモ帳へ移る・閉じるときに書く。
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace mom10
{
    public class frmNotebook : Form
    {
        private ListBox lstNote;
        private DataGridView dgvNote;
        private Button btnNew, btnDelete, btnRowAdd, btnColAdd, btnColDel, btnColName, btnSave;
        /// <summary>
        /// Rows of the page shown; null means there is nothing to save.
        /// </summary>
        private DataTable notedata;
        /// <summary>
        /// Number of the notebook shown; showNote skips the reload when asked for the same number.
        /// </summary>
        private int noteno;

        public frmNotebook()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            lstNote = new ListBox { Name = "lstNote", Location = new Point(8, 8), Size = new Size(150, 340), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left, IntegralHeight = false, DisplayMember = "fldname" };
            btnNew = new Button { Name = "btnNew", Text = "新しいメモ帳", Location = new Point(8, 354), Size = new Size(150, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnDelete = new Button { Name = "btnDelete", Text = "メモ帳を削除", Location = new Point(8, 384), Size = new Size(150, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            dgvNote = new DataGridView { Name = "dgvNote", Location = new Point(166, 8), Size = new Size(546, 372), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right, AutoGenerateColumns = false, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect };
            btnRowAdd = new Button { Name = "btnRowAdd", Text = "行を追加", Location = new Point(448, 384), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnColAdd = new Button { Name = "btnColAdd", Text = "列を追加", Location = new Point(166, 384), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnColDel = new Button { Name = "btnColDel", Text = "列を削除", Location = new Point(260, 384), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnColName = new Button { Name = "btnColName", Text = "列の名前", Location = new Point(354, 384), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            btnSave = new Button { Name = "btnSave", Text = "保存", Location = new Point(622, 384), Size = new Size(90, 26), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            lstNote.SelectedIndexChanged += (s, e) => { if (lstNote.SelectedItem is DataRowView v) showNote(Convert.ToInt32(v["noteno"])); };
            btnNew.Click += new EventHandler(btnNew_Click);
            btnDelete.Click += new EventHandler(btnDelete_Click);
            btnRowAdd.Click += (s, e) => { if (notedata != null && dgvNote.Columns.Count > 0) notedata.Rows.Add(notedata.NewRow()); };
            btnColAdd.Click += (s, e) => { if (save()) { M10.m10d.InsertNoteCol(noteno, curcol()); showNote(noteno, true); } };
            btnColDel.Click += new EventHandler(btnColDel_Click);
            btnColName.Click += new EventHandler(btnColName_Click);
            btnSave.Click += (s, e) => save();
            ClientSize = new Size(720, 418);    // 先に大きさを決めてから置く（下・右に付けたものがずれないように）
            Controls.AddRange(new Control[] { lstNote, btnNew, btnDelete, dgvNote, btnRowAdd, btnColAdd, btnColDel, btnColName, btnSave });
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmNotebook";
            Text = "メモ帳";
            Load += (s, e) => showList(0);
            FormClosing += (s, e) => save();
        }

        /* メモ帳の一覧を読み、sel（0 は先頭）を選ぶ */
        private void showList(int sel)
        {
            // showNote returns early for the page already shown, so the selection events raised
            // here and the call below load a page only once.
            DataTable dt = M10.m10d.GetNoteList();
            lstNote.DataSource = dt;
            for (int i = 0; i < dt.Rows.Count; i++)
                if (Convert.ToInt32(dt.Rows[i]["noteno"]) == sel) lstNote.SelectedIndex = i;
            if (lstNote.SelectedItem is DataRowView v) showNote(Convert.ToInt32(v["noteno"]));
        }

        /* ページを開く。前のページの変更は先に書く */
        private void showNote(int no, bool reload = false)
        {
            // save runs before noteno changes, so pending edits are written to the page they
            // belong to.
            if (no == noteno && !reload) return;
            save();
            noteno = no;
            // The binding is removed before the columns are cleared, so the grid is not still
            // bound while its columns are rebuilt.
            dgvNote.DataSource = null;
            dgvNote.Columns.Clear();
            foreach (DataRow c in M10.m10d.GetNotebookCols(no).Rows)
            {
                int f = Convert.ToInt32(c["fldno"]);
                // fldno 0 is the notebook's own row, not a column.
                if (f < 1) continue;
                DataTable col = M10.m10d.GetNotebook(no, f);
                // Width is at least 40. Tag keeps fldno for curcol, and DataPropertyName binds the
                // column to the same ColN field of notedata.
                dgvNote.Columns.Add(new DataGridViewTextBoxColumn { Name = "Col" + f, DataPropertyName = "Col" + f, HeaderText = M10.NZ(col.Rows[0]["fldname"]), Width = Math.Max(40, Convert.ToInt32(col.Rows[0]["colwidth"])), MaxInputLength = 100, Tag = f });
                col.Dispose();
            }
            notedata = M10.m10d.GetNoteData(no, 0, "");
            // Rows added from the grid get this notebook's number.
            notedata.Columns["Note"].DefaultValue = no;
            dgvNote.DataSource = notedata;
        }

        /* 今の列の fldno - 1（列の後ろに足す・その列を消すときの c）。列が無ければ 0 */
        private int curcol()
        {
            // With no current cell, the last column is used. For example, a current cell in Col3
            // returns 2, which InsertNoteCol and DeleteNoteCol receive and btnColDel turns back
            // into Col3.
            int ci = dgvNote.CurrentCell != null ? dgvNote.CurrentCell.ColumnIndex : -1;
            if (ci < 0 || ci >= dgvNote.Columns.Count) ci = dgvNote.Columns.Count - 1;
            return ci < 0 ? 0 : (int)dgvNote.Columns[ci].Tag - 1;
        }

        /// <summary>表の変更を書く。書けたか変更がなければ true</summary>
        private bool save()
        {
            if (notedata == null) return true;
            // Commits any open cell edit into notedata; otherwise GetChanges could miss the value
            // being typed.
            Validate();
            dgvNote.EndEdit();
            BindingContext[notedata].EndCurrentEdit();
            if (notedata.GetChanges() == null) return true;
            bool added = notedata.GetChanges(DataRowState.Added) != null;
            M10.m10d.WriteNoteData(notedata);
            notedata.AcceptChanges();
            // Rows added here are reread after writing, so later edits to them can also be
            // written.
            if (added) showNote(noteno, true);     // 足した行は id を読み直す（そのまま直しても書けるように）
            return true;
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // An empty or blank name is taken as cancel.
            string name = M10.InputBox("新しいメモ帳の名前を入力してください。", this).Trim();
            if (name == "") return;
            // A nonzero number means a notebook with that name already exists.
            if (M10.m10d.GetNotebookNo(name) != 0)
            {
                M10.m10d.MsgBox("同じ名前のメモ帳があります。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            save();
            // make_memotable's return value is passed to showList as the notebook number to
            // select.
            showList(M10.m10d.make_memotable(0, new[] { "0" + name, "0列1" }, 0));
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (!(lstNote.SelectedItem is DataRowView v)) return;
            if (M10.m10d.MsgBox("メモ帳『" + v["fldname"] + "』を中身ごと削除しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes) return;
            // Cleared first, so the save inside showList → showNote does not write rows of the
            // deleted notebook.
            notedata = null;
            M10.m10d.DeleteNotebook(noteno);
            // Reset to 0 so showNote does not skip loading the page showList selects.
            noteno = 0;
            showList(0);
            // With no notebooks left, showList selects nothing, so the grid is cleared here.
            if (lstNote.Items.Count == 0) { dgvNote.DataSource = null; dgvNote.Columns.Clear(); }
        }

        private void btnColDel_Click(object sender, EventArgs e)
        {
            // At least one column must remain, and pending edits are written before the column
            // layout changes.
            if (dgvNote.Columns.Count <= 1 || !save()) return;
            int c = curcol();
            if (M10.m10d.MsgBox("列『" + dgvNote.Columns["Col" + (c + 1)].HeaderText + "』を中身ごと削除しますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.Yes) return;
            M10.m10d.DeleteNoteCol(noteno, c);
            showNote(noteno, true);
        }

        private void btnColName_Click(object sender, EventArgs e)
        {
            if (dgvNote.Columns.Count == 0) return;
            int f = curcol() + 1;
            string name = M10.InputBox("列の名前を入力してください。", this).Trim();
            if (name == "") return;
            DataTable col = M10.m10d.GetNotebook(noteno, f);
            col.Rows[0]["fldname"] = name;
            M10.m10d.WriteNote(col);
            // Only the header text is changed, so the grid is not reloaded and unsaved edits stay
            // in place.
            dgvNote.Columns["Col" + f].HeaderText = name;
        }
    }
}
