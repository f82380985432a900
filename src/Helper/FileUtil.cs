/*
 * IJSRuntime extension that Base64-encodes the bytes and passes them, with the filename, to the
 * JavaScript function saveAsFile.
 */
using Microsoft.JSInterop;

namespace GaldaTra.Common.Helper
{
    public static class FileUtil
    {
        public static ValueTask<object> SaveAs(this IJSRuntime js, string filename, byte[] data)
            => js.InvokeAsync<object>(
                "saveAsFile",
                filename,
                Convert.ToBase64String(data));
    }
    
}
