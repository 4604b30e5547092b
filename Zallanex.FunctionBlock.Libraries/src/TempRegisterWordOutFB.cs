/*
 * A diagram block that writes the word arriving on its single reader input into a chosen temporary
 * register. It keeps the address through the property bag, which limits it to 0-69, and persists
 * it with its connector, just like the other temporary-register blocks. GetCode follows the first
 * input connection back to its source, has FunctionBlockHelper load that source register, and then
 * emits ON_SET_TMP_REG with this block's address and 150. An unconnected input yields an empty
 * list.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using Netron.GraphLib;
using System.Runtime.Serialization;
using System.ComponentModel;
using Netron.GraphLib.Attributes;

using System.Windows.Forms;
using Zallanex.FunctionBlock.Core;

using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
    //el atributo description sirve para etiquetar el elemento mientras se está arrastrando.
    //http://msdn.microsoft.com/en-us/library/system.componentmodel.descriptionattribute.aspx
    [Serializable, Description("Temp Register Word Output")]
    [NetronGraphShapeAttribute("Temp Word Out", "945913CC-7158-4370-B485-0540306B5F32", "Outputs", "Zallanex.FunctionBlock.Libraries.TempRegisterWordOutFB", "Temp Register Word Out")]
    public class TempRegisterWordOutFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Destination temporary register; the setter accepts any value, while the property grid
        /// allows only 0-69.
        /// </summary>
        private ushort registerAddress;

        /// <summary>
        /// The only connector, a reader, so GetCode finds it at Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        #region Properties
        public ushort RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                if (this.registerAddress == value) return;
                registerAddress = value;
                Invalidate();
            }
        }
        #endregion

        #region Constructors

        public TempRegisterWordOutFB() 
        {
        }

        #endregion

        #region Persistancy

        /// <summary>
        /// Deserialization constructor: it restores the saved connector and calls base.Init instead
        /// of Init, which would create another connector.
        /// </summary>
        protected TempRegisterWordOutFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register";

            // Connectors serialization
            connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            // The restored connector must belong to this block before it is added.
            connect.BelongsTo = this;
            Connectors.Add(connect);

            registerAddress = (ushort)info.GetValue("registerAddress", typeof(ushort));

            base.Init();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", RegisterAddress, typeof(ushort));
        }

        #endregion

        #region CheckPropertiesZone

        /// <summary>
        /// Rejects addresses above 69 with a message box and keeps the previous value; otherwise it
        /// stores the value and redraws only if it changed.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);

            if (e.Property.Name == "Register Address")
            {
                ushort valor = (ushort)e.Value;

                if (valor < 0 || valor > 69)
                {
                    MessageBox.Show("Temporary Register Range is between 0-69 :)");
                    return;
                }

                if (this.registerAddress != valor)
                {
                    registerAddress = valor;
                    Invalidate();
                }
            }
        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);

            if (e.Property.Name == "Register Address")
            {
                e.Value = this.registerAddress;
            }
        }

        public override void AddProperties()
        {
            base.AddProperties();
            // Registers the single property whose name both PropertyBag handlers match.
            Bag.Properties.Add(new PropertySpec("Register Address", typeof(ushort), "Temp Register Rettings", "Temporary Register Address inside the IMPR you want to access"));
        }

        #endregion

        #region Main Functionality

        protected override void Init()
        {
            SubTitle = "Register";
            // Creates the reader input without a data type argument, so it is not limited to
            // LogicBit.
            connect = new FunctionBlockConnector(this, ConnectorType.Reader, string.Empty);
            Connectors.Add(connect);
            base.Init();
        }

        /// <summary>
        /// Draws "Write", the destination address and "Temporary" over the base box.
        /// </summary>
        public override void Paint(System.Drawing.Graphics g)
        {
            //Si no está visible no tiene sentido que lo dibuje
            if (!this.IsVisible) return;

            //Pinta las conexiones y la caja
            base.Paint(g);


            Font printFont = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Write", printFont, Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2.0F + 4);
            g.DrawString(registerAddress.ToString(), printFont, Brushes.Green, Rectangle.X + 32, Rectangle.Y + 25);
            g.DrawString("Temporary", printFont, Brushes.Gray, Rectangle.X + 16, Rectangle.Y + Rectangle.Height - 14);
            printFont.Dispose();
        }

        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.Temp.bmp");
        }

        #endregion


        #region Code Generation

        /// <summary>
        /// Returns an empty list when the input is unconnected, so an unwired block contributes no
        /// code.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive primitive = new LogicPrimitive();

            // We generated the code from the conections of the connector 1
            if (Connectors[0].Connections.Count == 0)
                return list;

            FunctionBlockConnection connection = Connectors[0].Connections[0] as FunctionBlockConnection;

            // The source register is taken from the far connector's first connection
            // (connection.From), not from the connection that reaches this block.
            list.AddRange(FunctionBlockHelper.LoadAccFromRegister(((FunctionBlockConnection)connection.From.Connections[0]).RegisterAddress));

            // Carga l'ACC en el registro temporal.
            {
                // Runs after the helper's load primitives, so it stores what that load produced
                // into this block's register.
                primitive = new LogicPrimitive();
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
                primitive.Arguments[0] = this.RegisterAddress;
                primitive.Arguments[1] = 150;
                list.Add(primitive);
            }

            return list;
        }

        #endregion
    }
}
