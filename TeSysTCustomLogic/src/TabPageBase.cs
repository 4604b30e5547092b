/*
 * Base tab page for document views. It carries the id of the document shown and provides empty
 * virtual UpdateView and UpdateChanges methods for derived pages to override; the base versions do
 * nothing.
 */
using System.ComponentModel;
using System.Timers ;


using Zallanex.Windows.Forms;

using System.Windows.Forms;

namespace TeSysTCustomLogic.LogicFunctions
{
    public class TabPageBase : Crownwood.Magic.Controls.TabPage, IView
    {
        #region Class Variables

        /// <summary>
        /// Starts at -1 until DocumentId is set.
        /// </summary>
        private int documentId = -1;

        #endregion

        #region Constructors / Destructors

        public TabPageBase(string title)
            :base(title)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds nothing to the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
           base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion

        #region Properties

        public int DocumentId
        {
            get { return documentId; }
            set { documentId = value; }
        }

        #endregion

        #region Methods

        public virtual void UpdateView(Document document)
        {
        }

        public virtual void UpdateChanges()
        {
        }

        #endregion

    }
}
