/*
 * Shows a synchronization status strip: a state bitmap, a label, a gradient line and an optional
 * right-hand image, all driven by parameter-manager attributes. BuildLayout finds the Environment
 * model through the kernel, fetches four attributes, subscribes to their ValueChanged events and
 * calls two handlers once to show the current state. Every handler and setter first re-posts
 * itself to the UI thread with BeginInvoke when called from another thread, then updates the child
 * controls. The isSynchronized flag, set by the synchronization handler, decides which of the two
 * label handlers may change the text. DestroyLayout removes the subscriptions.
 */
#region Using directives

using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Collections.Generic;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes.Enum;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Syncfusion.Windows.Forms.Tools;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;



#endregion

namespace DeviceViewSynchronizationStatusPanel
{
    public partial class SynchronizationStatusPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        /// <summary>
        /// Each delegate type matches the signature of a method that re-posts itself through
        /// BeginInvoke when called off the UI thread.
        /// </summary>
        private delegate void InvokeSetBitmap(Bitmap bmp);

        private delegate void InvokeSetColors(Color mainColor, Color darkColor);

        private delegate void InvokeSetText(String synchronizationText);

        /// <summary>
        /// Used by all three handlers that take (object, IAttribute): the two label handlers and
        /// OnSynchronizationChanged.
        /// </summary>
        private delegate void InvokeOnSynchronizedChanged(object sender, IAttribute attribute);    

        private delegate void InvokeOnRightAreaBitmapPathChanged(object sender, IAttribute attribute);

        #region Constant

        private const string _KERNEL = "KERNEL";
        private const string _ENVIRONMENT_MODELID = "Environment";
        /// <summary>
        /// The attribute at this path is cast to EnumAttribute&lt;uint&gt;, where 0 means not
        /// synchronized and 1 means synchronized.
        /// </summary>
        private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string _SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#synchronizedLabel";
        private const string _NON_SYNCHRONIZED_LABEL_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#nonSynchronizedLabel";

        /// <summary>
        /// The string value of this attribute is a file path that is loaded as a bitmap or icon for
        /// the right-hand image.
        /// </summary>
        private const string _RIGHT_ICON_ATTR_PATH = "MDL#Environment|CFG#DTMSynchroBar|PRM#Right_Area|ATB#icon.Path";



        #endregion

        #region Private fields

        /// <summary>
        /// Each state has a pair of colors, passed as the first and second colors of the line's
        /// vertical gradient.
        /// </summary>
        private readonly Color notSynchronizedMainColor = Color.FromArgb(147, 198, 227);
        private readonly Color notSynchronizedDarkColor = Color.FromArgb(0, 153, 203);
        private readonly Color synchronizedMainColor = Color.FromArgb(255, 205, 122);
        private readonly Color synchronizedDarkColor = Color.FromArgb(254, 159, 65);

        /// <summary>
        /// These hold the last applied pair, so a synchronization value other than 0 or 1 reapplies
        /// the previous colors; before the first 0 or 1 they are the default Color.
        /// </summary>
        private Color mainColor;
        private Color darkColor;

        private IAttribute synchronizedAttr = null;
        private IAttribute synchronizedLabelAttr = null;
        private IAttribute nonSynchronizedLabelAttr = null;
        private IAttribute rightAreaBitmapPathAttr = null;
        /// <summary>
        /// Written only by OnSynchronizationChanged; read by the label handlers so that only the
        /// label for the current state reaches the screen.
        /// </summary>
        private bool isSynchronized = false;



        #endregion




        #region Constructors

        public SynchronizationStatusPanel()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Uses only the first parameter brick whose Environment model exists and then breaks out,
        /// even if some attributes were not found there. Both label attributes must be fetched
        /// before the synchronization handler's first call, because that call reads them to choose
        /// the text.
        /// </summary>
        public override void BuildLayout(string context)
        {

            base.BuildLayout(context);



            // With no kernel, nothing is subscribed and the panel keeps its designer-time
            // appearance.
            kernel = (IKernel)this.GetPropertyValue(_KERNEL);
            if (kernel != null)
            {

                IList<ParametersManagerBrick> paramBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();

                foreach (ParametersManagerBrick paramBrick in paramBricks)
                {
                    IModel model = paramBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                    if (model != null)
                    {


                        synchronizedLabelAttr = paramBrick.parameterManagerPort.GetAttribute(_SYNCHRONIZED_LABEL_ATTR_PATH);
                        nonSynchronizedLabelAttr = paramBrick.parameterManagerPort.GetAttribute(_NON_SYNCHRONIZED_LABEL_ATTR_PATH);

                        if (synchronizedLabelAttr != null)
                        {

                            synchronizedLabelAttr.ValueChanged += new IAttributeValueChangedHandler(this.OnSynchronizedLabelChanged);

                        }
                        if (nonSynchronizedLabelAttr != null)
                        {

                            nonSynchronizedLabelAttr.ValueChanged += new IAttributeValueChangedHandler(this.OnNonSynchronizedLabelChanged);

                        }

                        synchronizedAttr = paramBrick.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
                        if (synchronizedAttr != null)
                        {

                            synchronizedAttr.ValueChanged += new IAttributeValueChangedHandler(this.OnSynchronizationChanged);

                            // The immediate call shows the current state without waiting for the
                            // first change event.
                            this.OnSynchronizationChanged(this, synchronizedAttr);
                        }
                        else
                        {
                            Debug.WriteLine("ParametersList:SetPropertyValue: MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#valueNot Found");

                        }



                        rightAreaBitmapPathAttr = paramBrick.parameterManagerPort.GetAttribute(_RIGHT_ICON_ATTR_PATH);
                        if (rightAreaBitmapPathAttr != null)
                        {

                            rightAreaBitmapPathAttr.ValueChanged += new IAttributeValueChangedHandler(this.OnRightAreaBitmapPathChanged);

                            this.OnRightAreaBitmapPathChanged(this, rightAreaBitmapPathAttr);

                        }








                        // Stops after the first brick with the Environment model, so any later
                        // bricks are never consulted.
                        break;


                    }



                }




            }

        }

        /// <summary>
        /// Removing a new delegate instance works because delegates are equal when they share a
        /// target and a method.
        /// </summary>
        public override void DestroyLayout()
        {
            if (synchronizedLabelAttr!=null)
            {
                synchronizedLabelAttr.ValueChanged -= new IAttributeValueChangedHandler(this.OnSynchronizedLabelChanged);
                synchronizedLabelAttr=null;
            }

            if (nonSynchronizedLabelAttr != null)
            {
                nonSynchronizedLabelAttr.ValueChanged -= new IAttributeValueChangedHandler(this.OnNonSynchronizedLabelChanged);
                nonSynchronizedLabelAttr = null;
            }

            if (synchronizedAttr!=null)
            {
                synchronizedAttr.ValueChanged -= new IAttributeValueChangedHandler(this.OnSynchronizationChanged);
                synchronizedAttr = null;
            }

            if (rightAreaBitmapPathAttr != null)
            {
                rightAreaBitmapPathAttr.ValueChanged-=new IAttributeValueChangedHandler(this.OnRightAreaBitmapPathChanged);
            }
        }

        /// <summary>
        /// When called off the UI thread, the update is queued and the method returns before the
        /// colors change.
        /// </summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeSetColors(this.SetColors),
                new object[] { mainColor, darkColor });
                return;
            }

            synchronizationLine.BackgroundColor = new BrushInfo(GradientStyle.Vertical, mainColor, darkColor);
        }

        /// <summary>
        /// A null text is ignored and the label keeps its previous text.
        /// </summary>
        public void SetText(String synchronizationText)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeSetText(this.SetText),
                new object[] { synchronizationText });
                return;
            }

            if (synchronizationText != null)
            {
                synchronizationLabel.Text = synchronizationText;
            }

        }

        /// <summary>
        /// A null bitmap is ignored and the previous image stays, which is what happens when the
        /// synchronization value is neither 0 nor 1.
        /// </summary>
        public void SetBitmap(Bitmap bmp)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeSetBitmap(this.SetBitmap),
                new object[] { bmp });
                return;
            }

            if (bmp != null)
            {
                synchronizationBitmap.Image = bmp;               
            }
        }

        /// <summary>
        /// While not synchronized, the new text is not shown; it is read from the attribute when
        /// the state next switches to synchronized.
        /// </summary>
        private void OnSynchronizedLabelChanged(object sender, IAttribute attribute)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeOnSynchronizedChanged(this.OnSynchronizedLabelChanged),
                new object[] { sender, attribute });
                return;
            }

            if (attribute != null)
            {
                if (isSynchronized == true)
                {
                    SetText(attribute.AsString());
                }
            }
        }

        /// <summary>
        /// The counterpart of OnSynchronizedLabelChanged: the text is applied only while the state
        /// is not synchronized.
        /// </summary>
        private void OnNonSynchronizedLabelChanged(object sender, IAttribute attribute)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeOnSynchronizedChanged(this.OnNonSynchronizedLabelChanged),
                new object[] { sender, attribute });
                return;
            }

            if (attribute != null)
            {
                if (isSynchronized == false)
                {
                    SetText(attribute.AsString());
                }
            }
        }      

        /// <summary>
        /// Maps the enum value to a state. For example, value 1 sets isSynchronized to true,
        /// applies the orange colors and the DataSynchronized bitmap, and shows the synchronized
        /// label text. Value 2 matches neither branch, so the previous colors are reapplied, the
        /// null bitmap is ignored and no text is set, leaving the display unchanged.
        /// </summary>
        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeOnSynchronizedChanged(this.OnSynchronizationChanged),
                new object[] { sender, attribute });
                return;
            }

            // An explicit cast: an attribute of another type throws InvalidCastException, while
            // null passes through and skips both branches.
            EnumAttribute<uint> enumAttr = (EnumAttribute<uint>)attribute;
            Bitmap bmp = null;
            IAttribute labelAttr = null;

            if (enumAttr != null)
            {
                // Unboxing with (uint) requires AsObject to return a boxed uint; any other boxed
                // type throws.
                if (((uint)enumAttr.AsObject() == 0))
                {
                    isSynchronized = false;
                    mainColor = notSynchronizedMainColor;
                    darkColor = notSynchronizedDarkColor;
                    bmp = DeviceViewSynchronizationStatusPanel.Properties.Resources.DataNonSynchronized;
                    labelAttr = nonSynchronizedLabelAttr;
                }
                else if (((uint)enumAttr.AsObject() == 1))
                {
                    isSynchronized = true;
                    mainColor = synchronizedMainColor;
                    darkColor = synchronizedDarkColor;
                    bmp = DeviceViewSynchronizationStatusPanel.Properties.Resources.DataSynchronized;
                    labelAttr = synchronizedLabelAttr;
                }
            }

            // The setters run on the UI thread here, so they apply directly without queuing.
            SetColors(mainColor, darkColor);
            SetBitmap(bmp);
            if(labelAttr!=null)
            {
                SetText(labelAttr.AsString());
            }



        }


        /// <summary>
        /// An empty path or an unloadable file hides the right-hand image by setting its width to
        /// 0. A loadable file sets the width to 26. A null attribute leaves it untouched.
        /// </summary>
        private void OnRightAreaBitmapPathChanged(object sender, IAttribute attribute)
        {

            if (this.InvokeRequired)
            {
                this.BeginInvoke(
                new InvokeOnRightAreaBitmapPathChanged(this.OnRightAreaBitmapPathChanged),
                new object[] { sender, attribute });
                return;
            }

            if (attribute!=null)
            {

                String bitmapPath = attribute.AsString();

                if (String.IsNullOrEmpty(bitmapPath))
                {
                    rightBitmap.Image = null;
                    rightBitmap.Width = 0;
                    return;

                }

                Bitmap bmp = null;
                try
                {
                    // Load errors are swallowed, so a missing or unreadable file simply leaves bmp
                    // null.
                    bmp = new Bitmap(bitmapPath);
                }
                catch
                {
                }
                if (bmp == null)
                {
                    // A file that Bitmap cannot load is tried as an icon and converted to a
                    // bitmap.
                    try
                    {
                        Icon icon = new Icon(bitmapPath);
                        if (icon != null)
                        {
                            bmp = icon.ToBitmap();
                        }

                    }
                    catch
                    {
                    }

                }

                // Both loaders failed, so the image is hidden the same way as for an empty path.
                if (bmp == null)
                {

                    rightBitmap.Image = null;
                    rightBitmap.Width = 0;
                    return;

                }

                rightBitmap.Image = bmp;
                rightBitmap.Width = 26;


            }
        }
        #endregion


    }
}
