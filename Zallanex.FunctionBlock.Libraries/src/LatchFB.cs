/*
 * Defines a graph block for a set/clear latch with Set and Clear bool inputs and a Q bool output.
 * The block draws itself, survives serialization and turns its wiring into logic primitives. Init
 * builds the three connectors for a new block, while the serialization constructor restores them
 * and re-points each one's BelongsTo at the new instance. GetCode writes Set and Clear into bits 1
 * and 2 of one temporary register, emits LATCH on it, and copies its bit 0 to every connection on
 * Q.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Netron.GraphLib;
using Zallanex.FunctionBlock.Core;
using TeSysTCustomLogic.LogicFunctions;
using Netron.GraphLib.Attributes;

namespace Zallanex.FunctionBlock.Libraries
{

	[Serializable, Description("Volatile Latch")]
	[NetronGraphShape("Volatile Latch", "D473212A-9819-4733-9014-FFDE3105B9D1", "Function Blocks", "Zallanex.FunctionBlock.Libraries.LatchFB", "Volatile Latch")]
	public class LatchFB : FunctionBlockUIBase
	{
		/// <summary>
		/// Connectors are held in fields as well as in Connectors, so GetCode and GetObjectData can
		/// reach each one by role.
		/// </summary>
		private FunctionBlockConnector inputSet;
		private FunctionBlockConnector inputClear;
		private FunctionBlockConnector outputValue;
		private Bitmap bitmap;

		public LatchFB()
		{

		}

		/// <summary>
		/// Restores the connectors under the keys GetObjectData writes. Calling base.Init() rather
		/// than Init() skips this class's override, which would replace the restored connectors
		/// with new, unconnected ones.
		/// </summary>
		protected LatchFB(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			SubTitle = "Latch";
			inputSet = (FunctionBlockConnector)info.GetValue("inputSet", typeof(FunctionBlockConnector));
			inputSet.BelongsTo = this;
			Connectors.Add(inputSet);
			inputClear = (FunctionBlockConnector)info.GetValue("inputClear", typeof(FunctionBlockConnector));
			inputClear.BelongsTo = this;
			Connectors.Add(inputClear);
			outputValue = (FunctionBlockConnector)info.GetValue("outputValue", typeof(FunctionBlockConnector));
			outputValue.BelongsTo = this;
			Connectors.Add(outputValue);

			requiredTempRegisters = 1;
			tempRegisters = new UInt16[1];

			bitmap = new Bitmap(this.GetType(), "Resources.Latch.bmp");
			base.Init();
		}

		protected override void Init()
		{
			SubTitle = "Latch";

			inputSet = new FunctionBlockConnector(this, ConnectorType.INPUT, DataType.BOOL, "Set");
			Connectors.Add(inputSet);
			inputClear = new FunctionBlockConnector(this, ConnectorType.INPUT, DataType.BOOL, "Clear");
			Connectors.Add(inputClear);
			outputValue = new FunctionBlockConnector(this, ConnectorType.OUTPUT, DataType.BOOL, "Q");
			Connectors.Add(outputValue);

			requiredTempRegisters = 1;
			tempRegisters = new UInt16[1];

            bitmap = new Bitmap(this.GetType(), "Resources.Latch.bmp");
			base.Init();
		}

		/// <summary>
		/// Base data is written first, then each connector under a key that the serialization
		/// constructor reads back by the same name.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("inputSet", inputSet, typeof(FunctionBlockConnector));
			info.AddValue("inputClear", inputClear, typeof(FunctionBlockConnector));
			info.AddValue("outputValue", outputValue, typeof(FunctionBlockConnector));
			
		}

		public override void Paint(Graphics g)
		{
			if(!IsVisible)
				return;
			base.Paint (g);
			// Drawn after base.Paint so the icon lies on top, offset 35 and 30 from the block
			// rectangle's X and Y.
			g.DrawImage(bitmap, Rectangle.X+35F, Rectangle.Y+30F);
		}

		public override Bitmap GetThumbnail()
		{
             // Loads a new Bitmap from the embedded resource on each call instead of returning the
             // cached field.
             return new Bitmap(this.GetType(), "Resources.Latch.bmp");
		}

		public override LogicPrimitiveList GetCode()
		{
			LogicPrimitiveList list= new LogicPrimitiveList();
			LogicPrimitiveList l2 = null;
			LogicPrimitive lp3= new LogicPrimitive();
			FunctionBlockConnection fbc;

			// Begin the Process
			if(inputSet.Connections.Count != 0)
			{
				// Only the first connection on an input is read. An unconnected Set or Clear is
				// fed a constant 0, so bits 1 and 2 are written on every path.
				fbc = inputSet.Connections[0] as FunctionBlockConnection;
				list.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(fbc.RegisterAddress, fbc.BitPosition, tempRegisters[0], 1));
			}else{
				list.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, tempRegisters[0], 1));
			}

			if(inputClear.Connections.Count != 0)
			{
				fbc = inputClear.Connections[0] as FunctionBlockConnection;
				list.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(fbc.RegisterAddress, fbc.BitPosition, tempRegisters[0], 2));
			}else{
				list.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, tempRegisters[0], 2));
			}
		

            // LATCH receives only the register address, so the Set and Clear bits must already be
            // written earlier in the list; its result is read from bit 0 afterwards.
            lp3 = new LogicPrimitive();
            lp3.Schema = LogicHelper.LogicPrimitiveSchemas["LATCH"];
            lp3.Arguments[0] = tempRegisters[0];
            list.Add(lp3);

            // Each Q connection gets its own two-step copy, so fanning out to three targets adds
            // six primitives.
            foreach (object conn in outputValue.Connections)
            {
                fbc = conn as FunctionBlockConnection;
                l2 = FunctionBlockHelper.SetBitFromRegisterBit(tempRegisters[0], 0, fbc.RegisterAddress, fbc.BitPosition);
                list.AddRange(l2);
            }
			return list;
		}
	}
}
