/*
 * Replaces a WinForms combo box's items with the source's elements. BeginUpdate and EndUpdate let
 * the control redraw once, and the finally block ends the update even if enumerating the source
 * throws.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace com.aldalin.neofiscaldriver.ApplicationCommons.XtraEditors
{
    public static class ComboBoxExtensions
    {
        /// <summary>Makes the items of the combo box those of the source.</summary>
        public static void SetDataSource<T>(this ComboBox comboBox, IEnumerable<T> source)
        {
            comboBox.BeginUpdate();
            try
            {
                comboBox.Items.Clear();
                comboBox.Items.AddRange(source.Cast<object>().ToArray());
            }
            finally
            {
                comboBox.EndUpdate();
            }
        }
    }
}
