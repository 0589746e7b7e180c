/*
 * Handles the receipt entry form's buttons, menus and grid events. Its main path is btnAdd_Click,
 * which checks the detail rows of the sssInput grid and writes a receipt header row, one kakei row
 * per detail, an optional consumption-tax kakei row and a receipt link row for each kakei row. It
 * then updates shop statistics and the attached image, and resets the form. It shares the fields
 * receiptno, taxkid, delrow, cgnew, cgdata and receiptedit with the other handlers:
 * mnuLineDel_Click fills delrow, and picCG_Click reads cgnew and cgdata. ssInput_Change keeps
 * amount, unit price and quantity consistent and fills rows from the item-name table, while the
 * smaller handlers toggle display options stored in the ini file, move the date and copy or paste
 * through the active control.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using GrapeCity.Win.Editors;
using C1.Win.C1Input;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Diagnostics;

namespace mom10
{
    public partial class frmReceipt : System.Windows.Forms.Form
    {
        #region 編集中処理 

        /// <summary>
        /// Saves the whole receipt. All checks run before anything is written, so a failed check
        /// leaves the database untouched. Each kakei write is bracketed by CalcSubtotal with -1
        /// before the row is rewritten and 1 after it is saved. The Tag of each grid row and the
        /// taxkid field hold the saved kakei ids, so saving again updates the same rows instead of
        /// inserting new ones.
        /// </summary>
        private void btnAdd_Click(System.Object sender, System.EventArgs e)
        {
            // 書き込みします
            // 税率列が非表示なら税込を設定する

            if (!sssInput.Columns[ColTax].Visible)
            {
                // With the tax column hidden, the user cannot pick a rate, so every row up to the
                // last non-empty row is set to tax-included. calc_all then runs so the totals read
                // below reflect that choice.
                for (int rr = 0; rr <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); rr++)
                {
                    sssInput.Cells[rr, ColTax].Text = "税込";
                }

                calc_all();
            }

            // cnt counts the checked rows. mof becomes true once any line amount or the tax amount
            // is nonzero. This lets a receipt whose lines cancel out, such as +500 and -500, pass
            // the zero-subtotal check below.
            int cnt = 0;
            bool mof = false;
            for (int rr = 0; rr <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); rr++)
            {
                // Any row within the used range that has a blank amount, item or tax rate stops
                // the save. The cursor moves to the offending cell so the user can fix it.
                if (sssInput.Cells[rr, ColOutGo].Text == "")
                {
                    M10.m10d.MsgBoard("金額が入力されていない明細があります。金額を入力してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                    sssInput.SetActiveCell(rr, ColOutGo);
                    return;
                }
                if (Convert.ToInt32(sssInput.Cells[rr, ColOutGo].Value) != 0) mof = true;
                if (sssInput.Cells[rr, ColKomoku].Text == "")
                {
                    M10.m10d.MsgBoard("費目が選択されていない明細があります。費目を選択してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                    sssInput.SetActiveCell(rr, ColKomoku);
                    return;
                }
                if (sssInput.Cells[rr, ColTax].Text == "")
                {
                    M10.m10d.MsgBoard("税率が選択されていない明細があります。税率を選択してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                    sssInput.SetActiveCell(rr, ColTax);
                    return;
                }
                cnt += 1;
            }
            // Because every blank row returns early, cnt is zero only when the grid has no
            // non-empty row at all.
            if (cnt == 0)
            {
                M10.m10d.MsgBoard("有効な明細は有りませんでした。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                return;
            }

            // The tax summary cell [1,0] holds the tax amount. A positive tax needs an item for
            // its own kakei row, so the item combo is opened for the user.
            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) > 0)
            {
                if (cmbTaxKomoku.Text == "")
                {
                    M10.m10d.MsgBox("消費税明細の費目が指定されていません。\n消費税額表示の右にある費目を選択してください。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, M10data.SoundItem.Talk_指定してね, MessageBoxDefaultButton.Button1);
                    cmbTaxKomoku.Focus(); cmbTaxKomoku.DroppedDown = true;
                    return;
                }
            }

            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) != 0) mof = true;

            // 合計が 0 の場合はエラーにしたい
            if (Convert.ToInt32(ssscTaxmo.Cells[0, 0].Value) == 0 && !mof)
            {
                // Reached only when the subtotal cell [0,0] is 0 and neither any line amount nor
                // the tax amount is nonzero.
                M10.m10d.MsgBox("小計が0円になっています。\n金額を確認してください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_ええーん, MessageBoxDefaultButton.Button1);
                return;
            }

            // レシート情報
            DataTable tbl = M10.m10d.getReceiptTable(receiptno, 0);
            DataRow row;

            // getReceiptTable with kakei 0 returns the header row. An existing receipt number
            // without a header row gets a new one. A new receipt first draws its number from
            // MakeReceiptNo, and every link and kakei row below uses that number.
            if (receiptno != 0)
            {
                if (tbl.Rows.Count == 0)
                {
                    tbl.Rows.Add(tbl.NewRow());
                }
            }
            else
            {
                tbl.Rows.Add(tbl.NewRow());
                receiptno = M10.m10d.MakeReceiptNo();
            }

            row = tbl.Rows[0];
            row["receiptno"] = receiptno;
            row["kakei"] = 0;                   // 計上
            row["idate"] = dteIday.Value;
            row["memo"] = cmbComment3.Text;
            row["shop"] = txShop2.Text;
            row["tax"] = ShopRTax2;         // 伝票ヘッドにはShopRTax2(クラス変数)
            // The header is written before the details, so it exists even if a later step throws.
            M10.m10d.UpdateDataTable(tbl, "receipt");

            // Item names are joined with leading commas, and Replace collapses the double comma
            // left by an empty name. Example: 牛乳, an empty name, then パン gives ",牛乳", then ",牛乳,",
            // then ",牛乳,パン".
            string mﾒﾓ = "";                                    // レシートメモ用
            for (int rr = 0; rr <= ssInput.ActiveSheet.GetLastNonEmptyRow(NonEmptyItemFlag.Data); rr++)
            {
                // Only rows with amount text are written. Validation has already rejected blank
                // amounts inside the used range.
                if (sssInput.Cells[rr, ColOutGo].Text != "")
                {
                    // 計上
                    DataTable ktbl;

                    DataRow krow;
                    // A Tag holds the kakei id of a row saved earlier. CalcSubtotal(-1) is called
                    // while the stored row still has its old values, before the fields below
                    // overwrite them.
                    if (sssInput.Rows[rr].Tag != null)
                    {
                        M10.m10d.CalcSubtotal((int)sssInput.Rows[rr].Tag, -1);
                        ktbl = M10.m10d.getKakeiTable((int)sssInput.Rows[rr].Tag);
                        krow = ktbl.Rows[0];
                    }
                    else
                    {
                        // An unsaved row gets a new kakei row. getKakeiTable(0) is used only for
                        // its schema.
                        ktbl = M10.m10d.getKakeiTable(0);
                        krow = ktbl.NewRow();
                        ktbl.Rows.Add(krow);
                    }

                    krow["idate"] = dteIday.Value;
                    krow["cdate"] = dteCday.Value;
                    krow["komoku"] = Convert.ToInt32(sssInput.Cells[rr, ColKomoku].Value);
                    krow["utiwake"] = sssInput.Cells[rr, ColUtiwake].Text;
                    krow["money"] = Convert.ToInt64(sssInput.Cells[rr, ColOutGo].Value);
                    krow["quantity"] = sssInput.Cells[rr, ColQuantity].Value;
                    krow["price"] = sssInput.Cells[rr, ColUnit].Value;
                    krow["memo"] = sssInput.Cells[rr, ColHinmei].Text;
                    krow["comment"] = sssInput.Cells[rr, ColComment].Text;
                    krow["bank"] = cmbBank.SelectedValue;
                    // bank2 is derived from the selected bank and the settlement date dteCday.
                    krow["bank2"] = M10.m10d.getCardBank((int)cmbBank.SelectedValue, (DateTime)dteCday.Value);

                    krow["shop"] = txShop2.Text;
                    krow["appid"] = 1;
                    krow["bank3"] = 0;
                    krow["receipt"] = receiptno;
                    krow["modifyday"] = DateTime.Now;

                    // For new rows, the id returned by UpdateDataTable is kept in the row Tag and
                    // in krow. The subtotal call and the link row below both need it, and a later
                    // save needs it to update rather than insert. For rows already saved, the
                    // return value is not used.
                    int k = M10.m10d.UpdateDataTable(ktbl, "kakei", "id");
                    if (sssInput.Rows[rr].Tag == null)
                    {
                        sssInput.Rows[rr].Tag = k;            // 新規書込
                        krow["id"] = k;
                    }

                    mﾒﾓ += "," + krow["memo"];
                    mﾒﾓ = mﾒﾓ.Replace(",,", ",");

                    // 集計書込
                    M10.m10d.CalcSubtotal((int)sssInput.Rows[rr].Tag, 1);

                    // Each kakei row has its own receipt link row, keyed by receipt number and
                    // kakei id. Detail link rows get OADate 0 and the tax link row gets OADate 1;
                    // only the header carries the real date.
                    tbl = M10.m10d.getReceiptTable(receiptno, (int)sssInput.Rows[rr].Tag);
                    if (tbl.Rows.Count == 0) tbl.Rows.Add(tbl.NewRow());

                    row = tbl.Rows[0];
                    row["receiptno"] = receiptno;
                    row["kakei"] = krow["id"];
                    row["idate"] = DateTime.FromOADate(0);
                    row["memo"] = "";
                    row["shop"] = txShop2.Text;
                    // taxper is 1 for 税込 and otherwise the percentage with "%" removed, so "8%"
                    // becomes 8 and "10%" becomes 10. The same value goes to the link row and to
                    // WriteHinmei.
                    int taxper = 1;
                    if (sssInput.Cells[rr, ColTax].Text != "税込") taxper = Convert.ToInt32(sssInput.Cells[rr, ColTax].Text.Replace("%", ""));

                    row["tax"] = taxper;
                    M10.m10d.UpdateDataTable(tbl, "receipt", "id");

                    // Rows without an item name are not written to the item-name data.
                    if ((string)krow["memo"] != "")
                    {
                        // 品名処理
                        M10.m10d.WriteHinmei((int)krow["id"], taxper);
                    }
                }
            }

            // 削除:消費税除く
            foreach (int dr in delrow)
            {
                // Rows deleted in the grid by mnuLineDel_Click are handled here by id. The third
                // argument, true, is also used for a tax row that is no longer needed.
                M10.m10d.CalcSubtotal(dr, -1, true);
            }
            // Clearing the list stops the same ids from being processed again on the next save.
            delrow.Clear();

            // A tax amount of exactly zero means no tax row. A tax row saved earlier is handled
            // like a deleted line, and taxkid is reset so a later nonzero tax creates a fresh row.
            if (Convert.ToInt32(ssscTaxmo.Cells[1, 0].Value) == 0)
            {
                if (taxkid > 0)
                {
                    // 消費税データが無くなった場合
                    M10.m10d.CalcSubtotal(taxkid, -1, true);
                    taxkid = 0;
                }
            }
            else
            {
                // 消費税
                DataTable ktbl;
                DataRow krow;

                // The tax row follows the same pattern as detail rows: reload and subtract when
                // taxkid already points at a row, or create a new row otherwise.
                if (taxkid > 0)
                {
                    ktbl = M10.m10d.getKakeiTable(taxkid);
                    krow = ktbl.Rows[0];
                    M10.m10d.CalcSubtotal(taxkid, -1);
                }
                else
                {
                    ktbl = M10.m10d.getKakeiTable(0);
                    krow = ktbl.NewRow();
                    ktbl.Rows.Add(krow);
                }

                krow["idate"] = dteIday.Value;
                krow["cdate"] = dteCday.Value;
                // The tax row uses the item chosen beside the tax display, a fixed 消費税 sub-item,
                // quantity 1 and a unit price equal to the amount.
                krow["komoku"] = ((itemKomoku)cmbTaxKomoku.Items[cmbTaxKomoku.SelectedIndex]).komoku;
                krow["utiwake"] = "消費税";                       // 消費税
                krow["money"] = ssscTaxmo.Cells[1, 0].Value;
                krow["quantity"] = 1;
                krow["price"] = krow["money"];
                krow["memo"] = "";
                krow["comment"] = cmbComment3.Text;
                krow["bank"] = cmbBank.SelectedValue;
                krow["bank2"] = M10.m10d.getCardBank((int)cmbBank.SelectedValue, (DateTime)dteCday.Value);

                krow["shop"] = txShop2.Text;
                krow["appid"] = 1;
                krow["bank3"] = 0;
                krow["receipt"] = receiptno;
                krow["modifyday"] = DateTime.Now;

                int k = M10.m10d.UpdateDataTable(ktbl, "kakei", "id");
                // A newly inserted tax row's id is kept in taxkid, so later saves update that row.
                if (taxkid == 0)
                {
                    taxkid = k;            // 新規書込
                    krow["id"] = k;
                }

                M10.m10d.CalcSubtotal(taxkid, 1);

                tbl = M10.m10d.getReceiptTable(receiptno, taxkid);
                if (tbl.Rows.Count == 0) tbl.Rows.Add(tbl.NewRow());

                row = tbl.Rows[0];
                row["receiptno"] = receiptno;
                row["kakei"] = krow["id"];
                row["idate"] = DateTime.FromOADate(1);
                row["memo"] = "";
                row["shop"] = txShop2.Text;
                // The tax link row stores tax 0, unlike detail link rows, which store taxper.
                row["tax"] = 0;
                M10.m10d.UpdateDataTable(tbl, "receipt", "id");

                // 最終選択消費税項目保存
                M10.m10d.TaxKomoku = ((itemKomoku)cmbTaxKomoku.Items[cmbTaxKomoku.SelectedIndex]).komoku;
            }
            // With no receipt comment, the header memo becomes the shop name plus the item names.
            // The leading comma is stripped, the text is cut to 39 characters and a space is
            // appended. Example: shop ABC with ",牛乳,パン" gives "ABC 牛乳,パン ". mﾒﾓ is never empty
            // here, because at least one row was written and each added a comma.
            if (cmbComment3.Text == "")
            {
                tbl = M10.m10d.getReceiptTable(receiptno, 0);
                if (mﾒﾓ.Substring(0, 1) == ",") mﾒﾓ = mﾒﾓ.Substring(1);
                string memo = txShop2.Text + " " + mﾒﾓ;
                if (memo.Length > 39) memo = memo.Substring(0, 39);
                tbl.Rows[0]["memo"] = memo + " ";
                M10.m10d.UpdateDataTable(tbl, "receipt", "id");
            }

            // 店舗テーブルUpdate
            if (txShop2.Text != "")
            {
                // The stats of a known shop are updated: use count plus one, last-use date set to
                // today, and the state of the first tax popup item stored as 1 or 0. Unknown shop
                // names are not added.
                DataTable tbl2 = M10.m10d.GetShopTable(txShop2.Text);
                if (tbl2.Rows.Count > 0)
                {
                    tbl2.Rows[0]["cnt"] = (int)tbl2.Rows[0]["cnt"] + 1;
                    tbl2.Rows[0]["idate"] = System.DateTime.Today;
                    tbl2.Rows[0]["tax"] = ((ToolStripMenuItem)mnuPopupTax.Items[0]).Checked ? 1 : 0;
                    M10.m10d.UpdateDataTable(tbl2, "shop");
                }
                tbl2.Dispose();
            }

            // CG書き込み
            if (cgnew)
            {
                // Applies only when an image was loaded during this edit. Data longer than 10
                // bytes counts as an image. Otherwise any stored image for the receipt is deleted.
                DataTable tblg = M10.m10d.getReceiptCG(receiptno);
                if (cgdata.Length > 10)
                {
                    if (tblg.Rows.Count == 0)
                    {
                        tblg.Rows.Add(tblg.NewRow());
                        tblg.Rows[0]["receipt"] = receiptno;
                    }
                    Bitmap bmp;
                    byte[] bPic;
                    using (MemoryStream ms0 = new MemoryStream())
                    {
                        using (MemoryStream ms = new MemoryStream(cgdata))
                        {
                            bmp = new Bitmap(ms);
                            // Images larger than 800x600 are scaled by the larger of the two
                            // ratios to keep their aspect. Example: 1600x900 gives f1=2 and
                            // f2=1.5, so it is stored at 800x450, while 640x480 is stored
                            // unscaled. The result is always re-encoded as JPEG.
                            float f1 = Convert.ToSingle(bmp.Width) / 800;
                            float f2 = Convert.ToSingle(bmp.Height) / 600;
                            Bitmap bmp1 = bmp;
                            if (f1 > 1 || f2 > 1)
                            {
                                if (f1 > f2) { }
                                else { f1 = f2; }
                                bmp1 = new Bitmap(bmp, (int)(bmp.Width / f1), (int)(bmp.Height / f1));
                            }
                            bmp1.Save(ms0, System.Drawing.Imaging.ImageFormat.Jpeg);
                            // bmp1 is disposed separately only when it is a resized copy;
                            // otherwise it is the same object as bmp.
                            if (bmp1 != bmp) bmp1.Dispose();
                            bmp.Dispose();
                            bPic = ms0.GetBuffer();
                            ms.Close();
                        }
                        ms0.Close();
                    }
                    tblg.Rows[0]["cgdata"] = bPic;
                    M10.m10d.UpdateDataTable(tblg, "receiptcg");
                }
                else
                {
                    if (tblg.Rows.Count > 0)
                    {
                        // 削除
                        tblg.Rows[0].Delete();
                        M10.m10d.UpdateDataTable(tblg, "receiptcg");
                    }
                }
                tblg.Dispose();
                // Resetting cgdata to one byte makes a later save see "no image", since that data
                // is not longer than 10 bytes.
                cgnew = false;
                cgdata = new byte[1];
            }
            else
            {
                // CG削除
                DataTable tblg = M10.m10d.getReceiptCG(receiptno);
                // When no image was loaded during this edit, any stored image row for this receipt
                // is deleted.
                if (tblg.Rows.Count > 0)
                {
                    // 削除
                    tblg.Rows[0].Delete();
                    M10.m10d.UpdateDataTable(tblg, "receiptcg");
                }
            }

            // 終了
            setUndoList();
            // setUndoList runs before SetNewReceipt(true), while the form still holds the saved
            // receipt.
            SetNewReceipt(true);
        }

        private void btnCancel_Click(System.Object sender, System.EventArgs e)
        {
            // Closes with OK whenever the lowest bit of M10.m10d.EditChange is set, and with
            // Cancel otherwise.
            DialogResult = (((int)M10.m10d.EditChange & 1) > 0 ? System.Windows.Forms.DialogResult.OK : System.Windows.Forms.DialogResult.Cancel);
            Close();
        }
        #endregion

        #region 品名リスト
        // 店舗選択
        private void tabHinmei_SelectedTabChanged(object sender, System.EventArgs e)
        {
            // Changing the tab rebuilds the item-name list.
            setHinmeiList();
        }

        // 品名変更
        private void drpKomoku_TextChanged(object sender, System.EventArgs e)
        {
            // Changing the item rebuilds the item-name list.
            setHinmeiList();
        }
        #endregion

        #region  CGパネル
        /// <summary>
        /// Lets the user pick an image file, starting in the CGPath folder from the settings. Only
        /// a confirmed choice reaches cgread, which picCG_Click and btnAdd_Click then rely on
        /// through cgnew and cgdata.
        /// </summary>
        private void mnuCGLoad_Click(object sender, EventArgs e)
        {
            // 画像取込
            OpenFileDialog ofd = new OpenFileDialog();

            //はじめのファイル名を指定
            ofd.FileName = "";
            //はじめに表示されるフォルダを指定する
            ofd.InitialDirectory = M10.m10d.getDefStr2("CGPath", "");
            //[ファイルの種類]に表示される選択肢を指定する
            //指定しないとすべてのファイルが表示される
            ofd.Filter = "画像ファイル|*.jpg;*.jpeg;*.bmp;*.gif;*.png";
            //[ファイルの種類]ではじめに表示される文字列を指定する
            //指定しないとすべてのファイルが表示される
            ofd.FilterIndex = 1;
            //タイトルを設定する
            ofd.Title = "レシートの画像ファイルを選択してください";
            //ダイアログボックスを閉じる前に現在のフォルダを復元するようにする
            ofd.RestoreDirectory = true;
            //存在しないファイルの名前が指定されたとき警告を表示する
            //デフォルトでTrueなので指定しなくてもいい
            ofd.CheckFileExists = true;
            //存在しないパスが指定されたとき警告を表示する
            //デフォルトでTrueなので指定しなくてもいい
            ofd.CheckPathExists = true;

            //ダイアログを表示する
            DialogResult dr = ofd.ShowDialog(this);
            //FormのFocusを戻す
            this.Focus();
            //選択された画像を読み込む
            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                cgread(ofd.FileName);
            }
        }
        #endregion

        #region スプレッドメニュー


        private void mnuAdd_Click(object sender, EventArgs e)
        {
            // Runs the same save path as the add button.
            btnAdd_Click(sender, e);
        }

        #endregion


        /// <summary>
        /// 列幅が変わったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ssInput_ColumnWidthChanged(object sender, FarPoint.Win.Spread.ColumnWidthChangedEventArgs e)
        {
            // Realigns the footer to the new widths and stores the widths so they are restored
            // next time.
            footerdisp();
            M10.WriteColW(ssInput, "");
        }

        /// <summary>
        /// HScrollの位置が変わったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///  
        private void ssInput_HScroll_VisibleChange(object sender, System.EventArgs e)
        {
            // Keeps the footer aligned with the grid after horizontal scrolling.
            footerdisp();
        }
        /// <summary>
        /// 列の位置が変わったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ssInput_LeftChange(object sender, LeftChangeEventArgs e)
        {
            // Keeps the footer aligned when the leftmost visible column changes.
            footerdisp();
        }

        /// <summary>
        /// 品名Listダブルクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///  
        private void lstHinmei_DoubleClick(object sender, System.EventArgs e)
        {
            // Double-clicking an item name and pressing the add-row button share addHinmeiRow.
            addHinmeiRow();
        }

        private void btnAddRow_Click(object sender, System.EventArgs e)
        {
            addHinmeiRow();
        }

        private void mnuTaxColHidden_Click(object sender, System.EventArgs e)
        {
            mnuTaxColHidden.Checked = !mnuTaxColHidden.Checked;
            // Convert.ToDecimal stores the checked state as 1 or 0. While the tax column is
            // hidden, btnAdd_Click treats every row as tax-included.
            M10.m10d.writeIniNum("Style", "Receipt_TaxIn", Convert.ToDecimal(mnuTaxColHidden.Checked));
            setTaxColumn();
        }

        private void mnuUnitVisible_Click(object sender, System.EventArgs e)
        {
            mnuUnitVisible.Checked = !mnuUnitVisible.Checked;
            M10.m10d.writeIniNum("Style", "PriceDisp_Receipt", Convert.ToDecimal(mnuUnitVisible.Checked));
            // setUnitColumn applies the new state before the width repair below.
            setUnitColumn();

            // 表示にチェックを入れた直後(起動直後)に 00000 が登録されて、それ以上拡張できなくなる事象の対応
            // 単価、数量の幅がゼロならデフォルトを入れます。
            if (mnuUnitVisible.Checked)
            {
                // A zero width would leave the column impossible to widen again, so each of the
                // two columns gets the width of "000" and the widths are saved.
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

        private void btnShop2Sort_Click(object sender, System.EventArgs e)
        {
            // メニュー設定
            Rectangle r = txShop2.Bounds;
            // txShop2.Bounds is relative to its container, so panel2's position is added to place
            // the menu at the box's bottom-right corner in form coordinates.
            Point p = new Point(this.panel2.Left + r.Right, this.panel2.Top + r.Bottom);

            mnuPopupShopSort.Show(this, p);
        }

        private void SetTransMoneyMode()
        {
            // The checkbox mirrors the menu item, its image key switches between M1 and M0, and
            // the state is saved as 1 or 0. ssInput_Change reads mnuTransMoney.Checked to decide
            // whether stored amounts are copied.
            chkMoneyMode.Checked = mnuTransMoney.Checked;
            chkMoneyMode.ImageKey = ("M" + (mnuTransMoney.Checked ? "1" : "0"));
            M10.m10d.writeIniNum("Style", "Receipt_MoneyTransfer", Convert.ToDecimal(mnuTransMoney.Checked));
        }

        private void SetTransRowMode()
        {
            // Mirrors the menu state on the checkbox, switches its image key between R1 and R0,
            // and saves the state as 1 or 0.
            chkAddRowMode.Checked = mnuTransNew.Checked;
            chkAddRowMode.ImageKey = ("R" + (mnuTransNew.Checked ? "1" : "0"));
            M10.m10d.writeIniNum("Style", "Receipt_HinmeiTransfer", Convert.ToDecimal(mnuTransNew.Checked));
        }

        private void mnuTransMoney_Click(object sender, System.EventArgs e)
        {
            // Toggles the menu first, so SetTransMoneyMode copies and saves the new value.
            mnuTransMoney.Checked = !mnuTransMoney.Checked;
            SetTransMoneyMode();
        }

        private void mnuTransNew_Click(object sender, System.EventArgs e)
        {
            // Toggles the menu first, so SetTransRowMode copies and saves the new value.
            mnuTransNew.Checked = !mnuTransNew.Checked;
            SetTransRowMode();
        }

        private void btnHinmeiSort_Click(object sender, System.EventArgs e)
        {
            // 品名設定
            mnuPopupHinmeiSep.Visible = false;
            mnuPopupHinmeiDel.Visible = false;
            mnuPopupHinmei.Show(this.lstHinmei, this.lstHinmei.Width, this.btnHinmeiSort.Height);
        }

        private void mnuSortHinmei_Click(object sender, System.EventArgs e)
        {
            // The sort key comes from the Tag of the clicked menu item.
            setHinmeiSort((string)((ToolStripMenuItem)sender).Tag);
        }

        private void btnDB_Click(object sender, System.EventArgs e)
        {
            // Moves the receipt date back one day.
            dteIday.Value = ((DateTime)dteIday.Value).AddDays(-1);
            set_datechange();
        }

        private void dteIday_ValueChanged(object sender, System.EventArgs e)
        {
            set_datechange();
        }

        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            // Always closes with Cancel, whatever EditChange holds, unlike btnCancel_Click.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        private void btnDF_Click(object sender, System.EventArgs e)
        {
            // Moves the receipt date forward one day.
            dteIday.Value = ((DateTime)dteIday.Value).AddDays(1);
            set_datechange();
        }

        private void btnToday_Click(object sender, System.EventArgs e)
        {
            // Sets the receipt date to today.
            dteIday.Value = DateTime.Today;
            set_datechange();
        }

        private void mnuReceiptNew_Click(object sender, System.EventArgs e)
        {
            // A confirmation is needed only when the grid holds data; Cancel keeps the current
            // edit.
            if (!(sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) < 0))
            {
                //編集中データの存在確認
                DialogResult rt = M10.m10d.MsgBox("編集中のデータがあります。\n新規レシートにすると、編集情報は破棄されます。\nよろしいですか？", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_これでいい);
                if (rt == System.Windows.Forms.DialogResult.Cancel) return;
            }

            set_newreceipt();
        }

        private void mnuReceiptDel_Click(object sender, System.EventArgs e)
        {
            // DeleteReceipt handles the deletion of the whole receipt.
            DeleteReceipt();
        }

        private void mnuCopy_Click(object sender, System.EventArgs e)
        {
            // The grid copies its selected cells. Any other control copies its SelectedText when
            // it has such a property, or its Text otherwise. Errors are ignored, such as SetText
            // rejecting an empty string.
            if (ActiveControl is FpSpread)
            {
                sssInput.ClipboardCopy();
            }
            else
            {
                try
                {
                    System.Type type = ActiveControl.GetType();

                    // 選択されていたら選択テキストを返す
                    System.Reflection.PropertyInfo pi = type.GetProperty("SelectedText");
                    string txt = ActiveControl.Text;
                    if (pi != null) txt = (string)pi.GetValue(ActiveControl);
                    Clipboard.SetText(txt);
                }
                catch (Exception)
                {
                }
            }
        }

        private void mnuPast_Click(object sender, System.EventArgs e)
        {

            // Pasting replaces the selection in any control with a SelectedText property. Only a
            // spread without that property receives the text into its active cell.
            System.Type type = ActiveControl.GetType();

            // SelectedText が有るかどうか
            System.Reflection.PropertyInfo pi = type.GetProperty("SelectedText");
            if (pi != null)
            {
                pi.SetValue(ActiveControl, Clipboard.GetText(), null);
            }
            else
            {
                if (ActiveControl is FpSpread)
                {
                    // クリップボードをセルに
                    sssInput.ActiveCell.Text = Clipboard.GetText();
                }
            }
        }

        private void mnuLineDel_Click(object sender, System.EventArgs e)
        {
            // 行追加状態じゃない場合はおかしくなるので抜ける
            if (!(sssInput.NonEmptyRowCount > sssInput.ActiveRowIndex)) return;
            // The confirmation shows the item name and amount of the row, with Cancel as the
            // default button.
            string mm = "『" + sssInput.Cells[sssInput.ActiveRowIndex, ColHinmei].Text + " " + sssInput.Cells[sssInput.ActiveRowIndex, ColOutGo].Text + "円』\nを削除します。";
            if (M10.m10d.MsgBox(mm, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_実行するよ, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Cancel) return;

            // A row saved earlier keeps its kakei id in its Tag. That id is queued in delrow so
            // btnAdd_Click can process it on the next save. Unsaved rows are simply removed.
            if (sssInput.ActiveRow.Tag != null)
            {
                // 登録ずみデータは削除リストに追加
                delrow.Add((int)sssInput.ActiveRow.Tag);
            }

            // Edit mode is ended before the row is removed. receiptedit is then set so closing the
            // form asks whether to save, and calc_all recomputes the totals.
            ssInput.EditMode = false;
            sssInput.ActiveRow.Remove();
            receiptedit = true;
            calc_all();
        }

        private void mnuLineCopy_Click(object sender, System.EventArgs e)
        {
            // The row count grows by one so there is always a free row after the last data row.
            // The active row is copied across all columns into that row.
            int r = sssInput.ActiveRowIndex;
            sssInput.RowCount = sssInput.RowCount + 1;
            int tr = sssInput.GetLastNonEmptyRow(NonEmptyItemFlag.Data) + 1;
            sssInput.CopyRange(r, 0, tr, 0, 1, sssInput.Columns.Count, true);
            // When the copied row's column 5 has a value, it is passed as k to rebuild the
            // sub-item and comment choices of the new row.
            if (sssInput.Cells[tr, 5].Text != "")
            {
                int k = Convert.ToInt32(sssInput.Cells[tr, 5].Value);
                SetupUtiwake(tr, sssInput.Columns["Utiwake"].Index, k, null);
                SetupComment(tr);
            }

            calc_all();
        }


        /// <summary>
        /// A newly loaded image is written to a temporary file and opened full screen through
        /// rundll32 with Shimgvw.dll. With no new image, clicking opens the load dialog instead.
        /// </summary>
        private void picCG_Click(object sender, EventArgs e)
        {
            // CG表示
            if (cgnew)
            {
                // 一時的な新規データCGの場合は
                //一時ファイル取得
                string fn = System.IO.Path.GetTempFileName();
                FileStream fs = new FileStream(fn, FileMode.Create, FileAccess.Write);
                fs.Write(cgdata, 0, cgdata.Length);
                fs.Close();

                //一時ファイルを表示
                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                {
                    p.StartInfo.FileName = "rundll32";
                    p.StartInfo.Arguments = "Shimgvw.dll,ImageView_Fullscreen " + fn;
                    p.StartInfo.UseShellExecute = true;
                    p.Start();
                }
            }
            else mnuCGLoad_Click(sender, e);
        }

        private void mnuInitColWidth_Click(object sender, System.EventArgs e)
        {
            // Restores the default column widths and saves them as the current widths.
            SetupColWidth();
            M10.WriteColW(ssInput, "");
        }

        private void frmReceipt_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Asks only when the grid has data and receiptedit is set. Cancel is the default
            // button.
            if (sssInput.NonEmptyRowCount > 0 & receiptedit)
            {
                DialogResult rt = M10.m10d.MsgBox("編集中のデータがあります。\n記入して終了しますか？", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, M10data.SoundItem.Talk_転記してから, MessageBoxDefaultButton.Button3);
                if (rt == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true; return;
                }
                if (rt == System.Windows.Forms.DialogResult.Yes)
                {
                    // Yes runs the full save. If data and the edit flag remain afterwards, because
                    // a check stopped the save, closing is cancelled so the user can fix the row.
                    // No closes without saving.
                    btnAdd_Click(null, null);
                    if (sssInput.NonEmptyRowCount > 0 & receiptedit)
                    {
                        e.Cancel = true; return;
                    }
                }
            }
            // The window position is saved on every close that is not cancelled.
            M10.m10d.writeWinPos(this);
        }

        private void ssInput_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            Console.WriteLine("change");
            // 数量、単価が変更されたら金額を計算
            if (e.Column == ColUnit)
            {
                if (sssInput.Cells[e.Row, ColQuantity].Value == null) sssInput.Cells[e.Row, ColQuantity].Value = 1d;
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Round(Convert.ToDouble(sssInput.Cells[e.Row, ColUnit].Value) * Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value), MidpointRounding.AwayFromZero);
            }

            // Quantity changed: a missing unit price defaults to 0 before the amount is recomputed
            // the same way.
            if (e.Column == ColQuantity)
            {
                if (sssInput.Cells[e.Row, ColUnit].Value == null) sssInput.Cells[e.Row, ColUnit].Value = 0;
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Round(Convert.ToDouble(sssInput.Cells[e.Row, ColUnit].Value) * Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value), MidpointRounding.AwayFromZero);
            }

            if (e.Column == ColOutGo)
            {
                // Amount changed with quantity or unit price missing: quantity defaults to 1 and
                // unit price becomes amount divided by quantity. Example: 1000 with no quantity
                // gives quantity 1 and unit price 1000. When both are present, the amount is kept
                // as entered.
                if (sssInput.Cells[e.Row, ColQuantity].Value == null | sssInput.Cells[e.Row, ColUnit].Value == null)
                {
                    if (sssInput.Cells[e.Row, ColQuantity].Value == null) sssInput.Cells[e.Row, ColQuantity].Value = 1d;
                    if (sssInput.Cells[e.Row, ColUnit].Value == null) sssInput.Cells[e.Row, ColUnit].Value = 0;
                    sssInput.Cells[e.Row, ColUnit].Value = Convert.ToInt32(sssInput.Cells[e.Row, ColOutGo].Value) / Convert.ToDouble(sssInput.Cells[e.Row, ColQuantity].Value);
                }
            }

            // オーバーフロー確認
            if (Math.Abs(Convert.ToInt64(sssInput.Cells[e.Row, ColOutGo].Value)) > 999999999)
            {
                M10.m10d.MsgBoard("金額が許容範囲を超えます。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_ええーん, 2000);
                sssInput.Cells[e.Row, ColOutGo].Value = Math.Sign(Convert.ToInt64(sssInput.Cells[e.Row, ColOutGo].Value)) * 999999999;
            }

            // 品名変更
            if (e.Column == ColHinmei)
            {
                string mm = sssInput.Cells[e.Row, ColHinmei].Text;
                DataTable tbl = M10.m10d.GetHinmeiTable(mm);
                if (tbl.Rows.Count > 0)
                {
                    DataRow row = tbl.Rows[0];
                    if (mnuTransMoney.Checked == true)
                    {
                        sssInput.Cells[e.Row, ColOutGo].Value = row["Money"];
                        sssInput.Cells[e.Row, ColUnit].Value = row["price"];
                        sssInput.Cells[e.Row, ColQuantity].Value = row["quantity"];
                    }
                    else
                    {
                        sssInput.Cells[e.Row, ColOutGo].Value = 0;
                        sssInput.Cells[e.Row, ColUnit].Value = 0;
                        sssInput.Cells[e.Row, ColQuantity].Value = 0;
                    }
                    sssInput.Cells[e.Row, ColKomoku].Text = (string)row["komokuname"];
                    SetupUtiwake(e.Row, ColUtiwake, Convert.ToInt32(sssInput.Cells[e.Row, ColKomoku].Value), "");
                    sssInput.Cells[e.Row, ColTax].Text = MakeTaxString1(e.Row, Convert.ToInt32(row["tax"]));
                    SetupComment(e.Row);
                    sssInput.Cells[e.Row, ColComment].Text = "";
                    // A stored sub-item overrides the choice set by SetupUtiwake, but only when it
                    // is not DBNull.
                    if (!(row["utiwake"] == DBNull.Value)) sssInput.Cells[e.Row, ColUtiwake].Text = (string)row["utiwake"];
                }
                else
                {
                    // 品名登録
                    if (sssInput.Cells[e.Row, ColTax].Text == "")
                    {
                        if (e.Row == 0)
                        {
                            // 先頭だったら
                            sssInput.Cells[e.Row, ColTax].Text = MakeTaxString1(e.Row, -1);
                        }
                        else
                        {
                            sssInput.Cells[e.Row, ColTax].Text = sssInput.Cells[e.Row - 1, ColTax].Text;
                        }
                    }

                    itemKakei kr = new itemKakei();
                    kr.komoku = M10.m10d.getOutGoKomoku1();
                    kr.memo = mm;
                    if (M10.checkHinmei(this, kr)) setHinmeiList();
                }
            }

            // These run for every change, so line colouring, totals and the edit flag always
            // follow the latest cell value.
            InitLineTax();      // 品目に消費税がついているかどうかチェックし行に色をつけます
            calc_all();
            SetReceiptEditFlag();
        }

        private void ssInput_CellClick(object sender, CellClickEventArgs e)
        {
            // Clicking the tax column header opens the tax popup. The click's Y is shifted down by
            // row 0's height to hit a data cell in the clicked column, and the menu opens at that
            // cell's top-left corner.
            if (e.ColumnHeader)
            {
                // 消費税メニュー表示
                if (e.Column == ColTax)
                {
                    // ポップアップで消費税
                    CellRange Cell = ssInput.GetCellFromPixel(0, 0, e.X, e.Y + sssInput.GetRowHeight(0));

                    // Find out the rectangle
                    Rectangle rect = ssInput.GetCellRectangle(0, 0, Cell.Row, Cell.Column);

                    mnuPopupTax.Show(ssInput, rect.Left, rect.Top);
                }
            }
            else
            {
                // A right click opens the context menu centred below the active cell, not below
                // the clicked pixel.
                if (e.Button == MouseButtons.Right)
                {
                    Rectangle rect = ssInput.GetCellRectangle(0, 0, sssInput.ActiveRowIndex, sssInput.ActiveColumnIndex);
                    mnuPopup.Show(ssInput, rect.Left + rect.Width / 2, rect.Bottom);
                }
            }
        }

        private void mnuSystemKomoku_Click(object sender, EventArgs e)
        {
            // 項目システムに移動
            System.Windows.Forms.DialogResult rt = M10.frmSystemOpen(frmSystem.Tab.Komoku, this);
            // The item list is reloaded only when the system form reports a change with OK.
            if (rt == System.Windows.Forms.DialogResult.OK)
            {               // 項目に変更があった
                setKomokuList();
            }
        }

        private void mnuSystemHinmei_Click(object sender, EventArgs e)
        {
            // 品名システムに移動
            System.Windows.Forms.DialogResult rt = M10.frmSystemOpen(frmSystem.Tab.Hinmei, this);
            // The item-name list is reloaded only when the system form reports a change with OK.
            if (rt == System.Windows.Forms.DialogResult.OK)
            {               // 品名に変更があった
                setHinmeiList();
            }
        }
    }
}
