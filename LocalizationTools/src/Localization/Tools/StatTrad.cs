/*
 * Keeps process-wide static lists of EltLabel that record what happened during a localization run,
 * such as files without a provider, labels without a default value, translated and untranslated
 * labels per source, and excluded files. Most Add methods append only when no entry with the same
 * code exists, so those lists behave as sets keyed by code. The "not translated" variants instead
 * add the new language to the existing entry's comment. The lists grow across runs until Clear is
 * called, and DisplayResultDialog shows the sizes of a subset of them.
 */
namespace Localization.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class StatTrad
    {
        public static List<EltLabel> listFileAdded = new List<EltLabel>();
        public static List<EltLabel> listFileExclu = new List<EltLabel>();
        public static List<EltLabel> listFileNoProviderID = new List<EltLabel>();
        public static List<EltLabel> listLabelFiltrer = new List<EltLabel>();
        public static List<EltLabel> listLabelNotInFilterIxbetec = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateIxbetec = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateSisulizer = new List<EltLabel>();
        public static List<EltLabel> listLabelSansValDefaut = new List<EltLabel>();
        public static List<EltLabel> listLabelTranslateIxbetec = new List<EltLabel>();
        public static List<EltLabel> listLabelTranslateSisulizer = new List<EltLabel>();
        public static List<EltLabel> listResourceError = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateCSV = new List<EltLabel>();

        /// <summary>
        /// A file path is recorded at most once; the check is a linear scan, so the cost grows with
        /// the list size.
        /// </summary>
        public static void AddFileNoProviderID(string code)
        {
            EltLabel item = new EltLabel(code);
            foreach (EltLabel label2 in listFileNoProviderID)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listFileNoProviderID.Add(item);
        }

        /// <summary>
        /// Records a file code at most once; a repeated code is ignored even if it arrives from a
        /// different step.
        /// </summary>
        public static void AddFileAdded(string code)
        {
            EltLabel item = new EltLabel(code);
            foreach (EltLabel label2 in listFileAdded)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listFileAdded.Add(item);
        }

        /// <summary>
        /// The first comment given for a code is kept, and later calls with the same code change
        /// nothing.
        /// </summary>
        public static void AddLabelSansDefaut(string code, string comment)
        {
            EltLabel item = new EltLabel(code, comment);
            foreach (EltLabel label2 in listLabelSansValDefaut)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listLabelSansValDefaut.Add(item);
        }

        /// <summary>
        /// Records a filtered label code at most once, using the same linear scan as the other Add
        /// methods.
        /// </summary>
        public static void AddLabelFiltrer(string code)
        {
            EltLabel item = new EltLabel(code);
            foreach (EltLabel label2 in listLabelFiltrer)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listLabelFiltrer.Add(item);
        }

        /// <summary>
        /// The first translation stored for a code is kept; later translations for the same code
        /// are dropped.
        /// </summary>
        public static void AddLabelTranslateSisulizer(string code, string trad)
        {
            EltLabel item = new EltLabel(code, trad);
            foreach (EltLabel label2 in listLabelTranslateSisulizer)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listLabelTranslateSisulizer.Add(item);
        }

        /// <summary>
        /// Keeps one entry per code whose comment lists languages joined by ", "; for example,
        /// calls with ("id", "1036") then ("id", "1031") leave the comment "1036, 1031". The check
        /// is a substring test, so a language already inside the comment is not added again.
        /// </summary>
        public static void AddLabelNotTranslateSisulizer(string code, string lang)
        {
            EltLabel item = new EltLabel(code, lang);
            foreach (EltLabel label2 in listLabelNotTranslateSisulizer)
            {
                if (label2.code == code)
                {
                    if (!label2.comment.Contains(lang))
                    {
                        label2.comment = label2.comment + ", " + lang;
                    }
                    return;
                }
            }
            listLabelNotTranslateSisulizer.Add(item);
        }

        /// <summary>
        /// Same merging as AddLabelNotTranslateSisulizer, but the languages are joined with "," and
        /// no space, for example "fr,de".
        /// </summary>
        public static void AddLabelNotTranslateCSV(string code, string lang)
        {
            EltLabel item = new EltLabel(code, lang);
            foreach (EltLabel label2 in listLabelNotTranslateCSV)
            {
                if (label2.code == code)
                {
                    if (!label2.comment.Contains(lang))
                    {
                        label2.comment = label2.comment + "," + lang;
                    }
                    return;
                }
            }
            listLabelNotTranslateCSV.Add(item);
        }

        /// <summary>
        /// Keeps only the first translation stored for a code; later translations for the same code
        /// are ignored.
        /// </summary>
        public static void AddLabelTranslateIxbetec(string code, string trad)
        {
            EltLabel item = new EltLabel(code, trad);
            foreach (EltLabel label2 in listLabelTranslateIxbetec)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listLabelTranslateIxbetec.Add(item);
        }

        /// <summary>
        /// Appends the language on every repeated call without checking, so the same language can
        /// appear twice, as in "fr,fr".
        /// </summary>
        public static void AddLabelNotTranslateIxbetec(string code, string lang)
        {
            EltLabel item = new EltLabel(code, lang);
            foreach (EltLabel label2 in listLabelNotTranslateIxbetec)
            {
                if (label2.code == code)
                {
                    label2.comment = label2.comment + "," + lang;
                    return;
                }
            }
            listLabelNotTranslateIxbetec.Add(item);
        }

        /// <summary>
        /// Deduplicates on the code and language pair, so one code can have several entries, one
        /// per language.
        /// </summary>
        public static void AddLabelNotInFilterIxbetec(string code, string lang)
        {
            EltLabel item = new EltLabel(code, lang);
            foreach (EltLabel label2 in listLabelNotInFilterIxbetec)
            {
                if ((label2.code == code) && (label2.comment == lang))
                {
                    return;
                }
            }
            listLabelNotInFilterIxbetec.Add(item);
        }

        public static void AddFileExclu(string code)
        {
            EltLabel item = new EltLabel(code);
            foreach (EltLabel label2 in listFileExclu)
            {
                if (label2.code == code)
                {
                    return;
                }
            }
            listFileExclu.Add(item);
        }

        /// <summary>
        /// Empties the lists shown above except listResourceError, which keeps its entries.
        /// </summary>
        public static void Clear()
        {
            listFileNoProviderID.Clear();
            listFileAdded.Clear();
            listLabelSansValDefaut.Clear();
            listLabelFiltrer.Clear();
            listLabelTranslateSisulizer.Clear();
            listLabelNotTranslateSisulizer.Clear();
            listLabelTranslateIxbetec.Clear();
            listLabelNotTranslateIxbetec.Clear();
            listLabelNotInFilterIxbetec.Clear();
            listFileExclu.Clear();
            listLabelNotTranslateCSV.Clear();
        }

        /// <summary>
        /// Shows seven counts in one message box; the lists of added files, filtered labels, labels
        /// not in the filter, resource errors and labels untranslated in the CSV are not shown.
        /// </summary>
        public static void DisplayResultDialog()
        {
            MessageBox.Show(string.Concat(new object[] { "Stat File without Provider : ", listFileNoProviderID.Count, "\nStat label sans defaut : ", listLabelSansValDefaut.Count, "\nStat label traduit Sisulizer: ", listLabelTranslateSisulizer.Count, "\nStat label non traduit Sisulizer: ", listLabelNotTranslateSisulizer.Count, "\nStat label traduit ixbetec: ", listLabelTranslateIxbetec.Count, "\nStat label non traduit ixbetec : ", listLabelNotTranslateIxbetec.Count, "\nStat File Exclu : ", listFileExclu.Count }), "Statistique", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
