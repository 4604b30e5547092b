/*
 * Pairs one Document with the ViewList of views showing it, and DocumentManager stores one pair
 * per registered id. The list starts empty and is changed only in place, and a null document
 * throws ArgumentNullException.
 */
using System;

namespace TeSysTCustomLogic.LogicFunctions
{
	/// <summary>
	/// Summary description for DocumentView.
	/// </summary>
	public class DocumentView
	{
		private Document  document;
		private ViewList  viewlist;

		public DocumentView(Document doc)
		{
			if (doc==null)
			{
				throw new ArgumentNullException("Document cannot be empty");
			}
			this.viewlist = new ViewList();
			this.document = doc;
		}

		public ViewList ViewList
		{
			get
			{
				return this.viewlist;
			}
		}

		public Document Document
		{
			get
			{
				return document;
			}
			set
			{
				document = value;
			}
		}
	}
}
