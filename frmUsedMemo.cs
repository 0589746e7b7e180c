/*
 * 使用量メモ。電気・水道などのシート（タブ）ごとに、項目（電気の kWh、水道の m3 など）の検針値を日付ごとに書く
 * （monused: シート名の行は itemname '' で cday 0、項目の定義は cday 0、値は cday に日付）。その日の請求の
 * 金額は家計簿の明細と結んで（WriteUsedKakei）金額の列に出す。項目の追加・名前・単位・並べ替え・ほかのシートへの
 * 移動・削除、シートの追加・削除もここで。並びを変えたらタブの番号を CheckUsedSheet で付け直す。
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace mom10
{
    public class frmUsedMemo : Form
    {
        private TabControl tabSheet;
        private DataGridView dgvUsed;
        private DateTimePicker dteDay;
        private Button btnAddDay, btnDelDay, btnKakei, btnAddItem, btnRename, btnUnit, btnLeft, btnRight, btnMove, btnDelItem, btnAddSheet, btnDelSheet, btnClose;
        private DataTable dtItem;
        private bool loading;
        private int curcol = -1;    // 選んでいる列（見出しのクリックでも）

        public frmUsedMemo()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            ClientSize = new Size(780, 444);
            tabSheet = new TabControl { Name = "tabSheet", Location = new Point(8, 8), Size = new Size(584, 24), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            btnAddSheet = new Button { Name = "btnAddSheet", Text = "シート追加", Location = new Point(600, 4), Size = new Size(84, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            btnDelSheet = new Button { Name = "btnDelSheet", Text = "シート削除", Location = new Point(688, 4), Size = new Size(84, 26), Anchor = AnchorStyles.Top | AnchorStyles.Right };
            dgvUsed = new DataGridView
            {
                Name = "dgvUsed", Location = new Point(8, 36), Size = new Size(764, 330), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.CellSelect
            };
            int x = 8;
            Func<string, string, int, Button> btn = (name, text, w) => { var b = new Button { Name = name, Text = text, Location = new Point(x, 374), Size = new Size(w, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Left }; x += w + 4; return b; };
            dteDay = new DateTimePicker { Name = "dteDay", Format = DateTimePickerFormat.Short, Location = new Point(x, 377), Size = new Size(110, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            x += 114;
            btnAddDay = btn("btnAddDay", "日付追加", 70);
            btnDelDay = btn("btnDelDay", "行削除", 60);
            btnKakei = btn("btnKakei", "家計簿と結ぶ", 96);
            x += 8;
            btnAddItem = btn("btnAddItem", "項目追加", 70);
            btnRename = btn("btnRename", "名前", 44);
            btnUnit = btn("btnUnit", "単位", 44);
            btnLeft = btn("btnLeft", "←", 28);
            btnRight = btn("btnRight", "→", 28);
            btnMove = btn("btnMove", "移動", 44);
            btnDelItem = btn("btnDelItem", "削除", 44);
            btnClose = new Button { Name = "btnClose", Text = "閉じる", Location = new Point(704, 408), Size = new Size(68, 28), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, DialogResult = DialogResult.Cancel };
            tabSheet.SelectedIndexChanged += (s, e) => dispSheet();
            dgvUsed.CellValueChanged += dgvUsed_CellValueChanged;
            dgvUsed.CellEnter += (s, e) => curcol = e.ColumnIndex;
            dgvUsed.ColumnHeaderMouseClick += (s, e) => curcol = e.ColumnIndex;
            btnAddSheet.Click += (s, e) => { string a = M10.InputBox("シートの名前（電気・水道など）", this).Trim(); if (a == "") return; M10.m10d.InsertUsedTab(a); M10.m10d.CheckUsedSheet(); dispTabs(a); };
            btnDelSheet.Click += btnDelSheet_Click;
            btnAddDay.Click += (s, e) => AddDay(dteDay.Value.Date);
            btnDelDay.Click += btnDelDay_Click;
            btnKakei.Click += btnKakei_Click;
            btnAddItem.Click += btnAddItem_Click;
            btnRename.Click += (s, e) => { DataRow r = currentItem(); string a = r == null ? "" : M10.InputBox("項目の名前", this).Trim(); if (a == "") return; M10.m10d.WriteUsedItemname(Sheet, (string)r["itemname"], a, 0); dispSheet(); };
            btnUnit.Click += (s, e) => { DataRow r = currentItem(); if (r == null) return; M10.m10d.WriteUsedUnit(Sheet, (string)r["itemname"], M10.InputBox("単位（kWh・m3 など）", this).Trim()); dispSheet(); };
            btnLeft.Click += (s, e) => swapItem(-1);
            btnRight.Click += (s, e) => swapItem(1);
            btnMove.Click += btnMove_Click;
            btnDelItem.Click += btnDelItem_Click;
            Controls.AddRange(new Control[] { tabSheet, btnAddSheet, btnDelSheet, dgvUsed, dteDay, btnAddDay, btnDelDay, btnKakei, btnAddItem, btnRename, btnUnit, btnLeft, btnRight, btnMove, btnDelItem, btnClose });
            CancelButton = btnClose;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "frmUsedMemo";
            Text = "使用量メモ";
            Load += (s, e) => { M10.m10d.CheckUsedSheet(); dispTabs(""); };
        }

        private string Sheet { get { return tabSheet.SelectedTab == null ? "" : tabSheet.SelectedTab.Text; } }

        /* シートのタブ（GetUsedTable() の名前の行、dsprow 順）。select を選ぶ */
        private void dispTabs(string select)
        {
            string cur = select != "" ? select : Sheet;
            loading = true;
            tabSheet.TabPages.Clear();
            foreach (DataRow r in M10.m10d.GetUsedTable().Rows) tabSheet.TabPages.Add((string)r["sheetname"]);
            loading = false;
            foreach (TabPage p in tabSheet.TabPages) if (p.Text == cur) tabSheet.SelectedTab = p;
            dispSheet();
        }

        /* 列は日付・項目・金額、行は日付（新しい順）。日付の行の Tag はその日付 */
        private void dispSheet()
        {
            if (loading) return;
            loading = true;
            dgvUsed.Rows.Clear();
            dgvUsed.Columns.Clear();
            dtItem = null;
            if (Sheet != "")
            {
                dtItem = M10.m10d.GetUsedTable(Sheet, "", null, null);
                dgvUsed.Columns.Add(new DataGridViewTextBoxColumn { Name = "date", HeaderText = "日付", Width = 90 });
                foreach (DataRow r in dtItem.Rows)
                    dgvUsed.Columns.Add(new DataGridViewTextBoxColumn { Name = "item_" + r["itemname"], HeaderText = r["itemname"] + (M10.NZ(r["unit"]) != "" ? "(" + r["unit"] + ")" : ""), Width = 80, Tag = r });
                dgvUsed.Columns.Add(new DataGridViewTextBoxColumn { Name = "kakei", HeaderText = "金額", Width = 90, ReadOnly = true });
                foreach (DataGridViewColumn c in dgvUsed.Columns) if (c.Index > 0) c.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                foreach (var g in M10.m10d.GetUsedTable(Sheet, null, null, DateTime.Today.AddYears(100)).Rows.Cast<DataRow>().GroupBy(r => (DateTime)r["cdate"]))
                {
                    DataGridViewRow row = dgvUsed.Rows[dgvUsed.Rows.Add()];
                    row.Tag = g.Key;
                    row.Cells[0].Value = g.Key.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                    foreach (DataRow r in g)
                    {
                        string item = M10.NZ(r["itemname"]);
                        if (item != "" && dgvUsed.Columns.Contains("item_" + item)) row.Cells["item_" + item].Value = Convert.ToDouble(r["quantity"]);
                        if (item == "" && Convert.ToInt32(r["kakei"]) > 0) showKakei(row, Convert.ToInt32(r["kakei"]));
                    }
                }
            }
            loading = false;
        }

        private void showKakei(DataGridViewRow row, int kakei)
        {
            itemKakei k = kakei > 0 ? M10.m10d.getKakei(kakei) : null;
            row.Cells["kakei"].Value = k == null || k.id == 0 ? "" : k.money.ToString("#,0");
        }

        private DataRow currentItem()
        {
            return curcol < 0 || curcol >= dgvUsed.Columns.Count ? null : dgvUsed.Columns[curcol].Tag as DataRow;
        }

        private DataGridViewRow currentDay()
        {
            DataGridViewCell c = dgvUsed.CurrentCell;
            return c == null || dgvUsed.Rows[c.RowIndex].Tag == null ? null : dgvUsed.Rows[c.RowIndex];
        }

        /// <summary>d の行を選ぶ（無ければ先頭に作る。値を書くまでは残らない）</summary>
        public void AddDay(DateTime d)
        {
            if (Sheet == "") return;
            DataGridViewRow row = dgvUsed.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Equals(r.Tag, d));
            if (row == null)
            {
                loading = true;
                dgvUsed.Rows.Insert(0, 1);
                row = dgvUsed.Rows[0];
                row.Tag = d;
                row.Cells[0].Value = d.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                loading = false;
            }
            dgvUsed.CurrentCell = row.Cells[dgvUsed.Columns.Count > 2 ? 1 : 0];
        }

        /* 日付を直せばその日の行をまとめて移し、値を直せばその日・その項目の値を書く */
        private void dgvUsed_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (loading || e.RowIndex < 0) return;
            DataGridViewRow row = dgvUsed.Rows[e.RowIndex];
            DataGridViewCell cell = row.Cells[e.ColumnIndex];
            if (e.ColumnIndex == 0)
            {
                DateTime d;
                if (DateTime.TryParse(Convert.ToString(cell.Value), out d) && !Equals(row.Tag, d.Date))
                {
                    M10.m10d.WriteUsedValue(Sheet, (DateTime)row.Tag, d.Date);
                    row.Tag = d.Date;
                }
                loading = true;
                cell.Value = ((DateTime)row.Tag).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                loading = false;
                return;
            }
            DataRow item = dgvUsed.Columns[e.ColumnIndex].Tag as DataRow;
            if (item == null) return;
            double v;
            double.TryParse(Convert.ToString(cell.Value), NumberStyles.Float, CultureInfo.InvariantCulture, out v);
            M10.m10d.WriteUsedValue(Sheet, (string)item["itemname"], (DateTime)row.Tag, v);
        }

        private void btnDelDay_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = currentDay();
            if (row == null) return;
            if (M10.m10d.MsgBox(row.Cells[0].Value + " の行を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.OK) return;
            M10.m10d.DeleteUsed(Sheet, (DateTime)row.Tag);
            dispSheet();
        }

        /* その日の家計簿の明細から選んで結ぶ（「結ばない」で外す） */
        private void btnKakei_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = currentDay();
            if (row == null) return;
            DateTime d = (DateTime)row.Tag;
            var menu = new ContextMenuStrip();
            foreach (DataRow r in M10.m10d.getKakeiList4Table(d, d.AddDays(1), true).Rows)
            {
                int id = Convert.ToInt32(r["ID"]);
                menu.Items.Add(r["komokuname"] + " " + r["memo"] + " " + Convert.ToInt64(r["money"]).ToString("#,0") + "円", null, (s2, e2) => LinkKakei(d, id));
            }
            menu.Items.Add("結ばない", null, (s2, e2) => LinkKakei(d, 0));
            menu.Show(btnKakei, new Point(0, btnKakei.Height));
        }

        /// <summary>d の金額を家計簿の明細 kakei（0 は外す）にする</summary>
        public void LinkKakei(DateTime d, int kakei)
        {
            M10.m10d.WriteUsedKakei(Sheet, d, kakei);
            DataGridViewRow row = dgvUsed.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => Equals(r.Tag, d));
            if (row != null) showKakei(row, kakei);
        }

        /* 選んでいる項目の前に（項目でなければ最後に）足す */
        private void btnAddItem_Click(object sender, EventArgs e)
        {
            if (Sheet == "") return;
            string a = M10.InputBox("項目の名前（電気・水道など）", this).Trim();
            if (a == "") return;
            DataRow cur = currentItem();
            int n = cur != null ? Convert.ToInt32(cur["dsprow"]) : dtItem.Rows.Count == 0 ? 1 : dtItem.Rows.Cast<DataRow>().Max(r => Convert.ToInt32(r["dsprow"])) + 1;
            keepTab(() => { if (cur != null) M10.m10d.InsertUsedRow(Sheet, n); M10.m10d.WriteUsedItemname(Sheet, "", a, n); });
            dispSheet();
        }

        /* 項目の並びを詰めたり空けたりすると、同じ dsprow を持つシート名の行（タブの順）も動くので元に戻す */
        private void keepTab(Action a)
        {
            DataRow t = M10.m10d.GetUsedTable().Rows.Cast<DataRow>().First(r => (string)r["sheetname"] == Sheet);
            a();
            M10.m10d.SetUsedDsprow(Convert.ToInt32(t["usedid"]), Convert.ToInt32(t["dsprow"]));
        }

        private void swapItem(int dir)
        {
            DataRow r1 = currentItem();
            if (r1 == null) return;
            int i = dtItem.Rows.IndexOf(r1) + dir;
            if (i < 0 || i >= dtItem.Rows.Count) return;
            DataRow r2 = dtItem.Rows[i];
            M10.m10d.SwapUsedRow(Sheet, (string)r1["itemname"], (string)r2["itemname"], Convert.ToInt32(r1["dsprow"]), Convert.ToInt32(r2["dsprow"]));
            dispSheet();
            curcol = i + 1;
        }

        /* 項目をほかのシートへ（同じ名前があれば番号を付けて） */
        private void btnMove_Click(object sender, EventArgs e)
        {
            DataRow r = currentItem();
            if (r == null) return;
            var menu = new ContextMenuStrip();
            foreach (TabPage p in tabSheet.TabPages)
            {
                string to = p.Text;
                if (to != Sheet) menu.Items.Add(to + " へ", null, (s2, e2) => MoveItem((string)r["itemname"], to));
            }
            if (menu.Items.Count > 0) menu.Show(btnMove, new Point(0, btnMove.Height));
        }

        public void MoveItem(string item, string sheet2)
        {
            M10.m10d.MoveUsedRow(Sheet, item, sheet2);
            M10.m10d.CheckUsedSheet();
            dispSheet();
        }

        private void btnDelItem_Click(object sender, EventArgs e)
        {
            DataRow r = currentItem();
            if (r == null) return;
            if (M10.m10d.MsgBox("『" + r["itemname"] + "』の項目と値を削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.OK) return;
            keepTab(() => M10.m10d.DeleteUsedItem(Sheet, (string)r["itemname"], Convert.ToInt32(r["dsprow"])));
            dispSheet();
        }

        private void btnDelSheet_Click(object sender, EventArgs e)
        {
            if (Sheet == "") return;
            if (M10.m10d.MsgBox("シート『" + Sheet + "』をすべて削除します。", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_どうする) != DialogResult.OK) return;
            M10.m10d.DeleteUsedTab(Sheet);
            M10.m10d.CheckUsedSheet();
            dispTabs("");
        }
    }
}
