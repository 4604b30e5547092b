/*
 * State shared by hierarchy readers. The device hierarchy reader sets ModelVersion from its
 * document's version attribute, and compares against it when it is already set.
 */
using System;


namespace GroupHierarchyTools.Tools
{

    public class HierarchyXmlReaderContextBase
    {

        #region Properties

        public Version ModelVersion
        {
            get { return version; }
            set { version = value; }
        }

        #endregion

        #region Private members

        private Version version = null;

        #endregion
    }
}
