using System.Runtime.CompilerServices;
using System.Text;

namespace com.ralvatec
{
    /// <summary>
    /// Registers the code-page encodings once when the library loads, so that
    /// Encoding.GetEncoding("gb2312") works with nothing done on the caller's side.
    /// </summary>
    internal static class CodePages
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }
}
