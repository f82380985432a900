/*
 * Turns a successful HTTP response into an in-memory file record. The whole body is read as bytes
 * and the name comes from the Content-Disposition header; type, size and extension are derived
 * from the response and that name. FileInfo holds the result and offers simple type checks.
 */
using System.Net.Http.Headers;

namespace GaldaTra.Common.Extensions
{
    public static class HttpClientExtensions
    {
        public static async Task<FileInfo> ProcessResponseAndGetFileInfo(this HttpClient client, HttpResponseMessage response)
        {
            // A non-success status throws HttpRequestException here, before any of the body is
            // read.
            response.EnsureSuccessStatusCode();

            var fileBytes = await response.Content.ReadAsByteArrayAsync();
            var fileName = GetFileName(response.Content.Headers);
            // A response without a Content-Type header throws NullReferenceException here; the !
            // operators only silence the compiler.
            var contentType = response.Content.Headers.ContentType!.MediaType!;
            var fileSize = (long)fileBytes.Length;

        // An empty name from the header gives an empty extension; "report.pdf" gives ".pdf", dot
        // included.
        var fileExtension = Path.GetExtension(fileName);

        return new FileInfo(fileName!, contentType!, fileSize, fileExtension, fileBytes);
        }

        private static string GetFileName(HttpContentHeaders contentHeaders)
        {

            // Only the plain filename parameter is read, not filename*; a missing header or name
            // yields an empty string.
            if (contentHeaders.ContentDisposition != null)
            {
                var contentDisposition = contentHeaders.ContentDisposition;
                if (!string.IsNullOrEmpty(contentDisposition.FileName))
                {
                    return contentDisposition.FileName;
                }
            }

            return "";
        }
    }

    public class FileInfo
    {
        public string FileName { get; }
        public string ContentType { get; }
        public long FileSize { get; }
        public string FileExtension { get; }
        public byte[] FileBytes { get; }

        public FileInfo(string fileName, string contentType, long fileSize, string fileExtension, byte[] fileBytes)
        {
            FileName = fileName;
            ContentType = contentType;
            FileSize = fileSize;
            FileExtension = fileExtension;
            FileBytes = fileBytes;
        }

        /// <summary>
        /// For metadata-only records; FileBytes stays null with this constructor.
        /// </summary>
        public FileInfo(string fileName, string contentType, long fileSize, string fileExtension)
        {
            FileName = fileName;
            ContentType = contentType;
            FileSize = fileSize;
            FileExtension = fileExtension;
        }

        public bool IsPDF()
        {
            // Case-sensitive substring test on the extension, which carries its leading dot.
            return FileExtension.Contains("pdf");
        }

        public bool IsImage()
        {
            return ContentType.StartsWith("image/", StringComparison.OrdinalIgnoreCase);
        }
    }
}
