/*
 * Holds one line of logic text, split into a code part and a comment part at the first // marker,
 * together with its line number. The grid builds these from rows through the string constructor
 * and reads CodeSection and CommentSection back when it fills rows.
 */
using System;
namespace TeSysTCustomLogic.LogicFunctions
{
    public class LogicStatement : ICloneable
    {
        #region Attributes

        uint		lineNumber;
        string		codeSection = string.Empty;
        string		commentSection = string.Empty;
        string      content = string.Empty;
        #endregion

        #region Constructors

        public LogicStatement()
        {
        }

        public LogicStatement ( string  data )
        {
            Content = data;
        }

        #endregion

        #region Properties

        public uint LineNumber
        {
            get
            {
                return lineNumber;
            }
            set
            {
                lineNumber = value;
            }
        }

        public string CodeSection
        {
            get
            {
                return codeSection;
            }
            set
            {
                codeSection = value;
            }
        }

        public string CommentSection
        {
            get
            {
                return commentSection;
            }
            set
            {
                commentSection = value;
            }
        }

        public string Content
        {
            get
            {
                return content;
            }
            set
            {
                // Example: "OR 1 2 // set" stores code "OR 1 2" and comment "set". "// note" sets
                // only the comment and removes every //, while text without // sets only the code.
                // A section that is not found keeps its earlier value.
                content = value;

                string data = content.Trim();

                int delimiterIndex = data.IndexOf("//");
                if (delimiterIndex == -1)
                    this.codeSection = data;
                else if (delimiterIndex == 0)
                    this.commentSection = data.Replace("//", string.Empty);
                else
                {
                    this.codeSection = data.Substring(0, delimiterIndex).Trim();
                    this.commentSection = data.Substring(delimiterIndex + 2).Trim();
                }
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The copy's Content stays empty, because only the two sections and the line number are
        /// copied.
        /// </summary>
        public object Clone()
        {
            return new LogicStatement()
            {
                CodeSection = this.CodeSection,
                CommentSection = this.CommentSection,
                LineNumber = this.LineNumber,
            };
        }

        #endregion
    }
}
