/*
 * Flag values that tell a file-extension association from a URL-handler association; FileExtension
 * is zero.
 */
namespace DalvaFen.Detectors
{
    using System;


    [Flags()]
    public enum AssocType
    {
        FileExtension = 0,

        URLHandler = 1
    }
}
