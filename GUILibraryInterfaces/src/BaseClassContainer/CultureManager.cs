using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Resources;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Reapplies localized designer resources to a component tree already built, so the language
    /// can change without recreating forms.
    /// </summary>
    public class CultureManager
    {

        // Constantes pour facilité l'expression lors de la mise à la taille des composants.
        private const AnchorStyles anchorLeftRight = AnchorStyles.Left | AnchorStyles.Right;
        private const AnchorStyles anchorTopBottom = AnchorStyles.Top | AnchorStyles.Bottom;
        private const AnchorStyles anchorAll = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

        /// <summary>
        /// <para>Applies the resources of the supplied culture to the component and to all its named child components, base type resources first.</para>
        /// <para>NOTE: resource lookup depends on the component's type name, hence a corresponding embedded resource must exist.</para>
        /// </summary>
        /// <param name="componentType">Type of the component on which the resources should be applied.</param>
        /// <param name="instance">Instance to extract properties from.</param>
        /// <param name="culture">Culture to use.</param>
        public static void ApplyResources(Type componentType, Component instance, CultureInfo culture)
        {
            // Try to find a corresponding resource for the component.
            Stream stream = componentType.Assembly.GetManifestResourceStream(componentType.FullName + ".resources");
            // A type without its own embedded .resources ends the walk, so its base types are not
            // visited from here either.
            if (stream == null)
                return;

            // Apply parent resources first.
            Type baseType = componentType.BaseType;
            if (baseType != null)
            {
                // Base types are applied first, so values from the derived type's resources
                // overwrite them.
                ApplyResources(baseType, instance, culture);
            }

            // Load resources in the correct way (parent first).
            ComponentResourceManager rm = new ComponentResourceManager(componentType);
            SortedList<string, object> resources = new SortedList<string, object>();
            // The list is filled from the invariant culture up to the requested one, so each key
            // ends up holding its most specific value.
            LoadResources(rm, culture, resources);

            // Build a dictionary of instance depending on their name in resource file.
            Dictionary<string, Component> instances = new Dictionary<string, Component>();
            Dictionary<Type, IExtenderProvider> providers = new Dictionary<Type, IExtenderProvider>();

            // Assume the field contains extender providers sets using a underscore as first character
            // we have to remove it.
            bool forceUnderscore = false;

            // "$this" is the key the designer uses for the root component itself.
            instances["$this"] = instance;

            FieldInfo[] fields = componentType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach (FieldInfo fi in fields)
            {
                // This will immediately omit references such as uiRcOverview (which has no instance reference in the current Designer.cs)
                // Prevents the resource parser from applying values to instances that es NULL (eg. resources that are not initialized in the Designer.cs).

                string fieldName = fi.Name;
                if (forceUnderscore)
                {
                    // Remove the first character.
                    fieldName = fieldName.Substring(1, fieldName.Length - 1);
                }

                // The designer writes a ">>name.Name" entry for each component it creates, so only
                // those fields are collected.
                string resourceName = ">>" + fieldName + ".Name";
                if (resources.ContainsKey(resourceName))
                {
                    // A field that is still null is skipped, so no resources are applied to it.
                    Component c = fi.GetValue(instance) as Component;
                    if(c != null)
                    {
                        instances[fieldName] = c;

                        // Each child also gets the resources of its own type, such as a user
                        // control's embedded file.
                        ApplyResources(c.GetType(), c, culture);

                        if (c is IExtenderProvider)
                        {
                            providers[c.GetType()] = c as IExtenderProvider;
                        }
                    }
                }
            }

            // Walk thru all items in the resource container(s).
            foreach (KeyValuePair<string, object> entry in resources)
            {
                string resName = entry.Key;
                object resValue = entry.Value;

                // Only keys of exactly "component.Property" form are used. "button1.Text" gives
                // "button1" and "Text". Keys with no dot or with more than one dot are ignored.
                string[] split = resName.Split('.');
                if (split.Length == 2)
                {
                    string strComponentName = split[0];
                    string strPropertyName = split[1];

                    // Ignore names with >> it is a reference to the Name entity not a real one...
                    if (strComponentName.StartsWith(">>"))
                    {
                        continue;
                    }

                    // Get instance based on name.
                    Component c = null;
                    // Entries for names that match no collected component are skipped.
                    if (!instances.TryGetValue(strComponentName, out c))
                    {
                        continue;
                    }

                    #region Anchors 'safe' assignement
                    // Safely assign size and location to be compatible with 125% DPI.
                    // Source: http://blogs.msdn.com/b/oldnewthing/archive/2008/06/27/8646004.aspx
                    // The above link shows why Size shouldn't be dependant of the DPI
                    // but this method will help us in the renderin of controls that require that 96 dpi
                    // is assumed.
                    // See below the implementation for this work...
                    // Source: http://msdn.microsoft.com/en-us/library/system.windows.forms.control.anchor.aspx
                    // Important note on this source:
                    //		"When you set height or Width, those values are stored internally in Height and Width. "
                    //		"When you set Top, Left, Right, Bottom, those values are stored in Height and Width, as well as store the distance"
                    //		"to the edges of the parent control in the internal anchorInfo value."
                    // Source: http://msdn.microsoft.com/en-us/library/ms171622.aspx
                    // "If you only set the height or width of a control but not the left top, the control will be positioned (0, 0)."
                    Control control = c as Control;
                    if (control != null)
                    {
                        // Size and Location bypass the descriptor so that docked or anchored
                        // dimensions keep their current layout. The resource value must be a Size
                        // or a Point, or the cast throws.
                        if (strPropertyName == "Size")
                        {
                            SetControlSize(control, (Size)resValue);
                            continue;
                        }
                        else if (strPropertyName == "Location")
                        {
                            SetControlLocation(control, (Point)resValue);
                            continue;
                        }
                    }
                    #endregion

                    // Find property based on name.
                    PropertyDescriptor pd = TypeDescriptor.GetProperties(c)
                        .Find(strPropertyName, false);

                    // Assign property if available
                    if (pd != null && !pd.IsReadOnly && (resValue == null
                        || pd.PropertyType.IsInstanceOfType(resValue))) // Value must be null or an instance of the property type.
                    {
                        // A value whose type does not match the property is silently left
                        // unapplied.
                        pd.SetValue(c, resValue);
                    }
                }
            }
        }
        /// <summary>
        /// Loads all resources from inherited files containing the resources for the components in the current file.
        /// This loads the correct language resources if the current resource file does not contain them.
        /// </summary>
        /// <param name="rm">ResourceManager to use for component resources</param>
        /// <param name="culture">Active culture</param>
        /// <param name="resources">SortedList of all resources.</param>
        private static void LoadResources(ComponentResourceManager rm, CultureInfo culture, SortedList<string, object> resources)
        {
            // The invariant culture is its own parent, so this check ends the recursion. For fr-CA
            // the order is invariant, then fr, then fr-CA.
            if (!culture.Equals(CultureInfo.InvariantCulture))
            {
                // Load parent resources as first.
                LoadResources(rm, culture.Parent, resources);
            }

            // Get the correct resource set.
            ResourceSet set = rm.GetResourceSet(culture, true, true);
            // If the culture has no resources, this step adds nothing and values from the parent
            // cultures stay.
            if (set != null)
            {
                // If parent's resources are available, then overwrite it.
                foreach (System.Collections.DictionaryEntry entry in set)
                {
                    resources[(string)entry.Key] = entry.Value;
                }
            }
        }

        /// <summary>Sets the size of the control, adapting to the current layout</summary>
        /// <param name="control">
        /// Control which will be resized.
        /// </param>
        /// <param name="size">
        /// Proposed size by the base form class.
        /// </param>
        protected static void SetControlSize(Control control, Size size)
        {
            // Do not touch forms ever!
            if (control is Form || control is PanelContainer) return;

            // If the control is docked to fill, it should fill the parent control.
            if (control.Dock == DockStyle.Fill || control.Anchor == anchorAll)
            {
                // Fill docking or anchoring on all four sides means the parent decides the whole
                // size, so the resource size is ignored.
                return;
            }

            // A dimension that is stretched by docking or by anchors on both sides keeps its current value.
            {
                if (control.Dock == DockStyle.Top || control.Dock == DockStyle.Bottom ||
                    (control.Anchor & anchorLeftRight) == anchorLeftRight)
                {
                    // For example, a control anchored Left|Right that is currently 300 wide keeps
                    // width 300 and takes only the height from a resource size of 250x23.
                    size.Width = control.Width;
                }


                if (control.Dock == DockStyle.Left || control.Dock == DockStyle.Right ||
                    (control.Anchor & anchorTopBottom) == anchorTopBottom)
                {
                    size.Height = control.Height;
                }
            }
            // Setting Size on an anchored control also updates its stored distances to the
            // parent's edges.
            control.Size = size;
        }
        /// <summary>
        /// Sets the location of the control, adapting to the current layout.
        /// </summary>
        /// <param name="control">Control to change.</param>
        /// <param name="location">Proposed location by locale.</param>
        protected static void SetControlLocation(Control control, Point location)
        {
            // Do not touch forms ever!
            if (control is Form) return;

            // Docked controls are placed by their parent.
            if (control.Dock != DockStyle.None) return;

            // A coordinate anchored only to the right or bottom keeps its current value.
            if ((control.Anchor & anchorLeftRight) == AnchorStyles.Right)
            {
                // Left|Right sets both bits and fails this test, so a control stretched
                // horizontally still takes its X from the resource.
                location.X = control.Left;
            }
            if ((control.Anchor & anchorTopBottom) == AnchorStyles.Bottom)
            {
                location.Y = control.Top;
            }

            // Without an explicit location, a control sized from resources would be placed at (0,
            // 0).
            control.Location = location;
        }
    }
}
