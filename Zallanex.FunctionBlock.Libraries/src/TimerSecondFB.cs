/*
 * A timer function block with two inputs, a word time value and an enable bit, and two bit
 * outputs, Timed and Timing. It declares that it needs two temporary registers and one instance
 * register, and GetCode uses the addresses stored in those arrays. GetCode copies the enable bit,
 * or a constant 0, into bit 0 of tempRegisters[1]. It takes the time from the connected register,
 * or from the instance register after loading it with constant 0, then emits TIMER_SEC and copies
 * bits 1 and 2 of tempRegisters[1] to the first Timed and Timing connections.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Netron.GraphLib;
using System.Runtime.Serialization;
using System.ComponentModel;
using Netron.GraphLib.Attributes;

using TeSysTCustomLogic.LogicFunctions;
using System.CodeDom;

using System.Windows.Forms;
using Zallanex.FunctionBlock.Core;


namespace Zallanex.FunctionBlock.Libraries
{
    //el atributo description sirve para etiquetar el elemento mientras se está arrastrando.
    //http://msdn.microsoft.com/en-us/library/system.componentmodel.descriptionattribute.aspx
    [Serializable, Description("Timer Seconds")]
    [NetronGraphShapeAttribute("TimerSeconds", "CE80D9FA-EAF7-42d2-B3F1-6ED6A4EC4398", "Function Blocks", "Zallanex.FunctionBlock.Libraries.TimerSecondFB", "Timer Seconds")]
    public class TimerSecondFB : FunctionBlockUIBase
    {
        #region Attributes
        /// <summary>
        /// Connector order in Connectors is timerValue, enableTimer, timed, timing, in both Init
        /// and the deserialization constructor.
        /// </summary>
        private FunctionBlockConnector timerValue;
        private FunctionBlockConnector enableTimer;
        private FunctionBlockConnector timed;
        private FunctionBlockConnector timing;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets the subtitle early; Init sets it again.
        /// </summary>
        public TimerSecondFB()
            : base()
        { 
            SubTitle = "Timer Second";
        }
        #endregion

        #region Persistance
        /// <summary>
        /// Restores the four connectors in the same order Init creates them and re-attaches each
        /// one to this block.
        /// </summary>
        protected TimerSecondFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Timer Second";
            timerValue = (FunctionBlockConnector)info.GetValue("timerValue", typeof(FunctionBlockConnector));
            timerValue.BelongsTo = this;
            Connectors.Add(timerValue);

            enableTimer = (FunctionBlockConnector)info.GetValue("enableTimer", typeof(FunctionBlockConnector));
            enableTimer.BelongsTo = this;
            Connectors.Add(enableTimer);

            timed = (FunctionBlockConnector)info.GetValue("timed", typeof(FunctionBlockConnector));
            timed.BelongsTo = this;
            Connectors.Add(timed);

            timing = (FunctionBlockConnector)info.GetValue("timing", typeof(FunctionBlockConnector));
            timing.BelongsTo = this;
            Connectors.Add(timing);

            // Register requirements are not serialized, so they are set here to the same sizes
            // Init uses.
            requiredTempRegisters = 2;
            tempRegisters = new ushort[2];
            requiredInstanceRegisters = 1;
            instanceRegisters = new ushort[1];
            // base.Init is called instead of Init, so the restored connectors are not recreated.
            base.Init();
        }


        /// <summary>
        /// Saves only the four connectors; the register arrays are rebuilt by the constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("timerValue", timerValue, typeof(FunctionBlockConnector));
            info.AddValue("enableTimer", enableTimer, typeof(FunctionBlockConnector));
            info.AddValue("timed", timed, typeof(FunctionBlockConnector));
            info.AddValue("timing", timing, typeof(FunctionBlockConnector));

        }


        #endregion

        #region Main Functionality
        protected override void Init()
        {
            SubTitle = "Timer Second";

            // 1 Entradas analógicas
            // Timer
            timerValue = new FunctionBlockConnector(this, ConnectorType.Reader, "Time");
            Connectors.Add(timerValue);
            // 1 Entrada digital
            enableTimer = new FunctionBlockConnector(this, ConnectorType.Reader, DataType.LogicBit, "Enable");
            Connectors.Add(enableTimer);

            // - Dos salidas digitals
            timed = new FunctionBlockConnector(this, ConnectorType.Writer, DataType.LogicBit, "Timed");
            Connectors.Add(timed);
            timing = new FunctionBlockConnector(this, ConnectorType.Writer, DataType.LogicBit, "Timing");
            Connectors.Add(timing);

            // Two temporary registers and one instance register are needed; tempRegisters[1]
            // carries the enable input in bit 0 and the outputs in bits 1 and 2.
            requiredTempRegisters = 2;
            tempRegisters = new ushort[2];
            requiredInstanceRegisters = 1;
            instanceRegisters = new ushort[1];

            base.Init();
        }


        public override void Paint(System.Drawing.Graphics g)
        {
            //Si no está visible no tiene sentido que lo dibuje
            if (!this.IsVisible) return;

            //Pinta las conexiones y la caja
            base.Paint(g);

            // Both images are embedded resources and are disposed right after drawing.
            using (Bitmap bitmap = new Bitmap(GetType(), "Resources.207.bmp"))
                g.DrawImage(bitmap, Rectangle.X + 30, Rectangle.Y + 35);
            using (Bitmap bitmap = new Bitmap(GetType(), "Resources.Timer.png"))
                g.DrawImage(bitmap, (int)(Rectangle.X + 5), (int)(Rectangle.Y + 5));
        }

        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.TimerSecond.bmp");
        }

        #endregion

        #region Code Generation
        /// <summary>
        /// Builds the code in a fixed order: enable bit, time source, TIMER_SEC, then one copy each
        /// for Timed and Timing. An unconnected output produces no copy step.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive primitive = new LogicPrimitive();

            // Por cada conexión obtengo la dirección del registro al que se ha conectado esta entrada.
            FunctionBlockConnection connection;

            //Cargar en ACC la entrada del Bit, si no tenemos señal de bit, cargamos 0.


            if (this.enableTimer.Connections.Count != 0)
            {
                connection = enableTimer.Connections[0] as FunctionBlockConnection;
                // Passes the enable source's register and bit, together with bit 0 of
                // tempRegisters[1], to the helper; the address is read from the connection itself.
                list.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(connection.RegisterAddress, connection.BitPosition, this.tempRegisters[1], 0));
            }
            else
            {
                // With no enable wired, bit 0 of tempRegisters[1] is set from the constant 0.
                list.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, this.tempRegisters[1], 0));
            }

            //Miramos si tenemos el valor del registro y si no lo cargamos de un valor constante
            ushort time = 0;

            // A connected time input passes its register address straight through. Otherwise
            // constant 0 is loaded into instanceRegisters[0] and that address is used, so
            // TIMER_SEC always gets a register address.
            if (this.timerValue.Connections.Count != 0)
            {
                connection = timerValue.Connections[0] as FunctionBlockConnection;
                time = connection.RegisterAddress;
            }
            else
            {
                // Cargar t_a en intance register
                list.AddRange(FunctionBlockHelper.LoadFromConstant(0, this.instanceRegisters[0]));
                time = this.instanceRegisters[0];
            }

            //Generar codigo TIMER_SEC
            primitive = new LogicPrimitive();
            primitive.Schema = LogicHelper.LogicPrimitiveSchemas["TIMER_SEC"];

            primitive.Arguments[0] = time;
            // tempRegisters[0] and tempRegisters[1] are handed to TIMER_SEC; the second is the one
            // whose bits 1 and 2 are copied out below.
            primitive.Arguments[1] = this.tempRegisters[0];
            primitive.Arguments[2] = this.tempRegisters[1];
            list.Add(primitive);

            int cont = 0;
            // Only the first Timed connection gets bit 1 copied to it; cont skips the rest.
            foreach (FunctionBlockConnection conn in timed.Connections)
            {
                if (cont == 0)
                {
                    connection = conn;
                    //Genero el código en este punto
                    list.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(this.tempRegisters[1], 1, connection.RegisterAddress, connection.BitPosition));

                }
                cont++;
            }

            cont = 0;
            // In the same way, only the first Timing connection receives bit 2 of
            // tempRegisters[1].
            foreach (FunctionBlockConnection conn in timing.Connections)
            {
                if (cont == 0)
                {
                    connection = conn;
                    //Genero el código en este punto
                    list.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(this.tempRegisters[1], 2, connection.RegisterAddress, connection.BitPosition));

                }
                cont++;
            }

            return list;
        }

        #endregion
    }
}
