/*
 * Keeps the shared device context's derived state in step with the printer driver's current
 * status. Initialize stores the context and refreshes at once. Each refresh logs any change in the
 * watched printer properties, rewrites the sixteen flags, may switch between two modes based on
 * the work session, and recomputes the submode. All state is static, so only one context is served
 * at a time. Initialize must run before RenewState, because Printer reads through Context.
 */
using System;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Reflections.PropertyValues.Comparing;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    public static class StateManager
    {
        private static ChangeTracker<PrinterDriver> PrinterStateChangeTracker { get; set; }
        private static DeviceContext Context { get; set; }
        private static PrinterDriver Printer => Context.Printer;

        static StateManager()
        {
            // Built once per process: each criterion pairs a log label with a driver property, and
            // only these twelve are compared between refreshes.
            PrinterStateChangeTracker = new ChangeTracker<PrinterDriver>()
                .AddCriteria("IsReady", x => x.IsReady)
                .AddCriteria("IsPrinting", x => x.IsPrinting)
                .AddCriteria("ErrorCondition", x => x.ErrorCondition)
                .AddCriteria("IsOnline", x => x.IsOnline)
                .AddCriteria("PaperFixated", x => x.PaperFixated)
                .AddCriteria("KnifeError", x => x.KnifeError)
                .AddCriteria("Jammed", x => x.Jammed)
                .AddCriteria("PaperOut", x => x.PaperOut)
                .AddCriteria("UnrecoverableError", x => x.UnrecoverableError)
                .AddCriteria("CoverOpen", x => x.CoverOpen)
                .AddCriteria("CashDrawerOpen", x => x.CashDrawerOpen)
                .AddCriteria("PaperNearEnd", x => x.PaperNearEnd);
        }

        public static void Initialize(DeviceContext deviceContext)
        {
            Context = deviceContext;
            RenewState();
        }

        public static void RenewState()
        {
            TrackChanges(Printer);
            RenewFRFlagsState();
            RenewModeState();
            RenewSubModeState();
        }

        private static void TrackChanges(PrinterDriver printerDriver)
        {
            var changes = PrinterStateChangeTracker.TrackChanges(printerDriver);
            // A null result means nothing changed, so nothing is logged. The doubled braces leave
            // a literal {0} in the string, which Log.Trace fills with the changes.
            if (changes != null) Log.Trace($"Обнаружено изменение состояния печатающего устройства:{Environment.NewLine}{{0}}", changes);
        }

        private static void RenewFRFlagsState()
        {
            var flags = FetchFRFlags();
            // Copies into the existing array rather than replacing it. Context.FRFlags needs at
            // least 16 slots, and any slots past 16 keep their old values.
            for (var i = 0; i < flags.Length; i++) Context.FRFlags[i] = flags[i];
        }

        private static bool[] FetchFRFlags()
        {
            // Positions are fixed and most are constants. Only indices 1, 7, 9, 10 and 11 follow
            // the printer, and 1 and 7 are inverted; for example, PaperOut = true puts false at
            // index 7.
            return new[]
            {
                true, !Printer.PaperNearEnd, true, true,
                true, false, true, !Printer.PaperOut,
                true, Printer.PaperFixated, Printer.CoverOpen, Printer.CashDrawerOpen,
                false, false, false, true
            };
        }

        private static void RenewModeState()
        {
            // Only MODE_2 and MODE_3 move, and at most once per call: MODE_2 with an expired
            // session becomes MODE_3, and MODE_3 with an open session returns to MODE_2. Every
            // other mode is left alone.
            if (Context.Mode == Mode.MODE_2 && Context.FiscalMemory.WorkSession.IsExpired) Context.Mode = Mode.MODE_3;
            else if (Context.Mode == Mode.MODE_3 && Context.FiscalMemory.WorkSession.IsOpen) Context.Mode = Mode.MODE_2;
        }

        private static void RenewSubModeState() => Context.SubMode = FetchSubMode();

        private static SubMode FetchSubMode()
        {
            // The first match wins. Offline, error and paper-out are checked before IsPrinting, so
            // a printing device with no paper gets SUBMODE_1, not SUBMODE_5.
            if (Printer.IsReady) return SubMode.SUBMODE_0;
            //не на связи с драйвером - мы не можем получить статус печатающего устройства, поэтому считаем, что устройство просто занято, пока не выполним фронтальный сброс.
            if (!Printer.IsOnline) return SubMode.SUBMODE_1;
            //ошибка состония принтера, что-то не ок. можно попробовать запросить потом
            if (Printer.ErrorCondition) return SubMode.SUBMODE_1;
            //если нет бумаги, ФР бузить приходит в ошибку при обращении к принтеру
            if (Printer.PaperOut) return SubMode.SUBMODE_1;
            //если драйвер на связи, однако возращает сигнал о невозмоности эксплуатации.
            if (Printer.IsPrinting) return SubMode.SUBMODE_5;
            return SubMode.SUBMODE_1; // по результированному списку причин
        }
    }
}
