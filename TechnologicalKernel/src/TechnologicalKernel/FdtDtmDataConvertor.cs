/*
 * Base for convertors that reshape XML buffers between FDT/DTM notation and PS3 notation, selected
 * by an enum format id. Subclasses register one Convertor delegate per format in two dictionaries,
 * one per direction. The public methods look up the delegate and run it, and they turn a missing
 * entry or a thrown exception into a logged message and a null result. Static helpers copy
 * attributes from a reader to a writer, for use inside those delegates.
 */
using System;
using System.Collections.Generic;
using CommonTools.IO;
using System.Xml;
using System.Xml.XPath;
using TechnologicalKernel.DtmCore;
using TechnologicalKernel.Shared;
using Tools;
using Tools.Xml;

namespace TechnologicalKernel
{
    abstract class FdtDtmDataConvertor
    {
        /// <summary>
        /// Both dictionaries start empty and are filled by subclasses. Keys are boxed enums
        /// compared with Enum equality, so a lookup needs both the same enum type and the same
        /// value.
        /// </summary>
        public FdtDtmDataConvertor(FilesManager filesManager, string systemTag)
        {
            this.systemTag = systemTag;
            this.filesManager = filesManager;
            this.ps3FormatsToDelegates = new Dictionary<System.Enum, Convertor>();
            this.fdtFormatsToDelegates = new Dictionary<System.Enum, Convertor>();
        }

        /// <summary>
        /// Receives its inputs as a positional list whose order each format defines.
        /// </summary>
        protected delegate string Convertor(IList<string> inputData);


        /// <summary>
        /// Convert data to FDT/DTM notation.
        /// </summary>
        /// <param name="ps3Data">The data represented in PS3 notation.</param>
        /// <param name="formatId">TheId of the format (associated with a writing delegate).</param>
        /// <returns></returns>
        public string FromPS3ToFdtDtm(IList<string> ps3Data, System.Enum formatId)
        {
            string data;
            // A missing convertor is logged at _ERROR level and gives null. A convertor that
            // throws is logged at _CRITICAL level with the full exception text and also gives
            // null.
            if (this.ps3FormatsToDelegates.ContainsKey(formatId))
            {
                try
                {
                    data = this.ps3FormatsToDelegates[formatId](ps3Data);
                }
                catch (Exception exc)
                {
                    CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, @"An error occured while converting the buffer. Format id = '" + Enum.GetName(formatId.GetType(), formatId) + "'.\r\n Exception : " + exc.ToString());
                    data = null;
                }
            }
            else
            {
                CoreManager._ThrowError(TechnoErrorLevel._ERROR, @"Unable to find a convertor to Fdt/Dtm format for the format '" +  Enum.GetName(formatId.GetType(), formatId)+"'");
                data = null;
            }
            return data;
        }

        /// <summary>
        /// Wraps the params array in a list and delegates to the list overload. A null array makes
        /// the List constructor throw ArgumentNullException.
        /// </summary>
        public string FromPS3ToFdtDtm(System.Enum formatId, params string[] ps3Data)
        {
            IList<string> listData = new List<string>(ps3Data);
            return this.FromPS3ToFdtDtm(listData, formatId);
        }

        public string FromFdtDtmToPS3(IList<string> fdtDtmData, System.Enum formatId) 
        {
            string data;
            // Both a missing convertor and a throwing convertor are logged at _CRITICAL level in
            // this direction, and both give null.
            if (this.fdtFormatsToDelegates.ContainsKey(formatId))
            {
                try
                {
                    data = this.fdtFormatsToDelegates[formatId](fdtDtmData);
                }
                catch (Exception exc)
                {
                    CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, @"An error occured while converting the buffer. Format id = '" + Enum.GetName(formatId.GetType(), formatId) + "'.\r\n Exception : " + exc.ToString());
                    data = null;
                }
            }
            else
            {
                CoreManager._ThrowError(TechnoErrorLevel._CRITICAL, @"Unable to find a convertor to PS3 format for the format '" + Enum.GetName(formatId.GetType(), formatId) + "'");
                data = null;
            }
            return data;
        }



        /// <summary>
        /// A null array is passed on as a null list, so the registered delegate receives null
        /// instead of an exception being raised here.
        /// </summary>
        public string FromFdtDtmToPS3(System.Enum formatId, params string[] fdtDtmData)
        {
            IList<string> listData = null;
            if (fdtDtmData != null)
                listData = new List<string>(fdtDtmData);
            return this.FromFdtDtmToPS3(listData, formatId);
        }

        /// <summary>
        /// Contains the convertors used between PS3 and FDT/DTM.
        /// </summary>
        protected Dictionary<System.Enum, Convertor> ps3FormatsToDelegates;

        /// <summary>
        /// Contains the convertors used between FDT/DTM and PS3.
        /// </summary>
        protected Dictionary<System.Enum, Convertor> fdtFormatsToDelegates;

        /// <summary>
        /// Always returns true; any failure inside Writing.CopyAnAttribute propagates as an
        /// exception.
        /// </summary>
        protected static bool _CopyAnAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            Writing.CopyAnAttribute(inputReader, outputWriter, inputAttName, outputAttName);
            return true;
        }

        /// <summary>
        /// Each row of the array is an input/output name pair, so {{"a","b"}} copies attribute a of
        /// the current reader node as attribute b. The rows are copied in row order.
        /// </summary>
        protected static void _CopyAttributes(XmlReader inputReader, XmlWriter outputWriter, string[,] inputOutputNames)
        {
            for (int i = 0; i < inputOutputNames.GetLength(0); i++)
            {
                Writing.CopyAnAttribute(inputReader, outputWriter, inputOutputNames[i, 0], inputOutputNames[i, 1]);
            }
        }

        /// <summary>
        /// Same row layout as _CopyAttributes, but each pair goes through
        /// Writing.CopyAnAttributeIfExists.
        /// </summary>
        protected static void _CopyAttributesIfExist(XmlReader inputReader, XmlWriter outputWriter, string[,] inputOutputNames)
        {
            for (int i = 0; i < inputOutputNames.GetLength(0); i++)
            {
                Writing.CopyAnAttributeIfExists(inputReader, outputWriter, inputOutputNames[i, 0], inputOutputNames[i, 1]); 
            }
        }

        public const string _NS_FDT_PREFIX = "fdt";
        public const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        protected FilesManager filesManager;
        protected string systemTag;
    }
}
