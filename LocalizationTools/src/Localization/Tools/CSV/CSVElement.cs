/*
 * Holds localization labels as rows of tab-separated text and moves them between files. CSVElement
 * holds one row: source file name, attribute path, default text, comment and six translations
 * stored by the ordinal of Langues. Its line constructor parses either the FMK layout or the
 * translated layout, and ToString writes the translated layout back. CSVManager reads a file into
 * a list of elements, skipping the header line, and writes the list after CfgFile.FirstCSVLine. It
 * also merges two managers by matching elements whose Default text is equal. Parse problems are
 * reported through message boxes and StatTrad counters, except a short FMK line, which throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Localization.Tools.src;


namespace Localization.Tools.CSV
{
    #region CSV Element
    public class CSVElement
    {
        #region enum
        /// <summary>
        /// Ordinals 0 to 5 double as indexes into the translation list, and the parameterless
        /// constructor seeds exactly six slots, so adding a member also needs another seeded slot.
        /// </summary>
        public enum Langues
        {
            English,
            French,
            German,
            Spanish,
            Italian,
            Chinese
        }

        /// <summary>
        /// Maps a language to a CultureInfo, using "zh-cn" for Chinese; a value outside the enum
        /// falls to the default branch and returns null.
        /// </summary>
        public static CultureInfo Langue(Langues lang)
        {
            CultureInfo ret = null;

            switch (lang)
            {
                case Langues.English:
                    ret = new CultureInfo("en");
                    break;
                case Langues.French:
                    ret = new System.Globalization.CultureInfo("fr");
                    break;
                case Langues.German:
                    ret = new System.Globalization.CultureInfo("de");
                    break;
                case Langues.Spanish:
                    ret = new System.Globalization.CultureInfo("es");
                    break;
                case Langues.Italian:
                    ret = new System.Globalization.CultureInfo("it");
                    break;
                case Langues.Chinese:
                    ret = new System.Globalization.CultureInfo("zh-cn");
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Selects which layout the line constructor parses: ImportFMK uses FromStringFMK, and
        /// ImportTranslatedCSV uses the ten-column layout that ToString produces.
        /// </summary>
        public enum TypeImport
        {
            ImportFMK,
            ImportTranslatedCSV
        }
        #endregion


        #region properties

        //Access
        public string fileName = "";
        public string Module = "";
        public string Path = "";
        public string Default = "";
        public string Comment = "";
        public string Provider = "";
        public string FileName { get { return fileName; } set { fileName = value; } }

        /// <summary>
        /// One string per Langues member, seeded empty, so an untranslated language reads as an
        /// empty string.
        /// </summary>
        List<string> translation = new List<string>();
        /// <summary>
        /// Returns the text stored at the language's ordinal; for example, Langues.German reads
        /// index 2.
        /// </summary>
        public string Translation(Langues lang)
        {
            if ((int)lang > translation.Count)
            {
                Exception ex = new Exception("Problem in nb langages !");

                return "";
            }
            else
                return translation[(int)lang];
        }

        /// <summary>
        /// Overwrites the slot at the language's ordinal; the list never grows, so only the six
        /// seeded slots can be set.
        /// </summary>
        public void Translation(Langues lang, string label)
        {
            if ((int)lang > translation.Count)
            {
                Exception ex = new Exception("Problem in nb langages !");

            }
            else
                translation[(int)lang] = label;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Seeds one empty slot per language so the indexed setters used while parsing always have
        /// a slot to write; the line constructor runs this first through this().
        /// </summary>
        public CSVElement()
            : base()
        {
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");
        }
        /// <summary>
        /// Builds an element from one file line; an undefined TypeImport leaves every field at its
        /// default.
        /// </summary>
        public CSVElement(TypeImport type, string line)
            : this()
        {
            switch (type)
            {
                case TypeImport.ImportFMK:
                    FromStringFMK(line);
                    break;
                case TypeImport.ImportTranslatedCSV:
                    FromStringTranslated(line);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region private function


        /// <summary>
        /// Parses the layout that ToString writes, so Generate output can be re-imported. Columns 0
        /// to 3 are FileName, Path, Default and Comment, and columns 4 to 9 are English, French,
        /// German, Spanish, Italian and Chinese. A line with fewer than five columns is only
        /// reported and leaves the element empty; a line with more than ten keeps the first ten and
        /// shows a warning.
        /// </summary>
        private void FromStringTranslated(string line)
        {
            // Drops every double quote, including any inside a value, because ToString wraps each
            // field in quotes.
            line = line.Replace("\"", "");
            string[] subString;
            subString = line.Split('\t');

            if (subString.Length <= 4)
            {
                System.Windows.Forms.MessageBox.Show("Error in CSV file : \n\n  " + line);
                System.Console.WriteLine("Error =>  " + line);
            }
            else {

                int index = 0;

                FileName = subString[index++];
                Path = subString[index++];
                Default = Localization.Tools.src.EscapeCaracters.UnEscapeSemFormat(subString[index++]);
                Comment = Localization.Tools.src.EscapeCaracters.UnEscapeSemFormat(subString[index++]);

                // A label without default text is counted for statistics but still kept.
                if (Default == "")
                    StatTrad.AddLabelSansDefaut(Path, FileName);

                if (subString.Length > 4)
                    Translation(Langues.English, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 5)
                    Translation(Langues.French, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 6)
                    Translation(Langues.German, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 7)
                    Translation(Langues.Spanish, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 8)
                    Translation(Langues.Italian, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 9)
                    Translation(Langues.Chinese, EscapeCaracters.UnEscapeSemFormat(subString[index++]));

                if (subString.Length > 10)
                    System.Windows.Forms.MessageBox.Show("Problème de format, too much columns ! \n" + line);
            }
        }

        /// <summary>
        /// Column 0 is skipped and Path stays empty. Column 1 is the default text, and columns 2 to
        /// 7 carry English, French, Italian, Spanish, Chinese and German in that order, which
        /// differs from the translated layout. A line with fewer than eight columns throws
        /// IndexOutOfRangeException out of the constructor, and Import turns that into a read
        /// failure.
        /// </summary>
        private void FromStringFMK(string line)
        {
            string[] subString;
            subString = line.Split('\t');

            int index = 0;

            index = 1;
            Default = EscapeCaracters.UnEscapeSisulizer(subString[index++]);
            Comment = "";
            Provider = "";
            // Writes a debug trace whenever unescaping changed the raw default column.
            if (Default != subString[1])
                System.Diagnostics.Debug.WriteLine(subString[1] + "  <>  " + Default);
            if (Default == "")
                StatTrad.AddLabelSansDefaut(Path, "FMK");

            Translation(Langues.English, EscapeCaracters.UnEscapeSisulizer(subString[index++]));
            Translation(Langues.French, EscapeCaracters.UnEscapeSisulizer(subString[index++]));
            Translation(Langues.Italian, EscapeCaracters.UnEscapeSisulizer(subString[index++]));
            Translation(Langues.Spanish, EscapeCaracters.UnEscapeSisulizer(subString[index++]));
            Translation(Langues.Chinese, EscapeCaracters.UnEscapeSisulizer(subString[index++]));
            Translation(Langues.German, EscapeCaracters.UnEscapeSisulizer(subString[index++]));

            // After the eight expected columns, index is 8, so any ninth column triggers the
            // warning.
            if (subString.Length > index)
                System.Windows.Forms.MessageBox.Show("Problème de format, too much columns ! \n" + line);
        }
        #endregion

        #region
        /// <summary>
        /// Produces ten quoted fields joined by tabs: FileName, Path, Default and Comment, then the
        /// six translations in Langues order. This is the column order FromStringTranslated reads.
        /// </summary>
        public override string ToString()
        {

            // escape default and comment
            // use EscapeSemFormat instead of FormatEscapeSisulizer to not modify the {}
            string res = "\"";
            res += FileName;
            res += "\"\t\"";
            res += Path;
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Default);
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Comment);

            // escape translation
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.English));
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.French));
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.German));
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.Spanish));
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.Italian));
            res += "\"\t\"";
            res += EscapeCaracters.EscapeSemFormat(Translation(Langues.Chinese));
            res += "\"";

            return res;
        }


        /// <summary>
        /// Overwrites all six translations with the other element's, empty ones included, so a
        /// match that has no text clears existing translations.
        /// </summary>
        internal void CopyTranslation(CSVElement element)
        {
            Translation(Langues.English, element.Translation(Langues.English));
            Translation(Langues.French, element.Translation(Langues.French));
            Translation(Langues.German, element.Translation(Langues.German));
            Translation(Langues.Spanish, element.Translation(Langues.Spanish));
            Translation(Langues.Italian, element.Translation(Langues.Italian));
            Translation(Langues.Chinese, element.Translation(Langues.Chinese));

        }

        #endregion
    }

    #endregion

    #region CSV Manager
    /// <summary>
    /// Owns the element list for one file path. Import appends to it, Generate writes it, and
    /// DeleteIfPresent and Concat compare it with another manager by Default text.
    /// </summary>
    public class CSVManager
    {
        public List<CSVElement> Labels { get { return labels; } }

        public string fileName = "";
        List<CSVElement> labels = new List<CSVElement>();

        public CSVManager(string _fileName)
        {
            fileName = _fileName;
        }

        /// <summary>
        /// Overwrites the file as UTF-8 with the header line followed by one ToString line per
        /// element; any failure is reported only by a message box.
        /// </summary>
        public void Generate()
        {
            try
            {
                System.IO.StreamWriter writer = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.UTF8);

                writer.WriteLine(CfgFile.FirstCSVLine);

                foreach (CSVElement elt in labels)
                {
                    writer.WriteLine(elt.ToString());
                }

                writer.Close();
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Problem to generate : " + fileName, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Appends one element per line after the header; the list is not cleared first, so a
        /// second call adds the rows again. Returns false after a message box if the file is
        /// missing or reading or parsing throws, and elements added before the failure stay in the
        /// list.
        /// </summary>
        public bool Import(CSVElement.TypeImport type)
        {
            string line = "";
            try
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(fileName))
                {
                    // lecture de la première ligne        
                    reader.ReadLine();
                    while ((line = reader.ReadLine()) != null)
                    {
                        CSVElement newElt = new CSVElement(type, line);
                        labels.Add(newElt);
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                System.Windows.Forms.MessageBox.Show("Impossible to find : " + fileName, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Problem to read : " + fileName, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;

            }
            return true;
        }

        /// <summary>
        /// For each own label, removes from dtmFile the first label with exactly the same Default
        /// text. For example, two own labels sharing a default remove two dtmFile labels with that
        /// text. This manager's list is unchanged.
        /// </summary>
        public void DeleteIfPresent(CSVManager dtmFile)
        {
            foreach (CSVElement elt in labels)
            {
                CSVElement eltToDelInDTM = null;
                foreach (CSVElement dtmElt in dtmFile.labels)
                {
                    if (dtmElt.Default == elt.Default)
                    {
                        eltToDelInDTM = dtmElt;
                        break;
                    }
                }
                if (eltToDelInDTM != null)
                    dtmFile.labels.Remove(eltToDelInDTM);

            }
        }

        /// <summary>
        /// Fills each own label's translations from the first fmkFile label with equal Default
        /// text. Labels without a match keep their translations, and fmkFile is not changed; the
        /// search makes one pass over fmkFile per own label.
        /// </summary>
        public void Concat(CSVManager fmkFile)
        {
            foreach (CSVElement elt in labels)
            {
                foreach (CSVElement fmkElt in fmkFile.labels)
                {
                    if (fmkElt.Default == elt.Default)
                    {
                        elt.CopyTranslation(fmkElt);
                        break;
                    }
                }
            }
        }
    }



    #endregion
}
