/*
 * Converts text to and from two escaped forms: XML character references and Sisulizer '#' codes.
 * Both use static tables of SpecialCar pairs that are built on the first call to any public
 * method. Encoding applies plain replacements in table order. Sem decoding reverses those
 * replacements in the same order. Sisulizer decoding scans the text once so that "##" pairs are
 * read correctly. Text containing "not_Def_" is returned unchanged by both decoders.
 */
namespace Localization.Tools.src
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The methods share static tables and a flag, so the first call to any public method fills the
    /// tables for all of them.
    /// </summary>
    public class EscapeCaracters
    {
        /// <summary>
        /// Set only after both tables are filled; each public method checks it before using the
        /// tables.
        /// </summary>
        private static bool IsListContruct = false;
        private static List<SpecialCar> listSpecCarSem = new List<SpecialCar>();
        private static List<SpecialCar> listSpecCarSisulizer = new List<SpecialCar>();

        /// <summary>
        /// Table order is significant. "#" must be doubled before the other codes are inserted, or
        /// their '#' would be doubled too. For example "a#\r\nb" encodes to "a##\r\nb" and then to
        /// "a###nb", which DecodeSisulizer turns back into "a#\r\nb".
        /// </summary>
        private static void ConstructList()
        {
            listSpecCarSisulizer.Add(new SpecialCar("#", "##"));
            listSpecCarSisulizer.Add(new SpecialCar("\r\n", "#n"));
            listSpecCarSisulizer.Add(new SpecialCar("\n", "#n"));
            // Encoding never produces "#c#l", because every "\n" has already become "#n". When
            // decoding, the first entry whose code matches wins, so "#n" becomes "\r\n" and "#c#l"
            // becomes "\n".
            listSpecCarSisulizer.Add(new SpecialCar("\n", "#c#l"));
            listSpecCarSisulizer.Add(new SpecialCar("\t", "#t"));
            listSpecCarSisulizer.Add(new SpecialCar("\0", "#0"));

            listSpecCarSem.Add(new SpecialCar("\n", "&#xA;"));
            // Applied after "\n", so "\r\n" becomes "&#xD;&#xA;".
            listSpecCarSem.Add(new SpecialCar("\r", "&#xD;"));
            listSpecCarSem.Add(new SpecialCar("\t", "&#x9;"));
            listSpecCarSem.Add(new SpecialCar("\"", "&quot;"));

            IsListContruct = true;
        }

        public static string EscapeSemFormat(string line)
        {
            if (!IsListContruct)
            {
                ConstructList();
            }

            foreach (SpecialCar car in listSpecCarSem)
            {
                line = line.Replace(car.Origine, car.Encode);
            }

            return line;
        }

        public static string EscapeSisulizer(string line)
        {
            if (!IsListContruct)
            {
                ConstructList();
            }

            foreach (SpecialCar car in listSpecCarSisulizer)
            {
                line = line.Replace(car.Origine, car.Encode);
            }

            return line;
        }

        /// <summary>
        /// Text containing "not_Def_" is returned as is; other text has each encoded form replaced
        /// by its original, in table order.
        /// </summary>
        public static string UnEscapeSemFormat(string line)
        {
            if (!IsListContruct)
            {
                ConstructList();
            }

            if (!line.Contains("not_Def_"))
            {
                foreach (SpecialCar car in listSpecCarSem)
                {
                    line = line.Replace(car.Encode, car.Origine);
                }
            }

            return line;
        }

        public static string UnEscapeSisulizer(string line)
        {
            if (!IsListContruct)
            {
                ConstructList();
            }

            if (!line.Contains("not_Def_"))
            {
                // Decoding scans the text once from left to right, so "##" becomes "#" and the
                // following character is not looked at again. For example "##n" decodes to "#n".
                line = DecodeSisulizer(line);
            }

            return line;
        }

        /// <summary>
        /// At each position the first table entry whose code matches is used, so entries earlier in
        /// the table take priority; characters that start no code are copied unchanged.
        /// </summary>
        private static string DecodeSisulizer(string line)
        {
            System.Text.StringBuilder result = new System.Text.StringBuilder(line.Length);
            int i = 0;
            while (i < line.Length)
            {
                SpecialCar match = null;
                foreach (SpecialCar car in listSpecCarSisulizer)
                {
                    if (line.Length - i >= car.Encode.Length
                        && string.CompareOrdinal(line, i, car.Encode, 0, car.Encode.Length) == 0)
                    {
                        match = car;
                        break;
                    }
                }

                if (match != null)
                {
                    result.Append(match.Origine);
                    i += match.Encode.Length;
                }
                else
                {
                    result.Append(line[i]);
                    i++;
                }
            }

            return result.ToString();
        }
    }

    /// <summary>
    /// An immutable pair linking an original text to its encoded form, used in both directions by
    /// EscapeCaracters.
    /// </summary>
    public class SpecialCar
    {
        private string encode;
        private string origine;

        public SpecialCar(string _origine, string _encode)
        {
            this.origine = _origine;
            this.encode = _encode;
        }

        public string Encode
        {
            get { return this.encode; }
        }

        public string Origine
        {
            get { return this.origine; }
        }
    }
}
