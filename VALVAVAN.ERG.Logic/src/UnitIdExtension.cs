using UnitId = VALVAVAN.ERG.Logic.DataAccess.Data.Unit.UnitId;

/// <summary>
/// Extension containing functionally for <see cref="UnitId"/>.
/// </summary>
public static class UnitIdExtension {
    /// <summary>
    /// if a UnitId is part of the metric system.
    /// </summary>
    public static bool IsMetric(this UnitId unitId) =>
        unitId == UnitId.meters ||
        unitId == UnitId.kilometers ||
        unitId == UnitId.kilograms ||
        unitId == UnitId.liters ||
        unitId == UnitId.litersPerMinute;

}
