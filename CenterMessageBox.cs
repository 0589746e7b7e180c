/*
 * Message box for M10data.MsgBox. Centring on the owner needs a Windows hook, which is not
 * portable, so the box is shown with the owner as its parent window.
 */
using System.Windows.Forms;

namespace mom10
{
    public static class CenterMessageBox
    {
        public static DialogResult Show(Form owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defButton)
        {
            return owner == null ? MessageBox.Show(text, caption, buttons, icon, defButton)
                                 : MessageBox.Show(owner, text, caption, buttons, icon, defButton);
        }
    }
}
