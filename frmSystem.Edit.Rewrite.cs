/*
 * Event handlers and helpers for the system settings form's spreadsheets and option controls.
 * Insert methods add a blank grid row at the active position, create a matching "NoName" record
 * through M10.m10d, and store the returned item in the row's Tag; later Change and LeaveCell
 * handlers read that Tag back to update or validate the same record. Date and calculator side
 * buttons write their result into the active cell and then call the sheet's Change handler by
 * hand. Several handlers set the "dsprowcheck" setting to "True" after changing row order, and
 * option controls write their values straight to M10.m10d properties or ini settings.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Win.PluginInputMan;
using FarPoint.Win.Spread.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace mom10
{
    public partial class frmSystem : System.Windows.Forms.Form
    {
        #region "イベント"
        //選択された行の背景色変更
        private void SetSelectColor(SheetView ss, bool onFocus, int row = -1)
        {
            // A row of -1 means "use the current active row", so callers that are mid-move can
            // pass the destination row instead.
            if (row == -1)
            {
                row = ss.ActiveRowIndex;
            }
            
            // Every cell is reset to white first, so only one row is ever highlighted after this
            // call.
            ss.Cells[0, 0, ss.RowCount - 1, ss.ColumnCount - 1].BackColor = Color.White;

            // Cyan marks a focused row; when unfocused, only sheets named "Komoku" or "Card" keep
            // a yellow marker, and all other sheets show no highlight. For example, on the "Card"
            // sheet with onFocus false, the row turns yellow.
            ss.Cells[row, 0, row, ss.ColumnCount - 1].BackColor = onFocus ? Color.Cyan : (ss.SheetName == "Komoku" || ss.SheetName == "Card") ? Color.Yellow : Color.White;
        }

        //費目追加
        private void InsertKomoku()
        {
            // Each row's Tag holds the itemKomoku for that row; the new row takes its type from
            // the row it is inserted at.
            int row = sssKomoku.ActiveRowIndex;

            // With no usable active row, the insert point becomes the row one past the INCOME enum
            // value, and the active row is moved there so the Rows.Add below uses the same index.
            if (row <= 0)
            {
                row = (int)itemKomoku.Ctype.INCOME + 1;
                sssKomoku.ActiveRowIndex = row;
            }

            itemKomoku ikmk = (itemKomoku)sssKomoku.Rows[row].Tag;

            // ctype starts as the source row's type and may be remapped below; the source item
            // itself is left unchanged.
            itemKomoku.Ctype ctype = ikmk.ctype;

            //科目属性設定
            if (ikmk.ctype == itemKomoku.Ctype.ACCOUT || ikmk.ctype == itemKomoku.Ctype.ACCIN || ikmk.ctype == itemKomoku.Ctype.ACCEX ||
                ikmk.ctype == itemKomoku.Ctype.CHARGE)
            {
                //科目関連では作れない
                M10.m10d.MsgBox("", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            else
            {
                // A SUBOUT row creates an INCOME item and a SUBMOVE row creates an EXPENSE item.
                if (ikmk.ctype == itemKomoku.Ctype.SUBOUT)
                {
                    ctype = itemKomoku.Ctype.INCOME;
                }
                if (ikmk.ctype == itemKomoku.Ctype.SUBMOVE)
                {
                    ctype = itemKomoku.Ctype.EXPENSE;
                }
            }

            // The current count of items of the target type sets the caps: at most 20 income and
            // 30 expense items, checked before any row is added, so a refused insert leaves the
            // grid unchanged.
            itemKomoku[] kitem = M10.m10d.getKomokuList(0, ctype);
            if (ctype == itemKomoku.Ctype.INCOME && kitem.Length >= 20)
            {
                M10.m10d.MsgBox("収入費目は２０個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }
            if (ctype == itemKomoku.Ctype.EXPENSE && kitem.Length >= 30)
            {
                M10.m10d.MsgBox("支出費目は３０個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                return;
            }

            // The row is added at the active index and the new row then becomes active, so the
            // later ActiveRowIndex reads refer to the blank row.
            sssKomoku.Rows.Add(sssKomoku.ActiveRowIndex, 1);
            SetSelectColor(sssKomoku, true);
            sssKomoku.SetActiveCell(sssKomoku.ActiveRowIndex, 1);

            //編集状態にする
            this.ssKomoku.EditMode = true;

            //下位項目を表示しておく
            komoku_detail();

            // The source item is reloaded by its komoku key before its dsprow is copied, so the
            // new item gets the stored display position, not a possibly stale one from the Tag.
            ikmk = M10.m10d.getKomoku(ikmk.komoku);
            //dsprowはInsert元からコピーする
            ikmk = M10.m10d.getKomoku(M10.m10d.InsertKomoku("NoName", 0, ctype, ikmk.dsprow, 0));

            sssKomoku.Rows[sssKomoku.ActiveRowIndex].Tag = ikmk;
            // Setting this flag after the insert marks the display order as changed.
            M10.m10d.writeDef("dsprowcheck", "True");
        }

        //内訳追加
        private void InsertUtiwake()
        {
            // Rows.Add, SetSelectColor, SetActiveCell, then StartCellEditing: the same order as
            // the other inserts, so editing starts on the new blank row.
            sssUtiwake.Rows.Add(sssUtiwake.ActiveRowIndex, 1);
            SetSelectColor(sssUtiwake, true);
            sssUtiwake.SetActiveCell(sssUtiwake.ActiveRowIndex, 1);

            //編集状態にする
            this.ssUtiwake.StartCellEditing(null, false);

            //dbにデータExec
            itemKomoku ikmk = (itemKomoku)sssKomoku.ActiveRow.Tag;
            // The new breakdown is tied to the item selected in the Komoku sheet; its position is
            // the 1-based row number, e.g. grid row 0 is stored as 1.
            itemUtiwake iutw = M10.m10d.InsertUtiwake(ikmk.komoku, "NoName", false, sssUtiwake.ActiveRowIndex + 1);
            sssUtiwake.ActiveRow.Tag = iutw;
            M10.m10d.writeDef("dsprowcheck", "True");
        }

        //備考追加
        private void InsertMemo()
        {
            sssMemo.Rows.Add(sssMemo.ActiveRowIndex, 1);
            SetSelectColor(sssMemo, true);
            // The memo sheet starts editing in column 0, unlike the other sheets, which start in
            // column 1.
            sssMemo.SetActiveCell(sssMemo.ActiveRowIndex, 0);

            //編集状態にする
            this.ssMemo.StartCellEditing(null, false);

            //dbにデータExec
            itemKomoku ikmk = (itemKomoku)sssKomoku.ActiveRow.Tag;
            // Position is again ActiveRowIndex + 1; unlike the other inserts, no "dsprowcheck"
            // flag is written here.
            itemMemo imemo = M10.m10d.InsertMemo(ikmk.komoku, "NoName", sssMemo.ActiveRowIndex + 1);
            sssMemo.ActiveRow.Tag = imemo;
        }

        //口座追加
        private void InsertBank()
        {
            sssBank.Rows.Add(sssBank.ActiveRowIndex, 1);
            SetSelectColor(sssBank, true);
            sssBank.SetActiveCell(sssBank.ActiveRowIndex, 1);

            //編集状態にする
            this.ssBank.StartCellEditing(null, false);

            //dbにデータExec
            itemBank bank = M10.m10d.InsertBank("NoName", "NoName", itemBank.Btype.BANK, sssBank.ActiveRowIndex + 1);
            sssBank.ActiveRow.Tag = bank;
            M10.m10d.writeDef("dsprowcheck", "True");
        }

        //電子マネー追加
        private void InsertEmoney()
        {
            sssEmoney.Rows.Add(sssEmoney.ActiveRowIndex, 1);
            SetSelectColor(sssEmoney, true);
            sssEmoney.SetActiveCell(sssEmoney.ActiveRowIndex, 1);

            //編集状態にする
            this.ssEmoney.StartCellEditing(null, false);

            //dbにデータExec
            itemBank bank = M10.m10d.InsertBank("NoName", "NoName", itemBank.Btype.EMONEY, sssEmoney.ActiveRowIndex + 1);
            sssEmoney.ActiveRow.Tag = bank;
            M10.m10d.writeDef("dsprowcheck", "True");
        }

        //カード追加
        private void InsertCard()
        {
            sssCard.Rows.Add(sssCard.ActiveRowIndex, 1);
            SetSelectColor(sssCard, true);
            sssCard.SetActiveCell(sssCard.ActiveRowIndex, 1);

            //編集状態にする
            this.ssCard.StartCellEditing(null, false);

            //dbにデータExec
            M10.m10d.InsertBank("NoName", "NoName", itemBank.Btype.CARD, sssCard.ActiveRowIndex + 1);
            sssCard.ActiveRow.Tag = null;
            M10.m10d.writeDef("dsprowcheck", "True");

            // ssCard_EnterCell is called directly with a made-up event for the new row's column 1,
            // so the new row goes through the same handling as a user entering the cell.
            EnterCellEventArgs e = new EnterCellEventArgs(null, sssCard.ActiveRowIndex, 1);
            ssCard_EnterCell(null, e);
        }

        //行数指定
        private void CheckRowCount(SheetView sss)
        {
            // The sheet is forced to exactly 100 rows: extra rows are cut off and missing ones
            // added.
            if (sss.Rows.Count != 100)
            {
                sss.Rows.Count = 100;
            }
        }

        //フォント
        private System.Drawing.Font getFontSet(System.Drawing.Font fnt)
        {
            // The dialog opens on the current font and allows only fonts that exist, with no
            // vertical fonts.
            System.Windows.Forms.FontDialog fd = new System.Windows.Forms.FontDialog
            {
                Font = fnt,
                FontMustExist = true,
                AllowVerticalFonts = false,
                ShowEffects = true,
                FixedPitchOnly = false,
                AllowVectorFonts = true
            };

            System.Windows.Forms.DialogResult dcancel = fd.ShowDialog(this);
            // Focus returns to the form after the modal dialog closes.
            this.Focus();
            // On Cancel the font passed in comes back unchanged, so callers can always pass the
            // result on to setFont.
            if (dcancel != DialogResult.Cancel)
            {
                fnt = fd.Font;
            }
            return fnt;
        }

        //フォント
        private void btnScreenFont_Click(object sender, System.EventArgs e)
        {
            // Index 0 sets the screen font and index 1 the print font; the button text is rebuilt
            // from the stored font after setFont, e.g. a font named X at 10.5 points reads
            // "X(10.5p)".
            System.Drawing.Font fnt = getFontSet(M10.m10d.sfont);
            M10.m10d.setFont(0, fnt);
            this.btnScreenFont.Text = M10.m10d.sfont.Name + "(" + M10.m10d.sfont.Size.ToString() + "p)";
        }
        private void btnPrintFont_Click(object sender, System.EventArgs e)
        {
            System.Drawing.Font fnt = getFontSet(M10.m10d.pfont);
            M10.m10d.setFont(1, fnt);
            this.btnPrintFont.Text = M10.m10d.pfont.Name + "(" + M10.m10d.pfont.Size.ToString() + "p)";
        }
        private void cmbWeekTop_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            // SelectedIndex is 0-based, so the stored week start is 1-based: the first entry gives
            // 1.
            M10.m10d.WeekTop = cmbWeekTop.SelectedIndex + 1;
        }
        private void cmbBootMode_TextChanged(object sender, System.EventArgs e)
        {
        }

        //メーカーやネットショップの名前編集
        private void btnLabelEdit_Click(object sender, System.EventArgs e)
        {
            frmClassList frmC = new frmClassList();
            // Tab index 5 edits the names used by the hinmei sheet (list mode 1); any other tab
            // edits the shop names (mode 2), and the matching grid is redrawn after the dialog
            // closes.
            if (tabSystem.SelectedIndex == 5)
                frmC.setListMode(1);
            else
                frmC.setListMode(2);
            frmC.ShowDialog(this);
            // The dialog is disposed once ShowDialog returns because it is not reused.
            frmC.Dispose();

            if (tabSystem.SelectedIndex == 5)
                disp_hinmei();
            else
                disp_shop();
        }

        //品名更新
        private void updatehinmeidata(int row)
        {
            // Rows with an empty name in column 0 are not saved at all.
            if (sssHinmei.Cells[row, 0].Text != "")
            {
                itemHinmei ihm;
                // A row without a Tag has no stored record yet, so a new itemHinmei is built;
                // otherwise the existing record is updated in place.
                if (sssHinmei.Rows[row].Tag == null)
                {
                    ihm = new itemHinmei();
                }
                else
                {
                    ihm = (itemHinmei)sssHinmei.Rows[row].Tag;
                }
                ihm.memo = sssHinmei.Cells[row, 0].Text;
                ihm.LabelID = Convert.ToInt32(sssHinmei.Cells[row, 1].Value);
                ihm.komoku = Convert.ToInt32(sssHinmei.Cells[row, 2].Value);

                ihm.utiwake = sssHinmei.Cells[row, 3].Text;

                // The value returned by WriteHinmei replaces the Tag, so later edits and the
                // duplicate check in LeaveCell read its hinmeiID.
                sssHinmei.Rows[row].Tag = M10.m10d.WriteHinmei(ihm);
            }
        }
        private void ssHinmei_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            updatehinmeidata(e.Row);

            // Column 2 holds the category; when it changes, the choice list in column 3 of the
            // same row is rebuilt for the new category.
            if (e.Column == 2)
            {
                M10.SetSSUtiwakeList(sssHinmei, Convert.ToInt32(sssHinmei.Cells[e.Row, 2].Value), e.Row, 3);
            }
        }
        private void ssHinmei_EditChange(object sender, FarPoint.Win.Spread.EditorNotifyEventArgs e)
        {
            // At least two spare rows are kept below the data: with 10 rows and 9 non-empty, 9 >
            // 8, so the sheet grows to 12.
            if (sssHinmei.NonEmptyRowCount > sssHinmei.Rows.Count - 2)
            {
                sssHinmei.Rows.Count = sssHinmei.Rows.Count + 2;
            }
        }
        private void ssHinmei_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            // Moving to a row past index NonEmptyRowCount is refused, so the user can reach at
            // most one blank row below the data.
            if (e.NewRow > sssHinmei.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else
            {
                if (e.Column == 0)
                {
                    //品名チェック
                    if (sssHinmei.Cells[e.Row, 0].Text == "" && sssHinmei.Rows[e.Row].Tag != null)
                    {
                        M10.m10d.MsgBoard("品名を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        System.Data.DataTable dt;
                        // A lookup by the typed name; a match is only a duplicate when its ID
                        // differs from this row's own hinmeiID (0 for rows not yet saved), so
                        // re-confirming a row's own name passes.
                        dt = M10.m10d.GetHinmeiTable(sssHinmei.Cells[e.Row, 0].Text);
                        if (dt.Rows.Count > 0)
                        {
                            int hid = 0;
                            if (sssHinmei.Rows[e.Row].Tag != null)
                            {
                                hid = ((itemHinmei)sssHinmei.Rows[e.Row].Tag).hinmeiID;
                            }
                            if ((int)dt.Rows[0]["ID"] != hid)
                            {
                                //メッセージを表示
                                M10.m10d.MsgBoard("すでに同じ品名が登録されています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000);
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                }

                // Leaving a row with a name but no category is refused, and the cursor is sent to
                // the category cell with editing started so the user fills it in.
                if (e.NewRow != e.Row)
                {
                    //登録行移動
                    if (sssHinmei.Cells[e.Row, 0].Text != "" && sssHinmei.Cells[e.Row, 2].Text == "")
                    {
                        //費目がないようではNG
                        M10.m10d.MsgBoard("費目を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                        e.Cancel = true;
                        sssHinmei.SetActiveCell(e.Row, 2);
                        this.ssHinmei.StartCellEditing(null, false);
                        return;
                    }
                    else
                    {
                        //選択された行の背景色設定
                        SetSelectColor(sssHinmei, true, e.NewRow);
                    }
                }
                // The shared handler then turns IME on if the destination cell takes text.
                ss_LeaveCell(sender, e);
            }
        }

        //店舗更新
        private void ssShop_Change(object sender, ChangeEventArgs e)
        {
            //行データの反映
            if (sssShop.Cells[e.Row, 0].Text != "")
            {
                itemShop shop;
                if (sssShop.Rows[e.Row].Tag == null)
                {
                    shop = new itemShop();
                }
                else
                {
                    shop = (itemShop)sssShop.Rows[e.Row].Tag;
                }
                shop.shop = sssShop.Cells[e.Row, 0].Text;
                shop.LabelID = Convert.ToInt32(sssShop.Cells[e.Row, 1].Value);
                // Column 2 is read with Convert.ToInt32, so an empty cell stores 0 as tax.
                shop.tax = Convert.ToInt32(sssShop.Cells[e.Row, 2].Value);
                sssShop.Rows[e.Row].Tag = M10.m10d.WriteShop(shop);
            }
        }
        private void ssShop_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            // Same one-blank-row limit as the hinmei sheet.
            if (e.NewRow > sssShop.NonEmptyRowCount)
            {
                e.Cancel = true;
            }
            else
            {
                if (e.Column == 0)
                {
                    //店名チェック
                    if (sssShop.Cells[e.Row, 0].Text == "" && sssShop.Rows[e.Row].Tag != null)
                    {
                        M10.m10d.MsgBoard("店名を設定してください。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_指定してね, 2000);
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        System.Data.DataTable dt;
                        dt = M10.m10d.GetShopTable(sssShop.Cells[e.Row, 0].Text);
                        if (dt.Rows.Count > 0)
                        {
                            int shopid = 0;
                            if (sssShop.Rows[e.Row].Tag != null)
                            {
                                shopid = ((itemShop)sssShop.Rows[e.Row].Tag).shopid;
                            }
                            // The first matching shop record must be this row's own shopid,
                            // otherwise the name counts as taken.
                            if ((int)dt.Rows[0]["ID"] != shopid)
                            {
                                //メッセージを表示
                                M10.m10d.MsgBoard("すでに同じ店名が登録されています。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000);
                                e.Cancel = true;
                                return;
                            }
                        }
                    }

                    // When leaving column 0 for another row's column 0, IME is turned on for the
                    // name entry.
                    if (e.NewColumn == 0)
                    {
                        this.ssShop.ImeMode = ImeMode.On;
                    }
                }

                //選択された行の背景色設定
                SetSelectColor(sssShop, true, e.NewRow);
                ss_LeaveCell(sender, e);
            }
        }

        //品名リスト表示も変更時即終了
        private void chkHinmeiList_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both check boxes call the same method, so either change reapplies the whole hinmei
            // list setting.
            setHinmeiList();
        }
        private void chkHinmeiListSilent_CheckedChanged(object sender, System.EventArgs e)
        {
            setHinmeiList();
        }
        //店舗リスト表示も変更時即終了
        private void chkShopList_CheckedChanged(object sender, System.EventArgs e)
        {
            setShopList();
        }
        private void chkShopListSilent_CheckedChanged(object sender, System.EventArgs e)
        {
            setShopList();
        }
        private void chkBootData_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkBootData.Checked)
            {
                //自動起動
                if (M10.m10d.getIniNum("Guide", "AutoOpenData", 0L) < 2L)
                {
                    //警告
                    M10.m10d.MsgBox("次回起動時からは、データ選択画面を省略して\nこのデータで起動を行います。", MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_おしらせだよ);
                    M10.m10d.writeIniNum("Guide", "AutoOpenData", 2m);
                }
                // The stored path is the data folder, the name in txtData and the ".m10d"
                // extension; clearing the box writes an empty path.
                M10.m10d.writeIniString("Setup", "AutoOpenData", M10.m10d.DataFolder + txtData.Text + ".m10d");
            }
            else
            {
                M10.m10d.writeIniString("Setup", "AutoOpenData", "");
            }
        }
        private void chkAutoBackup_CheckedChanged(object sender, System.EventArgs e)
        {
            // The setting is written only while the box is enabled, so state changes made while it
            // is disabled are not saved.
            if (this.chkAutoBackup.Enabled)
            {
                M10.m10d.AutoBackup = this.chkAutoBackup.Checked;
            }
        }

        private void sssCutday_CellChanged(object sender, SheetViewEventArgs e)
        {
        }

        private void cmbCalendarYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is cast straight to the enum, so the item order must match
            // CalendarYearMode's values.
            M10.m10d.CalendarYear = (M10data.CalendarYearMode)cmbCalendarYear.SelectedIndex;
        }

        private void nmeStartMoney_ValueChanged(object sender, EventArgs e)
        {
            //現金口座
            itemBank[] bankList = M10.m10d.getBankList(itemBank.SelectBtype.CASH, false);
            // The first entry of the cash account list is updated, and only when the value really
            // differs, so setting the control to the stored amount causes no write.
            if (bankList[0].startmoney != Convert.ToInt64(nmeStartMoney.Value))
            {
                bankList[0].startmoney = Convert.ToInt64(nmeStartMoney.Value);
                M10.m10d.WriteBank(bankList[0]);
            }
        }

        private void cmbYearTop_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stored 1-based, like WeekTop.
            M10.m10d.YearTop = cmbYearTop.SelectedIndex + 1;
        }

        //リターンキーで移動して止まるようにするため
        private void ss_LeaveCell(object sender, FarPoint.Win.Spread.LeaveCellEventArgs e)
        {
            FpSpread ss = (FpSpread)sender;
            //移動先行がテキスト入力の場合はすぐにＩＭＥをＯＮにしてしまう
            if (ss.ActiveSheet.GetCellType(e.NewRow, e.NewColumn) is TextCellType)
            {
                ss.ImeMode = ImeMode.On;
                this.ImeMode = ImeMode.On;
            }
        }

        private void DateSideButtonClick(object sender, EventArgs e)
        {
            // Each side button's Tag holds the cell as a Point (X column, Y row); the button's
            // parent is the date editor and that editor's parent is the spread.
            Point pt = (Point)(sender as SideButton).Tag;
            FpSpread spread = (sender as SideButton).Parent.Parent as FpSpread;
            SideButton sideButton = sender as SideButton;
            DateTime value;
            GcDateTime gcDateTime = (GcDateTime)sideButton.Parent;
            // An empty editor opens the picker on today's date.
            if (gcDateTime.Value.HasValue)
            {
                value = gcDateTime.Value.Value;
            }
            else
            {
                value = DateTime.Today;
            }
            if (spread.Name == "ssCutday")
            {
                // The bounding cells are read as DateTime by direct cast, so the row above must
                // always hold a date; the first row gets no lower bound.
                if (pt.Y > 0)
                {
                    gcDateTime.MinDate = (DateTime)spread.ActiveSheet.Cells[pt.Y - 1, pt.X].Value;
                }
                if (pt.Y < spread.ActiveSheet.Rows.Count - 1)
                {
                    gcDateTime.MaxDate = (DateTime)spread.ActiveSheet.Cells[pt.Y + 1, pt.X].Value;
                }
            }
            // ShowDateIn returns the picked date within the editor's MinDate and MaxDate, and it
            // is written to both the editor and the active cell.
            value = M10.ShowDateIn(this.PointToScreen(sideButton.Parent.Location), value, gcDateTime.MinDate, gcDateTime.MaxDate);
            gcDateTime.Value = value;
            // The cell's Tag is set to "sub" before the value is written.
            spread.ActiveSheet.Cells[pt.Y, pt.X].Tag = "sub";
            spread.ActiveSheet.SetValue(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex, value, true);

            // Writing the value in code does not go through the user's edit, so the sheet's own
            // Change handler is called here with the button's row and column; sheets not named
            // below get no call.
            ChangeEventArgs e2 = new ChangeEventArgs(null, pt.Y, pt.X);
            if (spread.Name == "ssCutday")
            {
                spread.Invoke(new ChangeEventHandler(ssCutday_Change), new object[]
                {
                    sender,
                    e2
                });
            }
            if (spread.Name == "ssBank")
            {
                spread.Invoke(new ChangeEventHandler(ssBank_Change), new object[]
                {
                    sender,
                    e2
                });
            }
            if (spread.Name == "ssEmoney")
            {
                spread.Invoke(new ChangeEventHandler(ssEmoney_Change), new object[]
                {
                    sender,
                    e2
                });
            }
            if (spread.Name == "ssCardBank")
            {
                spread.Invoke(new ChangeEventHandler(ssCardBank_Change), new object[]
                {
                    sender,
                    e2
                });
            }
        }

        private void CalcSideButtonClick(object sender, EventArgs e)
        {
            // Same flow as the date button, using the calculator editor instead.
            Point pt = (Point)(sender as SideButton).Tag;
            FpSpread spread = (sender as SideButton).Parent.Parent as FpSpread;
            SideButton sideButton = sender as SideButton;
            decimal value;
            GcNumber gcNumber = (GcNumber)sideButton.Parent;
            if (gcNumber.Value.HasValue)
            {
                value = gcNumber.Value.Value;
            }
            else
            {
                // An empty editor starts the calculator at 0.
                value = default(decimal);
            }
            value = M10.ShowCalc(this.PointToScreen(sideButton.Parent.Location), value);
            gcNumber.Value = value;
            spread.ActiveSheet.Cells[pt.Y, pt.X].Tag = "sub";
            spread.ActiveSheet.SetValue(spread.ActiveSheet.ActiveRowIndex, spread.ActiveSheet.ActiveColumnIndex, value, true);

            ChangeEventArgs e2 = new ChangeEventArgs(null, pt.Y, pt.X);
            // Only the bank and e-money sheets get a Change call after a calculator result.
            if (spread.Name == "ssBank")
            {
                spread.Invoke(new ChangeEventHandler(ssBank_Change), new object[]
                {
                    sender,
                    e2
                });
            }
            if (spread.Name == "ssEmoney")
            {
                spread.Invoke(new ChangeEventHandler(ssEmoney_Change), new object[]
                {
                    sender,
                    e2
                });
            }
        }

        private void ssBank_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            int activeRowIndex = this.sssBank.ActiveRowIndex;
            // Editing columns 2 and up needs a name in column 1; otherwise the cursor goes back to
            // column 1 and editing is cancelled.
            if (this.sssBank.ActiveColumnIndex >= 2)
            {
                if (this.sssBank.Cells[this.sssBank.ActiveRowIndex, 1].Text == "")
                {
                    this.sssBank.SetActiveCell(this.sssBank.ActiveRowIndex, 1);
                    e.Cancel = true;
                    return;
                }
                // An empty short name is filled from the first 10 characters of column 1, e.g.
                // "ABCDEFGHIJKL" becomes "ABCDEFGHIJ".
                if (this.sssBank.Cells[this.sssBank.ActiveRowIndex, 2].Text == "")
                {
                    int length = this.sssBank.Cells[this.sssBank.ActiveRowIndex, 1].Text.Length;
                    if (length > 10)
                    {
                        length = 10;
                    }
                    this.sssBank.Cells[this.sssBank.ActiveRowIndex, 2].Text = this.sssBank.Cells[this.sssBank.ActiveRowIndex, 1].Text.Substring(0, length);
                }
            }
            if (this.sssBank.ActiveColumnIndex == 3)
            {
                GcDateTimeCellType gcDateTimeCellType = (GcDateTimeCellType)this.sssBank.Columns[3].CellType;
                // The column's cell type is cloned and set on just this cell, so the date limits
                // apply to this row without changing the shared column type.
                gcDateTimeCellType = (GcDateTimeCellType)gcDateTimeCellType.Clone();
                // Allowed dates run from the dteStartday value to today.
                gcDateTimeCellType.MinDate = (DateTime)dteStartday.Value;
                gcDateTimeCellType.MaxDate = System.DateTime.Today;
                this.sssBank.Cells[activeRowIndex, 3].CellType = gcDateTimeCellType;
            }
            // A row missing its date or amount has column 0 set to true.
            if (this.sssBank.Cells[activeRowIndex, 3].Text == "" || this.sssBank.Cells[activeRowIndex, 4].Text == "")
            {
                this.sssBank.Cells[activeRowIndex, 0].Value = true;
            }
            if (this.sssBank.Cells[activeRowIndex, 3].Text == "")
            {
                // AddDays(1 - Day) gives the first of the current month: on the 17th it adds -16.
                DateTime value = DateTime.Today.AddDays((double)(1 - System.DateTime.Today.Day));
                itemBank[] bankList = M10.m10d.getBankList(itemBank.SelectBtype.CASH, false);
                // The default is never earlier than the cash account's start day.
                if (bankList[0].startday > value)
                {
                    value = bankList[0].startday;
                }
                this.sssBank.Cells[activeRowIndex, 3].Value = value;
            }
            if (this.sssBank.Cells[activeRowIndex, 4].Text == "")
            {
                // An empty amount defaults to 0.
                this.sssBank.Cells[activeRowIndex, 4].Value = 0;
            }
        }

        //口座・電子/カードでエリア外とった時に削除
        private void ssBank_EditModeOff(object sender, EventArgs e)
        {
            itemBank bank;
            int activeRowIndex = this.sssBank.ActiveRowIndex;
            // Rows without a Tag have no stored record and are left as they are.
            if (this.sssBank.ActiveRow.Tag == null)
            {
                bank = new itemBank();
                return;
            }
            bank = (itemBank)this.sssBank.ActiveRow.Tag;
            // A row still named "NoName" from InsertBank, with both name cells cleared, is treated
            // as abandoned: its record is deleted and the grid row removed.
            if (this.sssBank.Cells[activeRowIndex, 1].Text == "" && this.sssBank.Cells[activeRowIndex, 2].Text == "" && bank.bankname2 == "NoName")
            {
                M10.m10d.DeleteBank(bank);
                this.sssBank.RemoveRows(activeRowIndex, 1);
            }
        }

        //口座データ変更時に反映する
        private void ssBank_Change(object sender, ChangeEventArgs e)
        {
            // Bank changes are handed to ss_OriginalValidate for the bank sheet with argument 0.
            this.ss_OriginalValidate(this.sssBank, 0);
        }
        #endregion
    }
}
