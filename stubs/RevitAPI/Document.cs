// Stand-in for Revit's API (not Autodesk's code): a model made from a path and its elements, with the
// transactions, collectors and exports that the add-in uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        internal readonly IList<Element> Elements;
        internal Transaction OpenTransaction;

        /// <summary>
        /// The model's file path; empty for a model never saved.
        /// </summary>
        public string PathName { get; private set; }

        public Document(string pathName, IEnumerable<Element> elements)
        {
            PathName = pathName;
            Elements = elements.ToList();
        }

        /// <summary>
        /// Writes the model as a small IFC text file named <paramref name="name"/> into
        /// <paramref name="folder"/>; as in Revit, this needs an open transaction.
        /// </summary>
        public bool Export(string folder, string name, IFCExportOptions options)
        {
            if (OpenTransaction == null)
                throw new InvalidOperationException("IFC export needs an open transaction");
            var lines = new List<string>
            {
                "ISO-10303-21;",
                "HEADER;",
                "FILE_DESCRIPTION(('ViewDefinition [CoordinationView]'),'2;1');",
                $"FILE_NAME('{name}','{DateTime.UtcNow:s}',(''),(''),'','','');",
                "FILE_SCHEMA(('IFC2X3'));",
                "ENDSEC;",
                "DATA;",
                $"#1=IFCPROJECT('{Guid.NewGuid():N}',$,'{Path.GetFileNameWithoutExtension(PathName)}',$,$,$,$,$,$);"
            };
            lines.AddRange(Elements.Select((x, i) => $"#{i + 2}=IFCANNOTATION('{x.Id.IntegerValue}',$,'{x.Name}',$,$,$,$);"));
            lines.Add("ENDSEC;");
            lines.Add("END-ISO-10303-21;");
            File.WriteAllLines(Path.Combine(folder, name), lines);
            return true;
        }

        /// <summary>
        /// Writes one blank PNG per view, named as Revit names them: "&lt;FilePath without
        /// extension&gt; - &lt;view type&gt; - &lt;view name&gt;.png" in FilePath's folder. An id that
        /// is no view of this model throws.
        /// </summary>
        public void ExportImage(ImageExportOptions options)
        {
            var views = options.ViewIds.Select(id => Elements.OfType<View>().FirstOrDefault(x => x.Id.IntegerValue == id.IntegerValue)
                ?? throw new ArgumentException($"element {id.IntegerValue} is no view of this model")).ToList();
            var stem = Path.Combine(Path.GetDirectoryName(options.FilePath), Path.GetFileNameWithoutExtension(options.FilePath));
            foreach (var view in views)
            {
                using (var image = new Bitmap(64, 48))
                {
                    using (var graphics = Graphics.FromImage(image))
                        graphics.Clear(Color.White);
                    image.Save($"{stem} - {view.ViewTypeName} - {view.Name}.png", ImageFormat.Png);
                }
            }
        }
    }

    public class Transaction : IDisposable
    {
        private readonly Document _document;

        internal string Name { get; private set; }

        public Transaction(Document document)
        {
            _document = document;
        }

        public void SetName(string name)
        {
            Name = name;
        }

        public void Start()
        {
            if (_document.OpenTransaction != null)
                throw new InvalidOperationException("a transaction is already open");
            _document.OpenTransaction = this;
        }

        public void Commit()
        {
            _document.OpenTransaction = null;
        }

        public void Dispose()
        {
            if (_document.OpenTransaction == this)
                _document.OpenTransaction = null;
        }
    }

    /// <summary>
    /// The model's elements, narrowed by OfClass to one class and the classes derived from it.
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private IEnumerable<Element> _elements;

        public FilteredElementCollector(Document document)
        {
            _elements = document.Elements;
        }

        public FilteredElementCollector OfClass(Type type)
        {
            _elements = _elements.Where(type.IsInstanceOfType).ToList();
            return this;
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return _elements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
