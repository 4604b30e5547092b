/*
 * Common root reading for hierarchy elements: reads the optional label and selected attributes
 * into fields that subclasses see through read-only properties, and subclasses call this from
 * their own ReadRoot overrides.
 */
using Tools.Xml;

namespace GroupHierarchyTools.Tools
{
    
    public class HierarchyXmlReaderBase<HierarchyXmlReaderContextType> : CustomNodeContextualReader< HierarchyXmlReaderContextType>
        where HierarchyXmlReaderContextType : HierarchyXmlReaderContextBase
    {

        #region Constants
        protected const string _NodeLabelAttributeAttributeName = "label";
        protected const string _NodeSelectedAttributeName = "selected";
       
        #endregion

        protected string MyLabel
        {
            get { return myLabel; }
        }
        protected bool HasSelected
        {
            get { return hasSelected; }
        }
        protected bool IsSelected
        {
            get { return isSelected; }
        }

        #region Private members

       
        private string myLabel = null;
        private bool hasSelected = false;
        private bool isSelected = false;

        #endregion

        public HierarchyXmlReaderBase(string myNodeName, HierarchyXmlReaderContextType myContext): base(myNodeName, myContext)
        {
        }

        protected override void ReadRoot()
        {

            myLabel = GetAttributeValue(_NodeLabelAttributeAttributeName);
            string isSelectedString = GetAttributeValue(_NodeSelectedAttributeName);

            // HasSelected separates an absent or empty attribute from an explicit false value.
            hasSelected = (!string.IsNullOrEmpty(isSelectedString));

            if (hasSelected) 
            {
                // bool.TryParse accepts "true" or "false" in any letter case. Any other text, such
                // as "yes", leaves IsSelected false while HasSelected stays true.
                bool.TryParse(isSelectedString, out isSelected);
            }
        }


    }
}
