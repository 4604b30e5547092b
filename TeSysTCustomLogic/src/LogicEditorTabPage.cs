/*
 * A tab page that edits one logic document either as text in a SyntaxBoxControl or as a grid in a
 * LogicPrimitivesDatagrid, showing one of them at a time. The document lives in DocumentManager
 * under this page's DocumentId, and UpdateChanges writes the visible editor's content into it. The
 * ViewType setter calls UpdateChanges before switching, so edits carry over between editors.
 * Switching to the grid first compiles the statements and stays on the text view if any error is
 * reported. The text editor's Modified flag drives the title, which gets a trailing "*" while
 * there are unsaved changes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Puzzle.Windows.Forms;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for CustomPage.
	/// </summary>
	/// 
	public class LogicEditorTabPage : TabPageBase
	{
		SyntaxBoxControl		m_TextualEditor;
		LogicPrimitivesDatagrid	m_GridEditor;
		bool					m_isDirty;
		/// <summary>
		/// Holds the full title string as given, while the tab title shows only its file-name part.
		/// </summary>
		string                  fileName = string.Empty;	

		
		public enum LogicEditorViewType
		{
			GridView,
			TextualView
		}
		
		LogicEditorViewType         currentView = LogicEditorViewType.TextualView;



		public LogicEditorTabPage(string title):this(title,null)
		{
			// Calling to prevent the saving when the tab is closed if no changes have been made.
			this.IsSaved = false;			
		}
		
		/// <summary>
		/// The base receives only the file-name part for the title, while fileName keeps the whole
		/// string.
		/// </summary>
		public LogicEditorTabPage(string title, LogicStatementList statements) : base(Path.GetFileName(title))
		{
			InitializeComponent();
			fileName							= title;
	
			m_TextualEditor						= TextEditorFactory.GetSyntaxEditor();
			m_TextualEditor.ScrollBars			= System.Windows.Forms.ScrollBars.Vertical;
			m_TextualEditor.Document.ModifiedChanged += new EventHandler(Document_ModifiedChanged);
			m_GridEditor                        = new LogicPrimitivesDatagrid(LogicHelper.LogicPrimitiveSchemas);
			// Fills the text editor from statements; a null or empty list just clears it.
			UpdateTextView(statements);

			m_TextualEditor.Dock				= DockStyle.Fill;
			m_GridEditor.Dock                   = DockStyle.Fill;
			// Only the text editor goes on the page here; the grid is built but added only when
			// ViewType switches to GridView.
			Controls.Add(m_TextualEditor);
		}

		public SyntaxBoxControl TextualEditor
		{
			get{return m_TextualEditor;}
		}

		public void GotoLine(int lineNo)
		{
			// Only the text view can jump to a line, so in grid view this does nothing. The line
			// stays highlighted until the caret next moves, when Caret_Change turns highlighting
			// off.
			if(this.currentView == LogicEditorViewType.TextualView)
			{
				this.m_TextualEditor.GotoLine(lineNo);
				m_TextualEditor.HighLightActiveLine = true;
				m_TextualEditor.HighLightedLineColor = Color.LightSteelBlue;
				m_TextualEditor.Caret.Change += new EventHandler(Caret_Change);
			}
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
		}
		#endregion

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
				Title    = System.IO.Path.GetFileName(value);
			}
		}

		public LogicEditorViewType ViewType
		{
			get
			{
				return currentView;
			}
			set
			{
				// The current view's edits are written into the document before the switch, so the
				// new editor starts from the same statements.
				Document doc = DocumentManager.GetDocument(this.DocumentId);
				this.UpdateChanges();
				
				if(value == LogicEditorViewType.GridView)
				{
					
					// The LogicStatements setter throws LogicCompilerException if the document has
					// no statements.
					LogicCompiler lc = new LogicCompiler();
					lc.LogicStatements = doc.LogicStatementList;
					lc.Compile();
					// Any reported error cancels the switch: the controls are not swapped and
					// currentView keeps its old value.
					if(lc.Errors.Count>0)
					{
						return;
					}

					Controls.Clear();
					Controls.Add(this.m_GridEditor);
					m_GridEditor.LogicStatementList = doc.LogicStatementList;
				}
				else
				{
					Controls.Clear();
					Controls.Add(this.m_TextualEditor);
					UpdateTextView(doc.LogicStatementList);
					m_TextualEditor.Document.Modified = true;
				}
				this.currentView = value;
			}
		}

		public bool IsDirty
		{
			get
			{
				return m_isDirty;
			}
			set
			{
				// This acts only on a change, and keeps IsModified and the editor's Modified flag
				// in step with m_isDirty.
				if(m_isDirty != value)
				{
					m_isDirty				= value;
					this.IsModified			= value;
					m_TextualEditor.Document.Modified = value;
				}
			}
		}

		public void EditCommand(string command)
		{
			if(this.m_TextualEditor != null)
			{
				// Unknown command strings are ignored, and every command acts on the text editor
				// even while the grid is shown.
				if(command == "cut")
				{
					m_TextualEditor.Cut();
				}				
				if(command == "copy")
				{
					m_TextualEditor.Copy();
				}
				if(command == "paste")
				{
					m_TextualEditor.Paste();
				}
				if(command == "delete")
				{
					m_TextualEditor.Delete();
				}
			}
		}
		public bool IsSaved
		{
			
			get; 
			set;
		}

		public bool IsModified
		{
            
            get; 
			set;
		}
		
		public void UpdateTextView(LogicStatementList statements)
		{
			if(statements==null || statements.Count == 0)
			{
				m_TextualEditor.Document.Clear();
				this.m_TextualEditor.Document.NeedResetRows =true;
				this.m_TextualEditor.Focus();
				return;
			}


			m_TextualEditor.Document.Clear();
			float MaxLineWidth = 0.0f;
			float CurrLineWidth = 0.0f;
			// Measured off screen: the page's own graphics would make its window before the tab control's, which
			// under Mono then shows the page blank.
			Graphics g = Graphics.FromImage(new Bitmap(1, 1));
			// Code lines are padded with six tabs before a trailing comment, while a line wider
			// than the first code line gets five.
			string FillerBeforeMaxWidth = "\t\t\t\t\t\t";
			string FillerAfterMaxWidth = "\t\t\t\t\t";
			string CommentStatement = string.Empty;
			string SourceStatement = string.Empty;
			Font font = this.m_TextualEditor.Font;
			m_TextualEditor.Text += "\n";
			// A value of -1 means no code line has been measured yet. The first code line's width
			// then becomes the reference, and wider lines later do not raise it.
			MaxLineWidth = -1;
			int i = 0;
			foreach(LogicStatement statement in statements)
			{
				
				SourceStatement = string.Empty;
				if(statement.CodeSection.Length == 0)
				{
					// A statement with no code is written as a line holding only the comment.
					SourceStatement = "//"+statement.CommentSection;
				}
				else
				{
					SourceStatement = statement.CodeSection + FillerBeforeMaxWidth;
					CurrLineWidth = g.MeasureString(SourceStatement,font).Width;
					if(MaxLineWidth == -1)
					{
						MaxLineWidth = CurrLineWidth;
					}
					// If the first code line measures 120 and a later one 150, the later line is
					// padded with five tabs; a line measuring 100 keeps six.
					if(CurrLineWidth > MaxLineWidth)
					{
						SourceStatement = statement.CodeSection + FillerAfterMaxWidth;
					}
					if(statement.CommentSection.Length != 0)
					{
						SourceStatement = SourceStatement + "//" + statement.CommentSection;
					}
				}
				// Row i is the statement's position in statements, counting comment-only lines.
				m_TextualEditor.Document.Insert(SourceStatement,i,true);
				i++;
			}
			this.m_TextualEditor.Document.NeedResetRows =true;
			this.m_TextualEditor.Focus();

		}

		/// <summary>
		/// Sets the fields directly rather than through IsDirty, so the editor's Modified flag is
		/// not written again from inside its own change event.
		/// </summary>
		private void Document_ModifiedChanged(object sender, EventArgs e)
		{
			if(m_TextualEditor.Document.Modified)
			{
					Title					= System.IO.Path.GetFileName(fileName)+"*";
					m_isDirty				= true;
					IsModified				= true;
			}
			else
			{
					Title					= System.IO.Path.GetFileName(fileName);
					m_isDirty				= false;
					IsModified				= false;
			}
		}

		#region ITeSysTView Members

		public override void UpdateChanges()
		{
			Document doc = DocumentManager.GetDocument(this.DocumentId);
			// ViewType still names the view being shown, so text is re-parsed line by line and
			// grid content is taken from the grid's list.
			if(this.ViewType == LogicEditorViewType.TextualView)
			{
				// Clearing first makes the document hold exactly one statement per editor line, in
				// order.
				doc.LogicStatementList.Clear();
				string [] statements = m_TextualEditor.Document.Lines;
				for(int lineIndex=0;lineIndex<statements.GetLength(0);lineIndex++)
				{
					LogicStatement logicStatement = new LogicStatement(statements[lineIndex]);
					doc.LogicStatementList.Add(logicStatement);
				}
			}
			else
			{
				doc.LogicStatementList.Clear();
				// The document takes whatever list the grid's LogicStatementList returns.
				doc.LogicStatementList  = m_GridEditor.LogicStatementList;
			}
		}

		#endregion

		private void Caret_Change(object sender, EventArgs e)
		{
			// Ends the highlight that GotoLine turned on, once the caret moves.
			this.m_TextualEditor.HighLightActiveLine = false;
		}

	}
}
