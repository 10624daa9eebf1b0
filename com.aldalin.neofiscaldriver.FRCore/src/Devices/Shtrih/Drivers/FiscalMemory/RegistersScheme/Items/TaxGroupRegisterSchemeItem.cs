/*
 * Describes one entry of a fiscal memory register scheme that adds a tax group code of type
 * TaxGroupKind to what OperationTypeRegisterSchemeItem holds. It is a plain settable data holder.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items
{
    /// <summary>
    /// Налоговая группа записи в фискальной памяти
    /// </summary>
    public class TaxGroupRegisterSchemeItem : OperationTypeRegisterSchemeItem
    {
        #region Public properties

        /// <summary>
        /// Код налоговой группы
        /// </summary>
        public TaxGroupKind TaxGroup { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// The parameterless constructor leaves TaxGroup at its default value until a caller
        /// assigns it.
        /// </summary>
        public TaxGroupRegisterSchemeItem() { }

        #endregion
    }
}
