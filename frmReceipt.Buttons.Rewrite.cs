/*
 * Handles the buttons, menus and grid events of a receipt entry form. The largest path is
 * btnAdd_Click: it checks the grid rows, then writes a receipt header, one kakei record per line,
 * an optional consumption-tax record, shop usage, the receipt photo and an undo entry, and finally
 * resets the form. The handlers share form state. Row Tag holds each line's saved kakei id. delrow
 * queues the ids of removed lines, taxkid holds the tax record id, cgnew and cgdata hold a newly
 * chosen photo, and receiptedit marks unsaved edits. The remaining handlers toggle display
 * settings stored in the ini file, move the date, copy and paste, delete or duplicate lines, and
 * recompute a line's amounts when a cell changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1Input;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using FarPoint.Win.Spread.DrawingSpace;
using M10data;

namespace mom10
{
    public partial class frmReceipt : Form
    {
        /// <summary>
        /// Saves the receipt being edited. Validation runs first and stops at the first problem, so
        /// nothing is written for a rejected receipt. Writes then follow a fixed order: receipt
        /// header, lines, deleted lines, tax line, header title, shop, photo, undo list. The
        /// per-line and tax receipt rows point at kakei ids, so each kakei record is saved before
        /// its receipt row.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // When the tax column is hidden, every data row is set to 税込 (tax-included) and the
            // totals are recalculated first. This lets the tax-rate check below pass and keeps the
            // tax total consistent with what gets saved.
            if (!sssInput.Columns[ColTax].Visible)
            {
                for (int i = 0; i <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
                {
                    sssInput.Cells[i, ColTax].Text = "税込";
                }
                calc_all(false);
            }

            //入力チェック
            int cnt = 0;
            // money becomes true when any line amount or the tax amount is non-zero. It is checked
            // together with the subtotal at the end of validation.
            bool money = false;
            // Runs from row 0 through the last row that holds data. On an empty grid
            // GetLastNonEmptyRow gives -1, so the loop body never runs and cnt stays 0.
            for (int i = 0; i <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
            {
                if (sssInput.Cells[i, ColOutGo].Text == "")
                {
                    M10.m10d.MsgBoard("金額が入力されていない明細があります。金額を入力してください。", MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね, 2000, true);
                    sssInput.SetActiveCell(i, ColOutGo);
                    return;
                }
                // A line of 0 yen passes validation; it only leaves money unchanged.
                if (Convert.ToInt32(sssInput.Cells[i, ColOutGo].Value) != 0) { money = true; }
                if (sssInput.Cells[i, ColKomoku].Text == "")
                {
                    M10.m10d.MsgBoard("費目が選択されていない明細があります。費目を選択してください。", MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね, 2000, true);
                    sssInput.SetActiveCell(i, ColKomoku);
                    return;
                }
                if (sssInput.Cells[i, ColTax].Text == "")
                {
                    M10.m10d.MsgBoard("税率が選択されていない明細があります。税率を選択してください。", MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね, 2000, true);
                    sssInput.SetActiveCell(i, ColTax);
                    return;
                }
                // Any failing row returns early, so cnt ends up as the number of data rows. It is
                // 0 only when the grid is empty.
                cnt++;
            }
            if (cnt == 0)
            {
                M10.m10d.MsgBoard("有効な明細は有りませんでした。", MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね, 2000, true);
                return;
            }
            // Cell [1,0] of the total sheet is read as the tax amount. A positive tax amount
            // cannot be saved without a category in cmbTaxKomoku, because the tax record built
            // later takes its category from that combo.
            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) > 0 && cmbTaxKomoku.Text == "")
            {
                M10.m10d.MsgBox("消費税明細の費目が指定されていません。\n" + "消費税額表示の右にある費目を選択してください。",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_指定してね);
                cmbTaxKomoku.Focus();
                cmbTaxKomoku.DroppedDown = true;
                return;
            }
            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) != 0) { money = true; }
            // Cell [0,0] is the value the message calls the subtotal. The receipt is rejected only
            // when the subtotal is 0 and every line and the tax are also 0. A 0 subtotal with one
            // 100-yen line still passes.
            if (Convert.ToInt32(ssscTaxmo.Cells[0, 0].Value) == 0 && !money)
            {
                M10.m10d.MsgBox("小計が0円になっています。\n金額を確認してください。",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, SoundItem.Talk_ええーん);
                return;
            }

            //レシートデータの更新
            DataTable dt = M10.m10d.getReceiptTable(receiptno, 0);
            // The header row is looked up with kakei 0 and always stores kakei 0, which separates
            // it from the per-line rows that store a kakei id. A new receipt (receiptno 0) gets a
            // fresh number here, before any line refers to it.
            if (receiptno != 0)
            {
                if (dt.Rows.Count == 0) { dt.Rows.Add(dt.NewRow()); }
            }
            else
            {
                dt.Rows.Add(dt.NewRow());
                receiptno = M10.m10d.MakeReceiptNo();
            }
            DataRow r = dt.Rows[0];
            r["receiptno"] = receiptno;
            r["kakei"] = 0;
            r["idate"] = dteIday.Value;
            r["memo"] = cmbComment3.Text;
            r["shop"] = txShop2.Text; ;
            r["tax"] = ShopRTax2;
            M10.m10d.UpdateDataTable(dt, "receipt", "");

            //家計簿の更新
            DataTable kt;
            DataRow kr;
            string memo = "";
            // Writes every row that has an amount, with the same update-or-insert pattern used for
            // the tax line below.
            for (int i = 0; i <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); i++)
            {
                if (sssInput.Cells[i, ColOutGo].Text != "")
                {
                    // A non-null Tag is the id of a kakei record saved earlier. CalcSubtotal(id,
                    // -1, false) runs before the record is reloaded and overwritten, and
                    // CalcSubtotal(id, 1, false) runs after the save. The -1 call therefore sees
                    // the previous values and the +1 call sees the new ones.
                    if (sssInput.Rows[i].Tag != null)
                    {
                        M10.m10d.CalcSubtotal((int)sssInput.Rows[i].Tag, -1, false);
                        kt = M10.m10d.getKakeiTable((int)sssInput.Rows[i].Tag);
                        kr = kt.Rows[0];
                    }
                    else
                    {
                        // getKakeiTable(0) is used here only for an empty table of the right
                        // shape, to which a new row is added.
                        kt = M10.m10d.getKakeiTable(0);
                        kr = kt.NewRow();
                        kt.Rows.Add(kr);
                    }
                    kr["idate"] = dteIday.Value;
                    kr["cdate"] = dteCday.Value;
                    kr["komoku"] = Convert.ToInt32(sssInput.Cells[i, ColKomoku].Value);
                    kr["utiwake"] = sssInput.Cells[i, ColUtiwake].Text;
                    kr["money"] = Convert.ToInt64(sssInput.Cells[i, ColOutGo].Value);       //Mem0001
                    kr["quantity"] = sssInput.Cells[i, ColQuantity].Value;
                    kr["price"] = sssInput.Cells[i, ColUnit].Value;
                    kr["memo"] = sssInput.Cells[i, ColHinmei].Text;       //Mem0001
                    kr["comment"] = sssInput.Cells[i, ColComment].Text;
                    kr["bank"] = cmbBank.SelectedValue;
                    kr["bank2"] = M10.m10d.getCardBank((int)cmbBank.SelectedValue, (DateTime)dteCday.Value);
                    kr["shop"] = txShop2.Text;
                    kr["appid"] = 1;
                    kr["bank3"] = 0;
                    kr["receipt"] = receiptno;
                    kr["modifyday"] = DateTime.Now;

                    // The returned id matters only for a new record. It goes into the row Tag, so
                    // saving the same grid again updates the record instead of inserting another
                    // one. It also goes into kr["id"], which the receipt row and WriteHinmei below
                    // read.
                    int newid = M10.m10d.UpdateDataTable(kt, "kakei", "id");
                    if (sssInput.Rows[i].Tag == null)
                    {
                        sssInput.Rows[i].Tag = newid;
                        kr["id"] = newid;
                    }

                    // Builds a comma list of item names and collapses the double comma an empty
                    // name leaves. Example: names a, (empty), b give ",a", then ",a,", then
                    // ",a,,b", which becomes ",a,b". The list always starts with a comma; the
                    // title step strips it.
                    memo = (memo + "," + kr["memo"]).Replace(",,", ",");

                    //自動集計
                    M10.m10d.CalcSubtotal((int)sssInput.Rows[i].Tag, 1, false);

                    //kakeiview用レシートデータ
                    dt = M10.m10d.getReceiptTable(receiptno, (int)sssInput.Rows[i].Tag);
                    // Each line also gets a receipt row keyed by receipt number and kakei id. Its
                    // date is OADate 0, while the tax line uses OADate 1 and the header uses the
                    // real date.
                    if (dt.Rows.Count == 0) { dt.Rows.Add(dt.NewRow()); }
                    r = dt.Rows[0];
                    r["receiptno"] = receiptno;
                    r["kakei"] = kr["id"];
                    r["idate"] = DateTime.FromOADate(0);
                    r["memo"] = "";
                    r["shop"] = txShop2.Text;
                    // A 税込 rate is stored as 1. Otherwise the rate text minus its % sign is
                    // stored, so "10%" gives 10 and "8%" gives 8.
                    int taxsum = 1;
                    if (sssInput.Cells[i, ColTax].Text != "税込")
                    {
                        taxsum = System.Convert.ToInt32(sssInput.Cells[i, ColTax].Text.Replace("%", ""));
                    }
                    r["tax"] = taxsum;
                    M10.m10d.UpdateDataTable(dt, "receipt", "id");

                    //常備更新
                    if ((string)kr["memo"] != "")
                    {
                        M10.m10d.WriteHinmei((int)kr["id"], taxsum);
                    }
                }
            }

            //削除された家計データファイルを削除
            foreach (int id in delrow)
            {
                // delrow holds the kakei ids of lines removed by mnuLineDel_Click. Each is passed
                // to CalcSubtotal with true, the same call used when the tax line is dropped. The
                // list is cleared so the next save does not repeat them.
                M10.m10d.CalcSubtotal(id, -1, true);
            }
            delrow.Clear();

            //消費税明細
            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) == 0)
            {
                // With a zero tax amount, an existing tax record goes through the same removal
                // call, and taxkid is reset to 0. A later non-zero tax then creates a new record.
                if (taxkid > 0)
                {
                    M10.m10d.CalcSubtotal(taxkid, -1, true);
                    taxkid = 0;
                }
            }
            else
            {
                // taxkid plays the part of the row Tag here: above 0 the saved record is reloaded
                // and reversed with -1 before it is overwritten, and 0 means a new record is
                // inserted.
                if (taxkid > 0)
                {
                    kt = M10.m10d.getKakeiTable(taxkid);
                    kr = kt.Rows[0];
                    M10.m10d.CalcSubtotal(taxkid, -1, false);
                }
                else
                {
                    kt = M10.m10d.getKakeiTable(0);
                    kr = kt.NewRow();
                    kt.Rows.Add(kr);
                }
                kr["idate"] = dteIday.Value;
                kr["cdate"] = dteCday.Value;
                kr["komoku"] = ((itemKomoku)cmbTaxKomoku.Items[cmbTaxKomoku.SelectedIndex]).komoku;     //消費税コード
                kr["utiwake"] = "消費税";
                // The tax record is stored as one unit whose price equals the tax amount, e.g. 80
                // yen gives quantity 1, price 80, money 80.
                kr["money"] = ssscTaxmo.Cells[1, 0].Value;        //Mem0001
                kr["quantity"] = 1;
                kr["price"] = kr["money"];
                kr["memo"] = "";        //Mem0001
                kr["comment"] = cmbComment3.Text;
                kr["bank"] = cmbBank.SelectedValue;
                kr["bank2"] = M10.m10d.getCardBank((int)cmbBank.SelectedValue, (DateTime)dteCday.Value);
                kr["shop"] = txShop2.Text;
                kr["appid"] = 1;
                kr["bank3"] = 0;
                kr["receipt"] = receiptno;
                kr["modifyday"] = DateTime.Now;

                int newid = M10.m10d.UpdateDataTable(kt, "kakei", "id");
                if (taxkid == 0) { 
                    taxkid = newid;
                    kr["id"] = newid;
                }

                //自動集計
                M10.m10d.CalcSubtotal(taxkid, 1, false);

                //kakeiview用レシートデータ
                dt = M10.m10d.getReceiptTable(receiptno, taxkid);
                if (dt.Rows.Count == 0) { dt.Rows.Add(dt.NewRow()); }
                r = dt.Rows[0];
                r["receiptno"] = receiptno;
                r["kakei"] = kr["id"];
                r["idate"] = DateTime.FromOADate(1);
                r["memo"] = "";
                r["shop"] = txShop2.Text;
                // The tax line's receipt row stores tax 0, where line rows store 1 or a
                // percentage.
                r["tax"] = 0;
                M10.m10d.UpdateDataTable(dt, "receipt", "id");

                // Stores the chosen tax category on the shared M10.m10d object.
                M10.m10d.TaxKomoku = ((itemKomoku)cmbTaxKomoku.Items[cmbTaxKomoku.SelectedIndex]).komoku;
            }

            //レシート備考のタイトル
            if (cmbComment3.Text == "")
            {
                // Runs only when no receipt comment was typed. The header title becomes the shop
                // name, a space and the item list, cut to 39 characters, with a space appended.
                // Example: shop ABC and list ",milk,bread" give "ABC milk,bread ". memo cannot be
                // empty here, because validation guaranteed at least one written line.
                dt = M10.m10d.getReceiptTable(receiptno, 0);
                if (memo.Substring(0, 1) == ",") { memo = memo.Substring(1); }
                string m = (txShop2.Text + " " + memo);
                if (m.Length > 39)
                {
                    m = m.Substring(0, 39);
                }
                dt.Rows[0]["memo"] = m + " ";
                M10.m10d.UpdateDataTable(dt, "receipt", "id");
            }

            //最近使用したお店のリストファイルに加える
            if (txShop2.Text != "")
            {
                // Only a shop that already has a record is updated; its use count goes up by one,
                // its date becomes today, and its tax flag comes from the check on the first tax
                // popup item. A shop with no record is not added here.
                DataTable st;
                DataRow sr;
                st = M10.m10d.GetShopTable(txShop2.Text);
                if (st.Rows.Count > 0)
                {
                    sr = st.Rows[0];
                    sr["cnt"] = (int)sr["cnt"] + 1;
                    sr["idate"] = DateTime.Today;
                    sr["tax"] = (mnuPopupTax.Items[0] as ToolStripMenuItem).Checked ? 1 : 0;
                    M10.m10d.UpdateDataTable(st, "shop", "");
                }
                st.Dispose();
            }

            //レシート写真
            if (cgnew == true)
            {
                // A buffer longer than 10 bytes counts as a photo and is saved. A shorter one
                // deletes any stored photo for the receipt. Afterwards cgnew is cleared and cgdata
                // shrunk to one byte, so the new-photo state does not carry over to the next
                // receipt.
                DataTable kg = M10.m10d.getReceiptCG(receiptno);
                if (cgdata.Length > 10)
                {
                    if (kg.Rows.Count == 0)
                    {
                        kg.Rows.Add(kg.NewRow());
                        kg.Rows[0]["receipt"] = receiptno;
                    }

                    MemoryStream InMemStream = new MemoryStream();
                    MemoryStream OutMemStream = new MemoryStream(cgdata);
                    Bitmap bmp = new Bitmap(OutMemStream);
                    Bitmap dest;
                    // The image is scaled to fit 800x600 by the larger of its two ratios. Example:
                    // 1600x900 gives xw 2 and yh 1.5, so both sides are divided by 2, giving
                    // 800x450. Smaller images keep their size but are still re-encoded as JPEG.
                    float xw = Convert.ToSingle(bmp.Width) / 800;
                    float yh = Convert.ToSingle(bmp.Height) / 600;
                    dest = bmp;
                    if (xw > 1 || yh > 1)
                    {
                        if (xw <= yh) { xw = yh; };
                        dest  = new Bitmap(bmp, (int)(bmp.Width / xw), (int)(bmp.Height / xw));
                    }
                    dest.Save(InMemStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                    // Only a bitmap created by the resize is disposed here; otherwise dest is the
                    // same object as bmp, which is disposed on the next line.
                    if (dest != bmp) { dest.Dispose(); }
                    bmp.Dispose();
                    cgdata = InMemStream.GetBuffer();
                    OutMemStream.Close();
                    InMemStream.Close();
                    kg.Rows[0]["cgdata"] = cgdata;
                    M10.m10d.UpdateDataTable(kg, "receiptcg", "");
                }
                else
                {
                    if (kg.Rows.Count > 0)
                    {
                        kg.Rows[0].Delete();
                        M10.m10d.UpdateDataTable(kg, "receiptcg", "");
                    }
                }
                kg.Dispose();
                cgnew = false;
                cgdata = new byte[1];
            }
            else
            {
                // When no new photo was chosen in this session, any stored photo row for the
                // receipt is deleted.
                DataTable kg = M10.m10d.getReceiptCG(receiptno);
                if (kg.Rows.Count > 0)
                {
                    kg.Rows[0].Delete();
                    M10.m10d.UpdateDataTable(kg, "receiptcg", "");
                }
            }

            // Takes the undo snapshot after every write, then resets the form for the next
            // receipt.
            setUndoList();

            //新規レシートにする
            SetNewReceipt(true);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Reports OK to the caller when bit 1 of EditChange is set, otherwise Cancel. Example:
            // EditChange 3 gives 3 & 1 = 1, so OK; 2 gives Cancel.
            DialogResult = (((int)M10.m10d.EditChange & 1) > 0) ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// 値下げ品に伴いタブの入れ替えの際仕方なく修正
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tabHinmei_SelectedTabChanged(object sender, EventArgs e)
        {
            // Both a tab change and a category text change rebuild the item list through
            // setHinmeiList.
            setHinmeiList();
        }

        private void drpKomoku_TextChanged(object sender, EventArgs e)
        {
            setHinmeiList();
        }

        /// <summary>
        /// Starts in the folder stored under the CGPath setting. Focus returns to the form after
        /// the dialog, and cgread runs only for a file picked with OK.
        /// </summary>
        private void mnuCGLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            //はじめのファイル名を指定する
            //はじめに「ファイル名」で表示される文字列を指定する
            ofd.FileName = "";
            //はじめに表示されるフォルダを指定する
            ofd.InitialDirectory = M10.m10d.getDefStr2("CGPath", "");
            //[ファイルの種類]に表示される選択肢を指定する
            ofd.Filter = "画像ファイル|*.jpg;*.jpeg;*.bmp;*.gif;*.png";
            //[ファイルの種類]ではじめ選択されているものを指定する
            ofd.FilterIndex = 1;
            //タイトルを設定する
            ofd.Title = "レシートの画像ファイルを選択してください";
            //ダイアログボックスを閉じる前に現在のディレクトリを復元するようにする
            ofd.RestoreDirectory = true;
            //存在しないファイルの名前が指定されたとき警告を表示する
            ofd.CheckFileExists = true;
            //存在しないパスが指定されたとき警告を表示する
            ofd.CheckPathExists = true;

            //ダイアログを表示する
            DialogResult ret = ofd.ShowDialog(this);
            this.Focus();

            //OKボタンがクリックされたとき、選択されたファイル名を表示する
            if (ret == DialogResult.OK)
            {
                cgread(ofd.FileName);
            }
        }

        private void mnuAdd_Click(object sender, EventArgs e)
        {
            // The menu entry runs exactly the same save as the button.
            btnAdd_Click(sender, e);
        }

        private void ssInput_ColumnWidthChanged(object sender, FarPoint.Win.Spread.ColumnWidthChangedEventArgs e)
        {
            // Moves the footer to match the new column widths, then stores the widths.
            footerdisp();
            M10.WriteColW(ssInput, "");
        }

        /// <summary>
        /// フッターの横移動に対応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ssInput_HScroll_VisibleChange(object sender, EventArgs e)
        {
            // Keeps the footer aligned with the grid when the horizontal scroll bar appears or
            // disappears.
            footerdisp();
        }

        /// <summary>
        /// フッターの横移動に対応
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ssInput_LeftChange(object sender, LeftChangeEventArgs e)
        {
            // Keeps the footer aligned with the grid when it scrolls sideways.
            footerdisp();
        }

        private void lstHinmei_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the item list adds a row the same way the add-row button does.
            addHinmeiRow();
        }

        private void btnAddRow_Click(object sender, EventArgs e)
        {
            addHinmeiRow();
        }

        private void mnuTaxColHidden_Click(object sender, EventArgs e)
        {
            // The new check state is stored as 1 or 0 under Style/Receipt_TaxIn before
            // setTaxColumn applies it. btnAdd_Click reads the tax column's visibility to decide
            // whether to force 税込.
            mnuTaxColHidden.Checked = !mnuTaxColHidden.Checked;
            M10.m10d.writeIniNum("Style", "Receipt_TaxIn", Convert.ToDecimal(mnuTaxColHidden.Checked));
            setTaxColumn();
        }

        private void mnuUnitVisible_Click(object sender, EventArgs e)
        {
            mnuUnitVisible.Checked = !mnuUnitVisible.Checked;
            M10.m10d.writeIniNum("Style", "PriceDisp_Receipt", Convert.ToDecimal(mnuUnitVisible.Checked));
            setUnitColumn();

            // A column hidden by zero width would stay invisible when shown, so a zero or negative
            // width is reset to the width of "000" and the widths are saved.
            if (mnuUnitVisible.Checked)
            {
                if (sssInput.Columns[ColUnit].Width <= 0)
                {
                    sssInput.Columns[ColUnit].Width = M10.getTextWidth("000");
                }
                if (sssInput.Columns[ColQuantity].Width <= 0)
                {
                    sssInput.Columns[ColQuantity].Width = M10.getTextWidth("000");
                }
                M10.WriteColW(ssInput, "");
            }
        }

        private void btnShop2Sort_Click(object sender, EventArgs e)
        {
            Rectangle rc = txShop2.Bounds;
            // txShop2.Bounds is relative to panel2, so panel2's offset is added to place the popup
            // at the text box's lower-right corner in form coordinates.
            Point pt = new Point(this.panel2.Left + rc.Right, panel2.Top + rc.Bottom);
            mnuPopupShopSort.Show(this, pt);
        }

        void SetTransMoneyMode()
        {
            // Copies the menu check to the check box, picks image key M1 or M0 to match, and
            // stores the setting. ssInput_Change reads mnuTransMoney.Checked to decide whether a
            // registered item's amounts are copied.
            chkMoneyMode.Checked = mnuTransMoney.Checked;
            chkMoneyMode.ImageKey = "M" + (mnuTransMoney.Checked ? 1 : 0);
            M10.m10d.writeIniNum("Style", "Receipt_MoneyTransfer", Convert.ToDecimal(mnuTransMoney.Checked));
        }
        void SetTransRowMode()
        {
            // The same pattern for the add-row mode, using image keys R1 or R0 and the
            // Receipt_HinmeiTransfer setting.
            chkAddRowMode.Checked = mnuTransNew.Checked;
            chkAddRowMode.ImageKey = "R" + (mnuTransNew.Checked ? 1 : 0);
            M10.m10d.writeIniNum("Style", "Receipt_HinmeiTransfer", Convert.ToDecimal(mnuTransNew.Checked));
        }
        private void mnuTransMoney_Click(object sender, EventArgs e)
        {
            mnuTransMoney.Checked = !mnuTransMoney.Checked;
            SetTransMoneyMode();
        }

        private void mnuTransNew_Click(object sender, EventArgs e)
        {
            mnuTransNew.Checked = !mnuTransNew.Checked;
            SetTransRowMode();
        }

        private void btnHinmeiSort_Click(object sender, EventArgs e)
        {
            // The separator and delete entries are hidden, so the shared popup shows only its sort
            // entries when opened from this button.
            mnuPopupHinmeiSep.Visible = false;
            mnuPopupHinmeiDel.Visible = false;
            mnuPopupHinmei.Show(lstHinmei, lstHinmei.Width, btnHinmeiSort.Height);
        }

        private void mnuSortHinmei_Click(object sender, EventArgs e)
        {
            // The sort key comes from the Tag of the clicked menu item.
            setHinmeiSort((string)((ToolStripMenuItem)sender).Tag);
        }

        private void btnDB_Click(object sender, EventArgs e)
        {
            // Moves the date back one day and applies the change.
            dteIday.Value = ((DateTime)dteIday.Value).AddDays(-1);
            set_datechange();
        }

        private void dteIday_ValueChanged(object sender, EventArgs e)
        {
            set_datechange();
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // Unlike btnCancel_Click, this always reports Cancel.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnDF_Click(object sender, EventArgs e)
        {
            dteIday.Value = ((DateTime)dteIday.Value).AddDays(1);
            set_datechange();
        }

        private void btnToday_Click(object sender, EventArgs e)
        {
            dteIday.Value = DateTime.Today;
            set_datechange();
        }

        private void mnuReceiptNew_Click(object sender, EventArgs e)
        {
            // A value of 0 or more means the grid has at least one data row, so the user must
            // confirm before the edits are discarded.
            if (sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) >= 0)
            {
                if (M10.m10d.MsgBox("編集中のデータがあります。\n新規レシートにすると、編集情報は破棄されます。\nよろしいですか？",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_これでいい) == DialogResult.Cancel)
                {
                    return;
                }
            }

            set_newreceipt(false);
        }

        private void mnuReceiptDel_Click(object sender, EventArgs e)
        {
            DeleteReceipt();
        }

        /// <summary>
        /// コピー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // In the grid, the grid selection is copied. For other controls the SelectedText
            // property is found by reflection and used when present, else Text. Clipboard.SetText
            // rejects empty text, so the empty catch turns that into no action.
            if (this.ActiveControl is FpSpread)
            {
                sssInput.ClipboardCopy();
                return;
            };

            //デフォルトとしては、Textbox の
            try
            {
                var pi = this.ActiveControl.GetType().GetProperty("SelectedText");
                var txt = this.ActiveControl.Text;
                if (pi != null)
                {
                    txt = (string)pi.GetValue(this.ActiveControl);
                }
                Clipboard.SetText(txt);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 貼り付け
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuPast_Click(object sender, EventArgs e)
        {
            // Controls with a SelectedText property replace their selection with the clipboard
            // text. The grid is reached only when the active control lacks that property, and then
            // the whole clipboard text becomes the active cell's text.
            var pi = this.ActiveControl.GetType().GetProperty("SelectedText");
            if (pi != null)
            {
                pi.SetValue(this.ActiveControl, Clipboard.GetText());
                return;
            }
            if (this.ActiveControl is FpSpread)
            {
                this.sssInput.ActiveCell.Text = Clipboard.GetText();
            }
        }

        private void mnuLineDel_Click(object sender, EventArgs e)
        {
            // Ignores a row at or below the data row count, i.e. an empty row. The confirmation
            // defaults to Cancel.
            if (sssInput.NonEmptyRowCount <= sssInput.ActiveRowIndex)
            {
                return;
            }
            string dmsg = "『" + sssInput.Cells[sssInput.ActiveRowIndex, ColHinmei].Text + " " + sssInput.Cells[sssInput.ActiveRowIndex, ColOutGo].Text + "円』\nを削除します。";
            if (M10.m10d.MsgBox(dmsg, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) == DialogResult.Cancel)
            {
                return;
            }
            // A saved line's kakei id is queued in delrow and handled on the next save. An unsaved
            // line just disappears.
            if (sssInput.ActiveRow.Tag != null)
            {
                delrow.Add((int)sssInput.ActiveRow.Tag);
            }
            // Editing is ended before the row is removed. receiptedit is then set so closing the
            // form asks about unsaved data.
            ssInput.EditMode = false;
            sssInput.ActiveRow.Remove();
            receiptedit = true;
            calc_all(false);
        }

        private void mnuLineCopy_Click(object sender, EventArgs e)
        {
            int i = sssInput.ActiveRowIndex;

            // A row is added so the copy always has room. The copy goes just after the last data
            // row and takes every column of the active row.
            sssInput.RowCount += 1;
            int j = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1;
            sssInput.CopyRange(i, 0, j, 0, 1, sssInput.Columns.Count, true);

            // When column 5 of the copy has text, its value is passed as an int to SetupUtiwake
            // with the Utiwake column, and SetupComment runs for the new row.
            if (sssInput.Cells[j, 5].Text != "")
            {
                int hinmeiCode = Convert.ToInt32(sssInput.Cells[j, 5].Value);
                SetupUtiwake(j, sssInput.Columns["Utiwake"].Index, hinmeiCode, null);
                SetupComment(j);
            }
            calc_all(false);
        }

        private void picCG_Click(object sender, EventArgs e)
        {
            if (cgnew == true)
            {
                // A new photo is written to a temp file and shown full screen through rundll32
                // with the Shimgvw.dll image viewer. Without a new photo, a click opens the file
                // dialog instead.
                string tmp = Path.GetTempFileName();
                FileStream fs = new FileStream(tmp, FileMode.Create, FileAccess.Write);
                fs.Write(cgdata, 0, cgdata.Length);
                fs.Close();

                using (Process p = new Process())
                {
                    p.StartInfo.FileName = "rundll32";
                    p.StartInfo.Arguments = "Shimgvw.dll,ImageView_Fullscreen " + tmp;
                    p.StartInfo.UseShellExecute = true;
                    p.Start();
                }
            }
            else
            {
                //クリックされたらCGロード
                mnuCGLoad_Click(sender, e);
            }
        }

        private void mnuInitColWidth_Click(object sender, EventArgs e)
        {
            // Restores the default column widths and stores them.
            SetupColWidth(false);
            M10.WriteColW(ssInput, "");
        }

        private void frmReceipt_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when rows exist and receiptedit is set, and the default answer is Cancel.
            // Yes runs the full save. If rows remain and receiptedit is still set afterwards, as
            // when validation stopped the save, closing is cancelled. The window position is saved
            // only when the form actually closes.
            if (sssInput.NonEmptyRowCount > 0 && receiptedit)
            {
                DialogResult res = M10.m10d.MsgBox("編集中のデータがあります。\n記入して終了しますか？",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, SoundItem.Talk_転記してから, MessageBoxDefaultButton.Button3);
                if (res == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                if (res == DialogResult.Yes)
                {
                    btnAdd_Click(null, null);
                    if (sssInput.NonEmptyRowCount > 0 && receiptedit)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            M10.m10d.writeWinPos(this);
        }

        private void ssInput_Change(object sender, ChangeEventArgs e)
        {
            Console.WriteLine("change");
            // Changing the unit price or quantity sets the amount to their product, rounded half
            // away from zero, with a missing quantity taken as 1 and a missing price as 0.
            // Example: 33.5 x 1 gives 34, and 98 x 3 gives 294.
            if (e.Column == ColUnit)
            {
                //単価から金額に反映
                if (sssInput.Cells[e.Row, ColQuantity].Value == null)
                {
                    sssInput.Cells[e.Row, ColQuantity].Value = 1.0;         //数量
                }
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Round(Convert.ToDouble(sssInput.Cells[e.Row, ColUnit].Value) * Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value), MidpointRounding.AwayFromZero);
            }
            if (e.Column == ColQuantity)
            {
                //数量から金額に反映
                if (sssInput.Cells[e.Row, ColUnit].Value == null)
                {
                    sssInput.Cells[e.Row, ColUnit].Value = 0;       //単価
                }
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Round(Convert.ToDouble(sssInput.Cells[e.Row, ColUnit].Value) * Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value), MidpointRounding.AwayFromZero);
            }
            // Changing the amount updates the unit price only when quantity or price is empty.
            // Example: 300 with an empty quantity gives quantity 1 and price 300. When both are
            // filled, they keep their old values.
            if (e.Column == ColOutGo)
            {
                //金額を単価・数量に反映
                if (sssInput.Cells[e.Row, ColQuantity].Value == null || sssInput.Cells[e.Row, ColUnit].Value == null)
                {
                    if (sssInput.Cells[e.Row, ColQuantity].Value == null)
                    {
                        sssInput.Cells[e.Row, ColQuantity].Value = 1.0;         //数量
                    }
                    if (sssInput.Cells[e.Row, ColUnit].Value == null)
                    {
                        sssInput.Cells[e.Row, ColUnit].Value = 0;       //単価
                    }
                    sssInput.Cells[e.Row, ColUnit].Value = Convert.ToInt32(sssInput.Cells[e.Row, ColOutGo].Value) / Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value);
                }
            }
            // Runs after the recalculations above, so derived amounts are checked too. Anything
            // beyond ±999,999,999 is clamped with its sign kept, so -1,200,000,000 becomes
            // -999,999,999.
            if (Math.Abs(Convert.ToInt64(sssInput.Cells[e.Row, ColOutGo].Value)) > 999999999L)
            {
                M10.m10d.MsgBoard("金額が許容範囲を超えます。", MessageBoxIcon.Exclamation, SoundItem.Talk_ええーん, 2000, true);
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Sign(Convert.ToInt64(sssInput.Cells[e.Row, ColOutGo].Value)) * 999999999;
            }

            //品名が変更された場合
            if (e.Column == ColHinmei)
            {
                // For a registered item, the amount, price and quantity are copied or zeroed
                // depending on mnuTransMoney. The category is set by name, SetupUtiwake gets the
                // category's value, the tax text is built from the record's rate, and the comment
                // is cleared. A stored utiwake, when present, overwrites the one set earlier.
                string hinmeitext = sssInput.Cells[e.Row, ColHinmei].Text;
                DataTable dt = M10.m10d.GetHinmeiTable(hinmeitext);
                if (dt.Rows.Count > 0)
                {
                    //金額の移動設定によって、値を入力する／しない
                    DataRow r = dt.Rows[0];
                    if (mnuTransMoney.Checked)
                    {
                        sssInput.Cells[e.Row, ColOutGo].Value = r["Money"];   //Mem0001
                        sssInput.Cells[e.Row, ColUnit].Value = r["price"];   //単価
                        sssInput.Cells[e.Row, ColQuantity].Value = r["quantity"]; //数量
                    }
                    else
                    {
                        sssInput.Cells[e.Row, ColOutGo].Value = 0;  //Mem0001
                        sssInput.Cells[e.Row, ColUnit].Value = 0;   //単価
                        sssInput.Cells[e.Row, ColQuantity].Value = 0; //数量
                    }
                    sssInput.Cells[e.Row, ColKomoku].Text = (string)r["komokuname"]; //費目
                    SetupUtiwake(e.Row, ColUtiwake, Convert.ToInt32(sssInput.Cells[e.Row, ColKomoku].Value), "");

                    //税区分
                    sssInput.Cells[e.Row, ColTax].Text = MakeTaxString1(e.Row, Convert.ToInt32(r["tax"]));

                    //備考品名
                    SetupComment(e.Row);
                    sssInput.Cells[e.Row, ColComment].Text = "";

                    if(r["utiwake"] != DBNull.Value) { sssInput.Cells[e.Row, ColUtiwake].Text = (string)r["utiwake"]; }       //10.0.96.8 摘要用
                }
                else
                {
                    //常備に登録がない場合
                    if (sssInput.Cells[e.Row, ColTax].Text == "")
                    {
                        // For an unregistered item, an empty rate is filled: row 0 uses
                        // MakeTaxString1 with -1, and later rows copy the rate of the row above.
                        // The name is then offered to checkHinmei under the default outgo
                        // category, and the list is refreshed when that returns true.
                        if(e.Row == 0)
                        {
                            sssInput.Cells[e.Row, ColTax].Text = MakeTaxString1(e.Row, -1);
                        }
                        else
                        {
                            sssInput.Cells[e.Row, ColTax].Text = sssInput.Cells[e.Row - 1, ColTax].Text;
                        }
                    }

                    itemKakei ik = new itemKakei();
                    ik.komoku = M10.m10d.getOutGoKomoku1();
                    ik.memo = hinmeitext;
                    if (M10.checkHinmei(this, ik))
                    {
                        setHinmeiList();
                    }
                }
            }
            // Every change ends by resetting line tax, recomputing the totals and setting the edit
            // flag, whichever column changed.
            InitLineTax(-1);
            calc_all(false);
            SetReceiptEditFlag();
        }

        private void ssInput_CellClick(object sender, CellClickEventArgs e)
        {
            if (e.ColumnHeader)
            {
                if (e.Column == ColTax)
                {
                    // A click on the tax column header finds the cell one row height below the
                    // click and opens the tax popup at that cell's top-left corner.
                    var range = ssInput.GetCellFromPixel(0, 0, e.X, e.Y + sssInput.GetRowHeight(0));
                    Rectangle rc = ssInput.GetCellRectangle(0, 0, range.Row, range.Column);

                    mnuPopupTax.Show(ssInput, rc.Left, rc.Top);
                }
            }
            else
            {
                if (e.Button == MouseButtons.Right)
                {
                    // A right click opens the popup below the middle of the active cell, which may
                    // differ from the cell clicked.
                    Rectangle rc = ssInput.GetCellRectangle(0, 0, sssInput.ActiveRowIndex, sssInput.ActiveColumnIndex);
                    mnuPopup.Show(ssInput, rc.Left + rc.Width / 2, rc.Bottom);
                }
            }
        }

        private void mnuSystemKomoku_Click(object sender, EventArgs e)
        {
            // The category list is rebuilt only when the settings dialog returns OK.
            if (M10.frmSystemOpen(frmSystem.Tab.Komoku, this) == DialogResult.OK)
            {
                setKomokuList();
            }
        }

        private void mnuSystemHinmei_Click(object sender, EventArgs e)
        {
            // The item list is rebuilt only when the settings dialog returns OK.
            if (M10.frmSystemOpen(frmSystem.Tab.Hinmei, this) == DialogResult.OK)
            {
                setHinmeiList();
            }
        }

        private void mnuSystemShop_Click(object sender, EventArgs e)
        {
            // The shop list is rebuilt only when the settings dialog returns OK.
            if (M10.frmSystemOpen(frmSystem.Tab.Shop, this) == DialogResult.OK)
            {
                setShopList("");
            }
        }


        private void ssInput_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            //スプレッド一番下の行を誤って選択しないように
            if (e.NewRow > ssInput.ActiveSheet.NonEmptyRowCount)
            {
                // Allows moving to the first empty row but not beyond it. With 3 data rows, rows 0
                // to 3 can be reached and row 4 is blocked.
                e.Cancel = true;
            }
        }
    }
}
