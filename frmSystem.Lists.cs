/*
 * Loads and saves the settings dialog's data: get_para fills every tab from the m10d data object
 * and the ini settings, and set_para validates and writes back the data name, the two passwords
 * and any pending recalculation, returning false to keep the dialog open. The hinmei list is
 * filled on a background task that marshals each batch of rows to the UI thread, while the shop
 * list is filled directly. The cutday handlers keep the per-month start dates in strict date
 * order: they limit the picker while editing, check the value after a change, and can rewrite
 * every later month. The tab handlers guard the card tab and paint the tab headers themselves.
 */
using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using C1.Win.C1Input;
using FarPoint.Win.Spread;
using GrapeCity.Win.Spread.InputMan;
using GrapeCity.Win.Spread.InputMan.CellType;
using FarPoint.Win.Spread.CellType;
using static mom10.M10;

namespace mom10
{
    public partial class frmSystem : Form
    {
        private void disp_hinmei()
        {
            // Sets up the komoku column as a read-only drop-down whose shown names pair with
            // komoku codes. The pairing relies on the two queries, which use the same filter,
            // returning rows in the same order.
            SetLabelCombobox(sssHinmei, 1, 1);
            ComboBoxCellType cbt = new ComboBoxCellType();
            cbt.Editable = false;
            cbt.MaxDrop = MaxDropDownLine;
            cbt.Items = m10d.GetTableList("SELECT komokuname FROM komokuTBL WHERE ctype<8 AND komoku2=0");
            cbt.ItemData = m10d.GetTableList("SELECT komoku FROM komokuTBL WHERE ctype<8 AND komoku2=0");
            cbt.EditorValue = EditorValue.ItemData;
            sssHinmei.Columns[(int)itemHinmei.tidx.komoku].CellType = cbt;
            // The utiwake column gets an empty combo type here, and each row's own list is filled
            // later by SetSSUtiwakeList in disp_hinmeiAsync.
            cbt = new ComboBoxCellType();
            cbt.Editable = false;
            cbt.MaxDrop = MaxDropDownLine;
            cbt.EditorValue = EditorValue.ItemData;
            sssHinmei.Columns[(int)itemHinmei.tidx.utiwake].CellType = cbt;
            progressBar6.Value = 0;
            progressBar6.Visible = true;
            // ctsHinmei holds the source for the running load so that it can be cancelled from
            // elsewhere. It is set back to null when the load finishes.
            ctsHinmei = new CancellationTokenSource();
            CancellationToken token = ctsHinmei.Token;
            Task.Run(() => { disp_hinmeiAsync(token); });
        }

        /// <summary>
        /// Runs on a pool thread, so every grid and progress bar access goes through Invoke. The
        /// table is read once, and after that only the UI calls touch the sheet.
        /// </summary>
        private void disp_hinmeiAsync(CancellationToken token)
        {
            DataTable tbl = m10d.GetHinmeiTable(0, 0, "", "", "", "");
            Thread.Sleep(1000);      // 処理中に費目設定項目が反応しなくなるので、それを見えなくするための時間稼ぎ
            ssHinmei.Invoke(new Action(() => 
            { 
                // Clearing to zero first drops the old rows. The sheet is then sized to the data
                // plus 10 rows that are left empty.
                sssHinmei.Rows.Count = 0; 
                sssHinmei.Rows.Count = tbl.Rows.Count + 10; 
            }));
            // r has no increment in the loop header. The Invoke lambda captures r and rPer and
            // advances r itself, and because Invoke waits for the lambda, the outer test sees the
            // new r on each pass.
            for (int r = 0, rPer = 0, nC = tbl.Rows.Count; r < nC; )
            {
                // Cancellation ends the load by throwing, so in that case the code after the loop
                // does not run.
                if (token.IsCancellationRequested) token.ThrowIfCancellationRequested();
                ssHinmei.Invoke(new Action(() =>
                {
                    // Fills up to five rows per UI call, which keeps the number of Invoke round
                    // trips low while the form stays responsive. The r < nC test stops the final
                    // partial batch at the end of the table.
                    for (int i = 0; i < 5; i++)
                    {
                        if (r < nC)
                        {
                            DataRow dr = tbl.Rows[r];
                            itemHinmei hinmei = new itemHinmei();
                            hinmei.FromRowData(dr);
                            sssHinmei.Cells[r, (int)itemHinmei.tidx.memo].Text = hinmei.memo;
                            sssHinmei.Cells[r, (int)itemHinmei.tidx.labelid].Value = hinmei.LabelID;
                            sssHinmei.Cells[r, (int)itemHinmei.tidx.komoku].Value = hinmei.komoku;
                            M10.SetSSUtiwakeList(sssHinmei, hinmei.komoku, r, (int)itemHinmei.tidx.utiwake);
                            // For the two special komoku, the utiwake is assigned as the cell
                            // Value, which the combo matches against its ItemData. For all other
                            // komoku it is assigned as Text.
                            if (hinmei.komoku == m10d.getMoveKomoku() || hinmei.komoku == m10d.getChargeKomoku())
                            {
                                sssHinmei.Cells[r, (int)itemHinmei.tidx.utiwake].Value = hinmei.utiwake;
                            }
                            else
                            {
                                sssHinmei.Cells[r, (int)itemHinmei.tidx.utiwake].Text = hinmei.utiwake;
                            }
                            // The row Tag keeps the full itemHinmei, so the item stays attached to
                            // its sheet row.
                            sssHinmei.Rows[r].Tag = hinmei;
                            // The percentage is integer math, for example r = 37 of nC = 200 gives
                            // 18. The bar is written only when that number changes, so at most
                            // about 100 updates happen.
                            int intPer = r * 100 / nC;
                            if (rPer != intPer)
                            {
                                progressBar6.Value = intPer;
                                rPer = intPer;
                            }
                            r++;
                        }
                    }
                }));
            }
            this.Invoke(new Action(() =>
            {
                progressBar6.Visible = false;
            }));
            ctsHinmei = null;
        }

        /// <summary>
        /// Fills the shop sheet synchronously on the UI thread. Unlike the hinmei list it adds 20
        /// empty rows after the data, and its tax column is shown as check boxes.
        /// </summary>
        private void disp_shop()
        {
            SetLabelCombobox(sssShop, 1, 2);
            CheckBoxCellType ct = new CheckBoxCellType();
            sssShop.Columns[(int)itemShop.tidx.tax].CellType = ct;
            DataTable tbl = m10d.GetShopTable(0, "", "");
            sssShop.Rows.Count = 0;
            sssShop.Rows.Count = tbl.Rows.Count + 20;
            int r = 0;
            foreach (DataRow dr in tbl.Rows)
            {
                itemShop shop = new itemShop();
                shop.FromRowData(dr);
                sssShop.Cells[r, (int)itemShop.tidx.shop].Text = shop.shop;
                sssShop.Cells[r, (int)itemShop.tidx.labelid].Value = shop.LabelID;
                sssShop.Cells[r, (int)itemShop.tidx.tax].Value = shop.tax;
                sssShop.Rows[r].Tag = shop;
                r++;
            }
        }

        /// <summary>
        /// Moves stored settings into the dialog's controls, then calls the disp_ methods for each
        /// list tab. It ends by saving the komoku used for budget calculation, which set_para's
        /// recalculation step later works with.
        /// </summary>
        private void get_para()
        {
            txtData.Text = m10d.DataName;
            // When there is no real data name yet, picks the first file name not taken in
            // DataFolder. If the base name and base name + "1" both exist as .m10d files, the loop
            // ends with base name + "2".
            if (txtData.Text == "" || txtData.Text == "NewData")
            {
                string daName = "家計簿";
                int daCount = 0;
                bool device;
                do
                {
                    device = System.IO.File.Exists(m10d.DataFolder + daName + ".m10d");
                    if (device)
                    {
                        daCount++;
                        daName = "家計簿" + daCount.ToString();
                    }
                } while (device);
                txtData.Text = daName;
            }
            string stM = "";
            itemBank[] cash = m10d.getBankList(itemBank.SelectBtype.CASH, false);
            // A start day of 1900-01-01 on the first cash account is treated as "not set". The
            // defaults are then a balance of 0 and the first of the current month, for example the
            // 17th minus 16 days.
            if (cash[0].startday == new DateTime(1900, 1, 1))
            {
                nmeStartMoney.Value = 0;
                dteStartday.Value = System.DateTime.Now.AddDays(1 - System.DateTime.Now.Day);
                cmbYearTop.SelectedIndex = 0;
            }
            else
            {
                nmeStartMoney.Value = cash[0].startmoney;
                dteStartday.Value = cash[0].startday;
                // The stored YearTop is 1-based, while the combo index is 0-based.
                cmbYearTop.SelectedIndex = (int)m10d.getDefNum("YearTop", 1) - 1;
            }
            stM = m10d.getIniString("Setup", "AutoOpenData");
            // The auto-open box is checked only when the stored path matches this data file's full
            // path exactly.
            chkBootData.Checked = stM == (m10d.DataFolder + txtData.Text + ".m10d");
            txtPass.Text = m10d.GetPassword(true);
            txtDiaryPass.Text = m10d.GetPassword(false);
            DiaryPassLock = txtDiaryPass.Text != "";
            chkBootData.Enabled = txtPass.Text == "";         // パスワードがあればデータの自動起動は選択できない
            chkAutoBackup.Checked = m10d.AutoBackup;
            chkNewDataHelp.Checked = Convert.ToBoolean(m10d.getIniNum("Setup", "NewDataHelp", 0));
            // A DataName that contains a backslash is a full path rather than a name in
            // DataFolder. In that case the name becomes read-only, auto-backup and auto-open are
            // turned off and hidden, and the folder is shown in the auto-open checkbox's place.
            if (m10d.DataName.IndexOf("\\") >= 0)
            {
                txtData.Text = Path.GetFileNameWithoutExtension(m10d.DataName);
                txtData.ReadOnly = true;
                chkAutoBackup.Enabled = false;
                chkAutoBackup.Checked = false;
                lblNoRPoint.Visible = true;
                chkBootData.Checked = false;
                chkBootData.Visible = false;
                lblDataFolder.Top = chkBootData.Top;
                lblDataFolder.Text = Path.GetDirectoryName(m10d.DataName);
                lblDataFolder.Visible = true;
            }
            disp_cutday();
            disp_komoku(true);
            disp_bank();
            disp_emoney();
            disp_card();
            disp_hinmei();
            disp_shop();
            cmbWeekTop.SelectedIndex = m10d.WeekTop - 1;
            cmbBootMode.Items.Add(M10data.MainModeNum.終了保持);
            cmbBootMode.Items.Add(M10data.MainModeNum.カレンダー);
            cmbBootMode.Items.Add(M10data.MainModeNum.日計);
            cmbBootMode.Items.Add(M10data.MainModeNum.月計);
            cmbBootMode.Items.Add(M10data.MainModeNum.診断);
            int intD = (int)m10d.getIniNum("Setup", "mainmodemode", 0);
            // The ini value is converted back to the MainModeNum enum so that it matches the enum
            // items added above. A value with no matching item leaves nothing selected.
            cmbBootMode.SelectedItem = Enum.ToObject(typeof(M10data.MainModeNum), intD);
            chkBankIn.Checked = m10d.BankInHoliday;
            chkBankOut.Checked = m10d.BankOutHoliday;
            pnlEmoney.Visible = m10d.getIniNum("Setup", "sytem4Msg", 0) == 0;
            // Bit 2 set means the list is off, and bit 1 set means silent. For example, 1 means
            // the list is on and silent, and 2 means the list is off. setHinmeiList and
            // setShopList write this same encoding.
            int iz = m10d.HinmeiList;
            chkHinmeiList.Checked = (iz & 2) == 0;
            chkHinmeiListSilent.Checked = (iz & 1) == 1;
            iz = m10d.ShopList;
            chkShopList.Checked = (iz & 2) == 0;
            chkShopListSilent.Checked = (iz & 1) == 1;
            chkHinmeiListSilent.Enabled = chkHinmeiList.Checked;
            chkShopListSilent.Enabled = chkShopList.Checked;
            cmbBonus1.SelectedIndex = m10d.Bonus1 - 1;
            cmbBonus2.SelectedIndex = m10d.Bonus2 - 1;
            cmbCalendarYear.SelectedIndex = (int)m10d.CalendarYear;
            // The tax rates are stored as fractions and shown as percentages, so 0.1 is shown as
            // 10.
            nmeTax1.Value = Convert.ToDecimal(m10d.Tax1 * 100);
            nmeTax2.Value = Convert.ToDecimal(m10d.Tax2 * 100);
            cmbTaxMode.SelectedIndex = m10d.TaxMode;
            chkOpenBGM.Checked = m10d.BGM;
            chkMomVoice.Checked = m10d.MomVoice;
            // Builds three fixed rows in the color grid, the first two as tree nodes at levels 0
            // and 1. This lets the color settings below be drawn against sample content.
            fgColor.Tree.Column = 0;
            fgColor[1, 0] = "収支計";
            fgColor[1, 1] = 12345;
            fgColor[1, 2] = 852;
            fgColor.Rows[1].IsNode = true;
            fgColor.Rows[1].Node.Level = 0;
            fgColor[2, 0] = "費目";
            fgColor[2, 1] = 6789;
            fgColor[2, 2] = 52;
            fgColor.Rows[2].IsNode = true;
            fgColor.Rows[2].Node.Level = 1;
            fgColor[3, 0] = "内訳";
            fgColor[3, 1] = 456;
            fgColor[3, 2] = 50;
            fgColor.AutoSizeCol(0);
            fgColor.AutoSizeCol(1);
            fgColor.AutoSizeCol(2);
            setColorList();
            dispColorset();
            btnScreenFont.Text = m10d.sfont.Name + "(" + m10d.sfont.Size + "p)";
            btnPrintFont.Text = m10d.pfont.Name + "(" + m10d.pfont.Size + "p)";
            m10d.SaveCalcBudgetsKomoku();        // 予算の計算用の費目を保存しておく
        }

        /// <summary>
        /// Validates and commits the data tab in order: the name characters, then the rename, then
        /// the startup password, the diary password and the recalculation. Returning false stops at
        /// the first failure. Steps that already ran, such as a rename, stay done.
        /// </summary>
        private bool set_para()
        {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            string pName = txtData.Text;
            if (pName.IndexOfAny(invalidFileNameChars) >= 0)
            {
                // Builds the list of forbidden characters for the message. The regex removes each
                // space followed by a control character from the joined list, and the last Replace
                // collapses any double spaces.
                pName = string.Join(" ", invalidFileNameChars);
                System.Text.RegularExpressions.Regex regex = new Regex("( [\\u0000-\\u001f])+");
                pName = regex.Replace(pName, "");
                pName = pName.Replace("  ", " ");
                tabSystem.SelectTab((int)Tab.Data);
                m10d.MsgBox("データ名には次の文字は使えません。\n　　 " + pName, MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                return false;
            }
            if (!txtData.ReadOnly && txtData.Text != m10d.DataName)
            {
                if (System.IO.File.Exists(m10d.DataFolder + txtData.Text + ".m10d"))
                {
                    tabSystem.SelectTab((int)Tab.Data);
                    m10d.MsgBox("すでに同じ名前のデータがあります。\nデータ名を別の名前にしてください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
                    txtData.Focus();
                    return false;
                }
                // The database is closed before the file is renamed. On failure the old name is
                // reopened, and on success the new one is opened, so a database is left open in
                // both cases.
                m10d.CloseDB(false);
                if (!m10d.RenameDB(txtData.Text))
                {
                    m10d.MsgBox("ファイルの名前変更に失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_おかしいな, MessageBoxDefaultButton.Button1);
                    m10d.OpenDB(m10d.DataName, true);
                    return false;
                }
                m10d.OpenDB(txtData.Text, true);
                // The auto-open path is written only when the name changes and the box is checked.
                // Unchecking the box does nothing here.
                if (chkBootData.Checked)
                {
                    m10d.writeIniString("Setup", "AutoOpenData", m10d.DataFolder + txtData.Text + ".m10d");
                }
            }
            string stPass = m10d.GetPassword(true);
            // Only a changed password opens the hint dialog. Cancelling it returns false before
            // anything is written, so the stored password and hints stay as they were.
            if (txtPass.Text != stPass)
            {
                frmPassHint fp = new frmPassHint();
                fp.SetupStat("起動", 0, txtPass.Text, m10d.getDefStr("passwordhint"), m10d.getDefStr("passwordhintA"));
                M10.ShowDialog(fp, this);
                if (fp.DialogResult != DialogResult.OK)
                    return false;
                m10d.writeDef("password", txtPass.Text);
                m10d.writeDef("passwordhint", fp.GetHint());
                m10d.writeDef("passwordhintA", fp.GetHintA());
            }
            stPass = m10d.GetPassword(false);
            if (txtDiaryPass.Text != stPass)
            {
                frmPassHint fp = new frmPassHint();
                fp.SetupStat("日記の", 0, txtDiaryPass.Text, m10d.getDefStr("diarypasshint"), m10d.getDefStr("diarypasshintA"));
                M10.ShowDialog(fp, this);
                if (fp.DialogResult != DialogResult.OK)
                    return false;
                m10d.writeDef("diarypass", txtDiaryPass.Text);
                m10d.writeDef("diarypasshint", fp.GetHint());
                m10d.writeDef("diarypasshintA", fp.GetHintA());
            }
            // When RecalcChange is set, runs the recalculation dialog and then updates the budget
            // display rows.
            if (m10d.RecalcChange)
            {
                M10.ShowDialog(new frmRecalc(), this);
                m10d.SetCalcBudgetsDsprow();
            }
            return true;
        }

        /// <summary>
        /// Keeps the silent option valid: it can only be on while the list is on. It then stores
        /// the bit encoding that get_para reads, for example list on and silent off gives 0.
        /// </summary>
        private void setHinmeiList()
        {
            chkHinmeiListSilent.Enabled = chkHinmeiList.Checked;
            if (!chkHinmeiListSilent.Enabled)
                chkHinmeiListSilent.Checked = false;
            m10d.HinmeiList = (chkHinmeiList.Checked ? 0 : 2) + (chkHinmeiListSilent.Checked ? 1 : 0);
        }

        private void setShopList()
        {
            chkShopListSilent.Enabled = chkShopList.Checked;
            if (!chkShopListSilent.Enabled)
                chkShopListSilent.Checked = false;
            // Same encoding as setHinmeiList: 2 when the list is off, plus 1 when silent.
            m10d.ShopList = (chkShopList.Checked ? 0 : 2) + (chkShopListSilent.Checked ? 1 : 0);
        }

        private void ssCard_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void disp_cardarrow()
        {
            // Places the arrow picture just right of the card grid, level with the active cell,
            // and stretches it across the gap up to the detail panel.
            var ss_rect = ssCard.GetCellRectangle(0, 0, sssCard.ActiveRowIndex, sssCard.ActiveColumnIndex);
            picArrow.Location = new Point(ssCard.Left + ssCard.Width, ssCard.Top + ss_rect.Top);
            picArrow.Width = pnlCardDetail.Left - ssCard.Left - ssCard.Width;
        }

        private void tabSystem_Selected(object sender, TabControlEventArgs e)
        {
            // Sets MinDate to the data start date on the column's own date cell type. It then
            // gives every row of column 3 its own clone, so per-cell changes to one clone do not
            // reach the others.
            void SetDate(FarPoint.Win.Spread.SheetView _ss)
            {
                GcDateTimeCellType xct = (GcDateTimeCellType)_ss.Columns[3].CellType;
                xct.MinDate = m10d.Startdate;
                xct = (GcDateTimeCellType)xct.Clone();
                _ss.Cells[0, 3, _ss.Rows.Count - 1, 3].CellType = xct;
            }
            // The "no delete" menu items are hidden for every tab and shown again only for the
            // emoney tab.
            mnuEmoneyNoDel.Visible = false;
            mnuEmoneyNoDelSep.Visible = false;
            switch (e.TabPageIndex)
            {
                case (int)Tab.Bank: SetDate(sssBank); break;
                case (int)Tab.Card:
                    // A card needs a bank account. With none at all, or (judging by the message)
                    // with every account out of use, the selection goes back to the bank tab and
                    // the method returns before SetTabPage.
                    if (m10d.getBankList(itemBank.SelectBtype.BANK, false).Length == 0)
                    {
                        m10d.MsgBox("カードを設定する前に、口座を設定してください。", MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_あれ, MessageBoxDefaultButton.Button1);
                        tabSystem.SelectedIndex = (int)Tab.Bank;
                        return;
                    }
                    if (m10d.getBankList(itemBank.SelectBtype.BANK, true).Length == 0)
                    {
                        m10d.MsgBox("全ての口座が使用停止しているためカードのタブは選択できません。", MessageBoxButtons.OK, MessageBoxIcon.Information, M10data.SoundItem.Talk_あれ, MessageBoxDefaultButton.Button1);
                        tabSystem.SelectedIndex = (int)Tab.Bank;
                        return;
                    }
                    disp_card();
                    break;
                case (int)Tab.Emoney: 
                    SetDate(sssEmoney);
                    mnuEmoneyNoDel.Visible = true;      // Eマネだけ「削除しない」メニューが使える
                    mnuEmoneyNoDelSep.Visible = true;   // Eマネだけ「削除しない」メニューが使える
                    // The menu item is enabled only when the active emoney row has an Inday value.
                    mnuEmoneyNoDel.Enabled = sssEmoney.Cells[sssEmoney.ActiveRowIndex, (int)itemBank.tidx.Inday].Text != "";
                    break;
            }
            SetTabPage(Tab.None, sysmode);
        }

        /// <summary>
        /// Shows the utiwake, memo and label for the komoku in the active row. A row with no Tag is
        /// shown as an empty itemKomoku.
        /// </summary>
        private void komoku_detail()
        {
            itemKomoku komoku = (itemKomoku)sssKomoku.ActiveRow.Tag;
            if (komoku == null)
                komoku = new itemKomoku();
            disp_utiwake(komoku.komoku);
            disp_memo(komoku.komoku);
            string labelText = sssKomoku.Cells[sssKomoku.ActiveRow.Index, (int)itemKomoku.tidx.LabelID].Text;        // text なので LabelID
            // Komoku types with ctype 8 or more show no label text. Utiwake editing is allowed
            // only for types below 8 other than ACCEX and CHARGE. The utiwake COMMENTS column is
            // editable only for ctype 0 and 1.
            if ((int)komoku.ctype >= 8)
                labelText = "";
            txtKomokuLabel.Text = labelText;
            ssUtiwake.Enabled = ((int)komoku.ctype < 8 && komoku.ctype != itemKomoku.Ctype.ACCEX && komoku.ctype != itemKomoku.Ctype.CHARGE);
            sssUtiwake.Columns[(int)itemUtiwake.tidx.COMMENTS].Locked = (int)komoku.ctype >= 2 ? true : false;
        }

        private void ssKomoku_EnterCell(object sender, EnterCellEventArgs e)
        {
            if (sssKomoku.ActiveRow != null)
                SetSelectColor(ssAct.ActiveSheet, true);      // ColorsGridCodeがらみで再描画
            if (sssKomoku.ActiveRow.Tag != null)
                komoku_detail();
            setButtonDisp();
        }

        /// <summary>
        /// Checks a new start day against its neighbours. It must come after the previous month's
        /// day and before the next month's. In row 1 it may equal row 0's date, which the message
        /// calls the usage start date. Any rejected value goes back to getCutday4mon for the month
        /// in column 0.
        /// </summary>
        private void ssCutday_Change(object sender, ChangeEventArgs e)
        {
            if (e.Column == (int)itemCutday.tidx.Days)
            {
                if (sssCutday.Cells[e.Row, e.Column].Value == null)     // 日を入れないと null になる
                {
                    m10d.MsgBoard("集計開始日が不正です。", MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, 2000, true);
                    DateTime dtx = m10d.getCutday4mon((DateTime)sssCutday.Cells[e.Row, 0].Value);
                    sssCutday.Cells[e.Row, e.Column].Value = dtx;
                    return;
                }
                DateTime dt = (DateTime)sssCutday.Cells[e.Row, e.Column].Value;
                DateTime dt0, dt1;
                if (e.Row + 1 < sssCutday.Rows.Count)
                {
                    dt0 = (DateTime)sssCutday.Cells[e.Row + 1, e.Column].Value;
                    if (dt >= dt0)      // 翌月の集計開始日以後は設定できない 
                    {
                        m10d.MsgBox("翌月の集計開始日以後には設定できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                        DateTime dtx = m10d.getCutday4mon((DateTime)sssCutday.Cells[e.Row, 0].Value);
                        sssCutday.Cells[e.Row, e.Column].Value = dtx;
                        return;
                    }
                }
                // The check on the previous row applies only from row 2 on. Row 1 is handled by
                // the next check instead, which accepts a date equal to row 0's date.
                dt1 = (DateTime)sssCutday.Cells[e.Row - 1, e.Column].Value;
                if (dt <= dt1 && e.Row > 1)     // なお、最初の月は先月を見る必要がない 
                {
                    m10d.MsgBox("前月の集計開始日以前には設定できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                    DateTime dtx = m10d.getCutday4mon((DateTime)sssCutday.Cells[e.Row, 0].Value);
                    sssCutday.Cells[e.Row, e.Column].Value = dtx;
                    return;
                }
                if (dt < dt1 && e.Row == 1)     // 最初の月は開始日以前は不可だが、同じ日はOK
                {
                    m10d.MsgBox("使用開始日より前には設定できません。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ, MessageBoxDefaultButton.Button1);
                    DateTime dtx = m10d.getCutday4mon((DateTime)sssCutday.Cells[e.Row, 0].Value);
                    sssCutday.Cells[e.Row, e.Column].Value = dtx;
                    return;
                }
                DateTime durino = (DateTime)sssCutday.Cells[e.Row, 0].Value;   // その月の集計開始日
                // Saves the new day under the month key in column 0, then ends the previous month
                // the day before. For example, a new day of Mar 25 makes the previous row's ToDay
                // Mar 24.
                m10d.WriteCutday(durino, dt);
                if (e.Row > 0)
                {
                    sssCutday.Cells[e.Row - 1, (int)itemCutday.tidx.ToDay].Value = dt.AddDays(-1);
                    RemapCutdayQ(dt, e.Row);
                }
                if (dt == dt1 && e.Row == 1)        // 最初の月を、この月から集計開始日と同じにすると、新しい月は合成できないので移動する
                {
                    m10d.WriteCutdayMonShift();
                    disp_cutday();      // 日の変更がすでに終わってるので、ここで再描画しないとおかしい。1の時は必ず全体を再描画。
                }
            }
        }

        /// <summary>
        /// When the user agrees, gives every later month the same day-of-month as dd, clamped to
        /// the month's last day. For example, Jan 31 steps to Feb 1 plus 30 days, which is Mar 3;
        /// the day is not 31, so it goes back 3 days to Feb 28. The next pass starts from Feb 28
        /// and gives Mar 31 again.
        /// </summary>
        private void RemapCutdayQ(DateTime dd, int r)
        {
            // ＜集計開始日の変則用＞
            // 　日の変更で集計開始日をずらす際、それに対応して開始日をずらす。
            // 　今回は省略されたので、今後も省略するか(つまり日付計算で同じ日)を聞く。
            int intDay = dd.Day;
            if (m10d.MsgBox("集計開始日をこれ以降も " + intDay + "日にしますか？", MessageBoxButtons.YesNo, MessageBoxIcon.Question, M10data.SoundItem.Talk_これでいい, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                DateTime dt2 = dd;
                DateTime dtx = (DateTime)sssCutday.Cells[r, 0].Value;      // その月の集計開始日   
                // Each pass moves one row down and one month on, both for the date being set and
                // for the column 0 month key. The loop stops after the last row.
                while (sssCutday.Rows.Count > r + 1)
                {
                    r++;
                    dt2 = dt2.AddDays((1 - dt2.Day)).AddMonths(1);
                    dt2 = dt2.AddDays(intDay - 1);
                    dtx = dtx.AddMonths(1);
                    if (dt2.Day != intDay)
                    {
                        dt2 = dt2.AddDays(-dt2.Day);
                    }
                    m10d.WriteCutday(dtx, dt2);
                }
                disp_cutday();      // 日の変更がすでに終わってるので、ここで再描画しないとおかしい。1の時は必ず全体を再描画。
            }
        }

        /// <summary>
        /// Limits the date picker to the same range that ssCutday_Change checks. Row 1 may go back
        /// to row 0's date, later rows start the day after the previous month, and every row but
        /// the last ends the day before the next month. Row 0 gets no lower limit.
        /// </summary>
        private void ssCutday_EditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            if (sssCutday.ActiveColumnIndex == 1)
            {
                GcDateTimeCellType xct = (GcDateTimeCellType)sssCutday.Columns[1].CellType;
                xct = (GcDateTimeCellType)xct.Clone();      // ほかのセルに影響しないように
                int r = sssCutday.ActiveRowIndex;
                if (r == 1)     // 開始月(一番古い)は開始日以前は指定できない 
                {
                    DateTime st = (DateTime)sssCutday.Cells[r - 1, 1].Value;
                    xct.MinDate = st;   // 開始日以前は選択できない
                }
                else if (r > 0)
                {
                    DateTime st = (DateTime)sssCutday.Cells[r - 1, 1].Value;
                    xct.MinDate = st.AddDays(1);       // 前月開始日に1日足した日
                }
                if (r < sssCutday.Rows.Count - 1)      // 一番新しい月以外は翌月の開始日を超えて指定できない 
                {
                    DateTime et = (DateTime)sssCutday.Cells[r + 1, 1].Value;
                    xct.MaxDate = et.AddDays(-1);
                }
                sssCutday.Cells[r, 1].CellType = xct;
            }
        }

        /// <summary>
        /// Paints each tab header itself: the fill is the header color, or the form background for
        /// the selected tab.
        /// </summary>
        private void tabSystem_DrawItem(object sender, DrawItemEventArgs e)
        {
            string strT = ((TabControl)sender).TabPages[e.Index].Text;
            Brush brushT;
            // With sysmode 0 all tab titles are black. Otherwise tabs 0, 2, 3, 4 and 7 are drawn
            // gray.
            if (sysmode == 0)
            {
                brushT = System.Drawing.Brushes.Black;
            }
            else if (e.Index == 0 || e.Index == 2 || e.Index == 3 || e.Index == 4 || e.Index == 7)
            {
                brushT = System.Drawing.Brushes.LightGray;              // 入力不可だから
            }
            else
            {
                brushT = System.Drawing.Brushes.Black;
            }
            Brush brushS = new SolidBrush(M10.m10d.HeadColor);
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // The first brush is disposed before it is replaced, and the final brush and the
                // format are disposed at the end. The stock Brushes used for text are not
                // disposed.
                brushS.Dispose();
                brushS = new SolidBrush(M10.m10d.FormbgColor);
            }
            StringFormat fmtS = new StringFormat();
            fmtS.Alignment = StringAlignment.Center;
            fmtS.LineAlignment = StringAlignment.Center;
            e.Graphics.FillRectangle(brushS, e.Bounds);
            e.Graphics.DrawString(strT, e.Font, brushT, e.Bounds, fmtS);
            brushS.Dispose();
            fmtS.Dispose();
        }
    }
}
