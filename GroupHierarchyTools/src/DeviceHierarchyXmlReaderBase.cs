/*
 * Reads the root element of a device group hierarchy document. The base reader first reads the
 * shared label and selection attributes. This reader then parses the version attribute into the
 * shared context and checks it against the single supported version in debug builds. Last, it
 * stores the device identifier for subclasses. The context's ModelVersion carries the version
 * across readers that share that context, so a later document is compared against one already
 * read.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using Tools.Xml;


namespace GroupHierarchyTools.Tools
{
   
    public class DeviceHierarchyXmlReaderBase<HierarchyXmlReaderContextType> : HierarchyXmlReaderBase< HierarchyXmlReaderContextType>
        where HierarchyXmlReaderContextType : HierarchyXmlReaderContextBase
    {

        #region Constants

        public const string _NodeName = "DeviceGroupHierarchy";
        public const string _NodeVersionAttributeName = "version";
        public const string _DeviceIdAttributeName = "deviceId";
        public const string _ValidVersionNumber = "1.0.0.0";

        #endregion

        protected string DeviceId
        {
            get { return deviceId; }
        }
        
        public DeviceHierarchyXmlReaderBase(HierarchyXmlReaderContextType myContext)
          : base(_NodeName, myContext)
        {
         
        }

        #region Error Messages

        /// <summary>
        /// Placeholders are the reader type's full name, the method name and the version.
        /// </summary>
        private const string _ErrorMsgVersionValidityError = @"{0}-{1} : This printable datas model version is not managed : ""{2}"".";

        #endregion

        private string deviceId = null;


        protected override void ReadRoot()
        {
            base.ReadRoot();

            // new Version throws when the attribute text is not a valid version string, such as
            // "1" or an empty value.
            Version xmlVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));

            // A version already set by an earlier reader on the same context must match this one;
            // the check is a Debug.Assert, so release builds skip it.
            if (Context.ModelVersion != null)
            {
                Debug.Assert(Context.ModelVersion.Equals(xmlVersion), String.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", Context.ModelVersion));
            }
            else
            {
                Context.ModelVersion = xmlVersion;
            }

            // ModelVersion ends up holding this document's version whichever branch ran above.
            Context.ModelVersion = new Version(GetAttributeValue(_NodeVersionAttributeName));

            CheckVersion(Context.ModelVersion);

            deviceId = GetAttributeValue(_DeviceIdAttributeName);
        }

        protected virtual void CheckVersion(Version xmlVersion)
        {
            Debug.Assert(Context.ModelVersion.Equals(new Version(_ValidVersionNumber)), String.Format(CultureInfo.InvariantCulture, _ErrorMsgVersionValidityError, GetType().FullName, "ReadRoot", Context.ModelVersion));
        }


    }
}
