/*
 * Gzip-compresses one file into a new file, or decompresses a gzip file back, by copying one
 * FileStream through a GZipStream into another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using DalvaFen;

namespace DalvaFen {
    public class FileHandling {
        /// <summary>
        /// Writes a gzip copy of the file. Hidden files and files with the ".evreno" extension are
        /// skipped silently, and no output file is created for them.
        /// </summary>
        public static void CompressFile(string fileToCompress, string compressedFileName) {
            FileInfo fiFileToCompress = new FileInfo(fileToCompress);

            // The source is opened before the hidden and extension check, so a missing or locked
            // file throws even when it would have been skipped.
            using (FileStream sourceFile = fiFileToCompress.OpenRead()) {
                if (
                        ((File.GetAttributes(fiFileToCompress.FullName) & FileAttributes.Hidden) != FileAttributes.Hidden) &
                        fiFileToCompress.Extension != ".evreno") {
                    // File.Create overwrites an existing output file of the same name.
                    using (FileStream destinationFile = File.Create(compressedFileName)) {
                        using (GZipStream compressedFile = new GZipStream(destinationFile, CompressionMode.Compress)) {
                            // The GZipStream wraps the destination and is closed before it, so the
                            // gzip trailer is written before destinationFile is closed.
                            sourceFile.CopyTo(compressedFile);
                            compressedFile.Close();
                        }

                        sourceFile.Close();
                        destinationFile.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Does no checks on the input. The output is created or truncated before decompression
        /// starts, so a bad gzip input throws after the output file already exists.
        /// </summary>
        public static void UncompressFile(string fileToUncompress, string uncompressedFileName) {
            FileInfo fiFileToUncompress = new FileInfo(fileToUncompress);

            using (FileStream sourceFile = fiFileToUncompress.OpenRead()) {
                using (FileStream destinationFile = File.Open(uncompressedFileName, FileMode.Create)) {
                    // Here the GZipStream wraps the source, the mirror image of CompressFile.
                    using (GZipStream uncompressedFile = new GZipStream(sourceFile, CompressionMode.Decompress)) {
                        uncompressedFile.CopyTo(destinationFile);
                        uncompressedFile.Close();
                    }

                    sourceFile.Close();
                    destinationFile.Close();
                }
            }
        }
    }
}
