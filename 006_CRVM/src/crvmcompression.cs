/*
 * Packs one file into a new zip archive as a single named entry, gzip-compresses one file into
 * another, and reads a file's text. The zip path copies byte by byte into a SharpZipLib stream,
 * while the gzip path copies in 4096-byte blocks through System.IO.Compression and logs, then
 * rethrows, any failure.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;

public sealed class FileCompressor
{
    public string ReadText(string templatePath)
    {
        string uncompressed = System.IO.File.ReadAllText(templatePath);
        return uncompressed;
    }
    public void WriteZipArchive(string templatePath, string fileName, string entryName)
    {
        // FileMode.CreateNew makes this throw IOException if fileName already exists, so an
        // existing archive is never overwritten.
        FileStream fileOut = new FileStream(fileName, FileMode.CreateNew);
        ZipOutputStream zipStream = new ZipOutputStream(fileOut);
        // Zip64 extensions are disabled, so the archive uses the classic format's 32-bit size
        // fields.
        zipStream.UseZip64 = UseZip64.Off;
        ZipEntry newEntry = new ZipEntry(ZipEntry.CleanName(entryName));
        // The entry size is taken from the source file before PutNextEntry, so the header can
        // carry it ahead of the data.
        newEntry.Size = new FileInfo(templatePath).Length;
        zipStream.PutNextEntry(newEntry);
        FileStream fileStream = new FileStream(templatePath, FileMode.Open);
        // reading and zipping the data file
        for (; ; )
        {
            // ReadByte returns -1 at end of file and otherwise a value from 0 to 255, which the
            // cast keeps unchanged.
            int rByte = fileStream.ReadByte();
            if (rByte != -1)
                zipStream.WriteByte((byte)rByte);
            else
                break;
        }

        fileStream.Close();
        zipStream.Flush();
        // Disposing the zip stream writes the archive's closing records and, by SharpZipLib's
        // default ownership, closes fileOut too.
        zipStream.Dispose();
    }
    // Compress File
    public void GzipCompressFile(string input, string output)
    {
        try
        {
            using (System.IO.FileStream inputStream = System.IO.File.OpenRead(input))
                using (System.IO.FileStream outputStream = System.IO.File.Create(output))
                {
                    System.IO.Compression.GZipStream compressionStream = new System.IO.Compression.GZipStream(outputStream,
                       System.IO.Compression.CompressionMode.Compress);
                    byte[] buffer = new byte[4096];
                    int numRead;
                    while ((numRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
                    {
                        compressionStream.Write(buffer, 0, numRead);
                    }
                    // Disposing here writes the gzip trailer before the using block closes
                    // outputStream; without it the output would end truncated.
                    compressionStream.Dispose();
                }
        }
        catch (Exception ex)
        {
            // The bare throw keeps the original stack trace for callers after the error is traced.
            Trace.TraceError("Error compressing file. {0} {1}", ex.Message, ex.StackTrace);
            throw;
        }
    }     

}
