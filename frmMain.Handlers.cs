/*
 * Drives the main grid, the calendar and the menus of one form, mostly by handling events and
 * passing work to the shared M10 and M10.m10d helpers. Typing a digit, Space or Enter on the grid
 * opens the floating nmeMoney editor through SetDirectInput, which records the target in the edit*
 * fields. When the editor loses focus, a timer runs DirectKakeiInput, which either writes a ledger
 * entry or calls BudgetsEdit. BudgetsEdit saves the budget and then walks up the grid rows,
 * rewriting the parent, group, balance and year totals in that order. The calendar, the sub grid,
 * printing, export, registration and update menus each hand off to one helper call.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

using C1.Win.C1FlexGrid;

namespace mom10
{
    public partial class frmMain : Form
    {
        private void fgMain_MouseClick(object sender, MouseEventArgs e)
        {
            //ヘッダクリック処理
            if(e.Button == MouseButtons.Left)
            {
                if(fgMain.MouseCol == 0 && fgMain.MouseRow == 0)
                {
                    // Splits the header cell into slots the width of one tree node image: slot 2
                    // opens every node, and slots 0 and 1 toggle all nodes at that tree level.
                    int h = e.X / fgMain.Tree.NodeImageCollapsed.Width;
                    //一括展開
                    if(h == 2)
                    {
                        // Starts at 1 because row 0 is the header and has no tree node to open.
                        for(int i=1; i < fgMain.Rows.Count; i++)
                        {
                            fgMain.Rows[i].Node.Collapsed = false;
                        }
                        return;
                    }
                    //次レベルで開閉
                    if (h < 3)
                    {
                        // collp becomes true if any node at level h is open, and exp becomes true
                        // if any node at that level is closed.
                        bool collp = false;
                        bool exp = false;
                        for (int i = 1; i < fgMain.Rows.Count; i++)
                        {
                            if (fgMain.Rows[i].Node.Level == h)
                            {
                                if (fgMain.Rows[i].Node.Collapsed)
                                {
                                    exp = true;
                                }
                                else
                                {
                                    collp = true;
                                }
                            }
                        }

                        // The result collapses the level only when every node at it is already
                        // open; a level that is all closed or mixed is opened. For example, two
                        // open nodes and one closed node give collp=true and exp=true, so every
                        // node is opened.
                        if (!collp) //0のとき
                        {
                            collp = false;
                        }
                        else if (exp) //1以上のとき
                        {
                            collp = false;
                        }
                        else //>0 のとき
                        {
                            collp = true;
                        }
                        for (int i = 1; i < fgMain.Rows.Count; i++)
                        {
                            if (fgMain.Rows[i].Node.Level == h)
                            {
                                fgMain.Rows[i].Node.Collapsed = collp;
                            }
                        }
                        return;
                    }
                }

            }

            if (e.Button != MouseButtons.Right) 
            {
            }
            else
            {
                if (fgMain.MouseCol < 1) //ヘッダ0列（項目欄）
                {
                    return;
                }
                // Rows at or below kinout[0] also move the selected row, while a click above it
                // changes only the column, so the popup acts on the current row.
                if (fgMain.MouseRow >= kinout[0]) //流動性
                {
                    fgMain.Row = fgMain.MouseRow;
                }
                fgMain.Col = fgMain.MouseCol;
                // The menu is shown at the screen cursor position, because MouseEventArgs gives
                // coordinates relative to the grid.
                Point pt = System.Windows.Forms.Cursor.Position;           //マウス位置用ポイント
                mnuPopupFunc.Show(pt);
            }

        }


        private void fgMain_ChangeEdit(object sender, EventArgs e)
        {

        }

        private void fgMain_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if(mainmode == M10data.MainModeNum.月計)
            {

            }
        }

        /// <summary>
        /// Saves the budget typed into a cell and rolls the change up to the parent item, the
        /// income or expense group row, the balance row of fgSub and the year total columns. It
        /// reads the target from editdate, editrow, editcol, editkomoku and editmo, which
        /// SetDirectInput captured, so it must run after an edit has started.
        /// </summary>
        private void BudgetsEdit(long mo)
        {
            DateTime eday = editdate;
            int rw = editrow;
            int col = editcol;

            // nmeMoney is disabled when Escape is pressed in the editor, so a cancelled edit saves
            // nothing.
            if(!nmeMoney.Enabled)
            {
                return;
            }

            itemKomoku k = M10.m10d.getKomoku(editkomoku);
            if (k.ctype == itemKomoku.Ctype.INCOME 
                || k.ctype == itemKomoku.Ctype.EXPENSE)
            {
                // For a parent item (dsprow2 == 0), the value cannot fall below the sum of its
                // children's budgets. For example, typing 3000 when the children hold 5000 stores
                // 5000.
                if (k.dsprow2 == 0)
                {
                    long tmo = M10.m10d.GetBudgetsSum(eday, "komoku2",k.komoku);
                    if(mo < tmo)
                    {
                        mo = tmo;
                    }
                }
            }

            // A zero amount removes the stored budget and blanks the cell instead of saving a
            // zero.
            if (mo == 0)
            {
                M10.m10d.DeleteBudgets(eday, rw);
                fgMain[rw, col] = null;
            }
            else
            {
                setmoneycell(fgMain, rw, col, mo);
                M10.m10d.WriteBudgets(eday, rw, mo);
            }

            if (k.ctype == itemKomoku.Ctype.INCOME || k.ctype == itemKomoku.Ctype.EXPENSE)
            {
                
                //中項目に関する計算＝中項目から積上げる
                //中項目丸めこみ
                if (k.dsprow2 != 0)
                {
                    // Walks upward from the edited child row until it reaches the row whose item
                    // has komoku2 == 0, which is the parent of this child. This relies on the
                    // parent row being above its children in the grid.
                    long tmo = M10.m10d.GetBudgetsSum(eday, "komoku2", k.komoku2);  //小計金額
                    do
                    {
                        rw--;
                        k = M10.m10d.getKomoku((int)fgMain.Rows[rw].UserData);
                    } while (k.komoku2 != 0);

                    long nowmo = 0;
                    if(fgMain[rw, col] != null)
                    {
                        long.TryParse(fgMain[rw, col].ToString(),System.Globalization.NumberStyles.Currency, System.Globalization.NumberFormatInfo.CurrentInfo,out nowmo);
                    }

                    bool write = false;
                    // An increase raises the parent only to the children's total, and only if the
                    // parent currently shows less. A decrease lowers the parent by the same
                    // amount. For example, editmo=500, mo=300 and a parent showing 1000 gives
                    // 1000-(500-300)=800.
                    if (editmo <= mo)       //前より大きい＝金額追加
                    {
                        if (tmo > nowmo)     //もとあるデータと連動
                        {
                            mo = tmo;
                            write = true;
                        }
                    }
                    else //前較べて下げる
                    {
                        mo = nowmo - (editmo - mo);
                        write = true;
                    }

                    if(write)
                    {
                        // If no budgets remain under the parent, the parent's budget is deleted
                        // rather than written.
                        if (M10.m10d.GetBudgetsCount(eday, "komoku2", k.komoku) > 0)
                        {
                            M10.m10d.WriteBudgets(eday, rw, mo);
                            setmoneycell(fgMain, rw, col, mo);
                        }
                        else
                        {
                            M10.m10d.DeleteBudgets(eday, rw);
                            fgMain[rw,col] = null;
                        }
                        
                    }
                }    



                
                //収入・支出項目を上に
                long tiwakecount = 0;
                // Sums the budgets of all top-level items (komoku2=0) of the edited item's type.
                // That total goes into the SUBIN or SUBOUT group row found above.
                if (k.ctype == itemKomoku.Ctype.INCOME)
                {
                    mo = M10.m10d.GetBudgetsSum(eday, "komoku2=0 AND ctype", (int)itemKomoku.Ctype.INCOME);
                    tiwakecount = M10.m10d.GetBudgetsCount(eday, "komoku2=0 AND ctype", (int)itemKomoku.Ctype.INCOME);
                }
                else
                {
                    mo = M10.m10d.GetBudgetsSum(eday, "komoku2=0 AND ctype", (int)itemKomoku.Ctype.EXPENSE);
                    tiwakecount = M10.m10d.GetBudgetsCount(eday, "komoku2=0 AND ctype", (int)itemKomoku.Ctype.EXPENSE);
                }

                
                //収入支出以外の項目を探す
                do
                {
                    // Keeps moving up from the current row, which is the parent row if the block
                    // above ran, until it reaches a SUBIN or SUBOUT group row.
                    rw--;
                    k = M10.m10d.getKomoku((int)fgMain.Rows[rw].UserData);
                } while (k.ctype != itemKomoku.Ctype.SUBIN && k.ctype != itemKomoku.Ctype.SUBOUT);
                if (tiwakecount > 0)
                {
                    M10.m10d.WriteBudgets(eday, rw, mo);
                    setmoneycell(fgMain, rw, col, mo);
                }
                else
                {
                    M10.m10d.DeleteBudgets(eday, rw);
                    fgMain[rw, col] = null;
                }

                // The balance in fgSub row 0 is the value of the kinout[0] row minus the value of
                // the kinout[1] row. It is shown only while some budget with ctype > 0 exists.
                if (M10.m10d.GetBudgetsCount(eday, "ctype>", 0) > 0)
                {
                    long z = Convert.ToInt64(fgMain[kinout[0], col]) - Convert.ToInt64(fgMain[kinout[1], col]);  //流動性 - 固定性
                    setmoneycell(fgSub, 0, col, z);
                }                
                else
                {
                    fgSub[0, col] = null;
                }




                //年度を再計算
                if (mainmode == M10data.MainModeNum.予算)
                {
                    // Every column to the right whose caption holds '年' after its first character
                    // is a year total. It is rebuilt from the DateTime kept in its UserData.
                    for (int c = col + 1; c < fgMain.Cols.Count; c++)
                    {
                        if (fgMain.Cols[c].Caption.IndexOf('年') > 0)
                        {
                            System.DateTime eday0 = (System.DateTime)fgMain.Cols[c].UserData;
                            setmonthdata(c, eday0, M10.m10d.getCalendarYearString(eday0, "", "年") + "度計", 6, null);
                        }
                    }
                }
                //診断モードの場合は項目の再集計
                else if (mainmode == M10data.MainModeNum.診断)
                {
                    set_shindan();
                }
            }

        }
        
        /// <summary>
        /// Clears all budgets in the selected column's month, then fills that month with amounts
        /// summed from GetCalc, one month at a time starting at eday. mode 0 uses calc mode 2, mode
        /// 1 uses calc mode 1, and mode 2 averages twelve months that start one year before the
        /// column's month.
        /// </summary>
        private void BudgetsCopy(int mode,DateTime eday)
        {
            int col = fgMain.Col;
            DateTime col0 = (DateTime)fgMain.Cols[col].UserData;
            M10.m10d.DeleteBudgets(col0);
            int mcount = 1;
            int mmode = 2;    //ーは月計をそのまま使う
            switch (mode)
            {
                case 0 :   //前月
                    mmode = 2;
                    break;
                case 1 :    //年間前月同月比
                    mmode = 1;  //前年同月（暦年)
                    break;
                case 2 :    //年間平均
                    eday = col0.AddYears(-1);   //１年前の日に年間前月同月比で計算
                    mmode = 1;
                    mcount = 12;    //１２月分の平均
                    break;

            }
            // Indexed by the dsprow of each GetCalc row, so every grid row collects its own total
            // across the months read.
            long[] mo = new long[fgMain.Rows.Count];
            int i = mcount;
            do
            {
                foreach (System.Data.DataRow rw in M10.m10d.GetCalc(eday,mmode).Rows)
                {
                    int col1 = Convert.ToInt32(rw["dsprow"]);
                    int mo0 = Convert.ToInt32(rw["Money"]);
                    mo[col1] += mo0;
                }
                eday = eday.AddMonths(1);
                i = i - 1;
            }
            while (i > 0);

            // The average uses integer division, so a twelve-month total of 60005 becomes 5000.
            if (mode == 2)
            {
                for (i = 1; i < mo.Length; i++)
                {
                    mo[i] = mo[i] / mcount;
                }
            }

            //計算結果を予算に格納
            for (i = 1; i < mo.Length; i++)
            {
                // Zero rows only blank the cell. The month's budgets were already deleted above,
                // so nothing is written for them.
                if (mo[i] == 0)
                {
                    fgMain[i, col] = "";
                }
                else
                {
                    fgMain[i, col] = mo[i];
                    M10.m10d.WriteBudgets(col0, i, mo[i]);
                }
            }
        }

        /// <summary>
        /// Ticking a check box in the grid opens the budget copy dialog.
        /// </summary>
        private void fgMain_CellChecked(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            openBudgetsCopy();
        }


        //メニュー関係
        private void mnuLine_Click(object sender, EventArgs e)
        {
            openImport("LINE");
        }

        private void fgMain_BeforeRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {

        }

        /// <summary>
        /// Moves the marker image in column 0 from the old current row to the new one. The header
        /// row 0 is skipped both times.
        /// </summary>
        private void fgMain_AfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            try
            {
                if (e.OldRange.r1 != 0)
                {   //ヘッダー行
                    fgMain.SetCellImage(e.OldRange.r1, 0, null);
                }
                if (e.NewRange.r1 != 0)
                {   //ヘッダー行
                    fgMain.SetCellImage(e.NewRange.r1, 0, cellMarker);
                }
            }
            catch (Exception)
            {
            }
        }

        private void mnuToolbarShow_Click(object sender, EventArgs e)
        {
            // The menu caption flips between up and down arrows to match the toolbar's new state.
            tsToolbar.Visible = !tsToolbar.Visible;

            if (tsToolbar.Visible == true)
            {
                mnuToolbarShow.Text = "∧";
            }
            else
            {
                mnuToolbarShow.Text = "∨";
            }
        }

        //LINEからの取込
        private void tbLine_Click(object sender, EventArgs e)
        {
            openImport("LINE");
        }

        private void mnuHelpIndex_Click(object sender, EventArgs e)
        {
            M10.HelpView("目次");
        }

        private void mnuUserRegst_Click(object sender, EventArgs e)
        {
            // An ini value of 2 is treated as already registered, and the handler stops there.
            int regst = (int)M10.m10d.getIniNum("Guide", "RegstCheck", 0L);
            if (regst == 2)
            {
                M10.m10d.MsgBox("登録済みです。", MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
                return;
            }

            // With no license serial, the text "Trial" is used. It then fails the prefix
            // comparison with activateProduct, so only serials starting with that prefix continue.
            String sno = M10.GetLicenseSerial();
            if (sno == "")
            {
                sno = "Trial";
            }
            if (sno.Substring(0, M10.activateProduct.Length) != M10.activateProduct)
            {
                M10.m10d.MsgBox("体験版では登録できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning,
                    M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                return;

            }

            // The last six characters of the serial must parse as a number. If they do not,
            // nothing happens.
            String keyString = sno.Substring(sno.Length - 6, 6);    //ライセンス番号をkeyStringにする
            Int64 keyInt64 = 0;
            UInt32 seed = 3550155939;   //mombook　専用コード
            if (Int64.TryParse(keyString, out keyInt64))
            {
                // The number is XORed with the fixed seed and written as uppercase hexadecimal.
                // That hex string is what goes into the sx parameter.
                keyInt64 = keyInt64 ^ seed;    //XoR
                string keyStr16 = keyInt64.ToString("X");

                //文字変換
                string emailstr16 = "";
                Random r = new Random();
                for (int i = 1; i < keyStr16.Length; i++)
                { //そのまま取り出すのを防ぐため、数値の代わりにアルファベットを挿入
                    emailstr16 += Convert.ToChar(r.Next(0, 15) + 65).ToString() + keyStr16.Substring(i, 1);
                }

                string email = M10.GetLicenseKeyReg("EMail");
                // A stored email of "@@@" is sent as an empty mx parameter.
                if (email == "@@@")
                {
                    email = "";
                }

                // sx is the first seven characters of the serial followed by the hex key. The
                // query string is appended to RegstryBaseURL and opened with OpenUrl.
                string str = "?P=mom10"
                + "&sx=" + sno.Substring(0, "KT10-0X".Length) + keyStr16 //最初の'KT10-0Xは固定
                + "&mx=" + email;

                M10.OpenUrl(M10.RegstryBaseURL + str);
            

            }
        }


        //--------------------------
        //自動更新制御
        //--------------------------
        private void mnuAutoUpdate_Click(object sender, EventArgs e)
        {
            mnuAutoUpdate.Checked = !mnuAutoUpdate.Checked;
            // The checked state is stored as -1 and the unchecked state as 0.
            M10.m10d.writeIniNum("Setup", "AutoUpdate", (mnuAutoUpdate.Checked == true) ? -1 : 0);
        }

        //公式ホームページ
        private void mnuHomepage_Click(object sender, EventArgs e)
        {
            M10.OpenUrl(M10.HomePageURL);
        }

        private void mnuHomepageQA_Click(object sender, EventArgs e)
        {
            M10.OpenUrl(M10.HomePageQAURL);
        }

        private void mnuExport_Click(object sender, EventArgs e)
        {
            // The export dialog opens modally only after the user answers Yes.
            if (M10.m10d.MsgBox("家計データまたは日記をテキスト形式で書き出します。\nよろしいですか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                M10data.SoundItem.Talk_どうする, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                frmDataExport ff = new frmDataExport();
                ff.ShowDialog(this);
            }
        }

        //--------------------------
        //リサイズによりメインの表示位置を変更
        //--------------------------
        private void fgMain_Resize(object sender, EventArgs e)
        {
            //フレキシブルの幅
            if (mainmode == M10data.MainModeNum.月計 || mainmode == M10data.MainModeNum.年計 || mainmode == M10data.MainModeNum.予算)
            {
                // Adds up the display widths of the visible columns to find how much of the grid
                // width they fill.
                int fwidth = 0;
                foreach (C1.Win.C1FlexGrid.Column fc in fgMain.Cols)
                {
                    if (fc.IsVisible)
                    {
                        fwidth = fwidth + fc.WidthDisplay;
                    }
                }
                int w0 = fgMain.Cols[1].WidthDisplay;

                int scbar = System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;    //スクロールバーの幅
                var bounds = fgSub.Bounds;   //外側の領域
                var clientrect = fgSub.ClientRectangle;    //コントロールの領域
                // fgSub is taken to show a horizontal scroll bar when its outer height exceeds its
                // client height by at least the scroll bar height.
                bool scrollbar = (bounds.Height - clientrect.Height) >= scbar;

                // Rebuilds the layout when the unused width is larger than column 1 or the sub
                // grid scrolls. For example, a 900-pixel grid with 700 pixels of columns and a
                // 150-pixel column 1 leaves 200 unused, so it rebuilds.
                if (fgMain.Width - fwidth > w0 | scrollbar)
                {
                    this.set_main();
                }
            }


            if (fgMain.Visible)
            {
                SetFocusLine();
            }
        }


        //--------------------------
        //月カレンダのイベント処理
        //--------------------------
        private void ssCalen_LeaveCell(object sender, LeaveCellEventArgs e)
        {
            // Runs only when the new cell is inside the sheet. Each cell's Value holds a
            // clsCalenCell, whose active flag marks the selected day.
            if (e.NewRow >= 0 && e.NewColumn >= 0)
            {
                //		'選択模様解除
                ((clsCalenCell)ssCalen.ActiveSheet.Cells[e.Row, e.Column].Value).active = false;
                var cc = (clsCalenCell)ssCalen.ActiveSheet.Cells[e.NewRow, e.NewColumn].Value;
                
                cc.active = true;
                //イベント対象日変更
                M10.SetEventDate(0, cc.diary.date, this);
                set_calencalc(cc.diary.date);
                atday = cc.diary.date;
            }
        }

        private void ssCalen_CellDoubleClick(object sender, CellClickEventArgs e)
        {

            if (ssCalen.ActiveSheet.Cells[e.Row,e.Column].CellType is clsCalenCell)
            {
                var tt = (clsCalenCell)ssCalen.ActiveSheet.Cells[e.Row, e.Column].CellType;

                FarPoint.Win.Spread.Model.CellRange cell1 = ssCalen.GetCellFromPixel(0, 0, e.X, e.Y) ;
                Rectangle rec1 = ssCalen.GetCellRectangle(0, 0, cell1.Row,  cell1.Column);

                // Measures the click's height from the top of the cell, minus a 2-pixel border.
                int ypos = e.Y - rec1.Top - 2;
                int height1 = M10.getTextHeight(ssCalen.ActiveSheet.Cells[e.Row, e.Column].Font);
                // A click within the first two text lines opens the account book, and a click
                // lower down opens the diary. For example, with a 12-pixel font, a click 20 pixels
                // below the top gives ypos 18, which is under 24, so the account book opens.
                if( ypos < height1 * 2)
                {
                    openAccBook(0, 0);
                    return;
                }
                // The diary is opened through the timer, so it starts after the double-click event
                // has finished.
                AfterEvent("openDiary");
            }
        }


        //-----------------------
        //ダブルクリック６方開きの回避
        //-----------------------
        private void  AfterEvent(string str)
        {
            // The action name is kept in the timer's Tag. A second call before the tick replaces
            // the first, so only the latest action runs.
            timAfterEvent.Tag = str;
            timAfterEvent.Enabled = true;
            timAfterEvent.Start();

        }
        private void timAfterEvent_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so that the action runs once per AfterEvent call. Unknown
            // names do nothing.
            timAfterEvent.Enabled = false;  //１回処理するタイプ　ただ処理のキャンセルはできない
            timAfterEvent.Stop();
            switch( (string) timAfterEvent.Tag)
            {
                case "openDiary":
                    openDiary();
                    break;
                case "DirectKakeiInput":
                    DirectKakeiInput();
                    break;
                default:
                    break;
            }
            // Cleared after every tick, so the direct edit counts as finished once its deferred
            // action has run.
            directeditInjob = false;
        }




        //印刷（現在の画面）
        private void mnuPrintScreen_Click(object sender, EventArgs e)
        {
            // openPrint is called with 0 for the current screen, 1 for the month and 2 for the
            // year.
            openPrint(0);
        }

        private void mnuPrintMonth_Click(object sender, EventArgs e)
        {
            openPrint(1);
        }

        private void mnuPrintYear_Click(object sender, EventArgs e)
        {
            openPrint(2);

        }
               
        //数字を直接入力するセル編集モード
        private void SetDirectInput(int num)
        {
            // The last row and rows styled "inout" cannot be edited directly.
            if (fgMain.Row >= fgMain.Rows.Count - 1)
            {   //最終行
                return;
            }
            if (fgMain.Rows[fgMain.Row].Style.Name == "inout")
            {   //流動性項目
                return;
            }
            directeditInjob = true;

            Rectangle rect0 = fgMain.GetCellRect(fgMain.Row, fgMain.Col);
            // margin is the part of nmeMoney that lies outside its editing area. It is added to
            // the width so the text area covers the whole cell.
            int margin =nmeMoney.Width - nmeMoney.GetEditWidth();
            nmeMoney.Enabled = true;
            nmeMoney.Location = new Point(rect0.Left + 2, rect0.Top + 2);
            nmeMoney.Size = new Size(rect0.Width + 4 + margin, rect0.Height + 2);
            nmeMoney.Value = num;
            nmeMoney.Visible = true;
            nmeMoney.BringToFront();
            nmeMoney.Focus();
            // A zero start selects all the text so the first key replaces it. A typed digit puts
            // the caret after that digit, so the next key appends to it: '5' then '7' gives 57.
            if (num == 0)
            {
                nmeMoney.AllSelect();
            }
            else
            {
                nmeMoney.SelectStart = 1;
            }

            // Captures the row, column, item ID, date and mode now, because the commit runs later
            // from the timer. The grid's current cell may have changed by then.
            editmainmode = mainmode;
            editkomoku = (int)fgMain.Rows[fgMain.Row].UserData;
            editdate = (DateTime)fgMain.Cols[fgMain.Col].UserData;
            editcol = fgMain.Col;
            editrow = fgMain.Row;
            editmo = 0;
            if (fgMain[fgMain.Row, fgMain.Col] != null)
            {
                // editmo is the cell's previous amount, parsed with the current culture's currency
                // format, so a shown "1,200" gives 1200. If the cell is empty or cannot be parsed,
                // editmo is 0. BudgetsEdit compares against this value.
                int.TryParse(fgMain[fgMain.Row, fgMain.Col].ToString(), System.Globalization.NumberStyles.Currency, System.Globalization.NumberFormatInfo.CurrentInfo, out editmo);
            }


        }

        //フレックスグリッドでのキープレスイベント
        private void fgMain_KeyPress(object sender, KeyPressEventArgs e)
        {

            char s = e.KeyChar;
            string s0 = s.ToString();
            int komokuid = -1;  //行に属する項目ID
            //クリア日以前はDirecrt入力不可
            DateTime eday0 = M10.m10d.Startdate.AddYears(-1);
            // If the column has no DateTime, eday0 stays one year before Startdate. That date
            // fails every cutoff check below, so input is refused.
            if (fgMain.Cols[fgMain.Col].UserData != null)
            {
                if (fgMain.Cols[fgMain.Col].UserData.GetType() == typeof(DateTime))
                {
                    eday0 = (DateTime)fgMain.Cols[fgMain.Col].UserData;
                }
            }

            komokuid = (int)fgMain.Rows[fgMain.Row].UserData;

            // Space or Enter is always consumed. It opens the diary on a heading row in the daily
            // (week) view, opens the empty editor in budget mode, and opens the account book otherwise.
            if (s == ' ' || s == 13) //SPC,ENTER
            {
                e.Handled = true;

                // In the daily (week) view only columns 1 to 7 respond to Space or Enter.
                if(fgMain.Col > 7 && mainmode == M10data.MainModeNum.日計)
                {
                    return;
                }
                if (komokuid == -1)                //見出し行
                {
                    if (mainmode == M10data.MainModeNum.日計)
                    {
                        openDiary();
                    }
                    return;
                }
                if( mainmode == M10data.MainModeNum.予算)
                {
                    if (fgMain.Cols[fgMain.Col].Caption.IndexOf('年') > 0)  //年度は編集不可、文字スルー
                    {
                        return;
                    }
                    // Budget months before the cutoff month derived from Startdate cannot be
                    // edited.
                    if (eday0 < M10.m10d.getCutmon(M10.m10d.Startdate))
                    {
                        return;
                    }
                    this.SetDirectInput(0);
                    return;
                }
                openAccBook();

                return;
            }
            // A digit opens the editor already holding that digit, but never on SUBIN, SUBOUT or
            // SUBMOVE group rows.
            if (s >= '0' && e.KeyChar <= '9') //10キー入力
            {
                itemKomoku kk = M10.m10d.getKomoku(komokuid);
                if (kk.ctype == itemKomoku.Ctype.SUBIN || kk.ctype == itemKomoku.Ctype.SUBOUT || kk.ctype == itemKomoku.Ctype.SUBMOVE)
                {
                    return;
                }

                if (mainmode == M10data.MainModeNum.日計)
                {
                    // Account, transfer and charge rows cannot be typed into in the daily (week) view,
                    // because their amounts are not plain item entries.
                    if (kk.ctype == itemKomoku.Ctype.ACCIN || kk.ctype == itemKomoku.Ctype.ACCOUT || kk.ctype == itemKomoku.Ctype.ACCEX || kk.ctype == itemKomoku.Ctype.CHARGE)
                    {
                        return;
                    }
                    // In the daily (week) view only day columns 1 to 7 on "komoku" or "utiwake" rows, on or
                    // after the cutoff day, take direct input.
                    if (fgMain.Col > 0 && fgMain.Col <= 7)
                    {
                        if (fgMain.Rows[fgMain.Row].Style.Name == "komoku" || fgMain.Rows[fgMain.Row].Style.Name == "utiwake")
                        {
                            if (eday0 < M10.m10d.getCutday(M10.m10d.Startdate))
                            {
                                return;
                            }
                            this.SetDirectInput(int.Parse(s0));
                        }
                    }
                }
                if( mainmode == M10data.MainModeNum.予算)
                {
                    if (fgMain.Cols[fgMain.Col].Caption.IndexOf('年') > 0)  //年度は編集不可、文字スルー
                    {
                        return;
                    }
                    if (eday0 < M10.m10d.getCutmon(M10.m10d.Startdate))
                    {
                        return;
                    }
                    this.SetDirectInput(int.Parse(s0));
                    return;
                }
                else if (mainmode == M10data.MainModeNum.診断)
                {
                    // In diagnosis mode only column 4 accepts typed amounts.
                    if (fgMain.Col == 4)
                    {
                        this.SetDirectInput(int.Parse(s0));
                        return;
                    }


                }
            }

        }

        //--------------------------
        //ツールバーの調整
        //--------------------------
        private void tsToolbar_DoubleClick(object sender, EventArgs e)
        {
            openToolbarSetup();
        }

        //--------------------------
        // ヘルプ
        //--------------------------
        private void mnuHelp_Click(object sender, EventArgs e)
        {

        }

        private void tbExit_Click(object sender, EventArgs e)
        {
            all_close(true);
        }

        private void splMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // The sub grid's height is saved as the splitter position.
            M10.m10d.writeIniNum("Window", "MainSplit", fgSub.Height);
        }

        private void mnuUpdate_Click(object sender, EventArgs e)
        {
            // The form closes only when CheckUpdateNow returns true.
            if (M10.CheckUpdateNow())
            {
                all_close(true);
            }

        }


        //部門表示の右クリック
        private void fgSub_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Budget and diagnosis modes have no popup for the sub grid, and neither does the
                // header column.
                if (mainmode == M10data.MainModeNum.予算 || mainmode == M10data.MainModeNum.診断)
                {
                    return;
                }
                if (fgSub.MouseCol < 1) //ヘッダ0列（項目欄）
                {
                    return;
                }
                // Moves the main grid to the same column and selects the clicked sub row. The
                // popup handlers then read the itemBank from fgSub.Row.
                fgMain.Col = fgSub.MouseCol;
                fgSub.Row = fgSub.MouseRow;
                fgSub.Focus();
                itemBank t = (itemBank)fgSub.Rows[fgSub.Row].UserData;
                mnuPopupBankDetail.Enabled = true;
                // The bank detail item is disabled for the cash account (GenkinNo).
                if (t.bank == M10.m10d.GenkinNo)
                {
                    mnuPopupBankDetail.Enabled = false;
                }

                Point pt = System.Windows.Forms.Cursor.Position;           //マウス位置用ポイント
                mnuPopupSubTotal.Show(pt);
            }
        }



        private void mnuPopupBankDetail_Click(object sender, EventArgs e)
        {
            itemBank t = (itemBank)fgSub.Rows[fgSub.Row].UserData;
            openBankDetail(t.bank);
        }

        private void mnuPopupZanset_Click(object sender, EventArgs e)
        {
            itemBank t = (itemBank)fgSub.Rows[fgSub.Row].UserData;
            openZanset(t.bank);
        }

        private void mnuMonthDispFix_Click(object sender, EventArgs e)
        {
            mnuMonthDispFix.Checked = !mnuMonthDispFix.Checked;
            // Stored as the text of the bool, and the grid is rebuilt only in monthly and budget
            // modes.
            M10.m10d.writeIniString("Setup", "Month12", mnuMonthDispFix.Checked.ToString());
            if (mainmode == M10data.MainModeNum.月計 || mainmode == M10data.MainModeNum.予算)
            {
                set_main();
            }

        }

        private void ssCalenHead_EditModeOn(object sender, EventArgs e)
        {
            // The day selected when header editing begins is kept in atday0.
            atday0 = atday;
        }

        private void nmeMoney_Leave(object sender, EventArgs e)
        {
            fgMain.Focus();
            // The commit is deferred through the timer so that it runs after the focus change has
            // finished.
            AfterEvent("DirectKakeiInput");
        }

        /// <summary>
        /// Commits the floating editor's value. In the daily (week) view it becomes a cash ledger entry, and
        /// in budget or diagnosis mode it goes through BudgetsEdit.
        /// </summary>
        private void DirectKakeiInput()
        {
            nmeMoney.Visible = false;

            int mo = Convert.ToInt32(nmeMoney.Value);
            if (editmainmode == M10data.MainModeNum.日計)
            {
                if (!nmeMoney.Enabled)
                {
                    return;
                }
                // A zero in the daily (week) view adds nothing to the ledger.
                if (mo == 0)
                {
                    //空データを入力しようとしていたら取りやめ
                    return;
                }
                itemKomoku k0 = M10.m10d.getKomoku(editkomoku);
                //出納帳入力
                itemKakei k = new itemKakei();
                k.iday = editdate;

                // A child item is recorded under its parent item, with the child's name as the
                // breakdown text. A top-level item is recorded under its own ID.
                if (k0.komoku2 != 0)
                {
                    k.komoku = k0.komoku2;
                    k.utiwake = k0.komokuname;
                }
                else
                {
                    k.komoku = k0.komoku;
                }
                k.money = mo;
                k.cday = editdate;
                k.bank = M10.m10d.GenkinNo;

                // WriteKakei returns the new record's ID. CalcSubtotal uses that ID, and
                // set_weekmode then refreshes the view with the new subtotals.
                k.id = M10.m10d.WriteKakei(k);
                M10.m10d.CalcSubtotal(k.id, 1, false);
                set_weekmode();
            }

            if (editmainmode == M10data.MainModeNum.予算 || editmainmode == M10data.MainModeNum.診断)
            {
                BudgetsEdit(mo);
            }
        }

        private void nmeMoney_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter only moves focus back to the grid, which makes the Leave handler commit the
            // value.
            if (e.KeyChar == '\r')
            {
                fgMain.Focus();
                e.Handled = true;
            }
            else if (e.KeyChar == (char)27)
            {
                // Escape disables the editor before focus leaves, so the deferred commit finds it
                // disabled and saves nothing.
                nmeMoney.Enabled = false;
                fgMain.Focus();
            }
        }

        //予算残高
        private void setbudgetszan(int col, int col0, System.DateTime cutmondate)
        {
            ((RowCol)fgMain.Cols[col]).TextAlignFixed = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            // Turns column col into the budget balance column, dated cutmondate. Each row's value
            // is worked out from the budget in column col0 and the GetCalc amount for that month.
            fgMain.Cols[col].Caption = "予算残高";
            ((RowCol)fgMain.Cols[col]).UserData = cutmondate;

 
            // mo is unboxed as a long, so budget cells in col0 must hold long values.
            long mo;
            DataTable dtbl = M10.m10d.GetCalc(cutmondate, 2);
            foreach (DataRow rw in dtbl.Rows)
            {

                    int row = Convert.ToInt32(rw["dsprow"]);
                    // Rows with dsprow 0 are skipped because row 0 is the header.
                    if (row != 0)
                    {
                        mo = 0;
                        if (fgMain[row, col0] != null)
                        {
                            mo = (long) fgMain[row, col0];
                        }
                        // Rows above kinout[1] show budget minus actual, and the rest show actual
                        // minus budget. For example, a 30000 budget with 22000 spent above
                        // kinout[1] shows 8000.
                        if (row < kinout[1])
                        {
                            mo = mo - Convert.ToInt64(rw["money"]);
                        }
                        else
                        {
                            mo = Convert.ToInt64(rw["money"]) - mo;
                        }
                        setmoneycell((C1FlexGrid)fgMain, row, col, mo);
                    }

            }
            // The DataTable from GetCalc is disposed here, once its rows have been copied into the
            // grid.
            dtbl.Dispose();
        }

    }



}
