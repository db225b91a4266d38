// Stand-in for the maker's Office export library (Lannetra.Components.OfficeExport.Word), written on the Open XML SDK:
// Word documents from .dotx templates whose content controls (tag, else title) name the values to fill in.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;

namespace Lannetra.Components.OfficeExport.Word
{
    public enum DocumentType
    {
        Document,
        Template
    }

    public interface IWordExport
    {
        void AddProperty(string name, string value);

        void GenerateDocumentFromTemplate(string templatePath, string outputPath);
    }

    /// <summary>
    /// Fills the content controls of a template with the properties added and saves it as a document.
    /// </summary>
    public class WordExport : IWordExport
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        public void AddProperty(string name, string value)
        {
            _properties[name] = value;
        }

        public void GenerateDocumentFromTemplate(string templatePath, string outputPath)
        {
            using (var document = Document.Load(templatePath))
            {
                ContentControls.Fill(document.Body, name => _properties.ContainsKey(name) ? _properties[name] : null);
                document.Save(outputPath, DocumentType.Document);
            }
        }
    }

    /// <summary>
    /// A template or document held in memory; Save writes it to a file.
    /// </summary>
    public class Document : IDisposable
    {
        private readonly MemoryStream _stream;
        private WordprocessingDocument _package;

        private Document(MemoryStream stream)
        {
            _stream = stream;
            _package = WordprocessingDocument.Open(stream, true);
            Controls = new ControlCollection(_package.MainDocumentPart.Document.Body);
        }

        public ControlCollection Controls { get; private set; }

        internal Body Body
        {
            get { return _package.MainDocumentPart.Document.Body; }
        }

        public static Document Load(string path)
        {
            var stream = new MemoryStream();
            using (var file = File.OpenRead(path))
            {
                file.CopyTo(stream);
            }

            return new Document(stream);
        }

        public void Save(string path, DocumentType documentType)
        {
            // The changes go into the part first: changing the type copies the part's stored content.
            _package.MainDocumentPart.Document.Save();
            _package.ChangeDocumentType(documentType == DocumentType.Document ? WordprocessingDocumentType.Document : WordprocessingDocumentType.Template);
            _package.Dispose();
            _package = null;
            File.WriteAllBytes(path, _stream.ToArray());
        }

        public void Dispose()
        {
            if (_package != null)
            {
                _package.Dispose();
                _package = null;
            }

            _stream.Dispose();
        }
    }

    public class ControlCollection
    {
        private readonly OpenXmlElement _root;

        internal ControlCollection(OpenXmlElement root)
        {
            _root = root;
        }

        public IEnumerable<T> GetByName<T>(string name) where T : TemplateControl
        {
            return _root.Descendants<SdtElement>()
                        .Where(element => ContentControls.NameOf(element) == name)
                        .Select(element => (T)Activator.CreateInstance(typeof(T), element))
                        .ToList();
        }
    }

    /// <summary>
    /// A content control that is filled from the first table of a data set, one copy of its template per row.
    /// </summary>
    public abstract class TemplateControl
    {
        protected TemplateControl(SdtElement element)
        {
            Element = element;
        }

        public SdtElement Element { get; private set; }

        public DataSet DataSet { get; set; }

        public abstract void Process();

        protected IEnumerable<DataRow> Rows
        {
            get { return DataSet.Tables[0].Rows.Cast<DataRow>(); }
        }

        protected static Func<string, string> ValuesOf(DataRow row)
        {
            return name => row.Table.Columns.Contains(name) ? Convert.ToString(row[name]) : null;
        }
    }

    /// <summary>
    /// A table inside the control; its last row is the template repeated for every data row.
    /// </summary>
    public class SimpleTableControl : TemplateControl
    {
        public SimpleTableControl(SdtElement element)
            : base(element)
        {
        }

        public override void Process()
        {
            var table = Element.Descendants<Table>().First();
            var templateRow = table.Elements<TableRow>().Last();
            foreach (var row in Rows)
            {
                var newRow = (TableRow)templateRow.CloneNode(true);
                ContentControls.Fill(newRow, ValuesOf(row));
                table.InsertBefore(newRow, templateRow);
            }

            templateRow.Remove();
        }
    }

    /// <summary>
    /// Repeats the inner control named TemplateControlName once per data row, each copy on a new page.
    /// </summary>
    public class PlaceholderListControl : TemplateControl
    {
        public PlaceholderListControl(SdtElement element)
            : base(element)
        {
        }

        public string TemplateControlName { get; set; }

        public override void Process()
        {
            var template = Element.Descendants<SdtElement>().First(element => ContentControls.NameOf(element) == TemplateControlName);
            var first = true;
            foreach (var row in Rows)
            {
                if (!first)
                {
                    template.InsertBeforeSelf(new Paragraph(new Run(new Break { Type = BreakValues.Page })));
                }

                var copy = (SdtElement)template.CloneNode(true);
                ContentControls.Fill(copy, ValuesOf(row));
                template.InsertBeforeSelf(copy);
                first = false;
            }

            template.Remove();
        }
    }

    internal static class ContentControls
    {
        internal static string NameOf(SdtElement element)
        {
            var properties = element.SdtProperties;
            if (properties == null)
            {
                return null;
            }

            var tag = properties.GetFirstChild<Tag>();
            if (tag != null && tag.Val != null)
            {
                return tag.Val.Value;
            }

            var alias = properties.GetFirstChild<SdtAlias>();
            return alias != null && alias.Val != null ? alias.Val.Value : null;
        }

        /// <summary>
        /// Puts the value of each named control below root in place of its text; names without a value stay.
        /// </summary>
        internal static void Fill(OpenXmlElement root, Func<string, string> valueOf)
        {
            foreach (var element in root.Descendants<SdtElement>().ToList())
            {
                var name = NameOf(element);
                var value = name == null ? null : valueOf(name);
                if (value != null)
                {
                    SetText(element, value);
                }
            }
        }

        private static void SetText(SdtElement element, string value)
        {
            var content = element.ChildElements.First(child => child is SdtContentRun || child is SdtContentBlock || child is SdtContentCell);
            var texts = content.Descendants<Text>().ToList();
            if (texts.Count == 0)
            {
                var run = new Run(new Text());
                OpenXmlElement parent = content is SdtContentRun ? content : (OpenXmlElement)content.Descendants<Paragraph>().FirstOrDefault();
                if (parent == null)
                {
                    parent = content.AppendChild(new Paragraph());
                }

                parent.AppendChild(run);
                texts.Add(run.GetFirstChild<Text>());
            }

            texts[0].Text = value;
            texts[0].Space = SpaceProcessingModeValues.Preserve;
            foreach (var text in texts.Skip(1))
            {
                text.Remove();
            }

            if (element.SdtProperties != null)
            {
                element.SdtProperties.RemoveAllChildren<ShowingPlaceholder>();
            }
        }
    }
}
