/*
 * Builds one XML document in memory from serialized objects and writes it to a file. ExportToXml
 * serializes an object into _xmlDoc under the DocumentElement root name, and the Insert methods
 * add fragments to that root. SaveToFile re-renders the document, through TransformingXslt when
 * asked, can validate it against ValidationSchemaSet, can add a declaration, and then writes it.
 * ExportToXml has to run before the inserts or a save, since the document starts empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Xsl;
using System.Text.RegularExpressions;

namespace dorvaRel.Helpers.Classes
{
    public class XMLExporter
    {
        public static readonly DateTime JPK_MIN_DATE = new DateTime(1900, 1, 1);
        public static readonly DateTime JPK_MAX_DATE = new DateTime(2030, 12, 31);

        #region Public properties
        public string DocumentElement { get; set; } = "DocumentElement";
        public string TransformingXslt { get; set; }
        public Encoding OutputEncoding { get; set; } = Encoding.UTF8;
        public bool OmitXmlDeclaration { get; set; } = true;
        public XmlSchemaSet ValidationSchemaSet { get; set; }
        #endregion

        #region Local properties
        /// <summary>
        /// State shared by the instance methods; ExportToXml and each re-render replace its whole
        /// content.
        /// </summary>
        private XmlDocument _xmlDoc = new XmlDocument();
        /// <summary>
        /// Filled by ValidationCallBack and cleared at the start of each validation, so it holds
        /// only the latest run's messages, warnings included.
        /// </summary>
        public List<ValidationEventArgs> ValidationMessages = new List<ValidationEventArgs>();
        #endregion

        #region Public methods

        public string GetOuterXML()
        {
            return _xmlDoc.OuterXml;
        }

        private void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            ValidationMessages.Add(e);
        }

        public static string CleanInvalidXmlChars(string xmlString)
        {
            xmlString = Regex.Replace(xmlString, "[\u0000-\u0008\u000B\u000C\u000E-\u001F\u007f-\u009f]", "?", RegexOptions.Compiled);

            // With CheckCharacters off, forbidden characters come out as numeric references that
            // would still fail to load, so these spellings are replaced as text too.
            xmlString = xmlString.Replace("&#xB;", "?");
            xmlString = xmlString.Replace("&#xC;", "?");
            xmlString = xmlString.Replace("&#x0E;", "?");
            xmlString = xmlString.Replace("&#xE;", "?");
            xmlString = xmlString.Replace("&#x0F;", "?");
            xmlString = xmlString.Replace("&#xF;", "?");
            xmlString = xmlString.Replace("&#x1A;", "?");
            xmlString = xmlString.Replace("&#x1B;", "?");
            xmlString = xmlString.Replace("&#x1C;", "?");
            xmlString = xmlString.Replace("&#x1D;", "?");
            xmlString = xmlString.Replace("&#x1E;", "?");
            xmlString = xmlString.Replace("&#x1F;", "?");
            // Covers &#x0; to &#x8;, with or without a leading zero, and &#x10; to &#x19;; "&#x1;"
            // becomes "?".
            xmlString = Regex.Replace(xmlString, "&#x(0?[0-8]|1[0-9]);", "?");

            // Throws XmlException if any character XML forbids is still present, such as a lone
            // surrogate.
            XmlConvert.VerifyXmlChars(xmlString);

            return xmlString;
        }

        public static string SerializeToXmlString(Type exportDataType, object exportData, string documentElement,
                                bool omitXmlDeclaration = false)
        {
            using (StringWriter source = new StringWriter())
            {
                // The root element takes the given name instead of the type's own.
                XmlSerializer serialiser = new XmlSerializer(exportDataType, new XmlRootAttribute(documentElement));

                var xws = new XmlWriterSettings();
                // Turned off so serialization does not stop on a forbidden character;
                // CleanInvalidXmlChars deals with it afterwards.
                xws.CheckCharacters = false;
                xws.OmitXmlDeclaration = omitXmlDeclaration;

                using (XmlWriter writer = XmlWriter.Create(source, xws))
                {
                    serialiser.Serialize(writer, exportData);
                    writer.Flush();
                }
                source.Flush();

                return CleanInvalidXmlChars(source.ToString());
            }
        }

        public void ExportToXml(Type exportDataType, object exportData)
        {
            _xmlDoc.LoadXml(SerializeToXmlString(exportDataType, exportData, DocumentElement));
        }

        /// <summary>
        /// The default "/" selects the document node, which is mapped to the root's last child, so
        /// the fragment is appended at the end of the root. Any other XPath must hit a direct child
        /// of the root. An XPath that matches nothing passes null to InsertAfter, which puts the
        /// fragment at the start of the root.
        /// </summary>
        public void InsertXmlAfter(string xmlFragment, string xPath = "/")
        {
            XmlDocumentFragment xmlNewDocFrag = _xmlDoc.CreateDocumentFragment();
            xmlNewDocFrag.InnerXml = xmlFragment;
            XmlNode xmlWhereToInsertAfterNode = _xmlDoc.SelectSingleNode(xPath);
            if (xmlWhereToInsertAfterNode is XmlDocument) xmlWhereToInsertAfterNode = _xmlDoc.DocumentElement.LastChild;
            _xmlDoc.DocumentElement.InsertAfter(xmlNewDocFrag, xmlWhereToInsertAfterNode);
        }

        /// <summary>
        /// Mirror of InsertXmlAfter: "/" puts the fragment at the start of the root, and an XPath
        /// that matches nothing passes null to InsertBefore, which appends at the end.
        /// </summary>
        public void InsertXmlBefore(string xmlFragment, string xPath = "/")
        {
            XmlDocumentFragment xmlNewDocFrag = _xmlDoc.CreateDocumentFragment();
            xmlNewDocFrag.InnerXml = xmlFragment;
            XmlNode xmlWhereToInsertBeforeNode = _xmlDoc.SelectSingleNode(xPath);
            if (xmlWhereToInsertBeforeNode is XmlDocument) xmlWhereToInsertBeforeNode = _xmlDoc.DocumentElement.FirstChild;
            _xmlDoc.DocumentElement.InsertBefore(xmlNewDocFrag, xmlWhereToInsertBeforeNode);
        }

        /// <summary>
        /// Replaces _xmlDoc with the rendered text, so an XSLT result must be a single-rooted
        /// document for LoadXml to accept it.
        /// </summary>
        public void TransformXML(string transformingXslt, bool withXSLTTransformation, Encoding outputEncoding)
        {
            _xmlDoc.LoadXml(TransformXML(_xmlDoc, transformingXslt, withXSLTTransformation, outputEncoding));
        }

        /// <summary>
        /// Without XSLT the stylesheet argument is ignored and the document is only re-indented
        /// with tabs; the reader drops whitespace-only text, so the writer's indentation applies.
        /// </summary>
        public static string TransformXML(XmlDocument xmlDoc, string transformingXslt, bool withXSLTTransformation, Encoding outputEncoding)
        {
            XslCompiledTransform transform = new XslCompiledTransform();
            XmlWriterSettings writerSettings = null;
            if (withXSLTTransformation)
            {
                transform.Load(transformingXslt, XsltSettings.TrustedXslt, new XmlUrlResolver());
                // Copied because the transform's own output settings are read-only; the lines
                // below override its indent and declaration choices.
                writerSettings = transform.OutputSettings?.Clone();
            }
            writerSettings = writerSettings ?? new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.IndentChars = "\t";
            // Auto lets the writer accept output that is a fragment rather than a full document.
            writerSettings.ConformanceLevel = ConformanceLevel.Auto;
            writerSettings.CloseOutput = false;
            writerSettings.OmitXmlDeclaration = true;

            writerSettings.Encoding = outputEncoding;

            StringBuilder sb = new StringBuilder();

            using (var writer = XmlWriter.Create(sb, writerSettings))
            {
                if (withXSLTTransformation)
                    transform.Transform(xmlDoc, writer);
                else
                {
                    XmlReaderSettings xmlReaderSettings = new XmlReaderSettings() { IgnoreWhitespace = true };
                    using (XmlReader reader = XmlReader.Create(new StringReader(xmlDoc.OuterXml), xmlReaderSettings))
                    {
                        writer.WriteNode(reader, true);
                    }
                }
            }

            return sb.ToString();
        }

        #region XMLValidator
        /// <summary>
        /// Joins only Error-severity messages, one per line; returns an empty string when there are
        /// none.
        /// </summary>
        public string GetValidationMessages()
        {
            return string.Join(System.Environment.NewLine, ValidationMessages.Where(w => w.Severity == XmlSeverityType.Error).Select(s => s.Message).ToArray());
        }

        private bool Validate(string xml)
        {
            ValidationMessages.Clear();
            XmlDocument xmlData = new XmlDocument();
            xmlData.LoadXml(xml);
            xmlData.Schemas.Add(ValidationSchemaSet);
            xmlData.Validate(ValidationCallBack);

            return ValidationMessages.Where(w => w.Severity == XmlSeverityType.Error).Count() == 0;
        }

        /// <summary>
        /// ValidationSchemaSet must be set first. Errors go to ValidationCallBack instead of being
        /// thrown, and warnings do not make the result false.
        /// </summary>
        public bool Validate()
        {
            ValidationMessages.Clear();
            _xmlDoc.Schemas.Add(ValidationSchemaSet);
            _xmlDoc.Validate(ValidationCallBack);

            return ValidationMessages.Where(w => w.Severity == XmlSeverityType.Error).Count() == 0;
        }
        #endregion

        /// <summary>
        /// The document is rendered before it is validated, so the schema must describe the
        /// transformed output. A failed validation returns false without writing, but _xmlDoc stays
        /// transformed, so a second call transforms it again.
        /// </summary>
        public bool SaveToFile(string fileName, bool withXSLTTransformation, bool withSchemaValidation = false)
        {
            try
            {
                TransformXML(TransformingXslt, withXSLTTransformation, OutputEncoding);

                if (withSchemaValidation)
                    if (!Validate())
                        return false;

                // if Xml Declaration is needed
                if (!OmitXmlDeclaration)
                {
                    // WebName gives, for example, "utf-8" for the default UTF8, matching the bytes
                    // written below; the declaration is added only when OmitXmlDeclaration is
                    // false, which is not the default.
                    XmlDeclaration decl = _xmlDoc.CreateXmlDeclaration("1.0", OutputEncoding.WebName, null);
                    _xmlDoc.InsertBefore(decl, _xmlDoc.DocumentElement);
                }

                // The file's encoding comes from OutputEncoding here; with Encoding.UTF8 a byte
                // order mark is written as well.
                File.WriteAllText(fileName, _xmlDoc.OuterXml, OutputEncoding);
            }
            catch (Exception)
            {
                throw;
            }

            return true;
        }
        #endregion
    }

}
