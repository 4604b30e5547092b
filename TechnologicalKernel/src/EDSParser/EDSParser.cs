/*
 * Reads an EDS text file line by line and builds an EDSFile from it. Parse creates the file
 * object, and BuildEDSFile dispatches on each section header. [FileInfo] and [DeviceInfo] are read
 * into properties, the object list sections and [Comments] are skipped, and any other header is
 * taken as an object entry such as [1000] or [1018sub2], whose key=value lines become attributes.
 * All readers share currentLine through ReadNextLine. Each section reader stops with currentLine
 * on the next header or null, which is where the next reader starts. GenerateProcessChannels hands
 * a filled EDSFile to ProcessChannelXml.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EDSParser.EDS;
using EDSParser.Output;
using EDSParser.Parser;

using CommonTools.IO;

namespace EDSParser
{
    internal class EDSParser
    {
        /// <summary>
        /// Holds the content of the current line, as well as a boolean flag that tell whether it is a new section or not.
        /// </summary>
        private LineContent currentLine;

        /// <summary>
        /// Regular expression for a single parameter (not index).
        /// </summary>
        private Regex singleParam;

        /// <summary>
        /// Regular expression for an index with cub index.
        /// </summary>
        private Regex withSubRegex;

        /// <summary>
        /// Default constructor
        /// </summary>
        public EDSParser()
        {
            // IsHex
            singleParam = new Regex("^[0-9a-fA-F]+$", RegexOptions.Compiled);

            // FromHexToHex
            withSubRegex = new Regex("^([0-9a-fA-F]+)sub([0-9a-fA-F]+)$", RegexOptions.Compiled);
        }
		
		/// <summary>
		/// Parses the EDS file at the specified path.
		/// </summary>
		/// <param name="edsFilepath"></param>
		/// <param name="filesManager"></param>
		/// <returns></returns>
		public EDSFile Parse(string edsFilepath, FilesManager filesManager)
        {
            StreamReader reader = null;
            if (filesManager != null)
            {
                reader = filesManager.BuildStreamReader(edsFilepath);
            }
			
            // Each call fills a new EDSFile; the only state kept on the parser between calls is
            // currentLine, which the first read overwrites.
            EDSFile parsedFile = new EDSFile();
            BuildEDSFile(parsedFile, reader);

            return parsedFile;
        }

        private void BuildEDSFile(EDSFile edsFile, StreamReader edsStream)
        {
            // On boucle sur toutes les sections du fichier.
            // La première lecture s'effectue avant la boucle : il n'y a pas de détection de [FileInfo] dans la boucle
            bool enteringForTheFirstTime = true;
            // Each pass handles the line in currentLine; the loop ends once ReadNextLine has set
            // currentLine to null at end of stream.
            do
            {
                // Si notre boucle tourne en permanance sur la même ligne (s'il y a une erreur), on ira pas plus loin 
                if(enteringForTheFirstTime || currentLine.isNewSection == false)
                {
                    // A new line is read only on the first pass or when the previous handler
                    // stopped on a non-header line. Section readers already leave the next header
                    // in currentLine, so reading again here would skip that whole section.
                    enteringForTheFirstTime = false;
                    this.ReadNextLine(edsStream);
                }

                // A chaque itération, on s'occupe d'une section
                if (this.currentLine != null)
                {
                    // Header lines are compared exactly, so case and spacing must match;
                    // [fileinfo], for example, falls to the default branch.
                    switch (this.currentLine.lineContent)
                    {
                        case "[FileInfo]":
                            this.ParseFileInfo(edsStream, edsFile);
                            break;

                        case "[DeviceInfo]":
                            this.ParseDeviceInfo(edsStream, edsFile);
                            break;

                        // These sections are not stored: each loop reads past their lines until a
                        // header or the end of the stream.
                        case "[DummyUsage]":
                            do
                            {
                                this.ReadNextLine(edsStream);
                            } while (this.currentLine != null && !this.currentLine.isNewSection);

                            break;

                        case "[MandatoryObjects]":
                            do
                            {
                                this.ReadNextLine(edsStream);
                            } while (this.currentLine != null && !this.currentLine.isNewSection);

                            break;

                        case "[OptionalObjects]":
                            do
                            {
                                this.ReadNextLine(edsStream);
                            } while (this.currentLine != null && !this.currentLine.isNewSection);

                            break;

                        case "[ManufacturerObjects]":
                            do
                            {
                                this.ReadNextLine(edsStream);
                            } while (this.currentLine != null && !this.currentLine.isNewSection);

                            break;

                        case "[Comments]":
                            do
                            {
                                this.ReadNextLine(edsStream);
                            } while (this.currentLine != null && !this.currentLine.isNewSection);

                            break;

                        // Ne correspond à aucune des sections définies, ce sera forcément une entrée d'index-subindex
                        default:
							// Also reached for stray non-header lines. ParseParameter advances one
							// line when the text matches neither object pattern, so the outer loop
							// keeps moving forward.
							this.ParseParameter(edsStream, edsFile);
                            break;
                    }
                }
            } while (this.currentLine != null);
        }

		/// <summary>
		/// Handles one object section, where the text between the brackets decides the target.
		/// [1018sub2] gives index 0x1018 and subIndex 2 and a new CANobject under that index.
		/// [1000] gives the CANIndex itself, which is created or reused. Every following key=value
		/// line up to the next header is stored on that object with AddAttribute.
		/// </summary>
		private void ParseParameter(StreamReader edsReader, EDSFile edsFile)
        {
            System.Diagnostics.Debug.Assert(this.currentLine.lineContent.Length > 2, "There should be an index parameter between brackets.");

            SortedDictionary<uint, CANIndex> indexDico = edsFile.ObjectsDictionary;
            // Get All the characters between the square brackets. 
            string paramContent = this.currentLine.lineContent.Substring(1, this.currentLine.lineContent.Length - 2);
			// For [1018sub2] the text taken is 1018sub2; the first and last characters are dropped
			// without checking that they are brackets.
			string[] pair = null;
			AttributesOwner canObject = null;
            uint index, subIndex;

			// It can be a single parameter (for multi-subindexes) or a multi-parameter (for mono-parameter)
			Match isWithSub = this.withSubRegex.Match(paramContent);
			// Both patterns must match the whole text, and sub is matched case sensitively, so
			// [1018SUB2] matches neither pattern and is skipped.
			if (isWithSub.Success)
			{
                // Both numbers are read as hexadecimal without a prefix, e.g. 1018 gives 4120 and
                // a sub of A gives 10.
                index = Convert.ToUInt32(isWithSub.Groups[1].Value, 16);
                subIndex = Convert.ToUInt32(isWithSub.Groups[2].Value, 16);
				// A second section for the same index and subindex makes AddCANobject throw, since
				// the sorted dictionary refuses duplicate keys.
				canObject = CreateCANobject(index, subIndex, indexDico);
			}
			else
            {
				Match isSingle = this.singleParam.Match(paramContent);
				if (isSingle.Success)
				{
                    index = Convert.ToUInt32(paramContent, 16);
                    canObject = CreateCANIndex(index, indexDico);
				}
				else
				{
                    // We are not particularly interessed in the IndexedParameters, we just skip them.
                    this.ReadNextLine(edsReader);
					// Returns with currentLine on the line after the header, which may be a key
					// line; BuildEDSFile then keeps reading until it reaches a header.
					return;
				}
			}
			
			bool oneMore = true;
            do
            {
			    this.ReadNextLine(edsReader);
                if (this.currentLine == null || this.currentLine.isNewSection)
                {
				    oneMore = false;
                }
                else
                { 
                    // Splitting at the first '=' keeps any later '=' inside the value, e.g.
                    // Name=a=b gives key Name and value a=b. Because empty entries are removed,
                    // Key= and =Value each yield one part and are dropped.
                    pair = this.currentLine.lineContent.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string value = string.Empty;
                    if (pair.Length == 2)
                    {
                        value = pair[1].Trim();

                        string key = pair[0].Trim();
                        // Keys and values are trimmed; a key repeated inside one section makes
                        // Dictionary.Add throw ArgumentException.
                        canObject.AddAttribute(key, value);
                    }
				    
				}

			} while(oneMore);
        }

		/// <summary>
		/// Returns the CANIndex for index and adds a new one the first time, so sub sections may
		/// appear before or after their plain index section.
		/// </summary>
		private CANIndex CreateCANIndex(uint index, IDictionary<uint, CANIndex> indexDico)
		{
			CANIndex createdIndex;
            if (indexDico.ContainsKey(index))
            {
				createdIndex = indexDico[index];
			}
			else
			{
				createdIndex = new CANIndex(index);
				indexDico.Add(index, createdIndex);
			}

			// Return the index, if already in the index dico, it gets back from the storage,
			// otherwise, return the new one.
			return createdIndex;
		}

		private CANobject CreateCANobject(uint index, uint subIndex, IDictionary<uint, CANIndex> indexDico)
        {
			CANIndex createdIndex = CreateCANIndex(index, indexDico);
              
			CANobject createdCanObject = new CANobject(index, subIndex);
			createdIndex.AddCANobject(createdCanObject);

			return createdCanObject;
        }

        /// <summary>
        /// Reads [DeviceInfo] key lines until the next header. Only the keys listed below and
        /// BaudRate_ keys are kept; others, such as VendorNumber, are ignored here, so those
        /// ProductReference fields keep their defaults.
        /// </summary>
        private void ParseDeviceInfo(StreamReader edsReader, EDSFile edsFile)
        {
            string[] pair;

            bool oneMore = true;
            do
            {
                this.ReadNextLine(edsReader);
                if (this.currentLine == null || this.currentLine.isNewSection == true)
                {
                    oneMore = false;
                }
                else
                {
                    pair = this.currentLine.lineContent.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string value = string.Empty;
                    if (pair.Length == 2)
                    {
                        value = pair[1].Trim();
                    }
                    
                    // pair[0] is compared untrimmed, so a space before '=' stops the key from
                    // matching any case.
                    switch (pair[0])
                    {
                        case "VendorName":
                            edsFile.SetVendorName(value);
                            break;

                        case "ProductName":
                             edsFile.SetProductName(value);
                             break;

                        case "LSS_Supported":
                            edsFile.SetLssSupported(ConvertBool(value));
                            break;

                        case "GroupMessaging":
                            edsFile.SetGroupMessaging(ConvertBool(value));
                            break;

                        case "DynamicChannelsSupported":
                            edsFile.SetDynamicChannelsSupported(ConvertBool(value));
                            break;

                        case "SimpleBootUpMaster":
                            edsFile.SetSimpleBootUpMaster(ConvertBool(value));
                            break;

                        case "SimpleBootUpSlave":
                            edsFile.SetSimpleBootUpSlave(ConvertBool(value));
                            break;

                        default:
                            // A baud rate is recorded only when its flag is 1, e.g. BaudRate_500=1
                            // adds 500 while BaudRate_10=0 adds nothing. The suffix must be a
                            // decimal number for UInt32.Parse.
                            if (pair[0].StartsWith("BaudRate_"))
                            {
                                if (value == "1")
                                {
                                    uint baudRatevalue = UInt32.Parse(pair[0].Remove(0, "BaudRate_".Length));
                                    edsFile.AddSupportedBaudrates(baudRatevalue);
                                }
                            }
                            break;
                    }
				}
            } while (oneMore);
        }

        /// <summary>
        /// Reads [FileInfo] key lines until the next header, copies the five known keys into
        /// edsFile and ignores all others.
        /// </summary>
        private void ParseFileInfo(StreamReader edsReader, EDSFile edsFile)
        {
            bool oneMore = true;
            string[] pair = null;
            do
            {
                this.ReadNextLine(edsReader);
                if (this.currentLine == null || this.currentLine.isNewSection == true)
                {
                    oneMore = false;
                }
                else
                {

                    pair = this.currentLine.lineContent.Split(new char[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    string value = string.Empty;
                    if (pair.Length == 2)
                    {
                        value = pair[1].Trim();
                    }
                    
                    switch (pair[0])
                    {
                        case "FileName":
                            edsFile.FileName = value;
                            break;

                        case "FileVersion":
                            // Version and revision accept decimal, 0x hex or leading-zero octal
                            // text, e.g. 0x01 and 1 both give 1. Values above 65535 make the
                            // ushort conversion throw OverflowException.
                            edsFile.FileVersion = Convert.ToUInt16(value, GetNumberBase(value));
                            break;

                        case "FileRevision":
                            edsFile.FileRevision = Convert.ToUInt16(value, GetNumberBase(value));
                            break;

                        case "EDSVersion":
                             edsFile.EdsVersionSpecification = value;
                            break;

                        case "Description":
                             edsFile.Description = value;
                            break;
                    }
				}
            } while (oneMore);
        }
		
	    /// <summary>
	    /// Sets currentLine to the next line that is neither empty nor a comment, or to null at end
	    /// of stream; that null ends every read loop in the parser.
	    /// </summary>
	    private void ReadNextLine(StreamReader edsReader)
	    {
            // Read the next line
            string content = null;
            
	        // Will avoid to process comments and double carriage returns which haven't been filtered.
	        do
	        {
                content = edsReader.ReadLine();
            } while (content != null && (IsComment(content) || content.Length == 0));

	        if (content != null)
	        {
                // To detect a new section, we just check whether the first character is '['
                bool isNewSection = (content[0] == '[');

                // Only the first character is checked, so a header with leading spaces counts as a
                // key line.
                this.currentLine = new LineContent(isNewSection, content);
            }
            else
            {
                this.currentLine = null;
            }
	    }

        /// <summary>
        /// Only a ';' in the first column marks a comment; a line with an indented ';' is returned
        /// as content.
        /// </summary>
        private static bool IsComment(string line)
        {
            // We recognize comments by the semicolon ';' at character 0
            bool isComment = false;

            if (line.Length > 0 && line[0] == ';')
            {
                isComment = true;
            }

            return isComment;
        }

        /// <summary>
        /// Returns the number base of the number passed as a string argument.
        /// </summary>
        /// <remarks>
        ///  We assume that we are only using the following notations : 0x1234, 0123, 123.
        /// </remarks>
        /// <param name="number"></param>
        /// <returns></returns>
        public static int GetNumberBase(string number)
        {
            // Only the lowercase 0x prefix selects 16, and any other leading 0 selects 8. So 0x1A
            // gives 16, 017 gives 8 and 17 gives 10. A lone 0 gives 8, which still converts to 0.
            int numberBase = 0;
            // Hexadecimal notation ?
            if (number.StartsWith("0x"))
            {
                numberBase = 16;
            }
            else
            {
                // Octal notation ?
                if (number.StartsWith("0"))
                {
                    numberBase = 8;
                }
                else
                {
                    numberBase = 10;
                }
            }
            return numberBase;
        }

        /// <summary>
        /// Each call uses a fresh ProcessChannelXml, so the per-name channel counters start again
        /// at 1.
        /// </summary>
        public void GenerateProcessChannels(EDSFile edsFile, Dictionary<string, string> processChannels, uint nodeId )
        {
            ProcessChannelXml channelXmlGenerator = new ProcessChannelXml();
            channelXmlGenerator.GetProcessChannels(edsFile, processChannels, nodeId);
        }

        /// <summary>
        /// Parses the text using GetNumberBase: 0 gives false and 1 gives true. Any other number
        /// raises Debug.Fail, which only acts in debug builds, and the method then returns true.
        /// </summary>
        public static bool ConvertBool(string boolString)
        {
            bool result = true;
            uint boolValue = System.Convert.ToUInt32(boolString, GetNumberBase(boolString));
            if (boolValue == 0)
            {
                result = false;
            }
            else
            {
                if (boolValue == 1)
                {
                    result = true;
                }
                else
                {
                    System.Diagnostics.Debug.Fail("Cannot convert this value to string.");
                }
            }
            return result;
        }
    }
}
