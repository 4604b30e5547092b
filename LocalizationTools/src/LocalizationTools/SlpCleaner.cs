/*
 * Prepares an SLP project's XML for localization by marking entries to skip: cleanProject loads
 * the file, applies a fixed series of XPath rules and returns the document without saving it.
 * Almost every rule goes through XmlUtils.excludeNodes, which adds excluded="1" to the matching
 * rows, nodes, forms or components and leaves them in place. Deletion happens only in
 * removeEmptyNodes and removeEmptySources, which remove node and source elements that have no
 * child elements. Log sends messages to debug output.
 */
using System.Xml;

namespace LocalizationTools
{
    /// <summary>
    /// Class that can clean a slp file of its non localized data
    /// </summary>
    public class SlpCleaner : ILog
    {
        private ILog logger;

        public SlpCleaner(ILog logger_p)
        {
            this.logger = logger_p;
        }

        public void Log(string message)
        {
            // Debug.WriteLine is compiled only when DEBUG is defined, so without that symbol the
            // messages are dropped.
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>
        /// Cleans a project
        /// </summary>
        /// <param name="slpFile_p">Full path to the project file to clean</param>
        public XmlDocument cleanProject(string slpFile_p)
        {
            XmlDocument doc = new XmlDocument();
            // Load throws if the file cannot be read or is not well-formed XML, and nothing here
            // catches it.
            doc.Load(slpFile_p);

            // The exclusion passes up to removeNotUse only add attributes, and no rule tests
            // excluded, so their order does not change what matches; a row hit by several rules
            // just gets the same excluded value again.
            this.removeExplicitNodes(doc);
            
            this.removePrefixedTextNodes(doc);
            this.removeVersionNodes(doc);
            this.removeXmlNodes(doc);
            this.removeImageNodes(doc);
            this.removeFormIcons(doc);
            this.removeBinaryFolders(doc);

            this.removePictureRows(doc);
            this.removeEmbeddedBinaryNodes(doc);
            this.removeExceptionRows(doc);
            this.removeSettingsRows(doc);
            this.removeTraceRows(doc);
            this.removeFormsWithoutText(doc);
            this.removeNotDefRows(doc);
            this.removeDriveParameterRows(doc);
            this.removeImeModeRows(doc);
            this.removeFontRows(doc);
            this.removeEnum(doc);
            this.removeNotUse(doc);
            
            // Deletion must follow every exclusion pass: excluded rows still count as children, so
            // only node elements with no child elements at all are deleted.
            this.removeEmptyNodes(doc);
            // Runs after empty nodes are deleted, so a source whose one remaining child element is
            // mappings is caught; it is excluded, not deleted.
            this.removeSourcesWithMappingsOnly(doc);
            // A source excluded just above still has its mappings child, so this deletion skips
            // it.
            this.removeEmptySources(doc);
            return doc;
        }


        private void removePrefixedTextNodes(XmlDocument doc)
        {
            // many resources are "non-localizable" because start with this kind of prefix
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'DT_')]");
            // In XPath 1.0, native/. used as a string is the text of the first native child only,
            // while . joins all text under the row; for example, a row whose text is DT_Title
            // matches the first rule.
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'DT_')]");
        }

        /// <summary>
        /// Removes nodes that start with Exception_
        /// </summary>
        /// <param name="doc"></param>
        private void removeExceptionRows(XmlDocument doc)
        {
            // Each prefix is checked three ways: on the id, on the row's whole text, and on its
            // first native child's text.
            XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Exception_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Exception_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Exception_')]");
        }

        /// <summary>
        /// Removes nodes that contain Enum_
        /// </summary>
        /// <param name="doc"></param>
        private void removeEnum(XmlDocument doc)
        {
            // contains is used instead of starts-with, so the pattern may sit anywhere in the id;
            // an id Form1_Enum_DFT_Mode matches the Enum_DFT rule.
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_Scanner')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_FLOW_FB')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_PID_FB')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_PID_REF')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DFT')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DATA_SOURCE')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_DOWNGRADED')]");
            XmlUtils.excludeNodes(doc, "//row[contains(@id,'Enum_Staging_Setup')]");
        }

        /// <summary>
        /// Removes nodes that start with NotUse
        /// </summary>
        /// <param name="doc"></param>
        private void removeNotUse(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'NotUse')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'NotUse')]");
        }

        /// <summary>
        /// Removes nodes that start with Setting_ or Settings_
        /// </summary>
        /// <param name="doc"></param>
        private void removeSettingsRows(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Settings_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Settings_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Settings_')]");
            // The Setting_ rules are needed as well: Settings_X fails starts-with 'Setting_'
            // because its eighth character is s, not an underscore.
            XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Setting_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Setting_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Setting_')]");
        }

        /// <summary>
        /// Removes nodes that start with Trace_
        /// </summary>
        /// <param name="doc"></param>
        private void removeTraceRows(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[starts-with(@id,'Trace_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'Trace_')]");
            XmlUtils.excludeNodes(doc, "//row[starts-with(native/.,'Trace_')]");
        }

        /// <summary>
        /// Removes untranslated rows whose text starts with not_Def
        /// </summary>
        /// <param name="doc"></param>
        private void removeNotDefRows(XmlDocument doc)
        {
            // not(.//lang) spares rows that already have a lang element beneath them, so
            // translated rows stay; .//native looks at any depth, unlike native/. in the prefix
            // rules.
            XmlUtils.excludeNodes(doc, "//row[(starts-with(.,'not_Def') or (.//native[starts-with(.,'not_Def')])) and not(.//lang)]");
        }

        /// <summary>
        /// Removes untranslated rows whose text starts with Drive Parameter
        /// </summary>
        /// <param name="doc"></param>
        private void removeDriveParameterRows(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[(starts-with(.,'Drive Parameter') or (.//native[starts-with(.,'Drive Parameter')])) and not(.//lang)]");
        }

        /// <summary>
        /// Removes @id = ImeMode nodes
        /// </summary>
        /// <param name="doc"></param>
        private void removeImeModeRows(XmlDocument doc)
        {
            // Exact id match; unlike Font below, ImeMode rows are excluded even when they are
            // translated.
            XmlUtils.excludeNodes(doc, "//row[@id = 'ImeMode']");
        }

        /// <summary>
        /// Removes nodes of @id = Font
        /// </summary>
        /// <param name="doc"></param>
        private void removeFontRows(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[@id='Font' and not(.//lang)]");
        }

        private void removeExplicitNodes(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[@id='Setting_PowerSuiteProjectExtension']");
            XmlUtils.excludeNodes(doc, "//row[@id='Setting_DefaultDirectory']");
            XmlUtils.excludeNodes(doc, "//node[@class='TNetFormNode' and @name='GUILibrary.Panels.Widgets.PSWidgetSample']");
            XmlUtils.excludeNodes(doc, "//form[@class='TNetForm' and @name='PowerSuite.ApplicationBase.Common.Actions.ProgressViewer']");
            // starts-with is case-sensitive, so text beginning with ToolStrip is not matched.
            XmlUtils.excludeNodes(doc, "//row[starts-with(.,'toolStrip')]");
            XmlUtils.excludeNodes(doc, "//row[@id='PasswordChar']");
        }

        private void removePictureRows(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//row[@class='TPictureRow']");
            XmlUtils.excludeNodes(doc, "//component/row[@id='Image']");
            // Excludes the whole TVisImageList component, whereas the Image rule above reaches
            // only rows directly under a component.
            XmlUtils.excludeNodes(doc, "//component[@class='TVisImageList']");
        }

        private void removeFormsWithoutText(XmlDocument doc)
        {
            // A form is kept if any row below it has the id Text, even a row already excluded by
            // an earlier pass.
            XmlUtils.excludeNodes(doc, "//form[@class='TNetForm' and not(.//row[@id='Text'])]");
        }

        private void removeEmbeddedBinaryNodes(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc,"//node[@class='TEmbeddedBinaryNode']");
        }

        private void removeBinaryFolders(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//node[@class='TNetBinaryFolder']");
        }

        private void removeFormIcons(XmlDocument doc)
        {
            // Only Icon rows that are direct children of a TNetForm are excluded; deeper Icon rows
            // are left alone.
            XmlUtils.excludeNodes(doc, "//form[@class='TNetForm']/row[@id='Icon']");
        }

        private void removeSourcesWithMappingsOnly(XmlDocument doc)
        {
            // The lone child element must be named mappings; count(*) counts elements only, not
            // text.
            XmlUtils.excludeNodes(doc, "//source[count(*)=1 and mappings]");
        }

        private void removeImageNodes(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//node[@class='TEmbeddedImageNode']");
        }

        private void removeEmptyNodes(XmlDocument doc)
        {
            // Recurses while a pass deletes something, because deleting an empty node can leave
            // its parent empty. For node A holding only node B, pass one deletes B, pass two
            // deletes A, and pass three finds none and stops.
            if (XmlUtils.removeNodes(doc, "//node[count(*)=0]")>0)
                this.removeEmptyNodes(doc);
        }

        private void removeXmlNodes(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//node[@class='TNetXmlFolder']");
        }

        private void removeEmptySources(XmlDocument doc)
        {
            XmlUtils.removeNodes(doc, "//source[count(*)=0]");
        }

        private void removeVersionNodes(XmlDocument doc)
        {
            XmlUtils.excludeNodes(doc, "//node[@class='TWindowsVersionFolder']");
        }
    }
}
