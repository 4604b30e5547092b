/*
 * A diagram block that copies one bit from whatever drives its single input into a chosen bit of a
 * temporary register. The block keeps a target register address and bit position, lets the user
 * edit them through the property bag, and persists them together with its one reader connector. At
 * code generation, GetCode follows the input's first connection back to its source, then emits a
 * load of that source bit followed by a set of the target temporary bit. Paint shows the target as
 * "address.bit".
 */
using System;
using System.Drawing;

using Netron.GraphLib;
using System.Runtime.Serialization;
using System.ComponentModel;
using Netron.GraphLib.Attributes;

using System.Windows.Forms;
using Zallanex.FunctionBlock.Core;

using TeSysTCustomLogic.LogicFunctions;
using System.CodeDom;

namespace Zallanex.FunctionBlock.Libraries
{
    //el atributo description sirve para etiquetar el elemento mientras se está arrastrando.
    //http://msdn.microsoft.com/en-us/library/system.componentmodel.descriptionattribute.aspx
    [Serializable, Description("RegisterBitIn")]
    [NetronGraphShapeAttribute("Register Temp Bit Out", "9EEBE0AE-4D97-4be2-9E4F-80555266FA93", "Outputs", "Zallanex.FunctionBlock.Libraries.TempRegisterBitOutFB", "Counter Bit")]
    public class TempRegisterBitOutFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Target temporary register; the property grid accepts only 0-69, but the RegisterAddress
        /// setter checks no range.
        /// </summary>
        private ushort registerAddress;
        /// <summary>
        /// Target bit inside the register, 0-15; both the BitPosition setter and the property grid
        /// enforce this range.
        /// </summary>
        private ushort bitPosition;

        /// <summary>
        /// The only connector, a LogicBit reader; it is always the first entry in Connectors, which
        /// is what GetCode reads as Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        #region Properties
        public ushort RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                // Returning early on an unchanged value avoids a needless redraw.
                if (this.registerAddress == value) return;
                registerAddress = value;
                Invalidate();
            }
        }

        public ushort BitPosition
        {
            get { return bitPosition; }
            set
            {
                // For example, setting 16 throws and leaves the previous bit position in place.
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException("Bit positions can be between 0-15 only");
                }

                if (this.bitPosition == value) return;
                this.bitPosition = value;
                Invalidate();
            }
        }

        #endregion

        #region Constructors

        public TempRegisterBitOutFB()
        {
        }

        #endregion

        #region Persistancy

        /// <summary>
        /// Deserialization constructor: it restores the saved connector instead of creating one,
        /// and calls base.Init rather than this Init, which would add a second, fresh connector.
        /// </summary>
        protected TempRegisterBitOutFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register Bit";

            // Connectors serialization
            connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            // The restored connector must point back at this block before it is added, so its
            // connections resolve to this block.
            connect.BelongsTo = this;
            Connectors.Add(connect);

            // The keys read here must match those written in GetObjectData.
            registerAddress = (ushort)info.GetValue("registerAddress", typeof(ushort));
            bitPosition = (ushort)info.GetValue("bitPosition", typeof(ushort));

            base.Init();
        }

        /// <summary>
        /// Writes the connector and both settings under the keys that the deserialization
        /// constructor reads back.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", registerAddress, typeof(ushort));
            info.AddValue("bitPosition", bitPosition, typeof(ushort));
        }

        #endregion

        #region CheckPropertiesZone

        /// <summary>
        /// Holds the last bit position entered in the property grid, including values that the
        /// range check then rejects.
        /// </summary>
        ushort bitTemp;

        /// <summary>
        /// Applies edits from the property grid. An out-of-range value shows a message box and is
        /// dropped, so the block keeps its current value; for example, entering 70 as the address
        /// leaves registerAddress unchanged.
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
            else if (e.Property.Name == "Bit Position")
            {
                bitTemp = (ushort)e.Value;
                if (bitTemp < 0 || bitTemp > 15)
                {
                    MessageBox.Show("Bit Position should be between 0 and 15 only :)");
                    return;
                }

                if (this.bitPosition != bitTemp)
                {
                    bitPosition = bitTemp;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Returns the current values for the two property names. These names must match the ones
        /// registered in AddProperties and tested in SetPropertyBagValue.
        /// </summary>
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);

            if (e.Property.Name == "Register Address")
            {
                e.Value = this.registerAddress;
            }
            else if (e.Property.Name == "Bit Position")
            {
                e.Value = this.bitPosition;
            }
        }

        /// <summary>
        /// The property names registered here are the keys that the two PropertyBag handlers
        /// compare against.
        /// </summary>
        public override void AddProperties()
        {
            base.AddProperties();
            Bag.Properties.Add(new PropertySpec("Register Address", typeof(ushort), "Register Settings", "Modbus Register Address inside the IMPR you want to access"));
            Bag.Properties.Add(new PropertySpec("Bit Position", typeof(ushort), "Register Settings", "Select the Bit Position of the selected Register"));
        }

        #endregion

        #region Main Functionality

        /// <summary>
        /// Used for a newly created block: it builds the single LogicBit reader connector before
        /// base initialization runs.
        /// </summary>
        protected override void Init()
        {
            SubTitle = "Register Bit";
            connect = new FunctionBlockConnector(this, ConnectorType.Reader, DataType.LogicBit, string.Empty);
            Connectors.Add(connect);
            base.Init();
        }

        /// <summary>
        /// For example, register 12, bit 3 draws "12.3" in green between the "Write" and
        /// "Temporary" labels.
        /// </summary>
        public override void Paint(System.Drawing.Graphics g)
        {
            //Si no está visible no tiene sentido que lo dibuje
            if (!this.IsVisible) return;

            //Pinta las conexiones y la caja
            base.Paint(g);


            //dibujar el cuadrado y poner las palabras que corresponden a la acción que se está tomando.

            Font printFont = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Write", printFont, Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2.0F + 4);
            g.DrawString(registerAddress.ToString() + "." + bitPosition.ToString(), printFont, Brushes.Green, Rectangle.X + 32, Rectangle.Y + 25);
            g.DrawString("Temporary", printFont, Brushes.Gray, Rectangle.X + 16, Rectangle.Y + Rectangle.Height - 14);
            // The font is created on every paint, so it is disposed here to avoid leaking a GDI
            // handle on each redraw.
            printFont.Dispose();
        }

        /// <summary>
        /// Loads the thumbnail from a resource embedded alongside this type.
        /// </summary>
        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.TempBool.bmp");
        }

        #endregion


        #region Code Generation

        /// <summary>
        /// Returns an empty list when nothing is connected. Otherwise it emits exactly two
        /// primitives, LOAD_TMP_BIT with the source's register and bit, then SET_TMP_BIT with this
        /// block's own register and bit; only the first connection is used.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive primitive = new LogicPrimitive();

            // We generated the code from the conections of the connector 1
            if (Connectors[0].Connections.Count == 0)
                return list;

            // FOR SPECIFIC REGISTER BIT

            // Genero el código en este punto
            FunctionBlockConnection connection = Connectors[0].Connections[0] as FunctionBlockConnection;
            {
                // Carga el bit en ACC
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
                // The source address and bit come from the first connection of the connector at
                // the far end (connection.From), not from the connection that reaches this block.
                primitive.Arguments[0] = ((FunctionBlockConnection)connection.From.Connections[0]).RegisterAddress;
                primitive.Arguments[1] = ((FunctionBlockConnection)connection.From.Connections[0]).BitPosition;
                list.Add(primitive);
            }

            // Carga l'ACC en el registro temporal.
            {
                // A fresh primitive is required because the first one is already in the list, and
                // changing it would alter the load step.
                primitive = new LogicPrimitive();
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                primitive.Arguments[0] = this.RegisterAddress;
                primitive.Arguments[1] = this.BitPosition;
                list.Add(primitive);
            }

            return list;
        }

        #endregion
    }
}
