/*
 * Declares an internal callback that handles a named external event and its data, and returns a
 * pointer-sized value.
 */
using System;

using DalreRel.Interfaces;

namespace DalreRel.Win.MenuApp
{
    internal interface IAMSSessionCallbackInternal
    {
        IntPtr ProcessExternalEventInternal(string pszEvent, draderex.Menu.Core.Interfaces.ExternalEventData data);
    }
}
