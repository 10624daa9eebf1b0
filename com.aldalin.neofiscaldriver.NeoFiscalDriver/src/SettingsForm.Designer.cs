namespace com.aldalin.neofiscaldriver.NeoFiscalDriver.Forms
{
    partial class SettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pcMain = new DevExpress.XtraEditors.PanelControl();
            this.gcPaymentTypesMap = new DevExpress.XtraEditors.GroupControl();
            this.lcCreditPaymentTypeNumber = new DevExpress.XtraEditors.LabelControl();
            this.gcCashiers = new DevExpress.XtraEditors.GroupControl();
            this.teCashiersList = new DevExpress.XtraEditors.TextEdit();
            this.teCashiersDefault = new DevExpress.XtraEditors.TextEdit();
            this.lcCashiersList = new DevExpress.XtraEditors.LabelControl();
            this.lcCashiersDefault = new DevExpress.XtraEditors.LabelControl();
            this.gcProxy = new DevExpress.XtraEditors.GroupControl();
            this.pcProxyCustomHttp = new DevExpress.XtraEditors.PanelControl();
            this.seProxyCustomHttpPort = new DevExpress.XtraEditors.SpinEdit();
            this.lcProxyCustomHttpAddress = new DevExpress.XtraEditors.LabelControl();
            this.lcProxyCustomHttpPort = new DevExpress.XtraEditors.LabelControl();
            this.teProxyCustomHttpAddress = new DevExpress.XtraEditors.TextEdit();
            this.rgProxyType = new DevExpress.XtraEditors.RadioGroup();
            this.sbCancel = new DevExpress.XtraEditors.SimpleButton();
            this.sbOk = new DevExpress.XtraEditors.SimpleButton();
            this.gcDevice = new DevExpress.XtraEditors.GroupControl();
            this.tePrinterSettings = new DevExpress.XtraEditors.TextEdit();
            this.lePrinterSettings = new DevExpress.XtraEditors.LabelControl();
            this.cbeDeviceType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcDeviceType = new DevExpress.XtraEditors.LabelControl();
            this.lcDevicePassword = new DevExpress.XtraEditors.LabelControl();
            this.cbeDeviceBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcDeviceBaudRate = new DevExpress.XtraEditors.LabelControl();
            this.spDeviceReadTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcDeviceReadTimeout = new DevExpress.XtraEditors.LabelControl();
            this.cbeDeviceCOMName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcDeviceCOMName = new DevExpress.XtraEditors.LabelControl();
            this.teDevicePassword = new DevExpress.XtraEditors.TextEdit();
            this.gcHost = new DevExpress.XtraEditors.GroupControl();
            this.cbeEmulatorType = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcEmulatorType = new DevExpress.XtraEditors.LabelControl();
            this.cbeHostBaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcHostBaudRate = new DevExpress.XtraEditors.LabelControl();
            this.spHostReadTimeout = new DevExpress.XtraEditors.SpinEdit();
            this.lcHostReadTimeout = new DevExpress.XtraEditors.LabelControl();
            this.cbeHostCOMName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lcHostCOMName = new DevExpress.XtraEditors.LabelControl();
            this.lcTarePaymentTypeNumber = new DevExpress.XtraEditors.LabelControl();
            this.lcCardPaymentTypeNumber = new DevExpress.XtraEditors.LabelControl();
            this.cbeCreditPaymentTypeNumber = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbeTarePaymentTypeNumber = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbeCardPaymentTypeNumber = new DevExpress.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).BeginInit();
            this.pcMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcPaymentTypesMap)).BeginInit();
            this.gcPaymentTypesMap.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcCashiers)).BeginInit();
            this.gcCashiers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teCashiersList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teCashiersDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcProxy)).BeginInit();
            this.gcProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcProxyCustomHttp)).BeginInit();
            this.pcProxyCustomHttp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seProxyCustomHttpPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyCustomHttpAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgProxyType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcDevice)).BeginInit();
            this.gcDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tePrinterSettings.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceReadTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceCOMName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDevicePassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcHost)).BeginInit();
            this.gcHost.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeEmulatorType.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostBaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostReadTimeout.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostCOMName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeCreditPaymentTypeNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeTarePaymentTypeNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeCardPaymentTypeNumber.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // pcMain
            // 
            this.pcMain.Controls.Add(this.gcPaymentTypesMap);
            this.pcMain.Controls.Add(this.gcCashiers);
            this.pcMain.Controls.Add(this.gcProxy);
            this.pcMain.Controls.Add(this.sbCancel);
            this.pcMain.Controls.Add(this.sbOk);
            this.pcMain.Controls.Add(this.gcDevice);
            this.pcMain.Controls.Add(this.gcHost);
            this.pcMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcMain.Location = new System.Drawing.Point(0, 0);
            this.pcMain.Name = "pcMain";
            this.pcMain.Size = new System.Drawing.Size(804, 429);
            this.pcMain.TabIndex = 0;
            // 
            // gcPaymentTypesMap
            // 
            this.gcPaymentTypesMap.Controls.Add(this.cbeCardPaymentTypeNumber);
            this.gcPaymentTypesMap.Controls.Add(this.cbeTarePaymentTypeNumber);
            this.gcPaymentTypesMap.Controls.Add(this.cbeCreditPaymentTypeNumber);
            this.gcPaymentTypesMap.Controls.Add(this.lcCardPaymentTypeNumber);
            this.gcPaymentTypesMap.Controls.Add(this.lcTarePaymentTypeNumber);
            this.gcPaymentTypesMap.Controls.Add(this.lcCreditPaymentTypeNumber);
            this.gcPaymentTypesMap.Location = new System.Drawing.Point(5, 342);
            this.gcPaymentTypesMap.Name = "gcPaymentTypesMap";
            this.gcPaymentTypesMap.Size = new System.Drawing.Size(793, 52);
            this.gcPaymentTypesMap.TabIndex = 4;
            this.gcPaymentTypesMap.Text = "Сопоставление номеров типов оплат с типами оплат программного фискализатора";
            // 
            // lcCreditPaymentTypeNumber
            // 
            this.lcCreditPaymentTypeNumber.Location = new System.Drawing.Point(12, 27);
            this.lcCreditPaymentTypeNumber.Name = "lcCreditPaymentTypeNumber";
            this.lcCreditPaymentTypeNumber.Size = new System.Drawing.Size(42, 13);
            this.lcCreditPaymentTypeNumber.TabIndex = 0;
            this.lcCreditPaymentTypeNumber.Text = "Кредит:";
            // 
            // gcCashiers
            // 
            this.gcCashiers.Controls.Add(this.teCashiersList);
            this.gcCashiers.Controls.Add(this.teCashiersDefault);
            this.gcCashiers.Controls.Add(this.lcCashiersList);
            this.gcCashiers.Controls.Add(this.lcCashiersDefault);
            this.gcCashiers.Location = new System.Drawing.Point(5, 260);
            this.gcCashiers.Name = "gcCashiers";
            this.gcCashiers.Size = new System.Drawing.Size(793, 76);
            this.gcCashiers.TabIndex = 3;
            this.gcCashiers.Text = "Идентификаторы кассиров";
            // 
            // teCashiersList
            // 
            this.teCashiersList.AllowHtmlTextInToolTip = DevExpress.Utils.DefaultBoolean.True;
            this.teCashiersList.EnterMoveNextControl = true;
            this.teCashiersList.Location = new System.Drawing.Point(95, 24);
            this.teCashiersList.Name = "teCashiersList";
            this.teCashiersList.Size = new System.Drawing.Size(686, 20);
            this.teCashiersList.TabIndex = 1;
            this.teCashiersList.ToolTip = "Данное поле заполняется по следующим правилам:\r\n<b>[номер учетной записи]:[идентификатор кассира]|[номер учетной записи]:[идентификатор кассира]|...</b>";
            // 
            // teCashiersDefault
            // 
            this.teCashiersDefault.EnterMoveNextControl = true;
            this.teCashiersDefault.Location = new System.Drawing.Point(95, 50);
            this.teCashiersDefault.Name = "teCashiersDefault";
            this.teCashiersDefault.Size = new System.Drawing.Size(686, 20);
            this.teCashiersDefault.TabIndex = 3;
            // 
            // lcCashiersList
            // 
            this.lcCashiersList.Location = new System.Drawing.Point(49, 27);
            this.lcCashiersList.Name = "lcCashiersList";
            this.lcCashiersList.Size = new System.Drawing.Size(40, 13);
            this.lcCashiersList.TabIndex = 0;
            this.lcCashiersList.Text = "Список:";
            // 
            // lcCashiersDefault
            // 
            this.lcCashiersDefault.Location = new System.Drawing.Point(12, 53);
            this.lcCashiersDefault.Name = "lcCashiersDefault";
            this.lcCashiersDefault.Size = new System.Drawing.Size(77, 13);
            this.lcCashiersDefault.TabIndex = 2;
            this.lcCashiersDefault.Text = "По умолчанию:";
            // 
            // gcProxy
            // 
            this.gcProxy.Controls.Add(this.pcProxyCustomHttp);
            this.gcProxy.Controls.Add(this.rgProxyType);
            this.gcProxy.Location = new System.Drawing.Point(6, 143);
            this.gcProxy.Name = "gcProxy";
            this.gcProxy.Size = new System.Drawing.Size(793, 111);
            this.gcProxy.TabIndex = 2;
            this.gcProxy.Text = "Прокси";
            // 
            // pcProxyCustomHttp
            // 
            this.pcProxyCustomHttp.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pcProxyCustomHttp.Controls.Add(this.seProxyCustomHttpPort);
            this.pcProxyCustomHttp.Controls.Add(this.lcProxyCustomHttpAddress);
            this.pcProxyCustomHttp.Controls.Add(this.lcProxyCustomHttpPort);
            this.pcProxyCustomHttp.Controls.Add(this.teProxyCustomHttpAddress);
            this.pcProxyCustomHttp.Location = new System.Drawing.Point(11, 86);
            this.pcProxyCustomHttp.Name = "pcProxyCustomHttp";
            this.pcProxyCustomHttp.Size = new System.Drawing.Size(769, 20);
            this.pcProxyCustomHttp.TabIndex = 1;
            // 
            // seProxyCustomHttpPort
            // 
            this.seProxyCustomHttpPort.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.seProxyCustomHttpPort.EnterMoveNextControl = true;
            this.seProxyCustomHttpPort.Location = new System.Drawing.Point(689, 0);
            this.seProxyCustomHttpPort.Name = "seProxyCustomHttpPort";
            this.seProxyCustomHttpPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.seProxyCustomHttpPort.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.seProxyCustomHttpPort.Properties.IsFloatValue = false;
            this.seProxyCustomHttpPort.Properties.Mask.EditMask = "f0";
            this.seProxyCustomHttpPort.Properties.Mask.UseMaskAsDisplayFormat = true;
            this.seProxyCustomHttpPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.seProxyCustomHttpPort.Properties.NullText = "значение не указано";
            this.seProxyCustomHttpPort.Size = new System.Drawing.Size(80, 20);
            this.seProxyCustomHttpPort.TabIndex = 3;
            // 
            // lcProxyCustomHttpAddress
            // 
            this.lcProxyCustomHttpAddress.Location = new System.Drawing.Point(25, 3);
            this.lcProxyCustomHttpAddress.Name = "lcProxyCustomHttpAddress";
            this.lcProxyCustomHttpAddress.Size = new System.Drawing.Size(29, 13);
            this.lcProxyCustomHttpAddress.TabIndex = 0;
            this.lcProxyCustomHttpAddress.Text = "HTTP:";
            // 
            // lcProxyCustomHttpPort
            // 
            this.lcProxyCustomHttpPort.Location = new System.Drawing.Point(654, 3);
            this.lcProxyCustomHttpPort.Name = "lcProxyCustomHttpPort";
            this.lcProxyCustomHttpPort.Size = new System.Drawing.Size(29, 13);
            this.lcProxyCustomHttpPort.TabIndex = 2;
            this.lcProxyCustomHttpPort.Text = "Порт:";
            // 
            // teProxyCustomHttpAddress
            // 
            this.teProxyCustomHttpAddress.EnterMoveNextControl = true;
            this.teProxyCustomHttpAddress.Location = new System.Drawing.Point(60, 0);
            this.teProxyCustomHttpAddress.Name = "teProxyCustomHttpAddress";
            this.teProxyCustomHttpAddress.Size = new System.Drawing.Size(576, 20);
            this.teProxyCustomHttpAddress.TabIndex = 1;
            // 
            // rgProxyType
            // 
            this.rgProxyType.EnterMoveNextControl = true;
            this.rgProxyType.Location = new System.Drawing.Point(11, 24);
            this.rgProxyType.Name = "rgProxyType";
            this.rgProxyType.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.rgProxyType.Properties.Appearance.Options.UseBackColor = true;
            this.rgProxyType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.rgProxyType.Properties.GlyphAlignment = DevExpress.Utils.HorzAlignment.Default;
            this.rgProxyType.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem("NONE", "Отсутствует"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("DEFAULT", "Использовать системные настройки"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem("CUSTOM", "Ручная настрока сервиса")});
            this.rgProxyType.Size = new System.Drawing.Size(594, 59);
            this.rgProxyType.TabIndex = 0;
            this.rgProxyType.EditValueChanged += new System.EventHandler(this.rgProxyType_EditValueChanged);
            // 
            // sbCancel
            // 
            this.sbCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.sbCancel.Location = new System.Drawing.Point(706, 400);
            this.sbCancel.Name = "sbCancel";
            this.sbCancel.Size = new System.Drawing.Size(80, 23);
            this.sbCancel.TabIndex = 6;
            this.sbCancel.Text = "Отмена";
            this.sbCancel.Click += new System.EventHandler(this.sbCancel_Click);
            // 
            // sbOk
            // 
            this.sbOk.Location = new System.Drawing.Point(620, 400);
            this.sbOk.Name = "sbOk";
            this.sbOk.Size = new System.Drawing.Size(80, 23);
            this.sbOk.TabIndex = 5;
            this.sbOk.Text = "Сохранить";
            this.sbOk.Click += new System.EventHandler(this.sbOk_Click);
            // 
            // gcDevice
            // 
            this.gcDevice.Controls.Add(this.tePrinterSettings);
            this.gcDevice.Controls.Add(this.lePrinterSettings);
            this.gcDevice.Controls.Add(this.cbeDeviceType);
            this.gcDevice.Controls.Add(this.lcDeviceType);
            this.gcDevice.Controls.Add(this.lcDevicePassword);
            this.gcDevice.Controls.Add(this.cbeDeviceBaudRate);
            this.gcDevice.Controls.Add(this.lcDeviceBaudRate);
            this.gcDevice.Controls.Add(this.spDeviceReadTimeout);
            this.gcDevice.Controls.Add(this.lcDeviceReadTimeout);
            this.gcDevice.Controls.Add(this.cbeDeviceCOMName);
            this.gcDevice.Controls.Add(this.lcDeviceCOMName);
            this.gcDevice.Controls.Add(this.teDevicePassword);
            this.gcDevice.Location = new System.Drawing.Point(5, 61);
            this.gcDevice.Name = "gcDevice";
            this.gcDevice.Size = new System.Drawing.Size(793, 76);
            this.gcDevice.TabIndex = 1;
            this.gcDevice.Text = "Подключение к устройству";
            // 
            // tePrinterSettings
            // 
            this.tePrinterSettings.EditValue = "";
            this.tePrinterSettings.Location = new System.Drawing.Point(169, 50);
            this.tePrinterSettings.Name = "tePrinterSettings";
            this.tePrinterSettings.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.tePrinterSettings.Properties.NullText = "значение не указано";
            this.tePrinterSettings.Size = new System.Drawing.Size(612, 20);
            this.tePrinterSettings.TabIndex = 11;
            // 
            // lePrinterSettings
            // 
            this.lePrinterSettings.Location = new System.Drawing.Point(12, 53);
            this.lePrinterSettings.Name = "lePrinterSettings";
            this.lePrinterSettings.Size = new System.Drawing.Size(151, 13);
            this.lePrinterSettings.TabIndex = 10;
            this.lePrinterSettings.Text = "Дополнительные параметры:";
            // 
            // cbeDeviceType
            // 
            this.cbeDeviceType.EditValue = "";
            this.cbeDeviceType.EnterMoveNextControl = true;
            this.cbeDeviceType.Location = new System.Drawing.Point(101, 24);
            this.cbeDeviceType.Name = "cbeDeviceType";
            this.cbeDeviceType.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeDeviceType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeDeviceType.Properties.NullText = "значение не указано";
            this.cbeDeviceType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeDeviceType.Size = new System.Drawing.Size(80, 20);
            this.cbeDeviceType.TabIndex = 1;
            // 
            // lcDeviceType
            // 
            this.lcDeviceType.Location = new System.Drawing.Point(12, 27);
            this.lcDeviceType.Name = "lcDeviceType";
            this.lcDeviceType.Size = new System.Drawing.Size(83, 13);
            this.lcDeviceType.TabIndex = 0;
            this.lcDeviceType.Text = "Тип устройства:";
            // 
            // lcDevicePassword
            // 
            this.lcDevicePassword.Location = new System.Drawing.Point(654, 27);
            this.lcDevicePassword.Name = "lcDevicePassword";
            this.lcDevicePassword.Size = new System.Drawing.Size(41, 13);
            this.lcDevicePassword.TabIndex = 8;
            this.lcDevicePassword.Text = "Пароль:";
            // 
            // cbeDeviceBaudRate
            // 
            this.cbeDeviceBaudRate.EditValue = "";
            this.cbeDeviceBaudRate.EnterMoveNextControl = true;
            this.cbeDeviceBaudRate.Location = new System.Drawing.Point(391, 24);
            this.cbeDeviceBaudRate.Name = "cbeDeviceBaudRate";
            this.cbeDeviceBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeDeviceBaudRate.Properties.NullText = "значение не указано";
            this.cbeDeviceBaudRate.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeDeviceBaudRate.Size = new System.Drawing.Size(80, 20);
            this.cbeDeviceBaudRate.TabIndex = 5;
            // 
            // lcDeviceBaudRate
            // 
            this.lcDeviceBaudRate.Location = new System.Drawing.Point(333, 27);
            this.lcDeviceBaudRate.Name = "lcDeviceBaudRate";
            this.lcDeviceBaudRate.Size = new System.Drawing.Size(52, 13);
            this.lcDeviceBaudRate.TabIndex = 4;
            this.lcDeviceBaudRate.Text = "Скорость:";
            // 
            // spDeviceReadTimeout
            // 
            this.spDeviceReadTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spDeviceReadTimeout.EnterMoveNextControl = true;
            this.spDeviceReadTimeout.Location = new System.Drawing.Point(568, 24);
            this.spDeviceReadTimeout.Name = "spDeviceReadTimeout";
            this.spDeviceReadTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spDeviceReadTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spDeviceReadTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceReadTimeout.Properties.EditFormat.FormatString = "N00";
            this.spDeviceReadTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spDeviceReadTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spDeviceReadTimeout.Properties.IsFloatValue = false;
            this.spDeviceReadTimeout.Properties.Mask.EditMask = "N00";
            this.spDeviceReadTimeout.Properties.MaxValue = new decimal(new int[] {
            105000,
            0,
            0,
            0});
            this.spDeviceReadTimeout.Properties.NullText = "значение не указано";
            this.spDeviceReadTimeout.Size = new System.Drawing.Size(80, 20);
            this.spDeviceReadTimeout.TabIndex = 7;
            // 
            // lcDeviceReadTimeout
            // 
            this.lcDeviceReadTimeout.Location = new System.Drawing.Point(477, 27);
            this.lcDeviceReadTimeout.Name = "lcDeviceReadTimeout";
            this.lcDeviceReadTimeout.Size = new System.Drawing.Size(85, 13);
            this.lcDeviceReadTimeout.TabIndex = 6;
            this.lcDeviceReadTimeout.Text = "Таймаут чтения:";
            // 
            // cbeDeviceCOMName
            // 
            this.cbeDeviceCOMName.EditValue = "";
            this.cbeDeviceCOMName.EnterMoveNextControl = true;
            this.cbeDeviceCOMName.Location = new System.Drawing.Point(247, 24);
            this.cbeDeviceCOMName.Name = "cbeDeviceCOMName";
            this.cbeDeviceCOMName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeDeviceCOMName.Properties.NullText = "значение не указано";
            this.cbeDeviceCOMName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeDeviceCOMName.Size = new System.Drawing.Size(80, 20);
            this.cbeDeviceCOMName.TabIndex = 3;
            // 
            // lcDeviceCOMName
            // 
            this.lcDeviceCOMName.Location = new System.Drawing.Point(187, 27);
            this.lcDeviceCOMName.Name = "lcDeviceCOMName";
            this.lcDeviceCOMName.Size = new System.Drawing.Size(54, 13);
            this.lcDeviceCOMName.TabIndex = 2;
            this.lcDeviceCOMName.Text = "COM порт:";
            // 
            // teDevicePassword
            // 
            this.teDevicePassword.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.teDevicePassword.Location = new System.Drawing.Point(701, 24);
            this.teDevicePassword.Name = "teDevicePassword";
            this.teDevicePassword.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Buffered;
            this.teDevicePassword.Properties.NullText = "значение не указано";
            this.teDevicePassword.Size = new System.Drawing.Size(80, 20);
            this.teDevicePassword.TabIndex = 9;
            // 
            // gcHost
            // 
            this.gcHost.Controls.Add(this.cbeEmulatorType);
            this.gcHost.Controls.Add(this.lcEmulatorType);
            this.gcHost.Controls.Add(this.cbeHostBaudRate);
            this.gcHost.Controls.Add(this.lcHostBaudRate);
            this.gcHost.Controls.Add(this.spHostReadTimeout);
            this.gcHost.Controls.Add(this.lcHostReadTimeout);
            this.gcHost.Controls.Add(this.cbeHostCOMName);
            this.gcHost.Controls.Add(this.lcHostCOMName);
            this.gcHost.Location = new System.Drawing.Point(5, 5);
            this.gcHost.Name = "gcHost";
            this.gcHost.Size = new System.Drawing.Size(793, 50);
            this.gcHost.TabIndex = 0;
            this.gcHost.Text = "Подключение к хосту";
            // 
            // cbeEmulatorType
            // 
            this.cbeEmulatorType.EditValue = "";
            this.cbeEmulatorType.EnterMoveNextControl = true;
            this.cbeEmulatorType.Location = new System.Drawing.Point(101, 24);
            this.cbeEmulatorType.Name = "cbeEmulatorType";
            this.cbeEmulatorType.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeEmulatorType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeEmulatorType.Properties.NullText = "значение не указано";
            this.cbeEmulatorType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeEmulatorType.Size = new System.Drawing.Size(80, 20);
            this.cbeEmulatorType.TabIndex = 1;
            // 
            // lcEmulatorType
            // 
            this.lcEmulatorType.Location = new System.Drawing.Point(12, 27);
            this.lcEmulatorType.Name = "lcEmulatorType";
            this.lcEmulatorType.Size = new System.Drawing.Size(83, 13);
            this.lcEmulatorType.TabIndex = 0;
            this.lcEmulatorType.Text = "Тип устройства:";
            // 
            // cbeHostBaudRate
            // 
            this.cbeHostBaudRate.EditValue = "";
            this.cbeHostBaudRate.EnterMoveNextControl = true;
            this.cbeHostBaudRate.Location = new System.Drawing.Point(391, 24);
            this.cbeHostBaudRate.Name = "cbeHostBaudRate";
            this.cbeHostBaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeHostBaudRate.Properties.NullText = "значение не указано";
            this.cbeHostBaudRate.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeHostBaudRate.Size = new System.Drawing.Size(80, 20);
            this.cbeHostBaudRate.TabIndex = 5;
            // 
            // lcHostBaudRate
            // 
            this.lcHostBaudRate.Location = new System.Drawing.Point(333, 27);
            this.lcHostBaudRate.Name = "lcHostBaudRate";
            this.lcHostBaudRate.Size = new System.Drawing.Size(52, 13);
            this.lcHostBaudRate.TabIndex = 4;
            this.lcHostBaudRate.Text = "Скорость:";
            // 
            // spHostReadTimeout
            // 
            this.spHostReadTimeout.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.spHostReadTimeout.EnterMoveNextControl = true;
            this.spHostReadTimeout.Location = new System.Drawing.Point(568, 24);
            this.spHostReadTimeout.Name = "spHostReadTimeout";
            this.spHostReadTimeout.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spHostReadTimeout.Properties.DisplayFormat.FormatString = "N00";
            this.spHostReadTimeout.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostReadTimeout.Properties.EditFormat.FormatString = "N00";
            this.spHostReadTimeout.Properties.EditFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.spHostReadTimeout.Properties.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.spHostReadTimeout.Properties.IsFloatValue = false;
            this.spHostReadTimeout.Properties.Mask.EditMask = "N00";
            this.spHostReadTimeout.Properties.MaxValue = new decimal(new int[] {
            105000,
            0,
            0,
            0});
            this.spHostReadTimeout.Properties.NullText = "значение не указано";
            this.spHostReadTimeout.Size = new System.Drawing.Size(80, 20);
            this.spHostReadTimeout.TabIndex = 7;
            // 
            // lcHostReadTimeout
            // 
            this.lcHostReadTimeout.Location = new System.Drawing.Point(477, 27);
            this.lcHostReadTimeout.Name = "lcHostReadTimeout";
            this.lcHostReadTimeout.Size = new System.Drawing.Size(85, 13);
            this.lcHostReadTimeout.TabIndex = 6;
            this.lcHostReadTimeout.Text = "Таймаут чтения:";
            // 
            // cbeHostCOMName
            // 
            this.cbeHostCOMName.EditValue = "";
            this.cbeHostCOMName.EnterMoveNextControl = true;
            this.cbeHostCOMName.Location = new System.Drawing.Point(247, 24);
            this.cbeHostCOMName.Name = "cbeHostCOMName";
            this.cbeHostCOMName.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeHostCOMName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeHostCOMName.Properties.NullText = "значение не указано";
            this.cbeHostCOMName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeHostCOMName.Size = new System.Drawing.Size(80, 20);
            this.cbeHostCOMName.TabIndex = 3;
            // 
            // lcHostCOMName
            // 
            this.lcHostCOMName.Location = new System.Drawing.Point(187, 27);
            this.lcHostCOMName.Name = "lcHostCOMName";
            this.lcHostCOMName.Size = new System.Drawing.Size(54, 13);
            this.lcHostCOMName.TabIndex = 2;
            this.lcHostCOMName.Text = "COM порт:";
            // 
            // lcTarePaymentTypeNumber
            // 
            this.lcTarePaymentTypeNumber.Location = new System.Drawing.Point(146, 27);
            this.lcTarePaymentTypeNumber.Name = "lcTarePaymentTypeNumber";
            this.lcTarePaymentTypeNumber.Size = new System.Drawing.Size(28, 13);
            this.lcTarePaymentTypeNumber.TabIndex = 2;
            this.lcTarePaymentTypeNumber.Text = "Тара:";
            // 
            // lcCardPaymentTypeNumber
            // 
            this.lcCardPaymentTypeNumber.Location = new System.Drawing.Point(266, 27);
            this.lcCardPaymentTypeNumber.Name = "lcCardPaymentTypeNumber";
            this.lcCardPaymentTypeNumber.Size = new System.Drawing.Size(66, 13);
            this.lcCardPaymentTypeNumber.TabIndex = 4;
            this.lcCardPaymentTypeNumber.Text = "Плат. карта:";
            // 
            // cbeCreditPaymentTypeNumber
            // 
            this.cbeCreditPaymentTypeNumber.EditValue = "2";
            this.cbeCreditPaymentTypeNumber.EnterMoveNextControl = true;
            this.cbeCreditPaymentTypeNumber.Location = new System.Drawing.Point(60, 24);
            this.cbeCreditPaymentTypeNumber.Name = "cbeCreditPaymentTypeNumber";
            this.cbeCreditPaymentTypeNumber.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeCreditPaymentTypeNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeCreditPaymentTypeNumber.Properties.DropDownRows = 3;
            this.cbeCreditPaymentTypeNumber.Properties.Items.AddRange(new object[] {
            "2",
            "3",
            "4"});
            this.cbeCreditPaymentTypeNumber.Properties.NullText = "значение не указано";
            this.cbeCreditPaymentTypeNumber.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeCreditPaymentTypeNumber.Size = new System.Drawing.Size(80, 20);
            this.cbeCreditPaymentTypeNumber.TabIndex = 1;
            // 
            // cbeTarePaymentTypeNumber
            // 
            this.cbeTarePaymentTypeNumber.EditValue = "3";
            this.cbeTarePaymentTypeNumber.EnterMoveNextControl = true;
            this.cbeTarePaymentTypeNumber.Location = new System.Drawing.Point(180, 24);
            this.cbeTarePaymentTypeNumber.Name = "cbeTarePaymentTypeNumber";
            this.cbeTarePaymentTypeNumber.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeTarePaymentTypeNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeTarePaymentTypeNumber.Properties.DropDownRows = 3;
            this.cbeTarePaymentTypeNumber.Properties.Items.AddRange(new object[] {
            "2",
            "3",
            "4"});
            this.cbeTarePaymentTypeNumber.Properties.NullText = "значение не указано";
            this.cbeTarePaymentTypeNumber.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeTarePaymentTypeNumber.Size = new System.Drawing.Size(80, 20);
            this.cbeTarePaymentTypeNumber.TabIndex = 3;
            // 
            // cbeCardPaymentTypeNumber
            // 
            this.cbeCardPaymentTypeNumber.EditValue = "4";
            this.cbeCardPaymentTypeNumber.EnterMoveNextControl = true;
            this.cbeCardPaymentTypeNumber.Location = new System.Drawing.Point(338, 24);
            this.cbeCardPaymentTypeNumber.Name = "cbeCardPaymentTypeNumber";
            this.cbeCardPaymentTypeNumber.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            this.cbeCardPaymentTypeNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbeCardPaymentTypeNumber.Properties.DropDownRows = 3;
            this.cbeCardPaymentTypeNumber.Properties.Items.AddRange(new object[] {
            "2",
            "3",
            "4"});
            this.cbeCardPaymentTypeNumber.Properties.NullText = "значение не указано";
            this.cbeCardPaymentTypeNumber.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbeCardPaymentTypeNumber.Size = new System.Drawing.Size(80, 20);
            this.cbeCardPaymentTypeNumber.TabIndex = 5;
            // 
            // SettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.sbCancel;
            this.ClientSize = new System.Drawing.Size(804, 429);
            this.Controls.Add(this.pcMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = global::com.aldalin.neofiscaldriver.NeoFiscalDriver.Properties.Resources.DefaultIcon;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NeoFiscalDriver - Настройки приложения";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.SettingsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pcMain)).EndInit();
            this.pcMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gcPaymentTypesMap)).EndInit();
            this.gcPaymentTypesMap.ResumeLayout(false);
            this.gcPaymentTypesMap.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gcCashiers)).EndInit();
            this.gcCashiers.ResumeLayout(false);
            this.gcCashiers.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.teCashiersList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teCashiersDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcProxy)).EndInit();
            this.gcProxy.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcProxyCustomHttp)).EndInit();
            this.pcProxyCustomHttp.ResumeLayout(false);
            this.pcProxyCustomHttp.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.seProxyCustomHttpPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teProxyCustomHttpAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgProxyType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcDevice)).EndInit();
            this.gcDevice.ResumeLayout(false);
            this.gcDevice.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tePrinterSettings.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spDeviceReadTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeDeviceCOMName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.teDevicePassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gcHost)).EndInit();
            this.gcHost.ResumeLayout(false);
            this.gcHost.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbeEmulatorType.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostBaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.spHostReadTimeout.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeHostCOMName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeCreditPaymentTypeNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeTarePaymentTypeNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbeCardPaymentTypeNumber.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl pcMain;
        private DevExpress.XtraEditors.SimpleButton sbCancel;
        private DevExpress.XtraEditors.SimpleButton sbOk;
        private DevExpress.XtraEditors.GroupControl gcDevice;
        private DevExpress.XtraEditors.ComboBoxEdit cbeDeviceBaudRate;
        private DevExpress.XtraEditors.LabelControl lcDeviceBaudRate;
        private DevExpress.XtraEditors.SpinEdit spDeviceReadTimeout;
        private DevExpress.XtraEditors.LabelControl lcDeviceReadTimeout;
        private DevExpress.XtraEditors.ComboBoxEdit cbeDeviceCOMName;
        private DevExpress.XtraEditors.LabelControl lcDeviceCOMName;
        private DevExpress.XtraEditors.GroupControl gcHost;
        private DevExpress.XtraEditors.ComboBoxEdit cbeHostBaudRate;
        private DevExpress.XtraEditors.LabelControl lcHostBaudRate;
        private DevExpress.XtraEditors.SpinEdit spHostReadTimeout;
        private DevExpress.XtraEditors.LabelControl lcHostReadTimeout;
        private DevExpress.XtraEditors.ComboBoxEdit cbeHostCOMName;
        private DevExpress.XtraEditors.LabelControl lcHostCOMName;
        private DevExpress.XtraEditors.LabelControl lcDevicePassword;
        private DevExpress.XtraEditors.GroupControl gcProxy;
        private DevExpress.XtraEditors.LabelControl lcProxyCustomHttpAddress;
        private DevExpress.XtraEditors.LabelControl lcProxyCustomHttpPort;
        private DevExpress.XtraEditors.RadioGroup rgProxyType;
        private DevExpress.XtraEditors.PanelControl pcProxyCustomHttp;
        private DevExpress.XtraEditors.TextEdit teProxyCustomHttpAddress;
        private DevExpress.XtraEditors.SpinEdit seProxyCustomHttpPort;
        private DevExpress.XtraEditors.GroupControl gcCashiers;
        private DevExpress.XtraEditors.LabelControl lcCashiersDefault;
        private DevExpress.XtraEditors.LabelControl lcCashiersList;
        private DevExpress.XtraEditors.TextEdit teCashiersList;
        private DevExpress.XtraEditors.TextEdit teCashiersDefault;
        private DevExpress.XtraEditors.TextEdit teDevicePassword;
        private DevExpress.XtraEditors.ComboBoxEdit cbeEmulatorType;
        private DevExpress.XtraEditors.LabelControl lcEmulatorType;
        private DevExpress.XtraEditors.ComboBoxEdit cbeDeviceType;
        private DevExpress.XtraEditors.LabelControl lcDeviceType;
        private DevExpress.XtraEditors.TextEdit tePrinterSettings;
        private DevExpress.XtraEditors.LabelControl lePrinterSettings;
        private DevExpress.XtraEditors.GroupControl gcPaymentTypesMap;
        private DevExpress.XtraEditors.LabelControl lcCreditPaymentTypeNumber;
        private DevExpress.XtraEditors.LabelControl lcCardPaymentTypeNumber;
        private DevExpress.XtraEditors.LabelControl lcTarePaymentTypeNumber;
        private DevExpress.XtraEditors.ComboBoxEdit cbeCardPaymentTypeNumber;
        private DevExpress.XtraEditors.ComboBoxEdit cbeTarePaymentTypeNumber;
        private DevExpress.XtraEditors.ComboBoxEdit cbeCreditPaymentTypeNumber;
    }
}
