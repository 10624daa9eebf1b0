using System.Collections.Generic;
using System.ServiceModel;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.CommandResults;
using com.aldalin.neofiscaldriver.FRServiceContracts.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRServiceContracts.Classes
{
    [ServiceContract]
    [ServiceKnownType(typeof(PaperCutType))]
    public interface IFRService
    {
        /// <summary>
        /// Проверяет, выполнена ли инициализация
        /// </summary>
        [OperationContract]
        bool IsInitialized();

        /// <summary>
        /// Выполняет инициализацию
        /// </summary>
        /// <param name="token">Уникальный идентификатор клиентского приложения</param>
        /// <returns>Результат выполнения инициализации</returns>
        [OperationContract]
        InitializationResponse Initialize(string token);

        /// <summary>
        /// Подтверждает инициализацию
        /// </summary>
        /// <param name="token">Уникальный идентификатор клиентского приложения</param>
        [OperationContract]
        bool ConfirmInitialization(string token);

        /// <summary>
        /// Чтение настройки
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <param name="setting">Настройка</param>
        [OperationContract]
        CommandResult<object> GetSetting(int password, Setting setting);

        /// <summary>
        /// Установка настройки
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <param name="setting">Настройка</param>
        /// <param name="value">Значение</param>
        [OperationContract]
        CommandResult SetSetting(int password, Setting setting, object value);

        /// <summary>
        /// Чтение клише
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <returns>Команда выполнена успешно/Код ошибки и её описание/Текст клише</returns>
        [OperationContract]
        CommandResult<string> GetClicheText(int password);

        /// <summary>
        /// Установка клише
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <param name="value">Текст клише</param>
        /// <returns>Команда выполнена успешно/Код ошибки и её описание</returns>
        [OperationContract]
        CommandResult SetClicheText(int password, string value);

        /// <summary>
        /// Чтение текста рекламы
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <returns>Команда выполнена успешно/Код ошибки и её описание/Текст рекламы</returns>
        [OperationContract]
        CommandResult<string> GetAdvertisementText(int password);

        /// <summary>
        /// Установка рекламы
        /// </summary>
        /// <param name="password">Пароль</param>
        /// <param name="value">Рекламный текст</param>
        /// <returns>Команда выполнена успешно/Код ошибки и её описание</returns>
        [OperationContract]
        CommandResult SetAdvertisementText(int password, string value);

        /// <summary>
        /// Считывание параметров типов оплаты
        /// </summary>
        [OperationContract]
        CommandResult<PaymentTypeParameters> GetPaymentTypeParameters(int password, PaymentType paymentType);

        /// <summary>
        /// Установка параметров типов оплаты
        /// </summary>
        [OperationContract]
        CommandResult SetPaymentTypeParameters(int password, PaymentType paymentType, string printableName);

        /// <summary>
        /// Считывание параметров группы налогов
        /// </summary>
        [OperationContract]
        CommandResult<TaxGroupParameters> GetTaxGroupParameters(int password, TaxGroup taxGroup);

        /// <summary>
        /// Установка параметров группы налогов
        /// </summary>
        [OperationContract]
        CommandResult SetTaxGroupParameters(int password, TaxGroup taxGroup, decimal percent, string printableName);

        /// <summary>
        /// Чтение параметров данных секции
        /// </summary>
        [OperationContract]
        CommandResult<SectionParameters> GetSectionParameters(int password, byte sectionNumber);

        /// <summary>
        /// Запись параметров данных секции
        /// </summary>
        [OperationContract]
        CommandResult SetSectionParameters(int password, byte sectionNumber, string printableName);

        /// <summary>
        /// Чтение текущего состояния ККТ
        /// </summary>
        [OperationContract]
        CommandResult<CurrentState> ReadState(int password);

        /// <summary>
        /// Чтение регистра сумм наличными и типов оплаты
        /// </summary>
        [OperationContract]
        CommandResult<decimal> ReadMoneyRegister(int password, byte registerNumber);

        /// <summary>
        /// Чтение регистра операций
        /// </summary>
        [OperationContract]
        CommandResult<decimal> ReadOperationalRegister(int password, byte registerNumber);

        /// <summary>
        /// Сигнал зуммера
        /// </summary>
        [OperationContract]
        CommandResult Beep(int password);

        /// <summary>
        /// Открытие денежного ящика
        /// </summary>
        [OperationContract]
        CommandResult OpenDrawer(int password, byte drawerNumber);

        /// <summary>
        /// Чтение параметров шрифта
        /// </summary>
        [OperationContract]
        CommandResult<FontParameters> ReadFontParameters(int password, byte fontNumber);

        /// <summary>
        /// Печать строки шрифтом по умолчанию
        /// </summary>
        [OperationContract]
        CommandResult PrintString(int password, string text);

        /// <summary>
        /// Печать строки полужирным шрифтом по умолчанию
        /// </summary>
        [OperationContract]
        CommandResult PrintBoldString(int password, string text);

        /// <summary>
        /// Печать строки указанным шрифтом
        /// </summary>
        [OperationContract]
        CommandResult PrintFontString(int password, byte fontNumber, string text);

        /// <summary>
        /// Прогон ленты
        /// </summary>
        [OperationContract]
        CommandResult FeedDocument(int password, byte linesCount);

        /// <summary>
        /// Обрезка чека
        /// </summary>
        [OperationContract]
        CommandResult CutDocument(int password, bool cutType = default(bool));

        /// <summary>
        /// Печать шапки документа
        /// </summary>
        [OperationContract]
        CommandResult PrintDocumentHeader(int password, string documentName, int documentNumber);

        /// <summary>
        /// Печать X-отчета
        /// </summary>
        [OperationContract]
        CommandResult PrintXReport(int password);

        /// <summary>
        /// Печать Z-отчета
        /// </summary>
        [OperationContract]
        CommandResult PrintZReport(int password);

        /// <summary>
        /// Внесение в денежный ящик
        /// </summary>
        [OperationContract]
        CommandResult MakeServiceIncome(int password, decimal amount);

        /// <summary>
        /// Выплата из денежного ящика
        /// </summary>
        [OperationContract]
        CommandResult MakeServiceOutgoing(int password, decimal amount);

        /// <summary>
        /// Открытие чека
        /// </summary>
        [OperationContract]
        CommandResult OpenDocument(int password, DocumentType documentType);

        /// <summary>
        /// Регистрация продажи
        /// </summary>
        [OperationContract]
        CommandResult MakeSell(int password, decimal quantity, decimal price, byte sectionNumber, HashSet<TaxGroup> taxes, string text, string exciseStamp, string physicalLabel, string productId, string barcode, string measureUnitCode);

        /// <summary>
        /// Регистрация покупки
        /// </summary>
        [OperationContract]
        CommandResult MakeBuy(int password, decimal quantity, decimal price, byte sectionNumber, HashSet<TaxGroup> taxes, string text, string exciseStamp, string physicalLabel, string productId, string barcode, string measureUnitCode);

        /// <summary>
        /// Регистрация возврата продажи
        /// </summary>
        [OperationContract]
        CommandResult MakeSellReturn(int password, decimal quantity, decimal price, byte sectionNumber, HashSet<TaxGroup> taxes, string text, string exciseStamp, string physicalLabel, string productId, string barcode, string measureUnitCode);

        /// <summary>
        /// Регистрация возврата покупки
        /// </summary>
        [OperationContract]
        CommandResult MakeBuyReturn(int password, decimal quantity, decimal price, byte sectionNumber, HashSet<TaxGroup> taxes, string text, string exciseStamp, string physicalLabel, string productId, string barcode, string measureUnitCode);

        /// <summary>
        /// Регистрация скидки
        /// </summary>
        [OperationContract]
        CommandResult MakeDiscount(int password, decimal amount, HashSet<TaxGroup> taxes, string text);

        /// <summary>
        /// Регистрация надбавки
        /// </summary>
        [OperationContract]
        CommandResult MakeSurcharge(int password, decimal amount, HashSet<TaxGroup> taxes, string text);

        /// <summary>
        /// Промежуточный итог
        /// </summary>
        [OperationContract]
        CommandResult<decimal> DocumentSubtotal(int password);

        /// <summary>
        /// Аннуляция чека
        /// </summary>
        [OperationContract]
        CommandResult CancelDocument(int password);

        /// <summary>
        /// Завершение печати чека
        /// </summary>
        [OperationContract]
        CommandResult<decimal> CloseDocument(int password, Dictionary<PaymentType, decimal> payments, decimal discount, HashSet<TaxGroup> taxes, string text, string customerEmail, string customerPhone, string customerBIN, string tag);

        /// <summary>
        /// Повтор печати чека
        /// </summary>
        [OperationContract]
        CommandResult RepeatDocument(int password);

        /// <summary>
        /// Загрузка данных растрового графического отчета
        /// </summary>
        [OperationContract]
        CommandResult LoadGraphicData(int password, ushort lineNumber, bool[] graphicData);

        /// <summary>
        /// Печать растрового графического отчета
        /// </summary>
        [OperationContract]
        CommandResult PrintGraphicData(int password, ushort startLineNumber, ushort endLineNumber);
    }
}
