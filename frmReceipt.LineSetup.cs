/*
 * Keeps each line of the receipt input sheet in step with its chosen cost item and the entry date.
 * Choosing a cost item in a row rebuilds that row's breakdown list through SetupUtiwake and its
 * remarks combo through SetupComment, and choosing a tax cell reruns calc_all. set_datechange
 * recomputes the settlement date and rebuilds the tax lists through tax2_up. User-driven changes
 * mark the receipt as edited through SetReceiptEditFlag.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace mom10
{
    public partial class frmReceipt : System.Windows.Forms.Form
    {
        /// <summary>
        /// 画面の内容が変わった印。閉じる・コピーのときに記入するかを聞く（読み込みの最後に receiptedit は戻される）。
        /// </summary>
        private void SetReceiptEditFlag()
        {
            receiptedit = true;
        }

        /// <summary>
        /// 行の内訳セルに費目の内訳リストを付ける。utiwake が null なら今の内訳をそのまま残す。
        /// </summary>
        private void SetupUtiwake(int row, int col, int komoku, string utiwake)
        {
            M10.SetSSUtiwakeList(sssInput, komoku, row, col);
            // An empty string clears the previous item's breakdown, while a loaded value such as a
            // saved breakdown is written back over the new list.
            if (utiwake != null) sssInput.Cells[row, col].Text = utiwake;
        }

        /// <summary>
        /// 行の備考セルを、その行の費目の備考リストから選べる入力コンボにする（費目が無ければ空のリスト）。
        /// </summary>
        private void SetupComment(int row)
        {
            // An empty cost item cell falls back to item 0, so the remarks list is the one for 0.
            int komoku = sssInput.Cells[row, ColKomoku].Text == "" ? 0 : Convert.ToInt32(sssInput.Cells[row, ColKomoku].Value);
            ComboBoxCellType c = new ComboBoxCellType();
            c.Editable = true;
            c.MaxDrop = M10.MaxDropDownLine;
            c.MaxLength = 40;
            c.ListWidth = (int)sssInput.Columns[ColComment].Width;
            c.Items = M10.m10d.getCommentStrList(komoku);
            sssInput.Cells[row, ColComment].CellType = c;
        }

        /// <summary>
        /// 記入日か口座が変わったとき：口座の締め日・支払日から決済日を出し直し、その日の税率で税率リストを作り直す。
        /// 口座リストができる前（コンストラクタでの日付設定、DataSource の付け替え中）は何もしない。
        /// </summary>
        private void set_datechange()
        {
            if (!(cmbBank.SelectedValue is int) || !(dteIday.Value is DateTime)) return;
            itemBank b = M10.m10d.getBank((int)cmbBank.SelectedValue);
            dteCday.Value = M10.m10d.getCalcDay((DateTime)dteIday.Value, b, M10.m10d.getOutGoKomoku1(), "");
            // An empty array means the tax popup holds only the standard rates, with no extra
            // rates from saved lines.
            tax2_up(new string[] { });
            SetReceiptEditFlag();
        }

        /// <summary>
        /// 明細のコンボで選んだとき：費目なら内訳・備考のリストをその費目に合わせ、税率なら合計を出し直す。
        /// sender が null（テンプレートの読み込み）のときは読み込んだ内訳を残し、手で選んだときは前の費目の内訳を消す。
        /// </summary>
        private void ssInput_ComboSelChange(object sender, EditorNotifyEventArgs e)
        {
            if (e.Column == ColKomoku && sssInput.Cells[e.Row, ColKomoku].Text != "")
            {
                // A null sender passes null so the breakdown already in the cell stays; a user
                // choice passes "" and clears it.
                SetupUtiwake(e.Row, ColUtiwake, Convert.ToInt32(sssInput.Cells[e.Row, ColKomoku].Value), sender == null ? null : "");
                SetupComment(e.Row);
            }
            // A template load stops here, so it neither recalculates totals nor marks the receipt
            // edited.
            if (sender == null) return;
            if (e.Column == ColTax) calc_all();
            SetReceiptEditFlag();
        }
    }
}
