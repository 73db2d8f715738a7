using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace RevitToDWG
{
    /// <summary>
    /// Edits the values of a context-list component: each value belongs to one value
    /// (ContextValues) of the component before it.
    /// </summary>
    public class ContextListValuesDlg : LayerStdListValuesDlg
    {
        public List<string> ContextValues;

        public ContextListValuesDlg(string component, DataTable values, int length)
            : base(component, component, values, length, true)
        {
        }

        protected override void OnLoad(EventArgs e)
        {
            ((DataGridViewComboBoxColumn)dgv.Columns[0]).Items.AddRange(ContextValues.ToArray());
            base.OnLoad(e);
        }
    }
}
