/*
 * Stand-in for the DevExpress editors' "Properties" objects (repository items) that the settings
 * dialog's designer code sets. Settings that WinForms can show are handed on to the owning control.
 * Written from the callers only.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : ISupportInitialize
    {
        /// <summary>
        /// Does nothing, unlike DevExpress, where BeginInit holds back updates until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public string NullText { get; set; }

        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        private readonly EditorButtonCollection buttons = new EditorButtonCollection();

        public EditorButtonCollection Buttons
        {
            get { return buttons; }
        }
    }

    public class RepositoryItemComboBox : RepositoryItemButtonEdit
    {
        private readonly ComboBox owner;

        public RepositoryItemComboBox(ComboBox owner)
        {
            this.owner = owner;
        }

        public DefaultBoolean AllowNullInput { get; set; }

        public ComboBox.ObjectCollection Items
        {
            get { return owner.Items; }
        }

        public int DropDownRows
        {
            get { return owner.MaxDropDownItems; }
            set { owner.MaxDropDownItems = value; }
        }

        public TextEditStyles TextEditStyle
        {
            get { return owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard; }
            set { owner.DropDownStyle = value == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }

        public bool UseMaskAsDisplayFormat { get; set; }
    }

    /// <summary>
    /// DisplayFormat, EditFormat and Mask are only held here and never reach the NumericUpDown,
    /// whereas DevExpress formats and masks the value with them.
    /// </summary>
    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        private readonly NumericUpDown owner;
        private readonly FormatInfo displayFormat = new FormatInfo();
        private readonly FormatInfo editFormat = new FormatInfo();
        private readonly MaskProperties mask = new MaskProperties();

        public RepositoryItemSpinEdit(NumericUpDown owner)
        {
            this.owner = owner;
        }

        public FormatInfo DisplayFormat
        {
            get { return displayFormat; }
        }

        public FormatInfo EditFormat
        {
            get { return editFormat; }
        }

        public MaskProperties Mask
        {
            get { return mask; }
        }

        public decimal Increment
        {
            get { return owner.Increment; }
            set { owner.Increment = value; }
        }

        public decimal MaxValue
        {
            get { return owner.Maximum; }
            set { owner.Maximum = value; }
        }

        /// <summary>
        /// False keeps the spin edit to whole numbers.
        /// </summary>
        public bool IsFloatValue
        {
            get { return owner.DecimalPlaces > 0; }
            set { owner.DecimalPlaces = value ? 2 : 0; }
        }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        private readonly AppearanceObject appearance = new AppearanceObject();
        private readonly RadioGroupItemCollection items;

        public RepositoryItemRadioGroup(RadioGroup owner)
        {
            items = new RadioGroupItemCollection(owner);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        /// <summary>
        /// BorderStyle, GlyphAlignment and Appearance are only stored, so WinForms draws the radio
        /// buttons without them, unlike DevExpress, which applies them.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }

        public HorzAlignment GlyphAlignment { get; set; }

        public RadioGroupItemCollection Items
        {
            get { return items; }
        }
    }
}
