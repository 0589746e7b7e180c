/*
 * Declares, within the frmSystem form, an int-backed Tab enumeration and a parameterless delegate
 * type returning void.
 */
using System.Windows.Forms;

namespace mom10
{
    public partial class frmSystem
    {
        public enum Tab : int
        {
            /// <summary>
            /// None is the only negative value; the others run from 0 to 7.
            /// </summary>
            None = -1,
            Data = 0,
            Komoku = 1,
            Bank = 2,
            Emoney = 3,
            Card = 4,
            Hinmei = 5,
            Shop = 6,
            Any = 7
        }
        private delegate void ssHinmeiDelegate();
    }
}
