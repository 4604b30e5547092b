/*
 * Reads a group element of the hierarchy: first the base reader's label and selection attributes,
 * then the groupId attribute, which subclasses read through GroupId.
 */
using Tools.Xml;

namespace GroupHierarchyTools.Tools
{

    
    public class GroupHierarchyXmlReaderBase<HierarchyXmlReaderContextType> : HierarchyXmlReaderBase<HierarchyXmlReaderContextType>
        where HierarchyXmlReaderContextType : HierarchyXmlReaderContextBase
    {

        #region Constants

        public const string _NodeName = "Group";
        public const string _NodeGroupIdAttributeName = "groupId";
        #endregion

        protected string GroupId
        {
            get { return groupId; }
        }

        private string groupId = null;

        public GroupHierarchyXmlReaderBase(HierarchyXmlReaderContextType myContext)
            : base(_NodeName, myContext)
        {
        }

        protected override void ReadRoot()
        {
            base.ReadRoot();
            // Runs after base.ReadRoot, so label and selection state are already set before the
            // group identifier is read.
            groupId = GetAttributeValue(_NodeGroupIdAttributeName);
        }



    }
}
