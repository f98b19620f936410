/*
 * Declares the flags that choose which link parts are written and how, plus two plain state enums
 * for a backend lookup and a system dialog.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;

namespace DalreRel.Tools.LinkHelper
{
    [Flags]
    public enum DraderexUrlFormat 
    { 
        Protocol       = 0x01, 
        BackendAlias   = 0x02, 
        ClientAlias    = 0x04, 
        Service        = 0x08, 
        Parameters     = 0x10,
        /// <summary>
        /// 0x1F combines all five part flags, 0x01 through 0x10.
        /// </summary>
        FullQualified  = 0x1F,
        /// <summary>
        /// 0x07 is Protocol, BackendAlias and ClientAlias together.
        /// </summary>
        SystemQualified = 0x07,
        /// <summary>
        /// 0x19 is Protocol, Service and Parameters (0x01 + 0x08 + 0x10), with no aliases.
        /// </summary>
        ServiceQualified = 0x19,
        /// <summary>
        /// Parameter values are written URL-encoded.
        /// </summary>
        Encoded        = 0x20,
        /// <summary>
        /// Parameters are written in the order of their keys.
        /// </summary>
        SortedParameters = 0x40,
        Backend        = BackendAlias,
        Client         = ClientAlias,
        Id             = Service,
        PlainUrl       = FullQualified,
        EncodedServiceAndParametersExcludeSystemAlias = Encoded | ServiceQualified,
        EncodedServiceAndSortedParametersIncludeSystemAlias = Encoded | SortedParameters | FullQualified,
        /// <summary>
        /// Sums to 0x3E: every part except Protocol, URL-encoded.
        /// </summary>
        EncodedBackendClientServiceAndParameters = Encoded | BackendAlias | ClientAlias | Service | Parameters
    }

    public enum BackendState
    {
        NotInitialized,
        Existing,
        NotFound,
    }

    public enum SelectSystemDialogMode
    {
        Start,
        Edit,
        Select
    }
}
