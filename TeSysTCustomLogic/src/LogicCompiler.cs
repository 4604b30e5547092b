/*
 * Checks logic source statement by statement and turns valid lines into LogicPrimitive entries,
 * recording problems in a LogicErrorList instead of throwing. Compile(string) splits the text into
 * statements, and Compile(LogicStatementList) brings a list in through the LogicStatements setter.
 * Both end in Compile(), which normalizes separators and requires a LOGIC_ID header as the first
 * non-empty valid statement. It then checks each mnemonic against
 * LogicHelper.LogicPrimitiveSchemas and each operand against that schema's argument bounds. Errors
 * and LogicPrimitives are read after a run, and LogicID should be set beforehand because the
 * header's id is compared with it.
 */
using System;
using System.Text.RegularExpressions;

namespace TeSysTCustomLogic.LogicFunctions 
{
	/// <summary>
	/// Summary description for LogicCompiler.
	/// </summary>
	public class LogicCompiler
	{ 
		/// <summary>
		/// This is the key of the header's schema in LogicHelper.LogicPrimitiveSchemas; that lookup
		/// uses this exact string, while the header regex ignores case.
		/// </summary>
		private const string LogicHeader = "LOGIC_ID";
		private ushort m_logicID;
		public ushort LogicID 
		{
			get { return m_logicID; }
			set 
			{
				if (m_logicID != value)
					m_logicID = value;
			}
		}
		private bool m_mismatchCustomerID;
		public bool mismatchCustomerID 
		{
			get { return m_mismatchCustomerID; }
			set 
			{
				if (m_mismatchCustomerID != value)
					m_mismatchCustomerID = value;
			}
		}

		/// <summary>
		/// Matches a whole cleaned line made of LOGIC_ID, whitespace and one to five digits, in any
		/// letter case, for example "logic_id 300". Five digits can still exceed ushort, which the
		/// Parse call below catches.
		/// </summary>
		private static Regex regexLogicHeader = new Regex("^(LOGIC_ID)\\s+[0-9]{1,5}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		/// <summary>
		/// Each '.', ',' or whitespace run becomes one space, and spaceCleaner then merges the
		/// spaces this leaves: "OP  1, 2" becomes "OP 1  2" and then "OP 1 2".
		/// </summary>
		private const string tokenCleaner = @"[.,]|\s+";
		private const string spaceCleaner = @"\s+";


		private bool returnOnFirstError;
		private bool hasErrors;
		//schema for a statement is mnemonic followed by arguments
		private static Regex regValidStatement = new Regex(@"^([\w]+)(\s+([0-9]{1,5})){0,3}$",RegexOptions.IgnoreCase);
		private LogicStatementList logicStatements = new LogicStatementList();
		private LogicPrimitiveList logicPrimitives = new LogicPrimitiveList();
		private LogicErrorList errorList = new LogicErrorList();
		
		public LogicCompiler()
		{
			
		}
		public void Compile(string text)
		{
			if(text==null||text.Length==0)
			{
				throw new LogicCompilerException("Empty Code Block");
			}
			// Every line, empty ones included, becomes one LogicStatement added after any already
			// in logicStatements, and Compile() then works on that whole list.
			string [] statements = text.Split('\n');
			if(statements!=null)
			{
				for(int lineIndex=0;lineIndex<statements.Length;lineIndex++)
				{
					LogicStatement logicStatement = new LogicStatement(statements[lineIndex]);
					logicStatements.Add(logicStatement);
				}
			}
			Compile();
		}
		
		public void Compile(LogicStatementList statementList)
		{
			// This goes through the setter, so a null or empty list throws LogicCompilerException
			// before any checking starts.
			LogicStatements = statementList;
			Compile();
		}
		public void Compile(bool onErrorReturn)
		{
		}
		//input is a logic statement list
		public void Compile()
		{
			//remove comma "," and delimiter "." from logic file
			foreach(LogicStatement	logicStatement in logicStatements)
			{
				if(logicStatement.CodeSection.Length!=0)
				{
					logicStatement.CodeSection = Regex.Replace(logicStatement.CodeSection,tokenCleaner," ");
					logicStatement.CodeSection = Regex.Replace(logicStatement.CodeSection,spaceCleaner," ");
				}
			}
			
			hasErrors = true;
			//clear previous errors if any
			errorList.Clear();
			// Errors and primitives from an earlier run are dropped, so after each Compile() they
			// describe only that run.
			logicPrimitives.Clear();
			//empty statement list
			if(logicStatements==null||logicStatements.Count==0)
			{
				throw new LogicCompilerException("Empty Code Block");
			}
			
			//Loading of logic file, Header section is mandatory for logic file, checking for the
			//Logic ID declaration
			bool checkHeader=false;
			// The first non-empty statement that matches regValidStatement must be the header.
			// Earlier non-empty lines that fail regValidStatement only add Invalid_Statement
			// errors, and the header search goes on.
			foreach(LogicStatement logicStatement in logicStatements)
			{
				if(logicStatement.CodeSection.Length!=0)
				{
					if(!regValidStatement.IsMatch(logicStatement.CodeSection))
					{
						errorList.Add(new LogicError(logicStatements.IndexOf(logicStatement),
							LogicMessages.Invalid_Statement,LogicErrorType.Error));
						continue;
					}
					//split a line into a mnemonic and operands (arguments)
					string[] tokens = logicStatement.CodeSection.Split(' ');
					if(checkHeader==false)
					{
						string strLogicStatement = logicStatement.CodeSection;
						regexLogicHeader.IsMatch(strLogicStatement);
						ushort content = 0;

						// A valid first statement that is not the header ends compiling at once
						// with Logic_ID_Missing, so no later line is checked and LogicPrimitives
						// stays empty.
						if(!regexLogicHeader.IsMatch(strLogicStatement))
						{
							errorList.Add(new LogicError(0,
								LogicMessages.Logic_ID_Missing, LogicErrorType.Error));
							return;
						}
						else if(regexLogicHeader.IsMatch(strLogicStatement))
						{
							try
							{
								// Cleaning has left single spaces, so part [1] holds the digits. A
								// five-digit value above 65535, such as 70000, makes ushort.Parse
								// throw OverflowException, which is reported as Invalid_Logic_ID.
								content = ushort.Parse(strLogicStatement.Split(' ')[1]);
							}
							catch(Exception)
							{
								errorList.Add(new LogicError(0,
									LogicMessages.Invalid_Logic_ID, LogicErrorType.Error));
								return;
							}
							// Only ids 256 through 511 are accepted; 255 or 512, for example,
							// stops compiling with Reserved_Logic_ID.
							if(content <= 255 || content >= 512)
							{
								errorList.Add(new LogicError(0,
									LogicMessages.Reserved_Logic_ID, LogicErrorType.Error));
								return;
							}
							// With LogicID 300, a header of 300 clears mismatchCustomerID and a
							// header of 301 sets it. A mismatch is recorded only in this flag and
							// adds no error.
							if( (content != m_logicID))
							{
								mismatchCustomerID = true;
							}
							else
							{
								mismatchCustomerID = false;
							}
							//now add to the list of logic primitives
							LogicPrimitive logicPrimitive = new LogicPrimitive();
							logicPrimitive = new LogicPrimitive();
							// The header becomes the first primitive, and its only argument is the
							// id.
							logicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas[LogicHeader];
							logicPrimitive.Arguments[0] = content;
							logicPrimitives.Add(logicPrimitive);
						
							//set this to true to avoid further checking
							checkHeader = true;							
							// The header line is finished here; mnemonic checking starts with the
							// next statement.
							continue;
						}
					}
					LogicPrimitive logicMnemonic = new LogicPrimitive();
					bool regModifierInstruction = false;
					//If schema is not found
					if(LogicHelper.LogicPrimitiveSchemas[tokens[0]]==null)
					{
						// An unknown mnemonic adds an error and no primitive, and the loop moves
						// on to the next statement.
						errorList.Add(new LogicError(
							logicStatements.IndexOf(logicStatement),
							LogicMessages.Unknown_Mnemonic+"  "+tokens[0],
							LogicErrorType.Error));
					}
					else
					{
						logicMnemonic.Schema = LogicHelper.LogicPrimitiveSchemas[tokens[0]];
						// Mnemonics listed in m_IMPRRegModifierMneumonics get a
						// destination-register check after their operands are parsed.
						if((LogicHelper.m_IMPRRegModifierMneumonics != null) && Array.IndexOf(LogicHelper.m_IMPRRegModifierMneumonics, tokens[0]) != -1)
							regModifierInstruction = true;

						//check the mnemonic/argument schema
						int args = tokens.Length-1;
						// Only NOP is checked against the schema's NumberOfArguments; every other
						// mnemonic is checked against the number of entries in Schema.Arguments.
						if (tokens[0] == "NOP")
						{
							if(logicMnemonic.Schema.NumberOfArguments == args)
							{
								//check boundaries of individual operands
							}
							else
							{
								//should be count out of bounds
								errorList.Add(new LogicError(
													logicStatements.IndexOf(logicStatement),
													LogicMessages.InvalidNumberOfArguments + " for " +
													tokens[0] + ", expects " +
													logicMnemonic.Schema.NumberOfArguments.ToString() + " Argument",
													LogicErrorType.Error));
								// A wrong operand count skips operand parsing and adds no
								// primitive for this line.
								continue;
							}
						}
							//check boundaries of individual operands
						else if(logicMnemonic.Schema.Arguments.Count==args)
						{
							//check boundaries of individual operands
						}
						else
						{
							//should be count out of bounds
							errorList.Add(new LogicError(
								logicStatements.IndexOf(logicStatement),
								LogicMessages.InvalidNumberOfArguments + " for " + 
								tokens[0]+ ", expects " +
								logicMnemonic.Schema.Arguments.Count.ToString(),
								LogicErrorType.Error));
							continue;
						}
						// Operands are matched to schema entries by position, so tokens[i] is
						// checked against Schema.Arguments[i-1]. A bad operand adds an error
						// without stopping the line, which is still added with that argument slot
						// left unassigned here.
						for(int i=1;i<=args;i++)
						{
							//making operands more than 16bits to null
							if(tokens[i].Length>5)
							{
								errorList.Add(new LogicError(logicStatements.IndexOf(logicStatement),
									LogicMessages.ArgumentOutOfRange + " Argument-"
									+ i.ToString()+", Valid Range is "
									+logicMnemonic.Schema.Arguments[i-1].Minimum.ToString()
									+" to "+logicMnemonic.Schema.Arguments[i-1].Maximum.ToString(),
									LogicErrorType.Error));
							}
							else if(Int32.Parse(tokens[i])>ushort.MaxValue)
							{
								// This branch is reached by five-digit values above 65535, such as
								// 70000. Int32.Parse accepts them, so they get a range error
								// instead of an overflow from ushort.Parse.
								errorList.Add(new LogicError(logicStatements.IndexOf(logicStatement),
									LogicMessages.ArgumentOutOfRange + " Argument-"
									+ i.ToString()+", Valid Range is "
									+logicMnemonic.Schema.Arguments[i-1].Minimum.ToString()
									+" to "+logicMnemonic.Schema.Arguments[i-1].Maximum.ToString(),
									LogicErrorType.Error));
							}
							else
							{
								ushort operand = ushort.Parse(tokens[i]);
								// Both bounds are inclusive: with Minimum 1 and Maximum 8,
								// operands 1 and 8 pass, while 0 and 9 are errors.
								if(operand < logicMnemonic.Schema.Arguments[i-1].Minimum ||
									operand > logicMnemonic.Schema.Arguments[i-1].Maximum)
								{
									errorList.Add(new LogicError(logicStatements.IndexOf(logicStatement),
										LogicMessages.ArgumentOutOfRange + " Argument-"
										+ i.ToString()+", Valid Range is "
										+logicMnemonic.Schema.Arguments[i-1].Minimum.ToString()
										+" to "+logicMnemonic.Schema.Arguments[i-1].Maximum.ToString(),
										LogicErrorType.Error));
								}
								else
								{
									logicMnemonic.Arguments[i-1] = operand;
								}
							}
						}
					// Arguments[0] is the destination register. It is rejected when it appears in
					// the non-modifiable list, or when address conditions exist and
					// IsValidRegister fails; otherwise it is accepted.
					if(regModifierInstruction)
						{
							bool isValidDestReg = true;
							if(LogicHelper.m_IMPRRegNonModifiableRegisters != null &&
								(Array.IndexOf(LogicHelper.m_IMPRRegNonModifiableRegisters, logicMnemonic.Arguments[0]) != -1))
							{
								isValidDestReg = false;
							}
							else if(LogicHelper.m_IMPRRegNonModifiableRegAddressConditions != null && !(IsValidRegister(logicMnemonic.Arguments[0])))
							{
								isValidDestReg = false;
							}
							else if(LogicHelper.m_IMPRRegModifiableRegisters != null &&
								(Array.IndexOf(LogicHelper.m_IMPRRegModifiableRegisters, logicMnemonic.Arguments[0]) != -1))
							{
								isValidDestReg = true;
							}
							// An error is added exactly when the destination was rejected above,
							// whether or not the mnemonic contains _BIT.
							if(!(tokens[0].Contains("_BIT")) || isValidDestReg == false)
							{
								if(isValidDestReg == false)
								{
									errorList.Add(new LogicError(logicStatements.IndexOf(logicStatement),"Invalid statement. Argument-1 is not a valid register for the mnemonic "+tokens[0],LogicErrorType.Error));
								}
							}
						}
						// This is reached by every known mnemonic with the right operand count,
						// including lines whose operands or destination produced errors.
						logicPrimitives.Add(logicMnemonic);
					}
				}
				else
				{
					//empty lines in the code area
					//just pass over them
					continue;
				}
			}
			// No header was ever found, for example because every line is empty or fails
			// regValidStatement; this is reported as EmptyLogicFile at index 0.
			if(checkHeader==false)
			{	
				errorList.Add(new LogicError(0, LogicMessages.EmptyLogicFile, LogicErrorType.Error));
				return;
			}
		}
		/// <summary>
		/// Only conditions whose Operator is "&gt;" are applied: with a condition "&gt; 100",
		/// register 150 is invalid and 100 is valid. Conditions with other operators are ignored,
		/// and when there are no conditions every register is valid.
		/// </summary>
		private bool IsValidRegister(ushort Register)
		{
			bool result = true;
			if(LogicHelper.m_IMPRRegNonModifiableRegAddressConditions != null)
			{
				foreach(RegisterAddressCondition registerAddrCondition in LogicHelper.m_IMPRRegNonModifiableRegAddressConditions)
				{
					if(registerAddrCondition.Operator == ">" && Register > registerAddrCondition.Operand)
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		public void DeCompile(byte[] pcode)
		{
			
		}
		public LogicStatementList LogicStatements
		{
			get
			{
				return logicStatements;
			}
			set
			{
				// Null and empty lists throw; otherwise the result of value.Clone() is stored
				// rather than value itself.
				if(value == null || value.Count == 0)
				{
					throw new LogicCompilerException(LogicMessages.EmptyCodeBlock);
				}
				logicStatements = (LogicStatementList)value.Clone();
			}

		}
		public LogicPrimitiveList LogicPrimitives
		{
			get
			{
				return logicPrimitives;
			}
		}
		public LogicErrorList Errors
		{
			get
			{
				return errorList;
			}
		}

		public bool ReturnOnFirstError
		{
			get
			{
				return returnOnFirstError;
			}
			set
			{
				returnOnFirstError = value;
			}
		}
		
		public bool HasErrors
		{
			get
			{
				return hasErrors;
			}
			set
			{
				hasErrors = value;
			}
		}
	}
}
