/*
 * A diagram block that reads a whole temporary register and offers it to downstream blocks through
 * a single writer connector. Its register address can be edited in the property bag, which limits
 * it to 0-69, and it is persisted with the connector. GetCode always emits a fixed three-primitive
 * preamble that ends by loading the selected temporary register. If the output has at least one
 * connection, it adds a single ON_SET_TMP_REG aimed at the register address of the first
 * connection.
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

namespace Zallanex.FunctionBlock.Libraries
{
    //el atributo description sirve para etiquetar el elemento mientras se está arrastrando.
    //http://msdn.microsoft.com/en-us/library/system.componentmodel.descriptionattribute.aspx
    [Serializable, Description("Temp Register Word Input")]
    [NetronGraphShapeAttribute("Temp Word In", "202D11BE-B0E6-458f-99BC-563E9771F5D7", "Inputs", "Zallanex.FunctionBlock.Libraries.TempRegisterWordInFB", "Temp Register Word")]
    public class TempRegisterWordInFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Source temporary register; only the property grid limits it to 0-69.
        /// </summary>
        private ushort registerAddress;

        /// <summary>
        /// The only connector, a writer, so it sits at Connectors[0], where GetCode looks.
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

        public TempRegisterWordInFB()
        {
        }

        #endregion

        #region Persistancy

        /// <summary>
        /// Deserialization constructor: it reuses the saved connector and calls base.Init directly,
        /// so Init does not add a duplicate connector.
        /// </summary>
        protected TempRegisterWordInFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register";

            // Connectors serialization
            connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            // Re-attaches the restored connector to this block before adding it.
            connect.BelongsTo = this;
            Connectors.Add(connect);

            registerAddress = (ushort)info.GetValue("registerAddress", typeof(ushort));

            base.Init();
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            // Written through the property, which returns the same field value the constructor
            // reads back under this key.
            info.AddValue("registerAddress", RegisterAddress, typeof(ushort));
        }

        #endregion

        #region CheckPropertiesZone

        /// <summary>
        /// Out-of-range addresses show a message and are ignored; valid changes update the field
        /// and trigger a redraw.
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
            // Registers the one editable property; its name is the key both PropertyBag handlers
            // test.
            Bag.Properties.Add(new PropertySpec("Register Address", typeof(ushort), "Temp Register Rettings", "Temporary Register Address inside the IMPR you want to access"));
        }

        #endregion

        #region Main Functionality

        protected override void Init()
        {
            SubTitle = "Register";
            // A writer connector created without a data type argument, unlike the LogicBit
            // connectors on the bit blocks.
            connect = new FunctionBlockConnector(this, ConnectorType.Writer, string.Empty);
            Connectors.Add(connect);
            base.Init();
        }

        /// <summary>
        /// Draws the "Read" label, the address in green, and "Temporary" inside the base box.
        /// </summary>
        public override void Paint(System.Drawing.Graphics g)
        {
            //Si no está visible no tiene sentido que lo dibuje
            if (!IsVisible) return;

            //Pinta las conexiones y la caja
            base.Paint(g);

            Font printFont = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Read", printFont , Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2.0F + 4);
            g.DrawString(registerAddress.ToString(), printFont, Brushes.Green, Rectangle.X + 28, Rectangle.Y + 25);
            g.DrawString("Temporary", printFont, Brushes.Gray, Rectangle.X + 16, Rectangle.Y + Rectangle.Height - 14);
            // The per-paint font is disposed once drawing finishes.
            printFont.Dispose();
        }

        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.Temp.bmp");
        }

        #endregion


        #region Code Generation

        /// <summary>
        /// The first three primitives are emitted even when nothing is connected. The constants 1,
        /// 150 and 3 are passed exactly as they appear.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive primitive = new LogicPrimitive();

            // Genero el código en este punto
            {
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
                primitive.Arguments[0] = 1;
                list.Add(primitive);
            }

            {
                // Each step gets a new primitive so the entries already added to the list stay
                // unchanged.
                primitive = new LogicPrimitive();
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];
                primitive.Arguments[0] = 150;
                primitive.Arguments[1] = 3;
                list.Add(primitive);
            }

            {
                primitive = new LogicPrimitive();
                // Loads this block's own temporary register, the value the block offers on its
                // output.
                primitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_REG"];
                primitive.Arguments[0] = RegisterAddress;
                list.Add(primitive);
            }

            FunctionBlockConnection connection = null;
            int cont = 0;

            // Only the first connection produces code; cont keeps counting, but later connections
            // are skipped. With three connections, for example, exactly one ON_SET_TMP_REG is
            // added, with that first connection's RegisterAddress and 150.
            if (Connectors[0].Connections.Count != 0)
                foreach (FunctionBlockConnection conn in Connectors[0].Connections)
                {
                    if (cont == 0)
                    {
                        connection = conn as FunctionBlockConnection;

                        //150 on
                        primitive = new LogicPrimitive();
                        primitive.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
                        primitive.Arguments[0] = connection.RegisterAddress;
                        primitive.Arguments[1] = 150;
                        list.Add(primitive);
                    }
                    cont++;
                }

            return list;
        }

        #endregion
    }
}
