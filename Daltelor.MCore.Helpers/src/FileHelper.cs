/*
 * Splits a file into fixed-size numbered parts and joins parts back into one file. It also zips
 * and unzips files with SharpZipLib, with an optional password, and computes hex MD5 digests.
 * UnzipFile checks, through IsInsideFolder, that every entry resolves inside the target folder.
 * SplitFile, ZipFiles and UnzipFile wrap any failure in an Exception that names the input path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace Daltelor.MCore.Helpers
{
    public class FileHelper
    {
        /// <summary>
        /// Parts are named after the input path with a counter appended, so "a.bin" gives "a.bin1",
        /// "a.bin2" and so on. A 50,000-byte file with chunkSize 20,000 gives parts of 20,000,
        /// 20,000 and 10,000 bytes. An empty file gives an empty array, and chunkSize must be
        /// positive.
        /// </summary>
        public static string[] SplitFile(string inputFilePath, int chunkSize)
        {
            try
            {
                int bufferSize = 20 * 1024;
                byte[] buffer = new byte[bufferSize];
                List<string> fileNames = new List<string>();
                using (Stream input = File.OpenRead(inputFilePath))
                {
                    int index = 1;
                    while (input.Position < input.Length)
                    {
                        string newFile = inputFilePath + "" + index.ToString();
                        fileNames.Add(newFile);

                        using (Stream output = File.Create(newFile))
                        {
                            int remaining = chunkSize, bytesRead;
                            // Each read is capped at the bytes remaining in the current part, so
                            // no part exceeds chunkSize even though the buffer is 20 KiB.
                            while (remaining > 0 && (bytesRead = input.Read(buffer, 0,
                                Math.Min(remaining, bufferSize))) > 0)
                            {
                                output.Write(buffer, 0, bytesRead);
                                remaining -= bytesRead;
                            }
                        }
                        index++;
                    }
                }
                return fileNames.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception("Error while splitting file: " + inputFilePath, ex);
            }
        }

        /// <summary>
        /// Files are concatenated in the order given. Sorting SplitFile's names as strings puts
        /// "a.bin10" before "a.bin2", so ten or more parts need a numeric ordering.
        /// </summary>
        public static void JoinFiles(IOrderedEnumerable<string> inputFilePaths, string outputFilePath)
        {
            using (var outputStream = File.Create(outputFilePath))
            {
                foreach (var inputFilePath in inputFilePaths)
                {
                    using (var inputStream = File.OpenRead(inputFilePath))
                    {
                        inputStream.CopyTo(outputStream);
                    }
                    Console.WriteLine("The file " + inputFilePath + " has been processed.");
                }
            }
        }

        /// <summary>
        /// Input paths that do not exist are skipped without error.
        /// </summary>
        public static void ZipFiles(string[] inputFilePaths, string outputFilePath, int compressionLevel = 9, string password = null)
        {
            try
            {
                using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(outputFilePath)))
                {
                    if (!string.IsNullOrEmpty(password))
                    {
                        zipStream.Password = password;
                    }
                    zipStream.SetLevel(compressionLevel); //0 - store only to 9 - means best compression
                    byte[] buffer = new byte[4096];

                    foreach (string filePath in inputFilePaths)
                    {
                        if (File.Exists(filePath))
                        {
                            // Only the file name is stored, so folder structure is dropped. The
                            // entry time is set to now, not to the file's own timestamp.
                            ZipEntry entry = new ZipEntry(Path.GetFileName(filePath))
                            {
                                DateTime = DateTime.Now
                            };
                            zipStream.PutNextEntry(entry);
                            using (FileStream fs = File.OpenRead(filePath))
                            {
                                int sourceBytes;
                                do
                                {
                                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                    // The do-while loop ends with one zero-length write, which
                                    // adds nothing to the entry.
                                    zipStream.Write(buffer, 0, sourceBytes);
                                } while (sourceBytes > 0);
                            }
                        }
                    }
                    // Finish writes the zip directory. Disposing the zip stream also closes the
                    // file stream it wraps.
                    zipStream.Finish();
                    zipStream.Close();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("Error while zipping files: {0}", inputFilePaths), ex);
            }
        }

        /// <summary>
        /// Returns the full paths of the extracted files. Directory entries are skipped, their
        /// folders are created as files need them, and existing files at the same paths are
        /// overwritten.
        /// </summary>
        public static List<string> UnzipFile(string inputFilePath, string outputFolderPath, string password = null)
        {
            List<string> extractedFilePaths = new List<string>();
            ZipFile zf = null;
            try
            {
                zf = new ZipFile(File.OpenRead(inputFilePath));
                if (!string.IsNullOrEmpty(password))
                {
                    zf.Password = password;
                }
                foreach (ZipEntry zipEntry in zf)
                {
                    if (zipEntry.IsFile)
                    {
                        string ObjFileName = zipEntry.Name;
                        byte[] buffer = new byte[4096];     // 4K is optimum
                        Stream zipStream = zf.GetInputStream(zipEntry);

                        string fullPathOut = Path.Combine(outputFolderPath, ObjFileName);
                        // An entry such as "../x" resolves outside the folder and stops
                        // extraction. Files written before it remain, and the error reaches the
                        // caller wrapped by the catch below.
                        if (!IsInsideFolder(outputFolderPath, fullPathOut))
                        {
                            throw new InvalidDataException("Zip entry is outside the output folder: " + ObjFileName);
                        }
                        string entryFolderPath = Path.GetDirectoryName(fullPathOut);
                        if (!Directory.Exists(entryFolderPath))
                        {
                            Directory.CreateDirectory(entryFolderPath);
                        }
                        using (FileStream streamWriter = File.Create(fullPathOut))
                        {
                            StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                        extractedFilePaths.Add(fullPathOut);
                    }
                }
                return extractedFilePaths;
            }
            catch (Exception ex)
            {
                throw new Exception("Failed while unzipping zipfile: " + inputFilePath, ex);
            }
            finally
            {
                if (zf != null)
                {
                    // Marking the ZipFile as owner makes Close also close the FileStream opened
                    // when it was constructed.
                    zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                    zf.Close();
                }
            }
        }

        /// <summary>
        /// The separator is appended so that "/out" does not match "/outer/x". An empty folder path
        /// means the current directory, and the ordinal comparison is case-sensitive.
        /// </summary>
        private static bool IsInsideFolder(string folderPath, string filePath)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folderPath) ? "." : folderPath);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(filePath).StartsWith(baseFull, StringComparison.Ordinal);
        }

        public static string GetMd5FromFile(string filepath)
        {
            using (var file = File.OpenRead(filepath))
            {
                return GetMd5FromFile(file);
            }
        }

        /// <summary>
        /// Hashes from the stream's current position to its end and returns 32 lowercase hex
        /// characters.
        /// </summary>
        public static string GetMd5FromFile(FileStream file)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
