using dalriRaPSPLinks.Models.XML;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace dalriRaPSPLinks.Classes
{
  public class DataConfigManager
  {
    static string _fileName;
    static XDocument _xDoc;

    static DataConfigManager()
    {
      _fileName = "";
    }

    /// <summary>
    /// Obiekt dokumentu XML, który zawiera konfigurację aplikacji
    /// </summary>
    public static XDocument XMLConfig
    {
      get
      {
        return _xDoc;
      }
    }

    /// <summary>
    /// Załadowanie konfiguracji (XML) z pliku
    /// </summary>
    /// <param name="fileName"></param>
    public static void LoadXMLConfiguration(string fileName)
    {
      _fileName = fileName;
      _xDoc = XDocument.Load(fileName);
    }

    /// <summary>
    /// Zwraca podpis konfiguracji XML.
    /// Podpis wyznaczany jest na podstawie XML pspów,
    /// na dodatek dopisywany jest zaszyty w kodzie stały klucz
    /// </summary>
    /// <returns>podpis zawartości węzła psps</returns>
    static string GetXMLConfigurationSignature()
    {
      string xmlString = "";
      using (XmlReader reader = _xDoc.Root.Element("psps").CreateReader())
      {
        reader.MoveToContent();
        xmlString = reader.ReadInnerXml();
      }

      return LicenseManager.SignText(xmlString);
    }

    /// <summary>
    /// Podpis konfiguracji XML. Zwraca true gdy plik konfiguracji XML nie został uszkodzony
    /// </summary>
    /// <returns></returns>
    public static bool IsXMLConfigurationSignatureValid()
    {
      string realSignature = "";
      if (_xDoc.Root.Attribute("signature") != null)
      {
        realSignature = (string)_xDoc.Root.Attribute("signature").Value;
      }
      return GetXMLConfigurationSignature() == realSignature;
    }

    /// <summary>
    /// Ustawia podpis XML (MD5 wykorzystywane w aplikacji pspLinks, sprawdzające czy plik konfiguracji nie jest uszkodzony) oraz dane licencji.
    /// </summary>
    /// <param name="licenseId">Identyfikator licencji pspLinks</param>
    /// <param name="licenseKey">Klucz licencji pspLinks</param>
    public static void SetXmlConfigurationSignature(string licenseId, string licenseKey)
    {
      _xDoc.Root.SetAttributeValue("signature", GetXMLConfigurationSignature());
      _xDoc.Root.SetAttributeValue("licenseId", licenseId);
      _xDoc.Root.SetAttributeValue("licenseKey", licenseKey);
    }

    /// <summary>
    /// Zapisuje konfigurację aplikacji
    /// </summary>
    public static void SaveXmlConfiguration(string appFolder)
    {
      if (!string.IsNullOrEmpty(_fileName))
      {
        _xDoc.Save(System.IO.Path.Combine(appFolder, System.IO.Path.GetFileName(_fileName)));
      }
    }

    /// <summary>
    /// Pobiera dostępne PSPy
    /// </summary>
    /// <returns></returns>
    public static List<PSPNode> GetPSPs()
    {
      return (from psp in _xDoc.Root.Element("psps").Elements("psp")
              where (int)psp.Element("id") != 3
              select new PSPNode()
              {
                Id = (int)psp.Element("id"),
                Name = (string)psp.Element("name"),
                ConfigParams = (from s in psp.Element("configParams").Elements("item") select new System.Tuple<string, string>(s.Attribute("name").Value, s.Value)).ToList()
              }
              ).ToList<PSPNode>();
    }

    /// <summary>
    /// Pobiera dostępne profile
    /// </summary>
    /// <returns></returns>
    public static List<ProfileNode> GetProfiles()
    {
      return (from profile in _xDoc.Root.Element("profiles").Elements("profile")
              select new ProfileNode()
              {
                Id = (string)profile.Element("id"),
                Name = (string)profile.Element("name"),
                PSPId = (int)profile.Element("pspId"),
                SystemId = (int)profile.Element("systemId")
              }
              ).ToList<ProfileNode>();
    }

    /// <summary>
    /// Tworzy nowy profil
    /// </summary>
    /// <param name="profileName"></param>
    /// <param name="pspId"></param>
    /// <param name="systemId"></param>
    /// <returns></returns>
    public static string CreateProfile(string profileName, int pspId, int systemId)
    {
      string profileId = System.Guid.NewGuid().ToString("B").ToUpper();

      XElement newXProfile = XElement.Parse(@"
    <profile>
      <id></id>
      <name></name>
      <pspId></pspId>
      <systemId></systemId>
    </profile>
");
      newXProfile.Element("id").Value = profileId;
      newXProfile.Element("name").Value = profileName ?? "";
      newXProfile.Element("pspId").Value = pspId.ToString();
      newXProfile.Element("systemId").Value = systemId.ToString();

      _xDoc.Root.Element("profiles").Add(newXProfile);

      return profileId;
    }

    /// <summary>
    /// Ustawia parametry połączenia z bazą danych dla systemu o identyfikatorze systemID
    /// </summary>
    /// <param name="systemId"></param>
    /// <param name="connectionString"></param>
    public static void SetSystemConnectionString(int systemId, string connectionString)
    {
      XElement xSystem = _xDoc.Root.Element("systems").Elements("system").Where(w => w.Element("id").Value == systemId.ToString()).Single();
      if (xSystem.Element("connectionString") != null)
      {
        xSystem.Element("connectionString").Value = connectionString;
      }
    }

    /// <summary>
    /// Ustawia listę parametrów konfiguracji dla wybranego PSPa
    /// </summary>
    /// <param name="pspId"></param>
    /// <param name="configParamsList"></param>
    public static void SetPSPConfigParams(int pspId, List<dorvaRel.Helpers.Classes.Collections.SerializableKeyValuePair> configParamsList)
    {
      XElement xPSP = _xDoc.Root.Element("psps").Elements("psp").Where(w => w.Element("id").Value == pspId.ToString()).Single();
      if (xPSP.Element("configParams") != null)
      {
        XElement xConfig = xPSP.Element("configParams");
        //Usunięcie dotychczasowych parametrów
        xConfig.RemoveNodes();

        //dodanie wszystkich nowych parametrów
        foreach (dorvaRel.Helpers.Classes.Collections.SerializableKeyValuePair item in configParamsList)
        {
          XElement xItem = new XElement("item");
          xItem.SetAttributeValue("name", item.Key);
          xItem.Value = item.Value;
          xConfig.Add(xItem);
        }
      }
    }

    /// <summary>
    /// Pobiera listę systemów dostępnych w konfiguracji
    /// </summary>
    /// <returns></returns>
    public static List<SystemNode> GetSystems()
    {
      return (from system in _xDoc.Root.Element("systems").Elements("system")
              select new SystemNode()
              {
                Id = (int)system.Element("id"),
                Name = (string)system.Element("name"),
                ConnectionString = (string)system.Element("connectionString"),
                GetDocuments = (string)system.Element("getDocuments"),
                SetPaymentLink = (string)system.Element("setPaymentLink"),
                RemovePaymentLink = (string)system.Element("removePaymentLink")
              }

              ).ToList<SystemNode>();
    }
  }
}
