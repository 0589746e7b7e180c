/*
 * Handles the shared insert button for whichever grid ssAct names. Most cases check a limit on
 * filled rows and either warn through MsgBox or call that tab's insert method. The 品名 and 店名 grids
 * instead insert a blank row in place and start editing. A name that matches no case does nothing.
 */
using System.Windows.Forms;

namespace mom10
{
    public partial class frmSystem
    {
        private void btnAdd_Click(object sender, System.EventArgs e)
        {
            switch (ssAct.Name)
            {
                case "ssKomoku":
                    // When sysmode is 1, a 費目 cannot be inserted from here; the user gets a
                    // warning and nothing changes.
                    if (sysmode == 1)
                    {
                        M10.m10d.MsgBox("各種設定では、費目の追加はできません。\n環境設定から行なってください。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertKomoku();
                    }
                    break;
                case "ssUtiwake":
                    // Limits use NonEmptyRowCount, so blank rows in the sheet do not count towards
                    // 30 or 100.
                    if (sssUtiwake.NonEmptyRowCount >= 30)
                    {
                        M10.m10d.MsgBox("内訳は３０個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertUtiwake();
                    }
                    break;
                case "ssMemo":
                    if (sssMemo.NonEmptyRowCount >= 30)
                    {
                        M10.m10d.MsgBox("備考は３０個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertMemo();
                    }
                    break;
                // Banks, e-money and cards allow 100 filled rows, against 30 for 内訳 and 備考.
                case "ssBank":
                    if (sssBank.NonEmptyRowCount >= 100)
                    {
                        M10.m10d.MsgBox("口座は100個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertBank();
                    }
                    break;
                case "ssEmoney":
                    if (sssEmoney.NonEmptyRowCount >= 100)
                    {
                        M10.m10d.MsgBox("電子マネーは100個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertEmoney();
                    }
                    break;
                case "ssCard":
                    if (sssCard.NonEmptyRowCount >= 100)
                    {
                        M10.m10d.MsgBox("カードは100個までです。", MessageBoxButtons.OK, MessageBoxIcon.Warning, M10data.SoundItem.Talk_それはできないよ);
                    }
                    else
                    {
                        this.InsertCard();
                    }
                    break;
                case "ssHinmei":
                    // Past the last filled row no new row is inserted; editing simply starts on
                    // the blank row.
                    if (sssHinmei.ActiveRowIndex < sssHinmei.NonEmptyRowCount)
                    {
                        // Rows.Add inserts one blank row at the active index and pushes the rest
                        // down. With 5 filled rows and the active row at 2, old rows 2 to 4 move
                        // to 3 to 5. With the active row at 5, nothing is inserted.
                        sssHinmei.Rows.Add(sssHinmei.ActiveRowIndex, 1);
                    }
                    // Editing starts on the active cell whether or not a row was added.
                    this.ssHinmei.StartCellEditing(null, false);
                    break;
                case "ssShop":
                    // The 店名 sheet follows the same rule as the 品名 grid.
                    if (sssShop.ActiveRowIndex < sssShop.NonEmptyRowCount)
                    {
                        sssShop.Rows.Add(sssShop.ActiveRowIndex, 1);
                    }
                    this.ssShop.StartCellEditing(null, false);
                    break;
            }
        }
    }
}
