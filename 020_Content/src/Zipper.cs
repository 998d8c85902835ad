/*
 * Static helpers that compress and decompress whole files. The GZ pair copies data through
 * GZipStream in 4 KB chunks. The ZLib pair hands the work to CollectEngineLib's FileCompressClass.
 * Every method deletes an existing output file before writing.
 */
using System.IO;
using System.IO.Compression;

namespace FSCRLib
{
    public class Zipper
    {
		public static void GZCompressFile(string inPath, string outPath)
		{
			FileStream sourceFile = System.IO.File.OpenRead(inPath);
			if (System.IO.File.Exists(outPath))
				System.IO.File.Delete(outPath);
			FileStream destinationFile = System.IO.File.Create(outPath);
			GZipStream compStream = new GZipStream(destinationFile,
				CompressionMode.Compress);
			int theByte;
			do
			{
				byte[] data = new byte[4096];
				// The loop stops when Read returns 0; the last Write of 0 bytes has no effect.
				theByte = sourceFile.Read(data, 0, data.Length);
				compStream.Write(data, 0, theByte);
			} while (theByte > 0);

			compStream.Flush();
			// Closing the GZipStream writes the gzip trailer and also closes destinationFile.
			compStream.Close();
			sourceFile.Close();
		}
		
		public static void GZUncompressFile(string inPath, string outPath)
		{
			FileStream sourceFile = System.IO.File.OpenRead(inPath);
			if (System.IO.File.Exists(outPath))
				System.IO.File.Delete(outPath);
			FileStream destinationFile = System.IO.File.Create(outPath);
			GZipStream compStream = new GZipStream(sourceFile,
				CompressionMode.Decompress);
			int theByte;
			do
			{
				byte[] data = new byte[4096];
				// Reads decompressed data until the stream reports its end with 0.
				theByte = compStream.Read(data, 0, data.Length);
				destinationFile.Write(data, 0, theByte);
			} while (theByte > 0);

			// Closing the GZipStream also closes sourceFile.
			compStream.Close();
			destinationFile.Flush();
			destinationFile.Close();
		}

        public static void ZLibCompress(string inPath, string outPath)
        {
            if (System.IO.File.Exists(outPath))
                System.IO.File.Delete(outPath);
            // Compression is done entirely by PackFile; this method only clears the output path
            // first.
            CollectEngineLib.IFileCompress fileCompressor = new CollectEngineLib.FileCompressClass();
            fileCompressor.PackFile(inPath, outPath);
        }

        public static void ZLibUnCompress(string inPath, string outPath)
        {
            if (System.IO.File.Exists(outPath))
                System.IO.File.Delete(outPath);
            CollectEngineLib.IFileCompress fileCompressor = new CollectEngineLib.FileCompressClass();
            fileCompressor.UnpackFile(inPath, outPath);
        }
    }
}
