/*
 * Holds one outcome record made of a numeric code, a message and a severity type.
 */
using System;

namespace DalreRel.Tools
{
    public class Result
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public ResultType Type { get; set; }
    }
}
