using System;
using System.IO;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Key filters for text boxes and checks of entered values. One instance: ReviToDWG_App.validator.
    /// </summary>
    public class InputValidator
    {
        // Characters a layer name cannot hold.
        const string invalidLayerChars = "<>/\\\":;?*|,=`";

        public void acceptLayerNameKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && invalidLayerChars.IndexOf(e.KeyChar) != -1) e.Handled = true;
        }

        public void acceptNumbersKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && !char.IsDigit(e.KeyChar)) e.Handled = true;
        }

        public void acceptValidFileNameKeyPress(object sender, KeyPressEventArgs e)
        {
            if (!char.IsControl(e.KeyChar) && (Array.IndexOf(Path.GetInvalidFileNameChars(), e.KeyChar) != -1 || "<>:\"/\\|?*".IndexOf(e.KeyChar) != -1)) e.Handled = true;
        }

        // A name that is a file name and a folder name (a configuration's row and folder): no separators.
        public void acceptValidFileAndDirectoryNameKeyPress(object sender, KeyPressEventArgs e)
        {
            acceptValidFileNameKeyPress(sender, e);
        }

        /// <summary>
        /// False, and the text of msgResKey appended as a line to errMsg, when text is empty.
        /// </summary>
        public bool checkEmptyText(string text, string msgResKey, ref string errMsg)
        {
            if (text != null && text.Trim().Length > 0) return true;
            errMsg += ReviToDWG_App.rm.GetString(msgResKey, ReviToDWG_App.curCulture) + "\n";
            return false;
        }

        /// <summary>
        /// False, and the text of msgResKey appended as a line to errMsg, when text is no integer in [min, max].
        /// </summary>
        public bool checkIntRange(string text, int min, int max, string msgResKey, ref string errMsg)
        {
            int val;
            if (int.TryParse(text, out val) && val >= min && val <= max) return true;
            errMsg += ReviToDWG_App.rm.GetString(msgResKey, ReviToDWG_App.curCulture) + "\n";
            return false;
        }
    }
}
