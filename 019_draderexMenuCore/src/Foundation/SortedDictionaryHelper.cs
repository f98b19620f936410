/*
 * Adds a NavigationTarget to a caption-keyed sorted dictionary while keeping captions distinct. A
 * new caption goes in under its simple pretty-printed form; a caption already used as a key, or as
 * any stored target's Caption, goes in under the extended form instead, and a clashing keyed entry
 * is re-added under its own extended caption. Pretty-printing comes from the first plugin caption
 * handler that accepts the link's protocol, or from the common handler when none does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using draderex.Menu.Core.Interfaces;

namespace draderex.Menu.Core.Foundation
{
    public static class SortedDictionaryHelper
    {
        public static void AddService(this SortedDictionary<string, NavigationTarget> services, string caption, NavigationTarget target)
        {
            string link = target.Link;

            bool containsKey = services.ContainsKey(caption);
            bool containsCaption = false;
            if (!containsKey)
            {
                // Only scanned when the key is absent; a match here switches to extended captions
                // but leaves the stored entry alone, since existingEntry stays empty.
                containsCaption = services.Values.Any(nt => nt.Caption == caption);
            }
            if (!containsKey && (!containsCaption))
            {
                var handler = PlugIn.GetPlugIns<IDocumentProtocolCaptionHandler>().FirstOrDefault(p => p.CanHandleProtocol(link));
                services.Add(((IDocumentProtocolCaptionHandlerBase)handler ?? PlugIn.CommonDocumentProtocolHandler).PrettyPrintAddressCaption(caption, link, PrettyPrintMode.Simple), target);
            }
            else
            {
                var existingEntry = NavigationTarget.Empty;
                if (containsKey)
                {
                    // Example: adding "Orders" with a different link than the stored "Orders"
                    // removes that key, then stores both targets under extended captions built
                    // from their own links.
                    existingEntry = services[caption];
                    // check if the existing entry is identical. If yes, nothing to do.
                    if ((target.TargetType == existingEntry.TargetType) && (target.Link == existingEntry.Link) && (target.FullPath == existingEntry.FullPath) && (target.WindowLess == existingEntry.WindowLess) && (target.Caption == existingEntry.Caption))
                    {
                        // already in dictionary and no changes
                        return;
                    }
                    // remove the exsiting entry since it will be overwritte with two links
                    services.Remove(caption);
                }

                var handler = PlugIn.GetPlugIns<IDocumentProtocolCaptionHandler>().FirstOrDefault(p => p.CanHandleProtocol(link));
                // add links to dictionary
                string newCaption = ((IDocumentProtocolCaptionHandlerBase)handler ?? PlugIn.CommonDocumentProtocolHandler).PrettyPrintAddressCaption(caption, link, PrettyPrintMode.Extended);
                // Extended captions may still collide; the target added later then overwrites the
                // earlier one under that key.
                if (!services.ContainsKey(newCaption))
                {
                    services.Add(newCaption, target);
                }
                else
                {
                    services[newCaption] = target;
                }

                if (!existingEntry.IsEmpty)
                {
                    // add the existing entry in extended style
                    var existingEntryLink = existingEntry.Link;
                    handler = PlugIn.GetPlugIns<IDocumentProtocolCaptionHandler>().FirstOrDefault(p => p.CanHandleProtocol(existingEntryLink));
                    var existingNewCaption = ((IDocumentProtocolCaptionHandlerBase)handler ?? PlugIn.CommonDocumentProtocolHandler).PrettyPrintAddressCaption(caption, existingEntryLink, PrettyPrintMode.Extended);
                    if (!services.ContainsKey(existingNewCaption))
                    {
                        services.Add(existingNewCaption, existingEntry);
                    }
                    else
                    {
                        services[existingNewCaption] = existingEntry;
                    }
                }
            }

            // Runs on every path except the early return for an identical entry; the extra key is
            // link.Substring(4) and is added only when that key is free.
            if (link.StartsWith("draderex:", StringComparison.CurrentCultureIgnoreCase))
            {
                // add draderex:key entry without caption
                var shortLink = link.Substring(4);
                if (!services.ContainsKey(shortLink))
                {
                    services.Add(shortLink, target);
                }
            }
        }
    }
}
