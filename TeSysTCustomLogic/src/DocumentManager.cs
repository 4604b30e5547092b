/*
 * Keeps a static, process-wide registry that maps each document id to a DocumentView, which pairs
 * the Document with the views showing it. CreateNewDocument registers a document under the next
 * id. AddView attaches a view and stamps its DocumentId, and GetDocument finds a document by that
 * id. RemoveView detaches a view and unregisters the document once its last view is gone, after
 * which GetDocument returns null for that id. UpdateAllViews pushes a document to each of its
 * views except the one passed in as active.
 */
using System;
using System.Collections;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for DocumentManager.
	/// </summary>
	/// 
	public sealed class DocumentManager
	{
		
		/// <summary>
		/// Ids are never reused because the counter only grows: after documents 1 and 2 are created
		/// and 1 is removed, the next document still gets 3.
		/// </summary>
		private static int documentId = 1;//Start from 1 so documentId=0 indicates uninitialized document
		private static Hashtable documentList = new Hashtable();

		//create a new document
		public static Document CreateNewDocument()
		{
			Document doc			= new Document(documentId);
			DocumentView docView = new DocumentView(doc);
			documentList.Add(documentId,docView);
			documentId++;
			
			return(doc);
		}
		//number of documents opened
		public static int DocumentCount
		{
			get
			{	
				return documentList.Count;
			}
		}
		//associate  a view with a document
		public static void AddView(IView view,Document doc)
		{
			if (view==null)
			{
				throw new ArgumentNullException("View is null");
			}
			if (doc==null)
			{
				throw new ArgumentNullException("Document is null");
			}
			// An unregistered document, for example one whose last view was removed, is skipped
			// silently and view.DocumentId is left unchanged.
			if(documentList.ContainsKey(doc.DocumentId))
			{
				//already associated with a document
				DocumentView docView = documentList[doc.DocumentId] as DocumentView;
				if(docView!=null&&docView.ViewList != null)
				{
					docView.ViewList.Add(view);
					view.DocumentId=doc.DocumentId;
				}
			}
		}
		//remove the view from the list of views
		public static void RemoveView(IView view)
		{
			if (view==null)
			{
				throw new ArgumentNullException("View is null");
			}
			if(view.DocumentId<1)
			{
				throw new InvalidOperationException("This view is not associated with any document");
			}
			if(documentList.Contains(view.DocumentId))
			{
				DocumentView docView = documentList[view.DocumentId] as DocumentView;
				// A view that is not in this document's list is ignored, with no exception.
				if(docView!=null&&docView.ViewList.Count>0&&docView.ViewList.Contains(view))
				{
					docView.ViewList.Remove(view);
					// Removing the last view unregisters the document, so DocumentCount falls and
					// later GetDocument calls for this id return null.
					if(docView.ViewList.Count==0)
					{
						documentList.Remove(view.DocumentId);
					}
				}

			}
			else
			{
				throw new InvalidOperationException("This view is not associated with any document");
			}

		}
		//given a piece of data give me the document associated with it
		public static Document GetDocument(int documentId)
		{
			if (documentId < 1)
			{
				throw new InvalidOperationException("DocumentId cannot be less than 1");
			}
			Document doc = null;
			// An id that was never issued, or whose document has been unregistered, yields null
			// rather than an exception.
			if(documentList.ContainsKey(documentId))
			{
				DocumentView docView = documentList[documentId] as DocumentView;
				if(docView!=null)
				{
					doc = docView.Document;
				}
			}
			return doc;
		}

		//update views given a document
		public void UpdateAllViews(IView activeView,int documentId)
		{
			if (documentId < 1)
			{
				throw new InvalidOperationException("DocumentId cannot be less than 1");
			}
			if(documentList.Contains(documentId))
			{
				DocumentView docView = documentList[documentId] as DocumentView;
				if(docView!=null)
				{
					foreach(IView view in docView.ViewList)
					{
						// This is a reference comparison, so only the active view itself is
						// skipped; passing null as activeView updates every view.
						if(view!=activeView)
						{
							view.UpdateView(docView.Document);
						}
					}
				}
			}
			else
			{
				throw new InvalidOperationException("This view is not associated with any document");
			}
			
		}
	}
}
