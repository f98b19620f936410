/*
 * Bit flags describing a file. The low bits give its kind (data file, Win32 executable, .NET
 * assembly), bits 0x0100 to 0x0400 give its source (file system, MSI, registry), and higher bits
 * mark extra checks. Each composite member ORs one kind with one source, so NetMsi = 0x04 | 0x0200
 * = 0x0204.
 */
namespace DalvaFen
{
    using System;


    [Flags()]
    public enum FileInfoType
    {
        Unknown = 0x00,
        DataFile = 0x01,
        Win32Executable = 0x02,
        DotNetAssembly = 0x04,

        FileSystemComponent = 0x0100,
        MsiComponent = 0x0200,
        RegistryComponent = 0x0400,

        Amd64Only = 0x0800,

        TextFile = 0x1000,

        AlternateFileStreams = 0x2000,


        FileFS = DataFile | FileSystemComponent,
        Win32FS = Win32Executable | FileSystemComponent,
        NetFS = DotNetAssembly | FileSystemComponent,

        FileMsi = DataFile | MsiComponent,
        Win32Msi = Win32Executable | MsiComponent,
        NetMsi = DotNetAssembly | MsiComponent,

        FileReg = DataFile | RegistryComponent,
        Win32Reg = Win32Executable | RegistryComponent,
        NetReg = DotNetAssembly | RegistryComponent,

        /// <summary>
        /// Names the callers use for the flags above.
        /// </summary>
        EXECUTABLE = Win32Executable | DotNetAssembly,
        ASSEMBLY = DotNetAssembly,
        CHECKALTERNATEFILESTREAM = AlternateFileStreams,
        READFILECONTENT = TextFile,
        WidthCheck = Amd64Only,
        /// <summary>
        /// Win32MSI is only the MsiComponent bit, 0x0200, while Win32Msi above is 0x0202 because it
        /// also carries Win32Executable.
        /// </summary>
        Win32MSI = MsiComponent,
        Win32REG = RegistryComponent,
    }

}
