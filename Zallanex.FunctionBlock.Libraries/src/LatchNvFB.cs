/*
 * Defines the non-volatile variant of the latch block, with the same Set, Clear and Q connectors,
 * serialization and drawing as LatchFB. It is backed by one NV register requested through
 * requiredNvRegisters. GetCode writes Set and Clear into bits 1 and 2 of nvRegisters[0] with
 * SET_NV_BIT, emits LATCH_NV on that register, and reads bit 0 back with LOAD_NV_BIT into every
 * connection on Q. The serialization constructor restores BelongsTo on each connector and calls
 * base.Init(), so the restored connectors are not replaced.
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
	[NetronGraphShape("Non Volatile Latch", "41FD8EC5-2797-45ea-B0D7-ECBFD0CCAFB9", "Function Blocks", "Zallanex.FunctionBlock.Libraries.LatchNvFB", "Non Volatile Latch")]
	public class LatchNvFB : FunctionBlockUIBase
	{
		private FunctionBlockConnector inputSet;
		private FunctionBlockConnector inputClear;
		private FunctionBlockConnector outputValue;
		private Bitmap bitmap;

		public LatchNvFB()
		{

		}

		/// <summary>
		/// Keys read here must match those written in GetObjectData, because
		/// SerializationInfo.GetValue throws when a key is missing.
		/// </summary>
		protected LatchNvFB(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			SubTitle = "Latch NV";
			inputSet = (FunctionBlockConnector)info.GetValue("inputSet", typeof(FunctionBlockConnector));
			inputSet.BelongsTo = this;
			Connectors.Add(inputSet);
			inputClear = (FunctionBlockConnector)info.GetValue("inputClear", typeof(FunctionBlockConnector));
			inputClear.BelongsTo = this;
			Connectors.Add(inputClear);
			outputValue = (FunctionBlockConnector)info.GetValue("outputValue", typeof(FunctionBlockConnector));
			outputValue.BelongsTo = this;
			Connectors.Add(outputValue);

			// Set the same way as in Init, so a restored block asks for one NV register just as a
			// new one does.
			requiredNvRegisters = 1;
			nvRegisters = new UInt16[1];

            bitmap = new Bitmap(this.GetType(), "Resources.LatchNv.bmp");
			base.Init();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

			info.AddValue("inputSet", inputSet, typeof(FunctionBlockConnector));
			info.AddValue("inputClear", inputClear, typeof(FunctionBlockConnector));
			info.AddValue("outputValue", outputValue, typeof(FunctionBlockConnector));
			
		}
		/// <summary>
		/// Builds fresh, unconnected connectors for a new block; the serialization constructor
		/// bypasses this override.
		/// </summary>
		protected override void Init()
		{
			SubTitle = "Latch NV";

			inputSet = new FunctionBlockConnector(this, ConnectorType.INPUT, DataType.BOOL, "Set");
			Connectors.Add(inputSet);
			inputClear = new FunctionBlockConnector(this, ConnectorType.INPUT, DataType.BOOL, "Clear");
			Connectors.Add(inputClear);
			outputValue = new FunctionBlockConnector(this, ConnectorType.OUTPUT, DataType.BOOL, "Q");
			Connectors.Add(outputValue);

			requiredNvRegisters = 1;
			nvRegisters = new UInt16[1];

            bitmap = new Bitmap(this.GetType(), "Resources.LatchNv.bmp");
			base.Init();
		}

		public override void Paint(Graphics g)
		{
			if(!IsVisible)
				return;
			base.Paint (g);
			// The LatchNv icon is drawn over the base shape at the same offset as in LatchFB.
			g.DrawImage(bitmap, Rectangle.X+35F, Rectangle.Y+30F);
		}

		public override Bitmap GetThumbnail()
		{
             return new Bitmap(this.GetType(), "Resources.LatchNv.bmp");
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
				// Inputs go straight to NV bits 1 and 2 through SET_NV_BIT rather than through a
				// temporary register. An unconnected input writes a constant 0.
				fbc = inputSet.Connections[0] as FunctionBlockConnection;
				list.AddRange(FunctionBlockHelper.SetNVBitFromRegisterBit(fbc.RegisterAddress, fbc.BitPosition, nvRegisters[0], 1));
			}else{
				list.AddRange(FunctionBlockHelper.SetNVBitFromConstantBit(0, nvRegisters[0], 1));
			}

			if(inputClear.Connections.Count != 0)
			{
				fbc = inputClear.Connections[0] as FunctionBlockConnection;
				list.AddRange(FunctionBlockHelper.SetNVBitFromRegisterBit(fbc.RegisterAddress, fbc.BitPosition, nvRegisters[0], 2));
			}else{
				list.AddRange(FunctionBlockHelper.SetNVBitFromConstantBit(0, nvRegisters[0], 2));
			}
		

            // LATCH_NV works on the NV register whose bits 1 and 2 were just written above.
            lp3 = new LogicPrimitive();
            lp3.Schema = TeSysTCustomLogic.LogicFunctions.LogicHelper.LogicPrimitiveSchemas["LATCH_NV"];
            lp3.Arguments[0] = nvRegisters[0];
            list.Add(lp3);

            foreach (object conn in outputValue.Connections)
            {
                fbc = conn as FunctionBlockConnection;
                // Output copies use SetBitFromTmpRegisterBit, whose LOAD_NV_BIT step reads bit 0
                // of the NV register before SET_TMP_BIT writes the target bit.
                l2 = FunctionBlockHelper.SetBitFromTmpRegisterBit(nvRegisters[0], 0, fbc.RegisterAddress, fbc.BitPosition);
                list.AddRange(l2);
            }
			return list;
		}
	}
}
