/*
 * Carries one report parameter between callers and the two report-server web service proxies.
 * Conversions to and from the execution service's ParameterValue move only Name, Label and Value,
 * which are the pieces sent when rendering. Conversions to and from the report service's
 * ReportParameter move the full definition: type, flags, prompt, dependencies, valid and default
 * values, and state. Every operator maps null to null. A typical round trip reads definitions from
 * the report service, lets the caller set Value, and then converts to ParameterValue for
 * rendering.
 */
using System;
using draderex.ReportingServices.ReportExecution;

namespace draderex.ReportingServices
{
    public class ReportParameter
    {
        /// <summary>
        /// Name, Label and Value have public setters so callers can fill in a value before
        /// rendering. The definition properties below can only be set by the conversions in this
        /// class.
        /// </summary>
        public string Name { get;  set; }
        public string Label { get;  set; }
        public string Value { get;  set; }
        public ReportParameterTypeEnum Type { get; private set; }
        public bool Nullable { get; private set; }
        public bool AllowBlank { get; private set; }
        public bool MultiValue { get; private set; }
        public bool QueryParameter { get; private set; }
        public string Prompt { get; private set; }
        public bool PromptUser { get; private set; }
        public string[] Dependencies { get; private set; }
        public bool ValidValuesQueryBased { get; private set; }
        public ValidValue[] ValidValues { get; private set; }
        public bool DefaultValuesQueryBased { get; private set; }
        public string[] DefaultValues { get; private set; }
        public ReportParameterStateEnum State { get; private set; }
        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Internal, so outside code gets instances only through the conversion operators.
        /// </summary>
        internal ReportParameter()
        { }

        /// <summary>
        /// The result has only Name, Label and Value set. The definition properties keep their
        /// defaults, such as false flags and null arrays.
        /// </summary>
        public static explicit operator ReportParameter(ReportExecution.ParameterValue parameterValue)
        {
            if (parameterValue != null)
                return new ReportParameter()
                {
                    Name = parameterValue.Name,
                    Label = parameterValue.Label,
                    Value = parameterValue.Value,
                };
            else
                return null;
        }

        public static explicit operator ReportExecution.ParameterValue(ReportParameter reportParameter)
        {
            if (reportParameter != null)
                return new ReportExecution.ParameterValue()
                {
                    Name = reportParameter.Name,
                    Label = reportParameter.Label,
                    Value = reportParameter.Value,
                };
            else
                return null;
        }

        /// <summary>
        /// Builds the full definition but leaves Label and Value null, since this mapping copies
        /// neither. ValidValues goes through ValidValue.ConvertTo, which keeps a null array as
        /// null.
        /// </summary>
        public static explicit operator ReportParameter(ReportService.ReportParameter parameterValue)
        {
            // Enums are mapped by member name: Type and State are turned into strings and parsed
            // into the local enums. Each server member name must therefore exist in the local
            // enum, or Enum.Parse throws ArgumentException out of this operator.
            if (parameterValue != null)
                return new ReportParameter()
                {
                    Name = parameterValue.Name,
                    Type = (ReportParameterTypeEnum)Enum.Parse(typeof(ReportParameterTypeEnum), parameterValue.Type.ToString()),
                    Nullable = parameterValue.Nullable,
                    AllowBlank = parameterValue.AllowBlank,
                    MultiValue = parameterValue.MultiValue,
                    QueryParameter = parameterValue.QueryParameter,
                    Prompt = parameterValue.Prompt,
                    PromptUser = parameterValue.PromptUser,
                    Dependencies = parameterValue.Dependencies,
                    ValidValuesQueryBased = parameterValue.ValidValuesQueryBased,
                    ValidValues = ValidValue.ConvertTo(parameterValue.ValidValues),
                    DefaultValuesQueryBased = parameterValue.DefaultValuesQueryBased,
                    DefaultValues = parameterValue.DefaultValues,
                    State = (ReportParameterStateEnum)Enum.Parse(typeof(ReportParameterStateEnum), parameterValue.State.ToString()),
                    ErrorMessage = parameterValue.ErrorMessage,
                };
            else
                return null;
        }


        /// <summary>
        /// Mirror of the operator above. The local Type and State names are parsed into the service
        /// enums, so the same name match is needed in this direction.
        /// </summary>
        public static explicit operator ReportService.ReportParameter(ReportParameter reportParameter)
        {
            if (reportParameter != null)
                return new ReportService.ReportParameter()
                {
                    Name = reportParameter.Name,
                    Type = (ReportService.ParameterTypeEnum)Enum.Parse(typeof(ReportService.ParameterTypeEnum), reportParameter.Type.ToString()),
                    Nullable = reportParameter.Nullable,
                    AllowBlank = reportParameter.AllowBlank,
                    MultiValue = reportParameter.MultiValue,
                    QueryParameter = reportParameter.QueryParameter,
                    Prompt = reportParameter.Prompt,
                    PromptUser = reportParameter.PromptUser,
                    Dependencies = reportParameter.Dependencies,
                    ValidValuesQueryBased = reportParameter.ValidValuesQueryBased,
                    ValidValues = ValidValue.ConvertTo(reportParameter.ValidValues),
                    DefaultValuesQueryBased = reportParameter.DefaultValuesQueryBased,
                    DefaultValues = reportParameter.DefaultValues,
                    State = (ReportService.ParameterStateEnum)Enum.Parse(typeof(ReportService.ParameterStateEnum), reportParameter.State.ToString()),
                    ErrorMessage = reportParameter.ErrorMessage,
                };
            else
                return null;
        }
    }
}
