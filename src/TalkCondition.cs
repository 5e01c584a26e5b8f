public partial class TalkCondition
{
    private uint[] flagCall;
    private uint[] flagResult;
    /// <summary>
    /// Static, so every TalkCondition instance shares one delegate table.
    /// </summary>
    private static TalkCondition.funcDelegate[] funcTables;
    /// <summary>
    /// 32 equals the bit width of one uint element in flagCall and flagResult.
    /// </summary>
    private const int bitFlag = 32;
    private AnimalData speaker;
    private AnimalData listener;
    private static AreaName[] zone_temples;
    private static int[] battleDays;

    public const int GoldArena = 120;

    public const int GoldTraining = 60;
}
