using System;
using System.IO;
using Word = Microsoft.Office.Interop.Word;

namespace OfficeWorker
{
    /// <summary>
    /// Word templates: a new document from the template, its placeholders filled, then printed or shown.
    /// </summary>
    public class WordControl
    {
        PrintInfo _printInfo;
        Word.Application _app;

        public WordControl(PrintInfo printInfo)
        {
            _printInfo = printInfo;
        }

        public bool IsWord(string strFile)
        {
            switch (Path.GetExtension(strFile ?? string.Empty).ToLowerInvariant())
            {
                case ".doc":
                case ".docx":
                case ".docm":
                case ".dot":
                case ".dotx":
                case ".dotm":
                    return true;
            }
            return false;
        }

        /// <summary>A new document made from the template; Word starts hidden when it is not running.</summary>
        public Word.Document Open(string strFile)
        {
            if (_app == null)
            {
                _app = new Word.Application();
                _app.Visible = false;
            }
            return _app.Documents.Add(strFile);
        }

        /// <summary>
        /// Replaces each placeholder with its value (empty for blank printing): every occurrence, or with bAll false
        /// the first one, the next free slot. True when any placeholder was found.
        /// </summary>
        public bool Fill(Word.Document doc, string[] ParaList, string[] ValueList, bool bAll = true)
        {
            bool bFound = false;
            for (int i = 0; i < ParaList.Length && i < ValueList.Length; i++)
            {
                if (ParaList[i] == string.Empty) {
                    continue;
                }
                string value = _printInfo.bBlankPrinting ? string.Empty : (ValueList[i] ?? string.Empty);
                if (doc.Content.Find.Execute(FindText: ParaList[i], ReplaceWith: value,
                        Replace: bAll ? Word.WdReplace.wdReplaceAll : Word.WdReplace.wdReplaceOne)) {
                    bFound = true;
                }
            }
            return bFound;
        }

        /// <summary>Prints the document and closes it (PrintInfo.nPrint &gt; 0), or shows it.</summary>
        public void Output(Word.Document doc)
        {
            if (_printInfo.nPrint > 0)
            {
                if (_printInfo.strPName != string.Empty) {
                    _app.ActivePrinter = _printInfo.strPName;
                }
                doc.PrintOut(Copies: _printInfo.nCopies);
                doc.Close(SaveChanges: false);
            }
            else {
                _app.Visible = true;
            }
        }

        /// <summary>Ends Word unless it shows documents.</summary>
        public void Quit()
        {
            if (_app == null) {
                return;
            }
            if (!_app.Visible) {
                _app.Quit(SaveChanges: false);
            }
            _app = null;
        }
    }
}
