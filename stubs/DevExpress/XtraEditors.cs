/*
 * Stand-in for the DevExpress XtraEditors controls of the settings dialog: thin subclasses of the
 * WinForms controls with the members the dialog's code and designer code use. EditValue is the
 * edited value as DevExpress editors keep it; EnterMoveNextControl moves the focus on Enter.
 * Written from the callers only.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    internal static class EnterKey
    {
        public static void MoveNext(Control control, bool enabled, KeyEventArgs e)
        {
            if (enabled && e.KeyCode == Keys.Enter && control.Parent != null)
            {
                control.Parent.SelectNextControl(control, true, true, true, true);
                e.Handled = true;
            }
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        public new BorderStyles BorderStyle
        {
            get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default; }
            set { base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class SimpleButton : Button
    {
    }

    public class TextEdit : TextBox
    {
        /// <summary>
        /// NullText in these properties is never shown, while a DevExpress TextEdit draws it when
        /// the editor holds no value.
        /// </summary>
        private readonly RepositoryItemTextEdit properties = new RepositoryItemTextEdit();
        private ToolTip toolTip;

        public RepositoryItemTextEdit Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Returns the text, so a number set here reads back as a string, whereas a DevExpress
        /// TextEdit returns the value as it was set.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value); }
        }

        public bool EnterMoveNextControl { get; set; }

        public DefaultBoolean AllowHtmlTextInToolTip { get; set; }

        /// <summary>
        /// With HTML allowed the tags only format the text, so they are not shown.
        /// </summary>
        public string ToolTip
        {
            get { return toolTip == null ? null : toolTip.GetToolTip(this); }
            set
            {
                toolTip = toolTip ?? new ToolTip();
                toolTip.SetToolTip(this, AllowHtmlTextInToolTip == DefaultBoolean.True ? Regex.Replace(value ?? "", "<[^>]*>", "") : value);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            EnterKey.MoveNext(this, EnterMoveNextControl, e);
            base.OnKeyDown(e);
        }
    }

    public class ComboBoxEdit : ComboBox
    {
        private readonly RepositoryItemComboBox properties;
        private object editValue;

        public ComboBoxEdit()
        {
            properties = new RepositoryItemComboBox(this);
        }

        public RepositoryItemComboBox Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// Kept even when no item equals it (the designer sets it before the items are added);
        /// the item equal to it is selected.
        /// </summary>
        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                SelectedIndex = value == null ? -1 : Items.IndexOf(value);
            }
        }

        public bool EnterMoveNextControl { get; set; }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndex >= 0)
            {
                editValue = SelectedItem;
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            EnterKey.MoveNext(this, EnterMoveNextControl, e);
            base.OnKeyDown(e);
        }
    }

    public class SpinEdit : NumericUpDown
    {
        private readonly RepositoryItemSpinEdit properties;

        public SpinEdit()
        {
            properties = new RepositoryItemSpinEdit(this);
        }

        public RepositoryItemSpinEdit Properties
        {
            get { return properties; }
        }

        public object EditValue
        {
            get { return Value; }
            set { Value = Convert.ToDecimal(value); }
        }

        public bool EnterMoveNextControl { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            EnterKey.MoveNext(this, EnterMoveNextControl, e);
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// One radio button per item, one under the other; EditValue is the checked item's value.
    /// </summary>
    public class RadioGroup : Panel
    {
        private readonly RepositoryItemRadioGroup properties;
        private object editValue;

        public RadioGroup()
        {
            properties = new RepositoryItemRadioGroup(this);
        }

        public event EventHandler EditValueChanged;

        public RepositoryItemRadioGroup Properties
        {
            get { return properties; }
        }

        public object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value))
                {
                    return;
                }
                editValue = value;
                foreach (RadioButton button in Controls)
                {
                    button.Checked = Equals(((RadioGroupItem)button.Tag).Value, value);
                }
                EditValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool EnterMoveNextControl { get; set; }

        internal void AddButton(RadioGroupItem item)
        {
            var button = new RadioButton
            {
                Text = item.Description,
                Tag = item,
                AutoSize = true,
                Location = new Point(0, Controls.Count * 19)
            };
            button.CheckedChanged += (sender, e) =>
            {
                if (button.Checked)
                {
                    EditValue = item.Value;
                }
            };
            button.KeyDown += (sender, e) => EnterKey.MoveNext(this, EnterMoveNextControl, e);
            Controls.Add(button);
        }
    }
}
