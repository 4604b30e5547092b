using System.Xml;

namespace LocalizationTools
{
    /// <summary>
    /// Class to contain string data
    /// </summary>
    public class StringData
    {
        private string comment;
        private string id;
        private string orgValue;

        /// <summary>
        /// Object's Id
        /// </summary>
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// English Value
        /// </summary>
        public string OrgValue
        {
            get { return orgValue; }
            set { orgValue = value; }
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Generate a new node to add on a slp file
        /// </summary>
        /// <param name="generator">Xml Document from where will be the parent</param>
        /// <returns>A XML node</returns>
        public XmlElement generateSlpRow(XmlDocument generator)
        {
            // Null values pass straight to SetAttribute; a null orgValue produces a row with no
            // text child.
            return XmlUtils.generateElement(generator, "row", this.orgValue, "id", this.id, "note", this.comment);
        }

        public override string ToString()
        {
            return string.Format("Id:{0}, value:{1}, comment:{2}", this.id, this.orgValue, this.comment);
        }
    }
}
