namespace draderex.ReportingServices
{
    /// <summary>
    /// Data type of a report parameter. The member names are those of the catalog service's
    /// ParameterTypeEnum, because ReportParameter converts between the two by name.
    /// </summary>
    public enum ReportParameterTypeEnum
    {
        Boolean,
        DateTime,
        Integer,
        Float,
        String,
    }

    /// <summary>
    /// State of a report parameter, named as the catalog service's ParameterStateEnum.
    /// </summary>
    public enum ReportParameterStateEnum
    {
        HasValidValue,
        MissingValidValue,
        HasOutstandingDependencies,
        DynamicValuesUnavailable,
    }
}
