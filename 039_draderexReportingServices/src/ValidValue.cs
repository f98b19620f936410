/*
 * Copies a parameter's allowed value, made of a label and a value, to and from the report-service
 * type, one at a time or as whole arrays. Null maps to null at both levels.
 */
using System.Collections.Generic;
using System.Linq;
using draderex.ReportingServices.ReportService;

namespace draderex.ReportingServices
{
    public class ValidValue
    {
        public string Label { get; private set; }
        public string Value { get; private set; }

        /// <summary>
        /// Internal, so instances come only from the conversions here.
        /// </summary>
        internal ValidValue()
        { }

        public static explicit operator ValidValue(ReportService.ValidValue validValue)
        {
            if (validValue != null)
                return new ValidValue()
                {
                    Label = validValue.Label,
                    Value = validValue.Value,
                };
            else
                return null;
        }

        public static explicit operator ReportService.ValidValue(ValidValue validValue)
        {
            if (validValue != null)
                return new ReportService.ValidValue()
                {
                    Label = validValue.Label,
                    Value = validValue.Value,
                };
            else
                return null;
        }

        /// <summary>
        /// Converts element by element, keeping the order. A null array gives null, an empty array
        /// gives an empty array, and a null element stays null through the operator above.
        /// </summary>
        public static ValidValue[] ConvertTo(ReportService.ValidValue[] validValues)
        {
            if (validValues != null)
            {
                List<ValidValue> result = new List<ValidValue>();
                foreach(ReportService.ValidValue v in validValues)
                    result.Add((ValidValue)v);
                return result.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Reverse of the method above, with the same null handling. ReportParameter uses it when
        /// converting a definition back to the service type.
        /// </summary>
        public static ReportService.ValidValue[] ConvertTo(ValidValue[] validValues)
        {
            if (validValues != null)
            {
                List<ReportService.ValidValue> result = new List<ReportService.ValidValue>();
                foreach (ValidValue v in validValues)
                    result.Add((ReportService.ValidValue)v);
                return result.ToArray();
            }

            return null;
        }
    }
}
