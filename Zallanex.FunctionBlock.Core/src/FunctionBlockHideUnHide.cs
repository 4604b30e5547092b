/*
 * A hidden-control block stands in for a set of shapes, which it finds by UID. When the block
 * becomes visible, those shapes and their connectors are hidden. Each visible link running into or
 * out of them is rerouted onto a new connector on this block. When the block is hidden again, the
 * shapes reappear and each of their links is shown according to whether its far end is visible.
 * The reroute links and connectors are then torn down. GetObjectData writes the UID list,
 * connectors and hidden flag, and the serialization constructor reads them back under the same
 * keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Netron.GraphLib;
using System.Drawing;
using Netron.GraphLib.Attributes;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;

namespace Zallanex.FunctionBlock.Core 
{
	[Serializable]
    [Description("Hidden Control")]

    [NetronGraphShapeAttribute("Hidden Control", "{56F3EB1C-4039-4673-8372-EF44813AD3B3}", "Basic shapes", "Netron.GraphLib.BasicShapes.HiddenControl ", "Simple label shape with no connector.")]
    public class FunctionBlockHideUnHide : FunctionBlockUIBase
    {
        #region members
        /// <summary>
        /// Shared by every instance and raised only by the public constructor, so new blocks are
        /// named in creation order: the first is "Block : HB0", the next "Block : HB1".
        /// Deserialized blocks keep their stored name and do not advance it.
        /// </summary>
        public static int HiddenCtrlCount;
        /// <summary>
        /// Number of reroute connectors read from the stream. It stays 0 for blocks built with the
        /// public constructor, and the resize step in the visibility handler runs only while it is
        /// 0.
        /// </summary>
        int connectors;
        private ArrayList m_UIDList = new ArrayList();
        /// <summary>
        /// Count of reroute connectors added while the block is shown. It is reset to 0 for each
        /// held shape when the block is hidden, and it decides how much the block's height grows.
        /// </summary>
        int numberOfConnector;
        #endregion members

        #region Constructors
        public FunctionBlockHideUnHide()
            : base()
        {
            HiddenBlockName = "Block : HB" + HiddenCtrlCount.ToString();
            this.SubTitle = HiddenBlockName;
            HiddenCtrlCount++;
            connectors = 0;
            IsResizable = false;
            CanMove = true;
            IsVisible = false;
            IsHidden = true;
            // Subscribing here is what makes toggling IsVisible hide or restore the held shapes.
            IsVisibleChanged += FunctionBlockHideUnHide_IsVisibleChanged;
                       
        }

        /// <summary>
        /// Restores the stored connectors in their saved order and points each one back to this
        /// block. It then restores the UID list and hidden flag, and lays the connectors out with
        /// Init. The base constructor clears Connectors first, so only the stored connectors
        /// remain.
        /// </summary>
        protected FunctionBlockHideUnHide(SerializationInfo info,StreamingContext context):base(info,context)
        {
            // The name is stored under "HiddenBlockName" but restored into SubTitle, which is the
            // text that Paint and GetThumbnail draw.
            SubTitle = (string)info.GetValue("HiddenBlockName",typeof(string));
            
            connectors = (int)info.GetValue("Connectors", typeof(int));
            for (int i = 0; i < connectors; i++)
            {
                // The keys "Input0" up to "Input{n-1}" match the order in which GetObjectData
                // wrote them.
                FunctionBlockConnector conn = (FunctionBlockConnector)info.GetValue("Input" + i.ToString(), typeof(FunctionBlockConnector));
                conn.BelongsTo = this;
                Connectors.Add(conn);
            }
            UIDList = (System.Collections.ArrayList)info.GetValue("ControlCollection",typeof(System.Collections.ArrayList));
            IsVisibleChanged += FunctionBlockHideUnHide_IsVisibleChanged;
            this.IsHidden =info.GetBoolean("IsHidden");
            Init();
        }
        #endregion Constructors

       

        #region Methods

        private void FunctionBlockHideUnHide_IsVisibleChanged(object sender, EventArgs e)
        {

            // controlList is built once, on the first visibility change, from the diagram shapes
            // whose UID is in UIDList. Later calls reuse it, so UIDs added afterwards are not
            // picked up.
            if (controlList == null)
            {
                controlList = new EntityCollection();
                foreach (Shape s in Abstract.Shapes)
                {
                    if (UIDList.Contains(s.UID))
                        controlList.Add(s);
                }
            }
            if (controlList != null)
            {
                foreach (Entity s in controlList)
                {
                    // Held shapes take the opposite visibility to this block: showing the block
                    // hides them, and hiding it shows them.
                    s.IsVisible = !IsVisible;
                    ((Shape)s).IsHidden = false;
                    if (!IsVisible)
                        numberOfConnector = 0;
                    if (((Shape)s).Connectors != null)
                    {

                        foreach (Connector conn in ((Shape)s).Connectors)
                        {
                            conn.IsVisible = !IsVisible;
                            foreach (Connection connection in conn.Connections)
                            {

                                // Connectors that allow only one connection are handled as inputs,
                                // and those that allow several as outputs. The reroute copies the
                                // link's far end: From for inputs and To for outputs.
                                if (!conn.AllowMultipleConnections)
                                {

                                    if (IsVisible)
                                    {
                                        // The reroute is made before the original link is hidden,
                                        // because AddInputConnection skips links that are already
                                        // invisible.
                                        AddInputConnection(connection);
                                        connection.IsVisible = !IsVisible;
                                    }
                                    else if (!connection.From.IsVisible)
                                    {
                                        // When the block is hidden, an input link is shown again
                                        // only if its source connector is visible.
                                        connection.IsVisible = false;
                                    }
                                    else
                                    {
                                        connection.IsVisible = true;
                                    }
                                }
                                else
                                {
                                    if (IsVisible)
                                    {
                                        AddOutputConnection(connection);
                                        connection.IsVisible = !IsVisible;
                                    }
                                    else if (connection.To.IsVisible)
                                    {
                                        // When the block is hidden, an output link reappears only
                                        // if its target connector is visible.
                                        connection.IsVisible = true;
                                    }
                                    else
                                    {
                                        connection.IsVisible = false;
                                    }
                                }

                            }



                        }
                    }

                }
            }
            // When the block is hidden, each reroute link is detached from the far-end connector
            // and the site, and the reroute connectors are removed, so the held shapes no longer
            // show links through this block.
            if (!IsVisible)
            {
                foreach (Connector c in Connectors)
                {
                    foreach (Connection conn in c.Connections)
                    {

                        Abstract.Site.Connections.Remove(conn);
                        if (c.AllowMultipleConnections)
                        {
                            // For output reroutes the far end is To, and for input reroutes it is
                            // From, mirroring how AddOutputConnection and AddInputConnection
                            // attached them.
                            conn.To.Connections.Remove(conn);
                            continue;
                        }
                        else
                        {
                            conn.From.Connections.Remove(conn);

                        }

                    }
                }
                // Clearing after the loops leaves the block with no connectors until it is shown
                // again.
                Connectors.Clear();
            }
            // Held shapes are selected while they are shown and deselected while they are hidden
            // behind this block.
            foreach (Entity ent in controlList)
                ent.IsSelected = !IsVisible;
            if (this.connectors == 0)
            {
                if (numberOfConnector > 5)
                {
                    // The height grows by 3 per connector beyond four, but only once there are
                    // more than five. With 7 connectors it grows by (7 - 4) * 3 = 9.
                    Rectangle = new RectangleF(Rectangle.X, Rectangle.Y, Rectangle.Width, (Rectangle.Height) + ((numberOfConnector - 4) * 3));
                }
                // Init re-runs the layout so the new reroute connectors get positions.
                Init();
            }
        }

        /// <summary>
        /// Adds an input connector to this block, tagged with the source shape's block number. It
        /// also adds a new link from the original source connector to that connector, registers the
        /// link with the site and both connectors, and copies the link text. Links whose source
        /// shape is selected, or that are already hidden, are left alone.
        /// </summary>
        private void AddInputConnection(Netron.GraphLib.Connection conn)
        {
            if (conn.From.BelongsTo.IsSelected || !conn.IsVisible) // if the block is sleected or if the connection is not visible
                return;
            FunctionBlockConnector connect = new FunctionBlockConnector(this, ConnectorType.Input, conn.From.BelongsTo.BlockNumber);
            this.Connectors.Add(connect);
            connect.BelongsTo = this;
            numberOfConnector++;
            FunctionBlockConnection connection = new FunctionBlockConnection(this.Site);
            connection.LinePath = "FunctionBlockConnection";
            Abstract.Site.Connections.Add(connection);
            connect.Connections.Add(connection);
            conn.From.Connections.Add(connection);
            connection.From = conn.From;
            connection.To = connect;
            connection.Text = conn.Text;
            
        }

        /// <summary>
        /// Mirrors AddInputConnection for outputs. The new connector links out to the original
        /// target connector and is tagged with the target shape's block number.
        /// </summary>
        private void AddOutputConnection(Netron.GraphLib.Connection conn)
        {
            if (conn.To.BelongsTo.IsSelected || !conn.IsVisible) // if the block is sleected or if the connection is not visible
                return;

            FunctionBlockConnector connect = new FunctionBlockConnector(this, ConnectorType.OutPut, conn.To.BelongsTo.BlockNumber);           
            this.Connectors.Add(connect);
            connect.BelongsTo = this;
            numberOfConnector++;
            FunctionBlockConnection connection = new FunctionBlockConnection(this.Site);
            connection.LinePath = "FunctionBlockConnection";
            Abstract.Site.Connections.Add(connection);
            connect.Connections.Add(connection);
            conn.To.Connections.Add(connection);
            connection.From = connect;
            connection.To = conn.To;
            connection.Text = conn.Text;
        }
        /// <summary>
        /// Gets the default image for a control 
        /// </summary>
        public override Bitmap GetThumbnail()
        {
            // Stays null when the resource is missing or when loading or drawing throws, since
            // every exception is swallowed.
            Bitmap img = null;
            try
            {
                System.IO.Stream s = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Zallanex.FunctionBlock.Core.Resources.HiddenControl.bmp");
                if (s != null)
                {
                    img = Image.FromStream(s) as Bitmap;
                    Graphics g = Graphics.FromImage(img);
                    Font ft = new Font("Tahoma", 8, FontStyle.Bold);
                    string str = this.SubTitle;
                    SizeF size = g.MeasureString(str, ft);
                    // The subtitle starts a quarter of the way across and three quarters of the
                    // way down. On a 32 by 32 image it is drawn at (8, 24).
                    g.DrawString(str, ft, Brushes.Black, new Point((img.Width / 2) - (img.Width / 4), (img.Height / 2) + (img.Height / 4)));
                    s.Close();
                    s = null;
                }

            }
            catch (Exception)
            {

            }
            return img;

        }


        public override void Paint(Graphics g)
        {

            base.Paint(g);
        }

        #region ISerializable Members
        /// <summary>
        /// Connectors are written as "Input0", "Input1" and so on, with their count under
        /// "Connectors". These are the keys the serialization constructor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            int in_con = 0;
            foreach (FunctionBlockConnector conn in Connectors)
            {
                
              info.AddValue("Input"+in_con.ToString(),conn,typeof(FunctionBlockConnector));
              in_con++;
            }
            info.AddValue("Connectors", in_con);
            if (controlList != null)
            foreach (Entity e in controlList)
            {
                // Adds the UID of every held shape to the existing list without clearing it first.
                // controlList is built once IsVisibleChanged has run; before that the list is
                // saved as it is.
                UIDList.Add(e.UID);
            }
            info.AddValue("ControlCollection", UIDList);
            info.AddValue("HiddenBlockName",HiddenBlockName);
            info.AddValue("IsHidden", this.IsHidden);
           
        }
        #endregion

        #region Properties   
        public ArrayList UIDList
        {
            get { return m_UIDList; }
            [Browsable(false)]
            set { m_UIDList = value; }
        }
        #endregion

        #endregion Methods
    }
}
