/*
 * Embedded interop enum taken by ShowPrefilledNewObjectWindow, numbered 0 to 4.
 */
namespace MFilesAPI
{
    [System.Runtime.InteropServices.TypeIdentifierAttribute(@"b9c079aa-92dd-4fb4-a0e0-aa3198955b45", @"MFilesAPI.MFObjectWindowMode")]
    public enum MFObjectWindowMode
    {
        /// <summary>
        /// Zero, so an unset MFObjectWindowMode variable holds Insert.
        /// </summary>
        MFObjectWindowModeInsert = 0,
        
        MFObjectWindowModeInsertSourceFiles = 1,
        
        MFObjectWindowModeInsertSaveAsType = 2,
        
        MFObjectWindowModeEdit = 3,
        
        MFObjectWindowModeEditApplicationModal = 4,
    }
}
