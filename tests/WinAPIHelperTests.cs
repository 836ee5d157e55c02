// Tests of WinAPIHelper against the Windows API stand-in (stubs/WinAPI): cookies
// are read from a temporary cookies.txt named by WINAPI_COOKIE_FILE.
using System;
using System.IO;
using dorvaRel.Helpers.Classes;
using Xunit;

public class WinAPIHelperCookieTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets its own cookie file from the
    /// constructor and loses it in Dispose.
    /// </summary>
    private readonly string file = Path.GetTempFileName();

    public WinAPIHelperCookieTests()
    {
        // An expiry one day ahead keeps those cookies live. The other lines use 0, a session
        // cookie, and 1, a time long past.
        long later = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds();
        // The Netscape columns are domain, subdomain flag, path, secure flag, expiry, name and
        // value. A "#HttpOnly_" prefix marks an HttpOnly cookie, while a plain '#' line is a
        // comment.
        File.WriteAllText(file,
            "# Netscape HTTP Cookie File\n" +
            $".example.com\tTRUE\t/\tFALSE\t{later}\tkeep\t1\n" +
            "example.com\tFALSE\t/\tFALSE\t0\tsess\t2\n" +
            $"#HttpOnly_.example.com\tTRUE\t/app\tFALSE\t{later}\ttoken\tabc\n" +
            $"example.com\tFALSE\t/\tTRUE\t{later}\tsec\ty\n" +
            $"other.org\tFALSE\t/\tFALSE\t{later}\tnope\tx\n" +
            "example.com\tFALSE\t/\tFALSE\t1\told\tz\n");
        Environment.SetEnvironmentVariable("WINAPI_COOKIE_FILE", file);
    }

    public void Dispose()
    {
        // Clearing the variable keeps later tests from reading a file that has been deleted.
        Environment.SetEnvironmentVariable("WINAPI_COOKIE_FILE", null);
        File.Delete(file);
    }

    [Fact]
    public void GetGlobalCookies_ReturnsCookiesMatchingDomainAndPath()
    {
        // This URL gets keep (a .example.com cookie), sess and token (path /app). It does not get
        // sec (secure, over http), nope (another domain) or old (expired).
        Assert.Equal("keep=1; sess=2; token=abc", WinAPIHelper.GetGlobalCookies("http://example.com/app/page?x=1"));
        // The host match ignores case and port. Over https the secure cookie sec is included, and
        // path / leaves out token.
        Assert.Equal("keep=1; sess=2; sec=y", WinAPIHelper.GetGlobalCookies("https://Example.com:8443/"));
        // On the subdomain only the .example.com cookie with the TRUE flag applies. /apple does
        // not fall under path /app.
        Assert.Equal("keep=1", WinAPIHelper.GetGlobalCookies("http://www.example.com/apple"));
        // A buffer too small makes the helper ask again with the size the host reported.
        Assert.Equal("keep=1; sess=2; token=abc", WinAPIHelper.GetGlobalCookies("http://example.com/app", 4));
    }

    [Fact]
    public void GetGlobalCookies_Throws_WhenNoCookieMatches()
    {
        var ex = Assert.Throws<Exception>(() => WinAPIHelper.GetGlobalCookies("http://nowhere.test/"));
        // Code 259 is reported when no cookie matches.
        Assert.StartsWith("Błąd wywołania InternetGetCookieEx - kod: 259", ex.Message);
    }

    [Fact]
    public void ClearBrowserSession_DropsSessionCookies_AndWritesBackUnlessSuppressed()
    {
        // The session cookie with expiry 0 is removed both from what is served and from the file.
        // The HttpOnly prefix is kept when the file is written back.
        new WinAPIHelper().ClearBrowserSession();
        Assert.Equal("keep=1; token=abc", WinAPIHelper.GetGlobalCookies("http://example.com/app"));
        Assert.DoesNotContain("\tsess\t", File.ReadAllText(file));
        Assert.Contains("#HttpOnly_.example.com\tTRUE\t/app\t", File.ReadAllText(file));

        // Once cookies are kept from being persisted, the file stays as it was.
        WinAPIHelper.SuppressCookiePersist();
        // A fresh file holding only a session cookie shows whether clearing still rewrites the
        // file.
        string other = Path.GetTempFileName();
        try
        {
            File.WriteAllText(other, "example.com\tFALSE\t/\tFALSE\t0\tsess\t2\n");
            Environment.SetEnvironmentVariable("WINAPI_COOKIE_FILE", other);
            Assert.Equal("sess=2", WinAPIHelper.GetGlobalCookies("http://example.com/"));
            new WinAPIHelper().ClearBrowserSession();
            // The session cookie is gone from what is served, so the lookup finds no match and
            // throws.
            Assert.Throws<Exception>(() => WinAPIHelper.GetGlobalCookies("http://example.com/"));
            Assert.Contains("\tsess\t", File.ReadAllText(other));
        }
        finally { File.Delete(other); }
    }
}
