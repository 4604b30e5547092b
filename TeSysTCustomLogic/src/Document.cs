/*
 * Holds one open logic document: an id fixed at construction and a replaceable LogicStatementList
 * that starts empty. DocumentManager keys its registry by DocumentId.
 */
namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for Document.
	/// </summary>
	public class Document
	{
		private int documentId;
		private LogicStatementList logicStatements;

		public Document(int documentId)	
		{
			this.documentId			= documentId;
			this.logicStatements	= new LogicStatementList();
		}

		public int DocumentId
		{
			get
			{
				return documentId;
			}
		}

		public LogicStatementList LogicStatementList
		{
			get
			{
				return logicStatements;
			}
			set
			{
				logicStatements = value;
			}
		}
	}
}
