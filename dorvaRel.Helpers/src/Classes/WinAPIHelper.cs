/*
 * P/Invoke wrappers over Windows APIs for the process's embedded browser session. WinINet calls
 * end the session, read cookies and set an option; a urlmon call sets the user-agent string;
 * user32 calls block shutdown with a reason. WinINet options set with a null handle and urlmon
 * session options apply to the whole process, not to a single browser control.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace dorvaRel.Helpers.Classes
{
    public class WinAPIHelper
    {
        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;
        private const int INTERNET_COOKIE_HTTPONLY = 0x00002000;
        /// <summary>
        /// Win32 error returned when the cookie buffer is too small; the API then writes the size
        /// it needs into the length argument.
        /// </summary>
        private const int ERROR_INSUFFICIENT_BUFFER = 122;

        private const int URLMON_OPTION_USERAGENT = 0x10000001;
        private const int URLMON_OPTION_USERAGENT_REFRESH = 0x10000002;

        #region Shutdown
        /// <summary>
        /// Pair each ShutdownBlockReasonCreate on a window handle with ShutdownBlockReasonDestroy
        /// on the same handle once shutdown may go ahead.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ShutdownBlockReasonCreate(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] string reason);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool ShutdownBlockReasonDestroy(IntPtr hWnd);
        #endregion

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(
            IntPtr hInternet, int dwOption, IntPtr lpBuffer, int lpdwBufferLength);

        [DllImport("wininet.dll", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        private static extern bool InternetGetCookieEx(string pchURL, string pchCookieName, StringBuilder pchCookieData, ref int pcchCookieData, int dwFlags, IntPtr lpReserved);

        [DllImport("urlmon.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        private static extern Int32 UrlMkSetSessionOption(Int32 dwOption, string pBuffer, Int32 dwBufferLength, Int32 dwReserved);


        public void ClearBrowserSession()
        {
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);
        }

        /// <summary>
        /// Gets the cookies stored for the uri, including HttpOnly ones.
        /// </summary>
        /// <param name="uri">The URI.</param>
        [SecurityCritical]
        public static string GetGlobalCookies(string uri, Int32 bufferLength = 1024)
        {
            StringBuilder sCookieData = new StringBuilder(bufferLength);

            // bufferLength is passed by ref, so on an undersized buffer WinINet writes back the
            // size it needs and the retry below allocates that size. For example, with the default
            // 1024 and 3000 characters of cookies, the first call fails with error 122,
            // bufferLength becomes the needed size and the second call succeeds.
            if (InternetGetCookieEx(uri, null, sCookieData, ref bufferLength, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                return sCookieData.ToString();
            else
            {
                int lastError = Marshal.GetLastWin32Error();
                if (lastError == ERROR_INSUFFICIENT_BUFFER)
                {
                    sCookieData = new StringBuilder(bufferLength);
                    if (InternetGetCookieEx(uri, null, sCookieData, ref bufferLength, INTERNET_COOKIE_HTTPONLY, IntPtr.Zero))
                        return sCookieData.ToString();
                    else
                        lastError = Marshal.GetLastWin32Error();

                }

                // Any other error, or a failed retry, throws with the Win32 code and the URI.
                throw new Exception(string.Format("Błąd wywołania InternetGetCookieEx - kod: {0}\r\n{1}", lastError, uri));
            }
        }

        /// <summary>
        /// Refreshes before setting the string; a null ua throws at ua.Length after the refresh has
        /// already run.
        /// </summary>
        public static void SetUserAgentForWebBrowser(string ua)
        {
            RefreshUserAgentForWebBrowser();
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT, ua, ua.Length, 0);
        }

        public static void RefreshUserAgentForWebBrowser()
        {
            UrlMkSetSessionOption(URLMON_OPTION_USERAGENT_REFRESH, null, 0, 0);
        }

        public static void SuppressCookiePersist()
        {
            int option = 81;
            int value = 3;

            // The option value is passed as a 4-byte integer in unmanaged memory, which is freed
            // as soon as the call returns.
            IntPtr ptrValue = Marshal.AllocHGlobal(4);
            Marshal.WriteInt32(ptrValue, value);    //Write the int32 into memory just created
            InternetSetOption(IntPtr.Zero, option, ptrValue, 4);
            Marshal.FreeHGlobal(ptrValue);
        }

        

    }
}
