namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    /// <summary>
    /// Выравнивание (ESC a)
    /// </summary>
    public enum PRIM88Justification : byte
    {
        LeftAligned = 0x00
    }

    /// <summary>
    /// Международный набор символов (ESC R)
    /// </summary>
    public enum PRIM88CharSet : byte
    {
        USA = 0x00
    }

    /// <summary>
    /// Ширина символа (GS !, биты 4-7)
    /// </summary>
    public enum PRIM88CharWidth : byte
    {
        Normal = 0x00
    }

    /// <summary>
    /// Высота символа (GS !, биты 0-3)
    /// </summary>
    public enum PRIM88CharHeight : byte
    {
        Normal = 0x00
    }

    /// <summary>
    /// Режим отрезки (GS V)
    /// </summary>
    public enum PRIM88CutMode : byte
    {
        FullCutWithDrive = 0x00,
        PartialCutWithDrive = 0x01,
        FullCutWithoutDriving = 0x41,
        PartialCutWithoutDriving = 0x42,

        FullCut = FullCutWithDrive,
        PartialCut = PartialCutWithDrive,
        FeedAndFullCut = FullCutWithoutDriving,
        FeedAndPartialCut = PartialCutWithoutDriving
    }

    /// <summary>
    /// Состояние фискального документа (биты 0-2 текущего статуса ККТ)
    /// </summary>
    public enum PRIM88DocumentState : byte
    {
        Документ_закрыт = 0x00
    }
}
