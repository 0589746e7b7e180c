/*
 * Loads a saved receipt into the entry grid and its footer, fills and filters the item picker, and
 * keeps per-line tax rates, tax totals and an attached image in step with the form.
 * get_receiptdata resets the form, copies header, detail and tax rows from the data layer into
 * sssInput, then calls calc_all and setTaxColumn; setTaxColumn calls tax2_up, which rebuilds the
 * tax choices from the shop's default rate kept in ShopRTax2. MakeTaxString1 picks each line's tax
 * text from that shop rate and the item's stored rate, and calc_all turns those texts into the tax
 * sum shown in ssscTaxmo. footerdisp must run after any change to column or footer-row visibility,
 * because it places the tax sheet and two combo boxes over the grid footer by pixel arithmetic.
 * Item selection flows from tab (setSubHinmeiList, setHinmeiList) to list to grid (addHinmeiRow).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using C1.Win.C1Input;

namespace mom10
{
    public partial class frmReceipt : Form
    {
        /// <summary>
        /// Rebuilds the form from receipt rid; a rid of zero or less leaves the grid as
        /// set_newreceipt(false) left it and only runs the image lookup. Detail rows with rday 0
        /// become grid lines, an rday 1 row supplies the tax-line item and stored tax amount, and
        /// that stored amount replaces the recomputed one at the end.
        /// </summary>
        private void get_receiptdata(int rid)
        {
            set_newreceipt(false);

            receiptno = rid;
            // Delete and duplicate stay enabled for any nonzero rid.
            mnuReceiptDel.Enabled = (rid != 0);
            mnuDupli.Enabled = (rid != 0);
            btnDel.Visible = (rid != 0);

            if (rid > 0)
            {
                DataTable tbl = M10.m10d.getReceiptTable(rid, 0);
                if (tbl.Rows.Count > 0)
                {
                    string memo = (string)tbl.Rows[0]["memo"];
                    // The memo is copied into cmbComment3 only when it has no trailing spaces; a
                    // memo ending in a space leaves the combo as reset.
                    if (memo.TrimEnd(' ') == memo)
                    {
                        cmbComment3.Text = memo;
                    }
                }

                // 口座表示
                tbl = M10.m10d.getReceiptKakeiTable(rid);
                if (tbl.Rows.Count > 0)
                {
                    txShop2.Enabled = false;
                    txShop2.Text = (string)tbl.Rows[0]["shop"];
                    txShop2.Enabled = true;

                    // The bank list is first built with SetupCmbBank(0); if the receipt's bank is
                    // not among those entries SelectedValue stays null, so the list is rebuilt
                    // with that bank passed in, selected again, and SetupEditEnable(false) is
                    // called.
                    SetupCmbBank(0);
                    var b = M10.m10d.getBank((int)tbl.Rows[0]["bank"]);
                    cmbBank.SelectedValue = b.bank;
                    if (cmbBank.SelectedValue == null)
                    {
                        SetupCmbBank(b.bank);
                        cmbBank.SelectedValue = b.bank;
                        SetupEditEnable(false);
                    }

                    dteIday.Value = (DateTime)tbl.Rows[0]["idate"];

                    // 消費額の改定移行分
                    List<string> TaxList = new List<string>();
                    // Collects rates from non-tax rows that are neither 1 (tax-included) nor one
                    // of the standard rates Tax1 and Tax2 scaled by 100 to whole percents, so the
                    // tax menu still offers them; e.g. if the scaled standard rates are 10 and 8,
                    // a stored 8 is not added but a stored 5 becomes "5%".
                    foreach (DataRow r in tbl.Rows)
                    {
                        if ((int)r["rday"] != 1)
                        {
                            int taxvalue = (int)r["tax"];
                            if (taxvalue != 1 && taxvalue != M10.m10d.Tax1 * 100 && taxvalue != M10.m10d.Tax2 * 100) TaxList.Add(taxvalue + "%");
                        }
                    }
                    tax2_up(TaxList.ToArray());

                    int r1 = 0, TaxMoney = 0;
                    // The grid gets five spare rows beyond the stored row count, and the loop
                    // grows it again whenever r1 comes within five rows of the end.
                    sssInput.Rows.Count = tbl.Rows.Count + 5;
                    foreach (DataRow r in tbl.Rows)
                    {
                        // rday 0 rows are copied in order to consecutive grid rows; rows with rday
                        // other than 0 or 1 are skipped.
                        if ((int)r["rday"] == 0)
                        {
                            sssInput.Cells[r1, ColHinmei].Text = (string)r["memo"];
                            sssInput.Cells[r1, ColUnit].Value = (decimal)r["price"];
                            sssInput.Cells[r1, ColQuantity].Value = (float)r["quantity"];
                            sssInput.Cells[r1, ColOutGo].Value = (decimal)r["money"];
                            sssInput.Cells[r1, ColKomoku].Value = r["komoku"];
                            SetupUtiwake(r1, ColUtiwake, (int)r["komoku"], (string)r["utiwake"]);
                            // The -9 row index makes MakeTaxString1 take its stored-data branch: a
                            // stored 1 shows "税込", a stored rate above 1 shows that percentage,
                            // anything else the date-based rate for dteIday.
                            sssInput.Cells[r1, ColTax].Text = MakeTaxString1(-9, (int)r["tax"]);
                            SetupComment(r1);
                            sssInput.Cells[r1, ColComment].Text = (string)r["comment"];
                            // The row Tag keeps the database id of the detail line.
                            sssInput.Rows[r1].Tag = r["id"];
                            // Each detail line overwrites dteCday, so the last rday 0 row sets it.
                            dteCday.Value = (DateTime)r["cdate"];

                            r1++;
                            if (sssInput.Rows.Count < r1 + 5) sssInput.Rows.Count = r1 + 5;
                        }
                        else if ((int)r["rday"] == 1)
                        {
                            // An rday 1 row is the tax line: its item name goes to cmbTaxKomoku,
                            // its id to taxkid and its amount to TaxMoney; if several exist, the
                            // last one wins.
                            cmbTaxKomoku.Text = (string)r["komokuname"];
                            taxkid = (int)r["id"];
                            TaxMoney = Convert.ToInt32(r["money"]);
                        }
                    }

                    //合計付きの計算（税込）を行う
                    calc_all(false);
                    // calc_all(false) has just written a computed tax into row 1 of ssscTaxmo; it
                    // is replaced by the stored amount and row 2 becomes stored tax plus the
                    // subtotal in row 0, so the saved tax is shown even when it differs from the
                    // recomputed one. E.g. subtotal 1000 and stored tax 99 give a total of 1099.
                    ssscTaxmo.Cells[1, 0].Value = TaxMoney;
                    ssscTaxmo.Cells[2, 0].Value = TaxMoney + Convert.ToInt32(ssscTaxmo.Cells[0, 0].Value);

                    // setTaxColumn runs after the rows are filled because its visibility test
                    // reads each row's tax text.
                    setTaxColumn();
                }

                // All columns of every row from the first to the last non-empty one get one fixed
                // background color.
                if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text) >= 0)
                    sssInput.Cells[0, 0, sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text), sssInput.Columns.Count - 1].BackColor = Color.FromArgb(192, 255, 255);

             }
             // The image lookup runs for any rid, including zero.
             var c = M10.m10d.getReceiptCG(rid);
            if (c.Rows.Count>0)
            {
                try
                {
                    // The bytes stay in cgdata; the decoded image is copied into a new Bitmap so
                    // the displayed picture no longer depends on the MemoryStream disposed by the
                    // using block.
                    cgdata = (byte[])c.Rows[0]["cgdata"];
                    using (var bm = new MemoryStream(cgdata))
                    {
                        try
                        {
                            using (var img = Image.FromStream(bm)) picCG.Image = new Bitmap(img);
                        }
                        catch (System.Exception)
                        {
                            picCG.Image = global::mom10.Properties.Resources.no_image_unknown;
                            M10.m10d.MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_none, 2000, true);
                        }
                    }
                }
                catch (System.Exception)
                {
                    {
                        // The outer handler covers failures outside decoding, such as a cgdata
                        // value that is not a byte array, with the same placeholder and message.
                        picCG.Image = global::mom10.Properties.Resources.no_image_unknown;
                        M10.m10d.MsgBoard("画像の読み込みに失敗しました。", MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_none, 2000, true);
                    }
                }

                // cgnew and the delete item are set whenever an image row exists, even when
                // decoding failed and the placeholder is shown.
                mnuPopupCGDel.Enabled = true;
                cgnew = true;
            }
            else
            {
                mnuPopupCGDel.Enabled = false;
                cgnew = false;
            }

            // Cleared after all loading steps, so the freshly loaded receipt starts with
            // receiptedit false.
            receiptedit = false;
        }
        /// <summary>
        /// Adds one hidden tab page to zTabHinmei per label row from GetLabelTable(-1, mid),
        /// storing the row in Tag for setHinmeiList. The stored color's top byte is masked off and
        /// replaced, giving alpha 128 for unselected tabs and 255 for the selected one; e.g.
        /// 0xFF336699 becomes 0x80336699 and 0xFF336699.
        /// </summary>
        private void setSubHinmeiList(int mid)
        {
            DataTable tbl = M10.m10d.GetLabelTable(-1, mid);
            for (int i = 0; i < tbl.Rows.Count; i++)
            {
                zTabCtrl.TabPage p = new zTabCtrl.TabPage();
                DataRow r = tbl.Rows[i];
                p.Tag = r;
                p.Text = (string)r["LabelName"];
                p.TabBackColor = Color.FromArgb(128, Color.FromArgb((int)r["LabelColor"] & 0xffffff));
                p.TabBackColorSelected = Color.FromArgb(255, Color.FromArgb((int)r["LabelColor"] & 0xffffff));
                p.TabIndent = 1;
                // Tabs start hidden; setHinmeiList later shows the sub tabs that belong to the
                // selected label.
                p.TabVisible = false;
                int rx = zTabHinmei.TabPages.Add(p);
            }
        }
        /// <summary>
        /// n is a menu tag made of "HinmeiSort" followed by an integer; the number after the prefix
        /// is what gets stored, so any other form makes int.Parse throw.
        /// </summary>
        private void setHinmeiSort(string n)
        {
            // An item is checked when its Tag contains n as a substring, in both the sort menu and
            // the popup menu.
            foreach (ToolStripMenuItem m in mnuSort.DropDownItems)
            {
                m.Checked = false;
                if (((string)m.Tag).IndexOf(n) >= 0)
                {
                    m.Checked = true;
                }
            }
            // The popup can hold non-menu items such as separators, so only ToolStripMenuItem
            // entries are touched, and untagged ones are left unchecked.
            foreach (var it in mnuPopupHinmei.Items)
            {
                if (it.GetType() == typeof(ToolStripMenuItem))
                {
                    ToolStripMenuItem m = (ToolStripMenuItem)it;
                    m.Checked = false;
                    if(m.Tag!=null)
                    if (((string)m.Tag).IndexOf(n) >= 0)
                    {
                        m.Checked = true;
                    }
                }
            }
            // The choice is saved under "Receipt" before setHinmeiList reloads the list.
            M10.m10d.setHinmeiSort(int.Parse(n.Substring("HinmeiSort".Length)), "Receipt");
            setHinmeiList();
        }

        /// <summary>
        /// Reloads lstHinmei for the account item in drpKomoku and the selected tab, then shows
        /// only the sub tabs related to that tab; nothing happens without an item text or a
        /// selected tab.
        /// </summary>
        private void setHinmeiList()
        {
            if (drpKomoku.Text == "") return;
            if (zTabHinmei.SelectedTab == null) return;
            DataRow r = (DataRow)zTabHinmei.SelectedTab.Tag;
            int LabelID = 0, ParentLabel = 0;
            // A tab with a null Tag leaves both ids 0. The selected tab's own LabelID filters
            // GetHinmeiTable, while for visibility a sub tab (Label2 nonzero) is replaced by its
            // parent; selecting label 5 or a child tab with Label2 5 both keep the tabs with
            // Label2 5 visible.
            if (r != null)
            {
                LabelID = (int)r["LabelID"];
                ParentLabel = LabelID;
                if ((int)r["Label2"] != 0) LabelID = (int)r["Label2"];
            }
            int komoku = 0;
            komoku = Convert.ToInt32(drpKomoku.Value);
            string c = "";
            // With chkShopOnly checked the shop name in txShop2 narrows the list; otherwise an
            // empty string is passed.
            if (chkShopOnly.Checked) c = txShop2.Text;
            DataTable t = M10.m10d.GetHinmeiTable(ParentLabel, komoku, txtFind.Text, c, "Receipt");

            lstHinmei.DataSource = t;
            lstHinmei.DisplayMember = "memo";
            lstHinmei.ValueMember = "ID";
            // Only tabs with a nonzero Label2 change visibility; top-level tabs keep theirs, and
            // UpdateDraw repaints afterwards.
            for (int i = 0; i < zTabHinmei.TabPages.Count; i++)
            {
                if (((zTabCtrl.TabPage)zTabHinmei.TabPages[i]).Tag != null)
                {
                    DataRow r9 = (DataRow)((zTabCtrl.TabPage)zTabHinmei.TabPages[i]).Tag;
                    if ((int)r9["Label2"] != 0)
                    {
                        if ((int)r9["Label2"] != LabelID)
                            zTabHinmei.SetTabVisible(i, false);
                        else
                            zTabHinmei.SetTabVisible(i, true);
                    }
                }
            }

            zTabHinmei.UpdateDraw();
        }
        /// <summary>
        /// Copies the selected list item into the grid. With mnuTransNew checked it goes to the row
        /// after the last non-empty one, adding a row when none is left; otherwise it overwrites
        /// the active row.
        /// </summary>
        private void addHinmeiRow()
        {
            if (lstHinmei.SelectedIndex >= 0)
            {
                int r;
                DataRow h = ((DataRowView)lstHinmei.SelectedItem).Row;
                if (mnuTransNew.Checked)
                {
                    r = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text) + 1;
                    if (!(sssInput.Rows.Count > r)) sssInput.Rows.Count++;
                }
                else
                {
                    r = sssInput.ActiveRowIndex;
                }

                //常時
                sssInput.Cells[r, ColHinmei].Text = (string)h["memo"];

                //条件付き
                if (mnuTransMoney.Checked)
                {
                    // With mnuTransMoney the stored amount, unit price and quantity are copied;
                    // otherwise amount and price become 0 and quantity 1.
                    sssInput.Cells[r, ColOutGo].Value = (decimal)h["money"];
                    sssInput.Cells[r, ColUnit].Value = (decimal)h["price"];
                    sssInput.Cells[r, ColQuantity].Value = (float)h["quantity"];
                }
                else
                {
                    sssInput.Cells[r, ColOutGo].Value = (int)0;
                    sssInput.Cells[r, ColUnit].Value = (int)0;
                    sssInput.Cells[r, ColQuantity].Value = (int)1;

                }
                sssInput.Cells[r, ColKomoku].Value = h["komoku"];
                sssInput.Cells[r, ColUtiwake].Text = (string)h["utiwake"];
                // A row index of 0 or more makes MakeTaxString1 use the shop-rate table instead of
                // the stored-data branch.
                sssInput.Cells[r, ColTax].Text = MakeTaxString1(r, (int)h["tax"]);
                sssInput.Cells[r, ColComment].Text = "";

                //ユーザーリストの勘定項目毎の更新
                M10.SetSSUtiwakeList(sssInput, (int)h["komoku"], r, ColUtiwake);

                //合計付きの計算（税込）を行う

                int c;
                // Focus lands on the unit price column when it is visible, else on the amount
                // column, and the grid enters edit mode there after totals are recomputed.
                if (sssInput.Columns[ColUnit].Visible)
                {
                    c = ColUnit;
                }
                else
                {
                    c = ColOutGo;
                }
                SetupComment(r);
                calc_all(false);
                sssInput.SetActiveCell(r, c);
                ssInput.Focus();
                ssInput.EditMode = true;
                SetReceiptEditFlag();
            }
        }

        /// <summary>
        /// Sums the amount column over every row up to the last non-empty one and groups amounts by
        /// the whole-percent rate in the tax column; "税込" and empty tax cells count only in the
        /// subtotal. Each rate's tax is rate × group sum / 100, rounded separately by TaxRound and
        /// then added; the 100-slot array holds rates 0 to 99 and bucket 0 is skipped. E.g. 1000 at
        /// 10% and 480 at 8% give 100.0 and 38.4, each rounded before adding.
        /// </summary>
        private void calc_all(bool NoReTax=false)
        {
            var TaxList = new long[100];
            long total = 0;
            for (int i = 0; i <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Text); i++)
            {
                if (sssInput.Cells[i, ColOutGo].Text != "")
                {
                    int p = Convert.ToInt32(sssInput.Cells[i, ColOutGo].Value);
                    total += p;
                    if (sssInput.Cells[i, ColTax].Text != null)
                        if (sssInput.Cells[i, ColTax].Text != "税込" && sssInput.Cells[i, ColTax].Text != "")
                        {
                            // "%" is removed and the rest parsed as an integer, so "10%" indexes
                            // bucket 10.
                            int j = Convert.ToInt32(sssInput.Cells[i, ColTax].Text.Replace("%", ""));
                            TaxList[j] += p;
                        }
                }
            }
            long v = 0;
            for (int i = 1; i < TaxList.Length; i++)
            {
                if (TaxList[i] != 0)
                {
                    double dtax = i * TaxList[i] / 100.0;
                    v += M10.m10d.TaxRound(dtax);
                }
            }
            // ssscTaxmo rows are 0 subtotal, 1 tax, 2 total. With NoReTax true the computed tax is
            // discarded and the value already in row 1 is kept, so the total becomes subtotal plus
            // that value.
            ssscTaxmo.Cells[0, 0].Value = total;
            if (NoReTax) v = Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value);
            else ssscTaxmo.Cells[1, 0].Value = v;
            ssscTaxmo.Cells[2, 0].Value = total + v;

            //最下行の空行つぶし
            if (sssInput.Rows.Count < sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text) + 5) sssInput.Rows.Count = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text) + 5;
        }
        /// <summary>
        /// Sets a row's default tax text, where r below 0 means the active row. Only an empty cell
        /// gets a default, via MakeTaxString1(r, -1), which can copy the row above; when the tax
        /// column is hidden the cell is always set to "税込".
        /// </summary>
        private void InitLineTax(int r = -1)
        {
            if (r < 0) r = sssInput.ActiveRowIndex;
            if (sssInput.Columns[ColTax].Visible)
            {
                if (sssInput.Cells[r, ColTax].Text == "")
                    sssInput.Cells[r, ColTax].Text = MakeTaxString1(r, -1);
            }
            else
                sssInput.Cells[r, ColTax].Text = "税込";
        }
        /// <summary>
        /// Decides whether the tax column, footer rows 0 and 1 and the subtotal and tax rows of
        /// ssscTaxmo are shown. With mnuTaxColHidden checked they show only if some row up to the
        /// last non-empty one has tax text other than "税込", an empty non-null text included;
        /// unchecked, they always show.
        /// </summary>
        private void setTaxColumn()
        {
            bool visible = false;
            if (mnuTaxColHidden.Checked)
            {
                for (int r = 0; r <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text); r++)
                {
                    if (sssInput.Cells[r, ColTax].Text != null)
                        if (sssInput.Cells[r, ColTax].Text != "税込")
                            visible = true;
                }
            }
            else
            {
                visible = true;
            }
            // tax2_up refreshes ShopRTax2 and the tax choices, and a shop with an explicit
            // percentage then forces visibility; the assignment below overrides any visibility
            // tax2_up set on the column itself.
            tax2_up(new string[] { });
            if (ShopRTax2 == 0 || ShopRTax2 > 1) visible = true;

            sssInput.Columns[ColTax].Visible = visible;
            if (visible)
            {
                M10.getColW(ssInput, -1);
                if (sssInput.Columns[ColTax].Width < M10.getTextWidth("税込　▼"))
                {
                    sssInput.Columns[ColTax].Width = M10.getTextWidth("税込　▼");
                    M10.WriteColW(ssInput);
                }

            }
            sssInput.ColumnFooter.Rows[0].Visible = visible;
            sssInput.ColumnFooter.Rows[1].Visible = visible;

            ssscTaxmo.Rows[0].Visible = visible;
            ssscTaxmo.Rows[1].Visible = visible;

            // footerdisp realigns the overlays because footer rows may have changed visibility.
            footerdisp();
        }
        /// <summary>
        /// Unit price and quantity are shown, hidden and made resizable together, then footerdisp
        /// realigns overlays whose positions depend on the widths of columns left of the amount
        /// column.
        /// </summary>
        private void setUnitColumn()
        {
            bool visible = mnuUnitVisible.Checked;
            sssInput.Columns[ColUnit].Visible = visible;
            sssInput.Columns[ColUnit].Resizable = visible;
            sssInput.Columns[ColQuantity].Visible = visible;
            sssInput.Columns[ColQuantity].Resizable = visible;

            footerdisp();

        }
        /// <summary>
        /// Builds the tax choices: "税込", the two standard rates, and the rate MakeTaxString gives
        /// for the issue date in dteIday when it differs from those; e.g. an older issue date adds
        /// its lower rate as a fourth entry.
        /// </summary>
        private string[] MakeTaxList()
        {
            DateTime d = (DateTime)dteIday.Value;
            List<string> l = new List<string>();
            l.Add("税込");
            l.Add((M10.m10d.Tax1 * 100).ToString() + "%");
            l.Add((M10.m10d.Tax2 * 100).ToString() + "%");
            string t = MakeTaxString(d);
            bool notxttax = true;
            foreach (var it in l)
            {
                if (it == t) notxttax = false;
            }
            if (notxttax) l.Add(t);
            return l.ToArray();
        }
        /// <summary>
        /// Starts from Tax1 as a percentage and applies older cutoffs from newest to oldest, so a
        /// date before several cutoffs ends with the oldest rate and a date on or after the newest
        /// cutoff keeps Tax1's rate.
        /// </summary>
        private string MakeTaxString(DateTime d)
        {
            string ret = (M10.m10d.Tax1 * 100).ToString() + "%";
            if (new DateTime(2019, 10, 1) > d) ret = "8%";
            if (new DateTime(2014, 4, 1) > d) ret = "5%";
            if (new DateTime(1997, 4, 1) > d) ret = "3%";
            return ret;
        }
        /// <summary>
        /// Chooses a line's tax text from row index r and rate hint hv (1 tax-included, 0 no rate,
        /// above 1 a percentage, below 0 none given). r below -1 is the stored-data path used when
        /// loading; otherwise q comes from the shop rate (0 explicit rate, 1 tax-included, 2 no
        /// shop), tr from hv, and the 3×3 table picks case p.
        /// </summary>
        private string MakeTaxString1(int r, int hv)
        {
            int p = 0, q = 0, tr = 0;
            string ret;
            if (r < -1)
            {
                if (hv == 1) p = 1; else p = 0;
            }
            else
            {
                // An explicit shop rate also forces the tax column visible as a side effect.
                if (ShopRTax2 == -1) q = 2;
                else if (ShopRTax2 == 1) q = 1;
                else if (ShopRTax2 == 0 || ShopRTax2 > 1)
                {
                    q = 0;
                    sssInput.Columns[ColTax].Visible = true;
                }

                if (hv == 1) tr = 1;
                else if (hv == 0 || hv > 1) tr = 0;
                else tr = 2;

                // Rows are tr, columns q. Traces: hv 10 with a rate shop gives [0,0]=0, "10%";
                // with a tax-included shop [0,1]=1, "税込"; with no shop [0,2]=3, "10%" if the
                // column is visible, else "税込". hv -1 with a rate shop or no shop gives case 2 and
                // copies the row above; hv 1 always gives "税込".
                var R3x3 = new int[,] {
            { 0,1,3 },
            { 1,1,1 },
            { 2,1,2 }
            };
                p = R3x3[tr, q];
            }
            ret = "";
            switch (p)
            {
                case 1:
                    ret = "税込";
                    break;
                case 0:
                    // hv 0 falls back to the date-based rate for dteIday.
                    if (hv > 1) ret = hv.ToString() + "%"; else ret = MakeTaxString((DateTime)dteIday.Value);
                    break;
                case 2:
                    // Row 0 has no row above to copy, so it falls back to "税込" below.
                    if (r < 1)
                        ret = "";
                    else
                        ret = sssInput.Cells[r - 1, ColTax].Text;
                    break;
                case 3:
                    if (!sssInput.Columns[ColTax].Visible)
                        ret = "税込";
                    else if (hv > 1)
                        ret = hv.ToString() + "%";
                    else
                        ret = MakeTaxString((DateTime)dteIday.Value);
                    break;
            }
            // An empty cell above in case 2 also ends here as "税込".
            if (ret == "") ret = "税込";
            return ret;
        }
        /// <summary>
        /// Reloads ShopRTax2 for the shop in txShop2 and rebuilds the tax popup menu and the tax
        /// column's combo list. ShopRTax2 ends as 1 when the shop's tax is null, -1 when no shop
        /// row matches, otherwise the stored rate, with 0 replaced by the date-based rate for
        /// dteIday.
        /// </summary>
        private void tax2_up(string[] s)
        {
            //店のデフォルト税率
            string shopfTax;

            DataTable t = M10.m10d.GetShopTable(txShop2.Text);
            if (t.Rows.Count > 0)
            {
                if (t.Rows[0]["tax"] == System.DBNull.Value) ShopRTax2 = 1; else ShopRTax2 = Convert.ToInt32(t.Rows[0]["tax"]);

                if (ShopRTax2 == 0) ShopRTax2 = int.Parse(MakeTaxString((DateTime)dteIday.Value).Replace("%", ""));
                shopfTax = ShopRTax2.ToString() + "%";
            }
            else
            {
                ShopRTax2 = -1;
                shopfTax = "";
            }

            // A shop value of 1 formats as "1%" and is renamed so that the "税込" menu item gets
            // checked.
            if (shopfTax == "1%") shopfTax = "税込";

            string[] t3 = MakeTaxList();
            mnuPopupTax.Items.Clear();
            foreach (string s1 in t3)
            {
                ToolStripMenuItem m = new ToolStripMenuItem();
                m.Text = s1;
                m.Click += new EventHandler(mnuTaxItem_Click);
                if (s1 == shopfTax) m.Checked = true;
                mnuPopupTax.Items.Add(m);
            }
            // Extra rates in s are added to the popup menu only when missing from MakeTaxList's
            // result; they do not enter the combo list below.
            foreach (var it in s)
            {
                bool readd = true;
                foreach (var it1 in t3)
                {
                    if (it == it1)
                    {
                        readd = false;
                        break;
                    }
                }
                if (readd)
                {
                    ToolStripMenuItem m = new ToolStripMenuItem();
                    m.Text = it;
                    m.Click += new EventHandler(mnuTaxItem_Click);
                    if (it == shopfTax) m.Checked = true;
                    mnuPopupTax.Items.Add(m);
                }
            }
            // The combo list uses the same strings as items and item data, so a cell's Value is
            // the tax text itself, which the scan below compares; its width follows the current
            // column width.
            ComboBoxCellType comboBoxCellType1 = new ComboBoxCellType();
            comboBoxCellType1.ListWidth = (int)ssInput.ActiveSheet.Columns[ColTax].Width;
            comboBoxCellType1.Editable = false;
            comboBoxCellType1.Items = t3;
            comboBoxCellType1.ItemData = t3;
            comboBoxCellType1.EditorValue = EditorValue.ItemData;
            ssInput.ActiveSheet.Columns[ColTax].CellType = comboBoxCellType1;

            bool nontax_select_exist = false;
            // Any row from index 1 on whose value is not "税込" makes the column visible; this step
            // only ever shows the column, never hides it.
            for (int r = 1; r < sssInput.Rows.Count; r++)
            {
                if (sssInput.Cells[r, ColTax].Value != null)
                    if ((string)sssInput.Cells[r, ColTax].Value != "税込")
                    {
                        nontax_select_exist = true;
                        break;
                    }
            }
            if (nontax_select_exist) sssInput.Columns[ColTax].Visible = true;

        }
        /// <summary>
        /// Loads an image file into cgdata and picCG: the whole file is read into memory, decoded
        /// from a MemoryStream and copied into a new Bitmap. A read or decode failure shows a
        /// warning and returns before cgnew and cgext are set; on success cgext keeps the extension
        /// with its leading dot, as Path.GetExtension returns it.
        /// </summary>
        private void cgread(string filename)
        {
            try
            {
                using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    cgdata = new byte[fs.Length];
                    fs.Read(cgdata, 0, cgdata.Length);
                    fs.Close();
                }
            }
            catch (System.Exception)
            {
                // ↑失敗した時の処理
                M10.m10d.MsgBox("画像ファイルの読み込みに失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                return;
            }
            using (var bm = new MemoryStream(cgdata))
            {
                try
                {
                    using (var img = Image.FromStream(bm)) picCG.Image = new Bitmap(img);
                     bm.Close();
                }
                catch (System.Exception)
                {
                    // ↑失敗した時の処理
                    M10.m10d.MsgBox("画像ファイルの読み込みに失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな);
                    return;
                }
                cgnew = true;
                cgext = Path.GetExtension(filename);
            }
            mnuPopupCGDel.Enabled = true;
        }
        /// <summary>
        /// Positions the overlay controls on top of the grid's column footer by pixel arithmetic,
        /// so it must run again whenever footer rows or columns change visibility or width.
        /// </summary>
        private void footerdisp()
        {
            float th = 0;
            // th sums visible footer row heights and lh is the footer's top inside ssInput; e.g.
            // height 400, three 20-pixel rows (th 60) and a 17-pixel scroll bar give lh = 400 - 60
            // - 17 - 1 = 322.
            foreach (Row row in sssInput.ColumnFooter.Rows)
            {
                if (row.Visible) th += row.Height;
            }
            int lh = this.ssInput.Height - (int)th - this.ssInput.HorizontalScrollBar.Size.Height - 1;
            float lw = 0;
            // lw adds widths of visible columns from the first one in view up to ColOutGo, so
            // overlays follow horizontal scrolling; sscTaxmo then covers the ColOutGo footer cell
            // with the height of all visible footer rows minus 2.
            for (int c1 = this.ssInput.GetViewportLeftColumn(0); c1 < ColOutGo; c1++)
                if (sssInput.Columns[c1].Visible) lw += sssInput.Columns[c1].Width;
            sscTaxmo.Location = new Point(ssInput.Left + (int)lw + 1, ssInput.Top + lh + 2);
            sscTaxmo.Size = new Size((int)sssInput.ColumnFooter.Columns[ColOutGo].Width, (int)th - 2);
            ssscTaxmo.Columns[0].Width = sscTaxmo.Width;
            // cmbTaxKomoku sits just right of the amount footer cell in footer row 1, with the
            // ColKomoku width, and is shown only when that row is.
            lw += sssInput.ColumnFooter.Columns[ColOutGo].Width;
            if (sssInput.ColumnFooter.Rows[1].Visible)
            {
                cmbTaxKomoku.Location = new Point(ssInput.Left + (int)lw, ssInput.Top + lh + (int)sssInput.ColumnFooter.Rows[0].Height);
                cmbTaxKomoku.Size = new Size((int)sssInput.ColumnFooter.Columns[ColKomoku].Width, M10.m10d.sfont.Height);
            }
            cmbTaxKomoku.Visible = sssInput.ColumnFooter.Rows[1].Visible;
            if (cmbTaxKomoku.Visible)
            {
                cmbTaxKomoku.BringToFront();
                // pnlShop is brought forward after the combo so a visible shop panel stays on top.
                if (pnlShop.Visible)
                {
                    pnlShop.BringToFront();
                    pnlShop.Refresh();
                }
            }
            // cmbComment3 is the next overlay to the right with ColUtiwake's width; it sits below
            // the tax rows when they show and at the footer top otherwise.
            lw += sssInput.ColumnFooter.Columns[ColKomoku].Width;
            if (sssInput.ColumnFooter.Rows[1].Visible)
                cmbComment3.Location = new Point(ssInput.Left + (int)lw, ssInput.Top + lh + (int)sssInput.ColumnFooter.Rows[0].Height + (int)sssInput.ColumnFooter.Rows[1].Height);
            else
                cmbComment3.Location = new Point(ssInput.Left + (int)lw, ssInput.Top + lh + 1);

            cmbComment3.Size = new Size((int)sssInput.ColumnFooter.Columns[ColUtiwake].Width, (int)sssInput.ColumnFooter.Rows[2].Height);
            // Row 0 of ssscTaxmo is the subtotal; an active cell there is moved to the tax row.
            if(ssscTaxmo.ActiveCell.Row.Index==0)
                ssscTaxmo.SetActiveCell(1, 0);

            sssInput.ColumnFooter.Cells[1, ColKomoku].ForeColor = Color.Black;
            sssInput.ColumnFooter.Cells[1, ColKomoku].LockForeColor = Color.Black;
            sssInput.ColumnFooter.Cells[1, ColKomoku].Locked = false;
            sssInput.ColumnFooter.DefaultStyle.Border = new FarPoint.Win.LineBorder(M10.m10d.HeadColor);
        }
        /// <summary>
        /// Makes the popup act as a single choice and writes the chosen text to the tax cell of
        /// every row up to the last non-empty one, blank rows between included; calc_all with its
        /// default NoReTax false then replaces any stored tax amount with the computed one.
        /// </summary>
        private void mnuTaxItem_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem m in mnuPopupTax.Items)
            {
                m.Checked = false;
            }
            ((ToolStripMenuItem)sender).Checked = true;
            string t = ((ToolStripMenuItem)sender).Text;
            for (int r = 0; r <= sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text); r++)
            {
                sssInput.Cells[r, ColTax].Text = t;
            }
            calc_all();
        }

        /// <summary>
        /// Asks before reloading the receipt whose id is in the menu item's Tag, which must be a
        /// boxed int. The warning about discarding current edits is added only when the grid has
        /// content, Cancel leaves the form untouched, and get_receiptdata then resets and refills
        /// the form.
        /// </summary>
        private void mnuHistoryItem_Click(object sender, EventArgs e)
        {
            string m = "『"+((ToolStripMenuItem)sender).Text+"』\nの明細を再現します。";
            if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Text) >= 0) m += "\n（現在編集中のデータは無効となります。）";
            if (M10.m10d.MsgBox(m, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_これでいい) == DialogResult.Cancel) return;

            int id = (int)((ToolStripMenuItem)sender).Tag;
            get_receiptdata(id);
        }
    }
}
