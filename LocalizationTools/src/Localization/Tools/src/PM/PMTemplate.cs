/*
 * A named template holding its attributes, including those copied from a base template.
 */
namespace Localization.Tools.src.PM
{
    using System.Collections.Generic;

    public class PMTemplate
    {
        public string name;
        public List<PMAttribute> Attributes = new List<PMAttribute>();

        public PMTemplate(string n)
        {
            name = n;
        }

        public void AddAttribute(PMAttribute att)
        {
            Attributes.Add(att);
        }

        /// <summary>
        /// Copies the references of the base template's attributes as they are at this call, so
        /// attributes added to the base later are not seen.
        /// </summary>
        public void AddTemplate(PMTemplate temp)
        {
            foreach (PMAttribute att in temp.Attributes)
                Attributes.Add(att);
        }

    }
}
