/*
 * Builds the comment block placed at the top of a logic file from a file name, author, date and
 * description. The shorter constructors take the author from Environment.UserName and the date
 * from DateTime.Today. The description stays "Logic Function file" unless the four-argument
 * constructor sets it. Header and HeaderComment render the same four labelled lines, as one string
 * or as an array, and GetDefaultHeader builds a variant without an instance.
 */
using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for LogicFileHeader.
	/// </summary>
	public class LogicFileHeader
	{
		public LogicFileHeader():this(string.Empty,Environment.UserName,DateTime.Today)
		{}
		public LogicFileHeader(string filename):this(filename,Environment.UserName,DateTime.Today)
		{}
		private string fileName = string.Empty;
		private string userName = string.Empty;
		/// <summary>
		/// Field initializers run before any constructor body, so these defaults last only until a
		/// constructor assigns the fields.
		/// </summary>
		private DateTime dateTime = DateTime.Now;
		private string description = "Logic Function file" ;
		
		public LogicFileHeader(string fileName,string userName,DateTime dateTime)
		{
			this.fileName = fileName;
			this.userName = userName;
			this.dateTime = dateTime;
		}
		public LogicFileHeader(string fileName,string userName,DateTime dateTime,string description):this(fileName,userName,dateTime)
		{
			this.description = description;
		}

		public string FileName
		{
			get
			{
				return this.fileName;
			}
			set
			{
				this.fileName = value;
			}
		}
		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}
		public DateTime DateTime
		{
			get
			{
				return this.dateTime;
			}
			set
			{
				this.dateTime = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string Header
		{
			get
			{
				// Returns four "//" lines joined by \n with no trailing newline; the date uses the
				// long date format and includes no time.
				return "// Author:\t"+this.userName+"\n"+
					"// Created On:\t"+dateTime.ToLongDateString()+"\n"+
					"// FileName:\t"+fileName+"\n"+
					"// Description:\t"+description;
			}
		}

		public string[] HeaderComment
		{
			get
			{
				// Every element except the last ends in \n.
				string[] Comment = new string[4];
				Comment[0] = "// Author:         "+this.userName+"\n";
				// Appends the current clock time in 12-hour form, such as "03:45 PM", after the
				// stored date, so the time is when the property is read.
				Comment[1] = "// Created On:   "+dateTime.ToLongDateString()+",  "+DateTime.Now.ToString("hh:mm tt")+"\n";
				Comment[2] = "// FileName:         "+fileName+"\n";
				Comment[3] = "// Description:\t  "+description;
				return Comment;
			}
		}
		public static string GetDefaultHeader(string fileName)
		{
			// Shows only the current time, with no date, and leaves nothing after the Description
			// label.
			return "// Author:\t"+
				Environment.UserName+"\n"+
				"// Created On:\t"+
				DateTime.Now.ToString("hh:mm tt")+"\n"+
				"// FileName:\t"+fileName + 
				"\n// Description:";

		}
	}
}
