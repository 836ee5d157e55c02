using System;
using System.Security.Cryptography;
using System.Text;

namespace dalriRaPSPLinks.Classes
{
  public class LicenseManager
  {
    //Nie modyfikuj INIT_DATA ! Ciąg służy do zapewnienia, że otrzymany ciąg jednoznacznie pochodzi z naszego generatora licencji
    static readonly char[] INIT_DATA = { 'S', 'I', 'G', 'N', '_', 'K', 'E', 'Y' };

    /// <summary>
    /// Zwraca skrót MD5 tekstu wejściowego (z doklejonym do wejścia ciągiem kontrolnym)
    /// </summary>
    /// <param name="text">Tekst wejściowy na bazie którego walidowana jest licencja aplikacji</param>
    /// <returns></returns>
    public static string SignText(string text)
    {
      // Changing INIT_DATA or the UTF-8 encoding changes every signature, so previously issued
      // licenses stop matching.
      string md5 = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text + new string(INIT_DATA))));
      // Dashes are removed, leaving 32 uppercase hex characters.
      return md5.Replace("-", string.Empty);
    }

  }

}
