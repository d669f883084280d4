// Stand-in for Microsoft.Office.Interop.Word (Word is a host program): the members the parts call, on .docx files through the Open XML SDK.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Microsoft.Office.Interop.Word
{
    public enum WdReplace
    {
        wdReplaceNone = 0,
        wdReplaceOne = 1,
        wdReplaceAll = 2
    }

    public class Application
    {
        public Application()
        {
            Documents = new Documents(this);
        }

        public bool Visible { get; set; }

        /// <summary>The printer that PrintOut prints to; empty for the default printer.</summary>
        public string ActivePrinter { get; set; }

        public Documents Documents { get; private set; }

        /// <summary>Ends the application; open documents are closed without saving.</summary>
        public void Quit(object SaveChanges = null)
        {
            foreach (Document doc in Documents.Docs.ToArray())
                doc.Close(SaveChanges);
        }
    }

    public class Documents
    {
        internal readonly List<Document> Docs = new List<Document>();
        readonly Application app;
        int nAdded;

        internal Documents(Application app)
        {
            this.app = app;
        }

        /// <summary>A new, unsaved document made from a template file.</summary>
        public Document Add(object Template)
        {
            string file = Convert.ToString(Template);
            Document doc = new Document(app, file, Path.GetFileNameWithoutExtension(file) + (++nAdded));
            Docs.Add(doc);
            return doc;
        }
    }

    public class Document
    {
        readonly Application app;
        internal readonly WordprocessingDocument Doc;

        internal Document(Application app, string file, string name)
        {
            this.app = app;
            Name = name;
            Doc = WordprocessingDocument.Open(PrintFolder.Load(file), true);
            if (Doc.DocumentType != WordprocessingDocumentType.Document && Doc.DocumentType != WordprocessingDocumentType.MacroEnabledDocument)
                Doc.ChangeDocumentType(WordprocessingDocumentType.Document);
        }

        public string Name { get; private set; }

        /// <summary>The main text of the document.</summary>
        public Range Content { get { return new Range(this); } }

        /// <summary>Prints the document to the active printer: it is written into the print folder (see PrintFolder).</summary>
        public void PrintOut(object Copies = null)
        {
            PrintFolder.Write(Doc, Name, ".docx", Copies, app.ActivePrinter);
        }

        public void Close(object SaveChanges = null)
        {
            Doc.Dispose();
            app.Documents.Docs.Remove(this);
        }
    }

    public class Range
    {
        internal readonly Document Owner;

        internal Range(Document owner)
        {
            Owner = owner;
        }

        public Find Find { get { return new Find(this); } }

        /// <summary>The text of the range, each paragraph ended by "\r".</summary>
        public string Text
        {
            get { return string.Concat(Owner.Doc.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().Select(p => p.InnerText + "\r")); }
        }
    }

    public class Find
    {
        readonly Range range;

        internal Find(Range range)
        {
            this.range = range;
        }

        /// <summary>
        /// Finds text (not case sensitive, as Word's default) in the range's paragraphs, also where Word split it
        /// over several runs, and replaces none, the first or every occurrence. True when the text was found.
        /// </summary>
        public bool Execute(object FindText = null, object ReplaceWith = null, object Replace = null)
        {
            string find = Convert.ToString(FindText);
            if (find.Length == 0)
                return false;
            string with = Convert.ToString(ReplaceWith);
            WdReplace mode = Replace == null || Replace is System.Reflection.Missing ? WdReplace.wdReplaceNone : (WdReplace)Convert.ToInt32(Replace);

            bool found = false;
            foreach (W.Paragraph p in range.Owner.Doc.MainDocumentPart.Document.Body.Descendants<W.Paragraph>().ToList())
            {
                List<W.Text> texts = p.Descendants<W.Text>().Where(t => t.Ancestors<W.Paragraph>().First() == p).ToList();
                string full = string.Concat(texts.Select(t => t.Text));
                int pos = 0, idx;
                while ((idx = full.IndexOf(find, pos, StringComparison.OrdinalIgnoreCase)) >= 0)
                {
                    found = true;
                    if (mode == WdReplace.wdReplaceNone)
                        return true;
                    ReplaceSpan(texts, idx, find.Length, with);
                    if (mode == WdReplace.wdReplaceOne)
                        return true;
                    full = string.Concat(texts.Select(t => t.Text));
                    pos = idx + with.Length;
                }
            }
            return found;
        }

        static void ReplaceSpan(List<W.Text> texts, int start, int length, string with)
        {
            int offset = 0;
            bool bInserted = false;
            foreach (W.Text t in texts)
            {
                string s = t.Text;
                int tStart = offset;
                offset += s.Length;
                if (length == 0)
                    break;
                if (start >= offset)
                    continue;
                int from = Math.Max(0, start - tStart);
                int take = Math.Min(s.Length - from, length);
                t.Text = s.Substring(0, from) + (bInserted ? string.Empty : with) + s.Substring(from + take);
                t.Space = SpaceProcessingModeValues.Preserve;
                bInserted = true;
                length -= take;
            }
        }
    }
}
