/*
 * Both members have empty bodies: the preference number and document are accepted but unused.
 */
using SX.NET.PDF;

namespace DalreRel.Tools.PDF
{
    public class ViewerPreferencesComplete
    {
        public ViewerPreferencesComplete(int viewerPreferences)
        {
        }

        public void SetDocumentOptions(IDocument document)
        {
        }
    }
}
