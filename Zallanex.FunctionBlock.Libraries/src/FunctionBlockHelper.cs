/*
 * Builds short lists of logic primitives that move single bits or register values between
 * locations. Each method returns a fresh LogicPrimitiveList that a caller splices into its own
 * code with AddRange. Most methods emit a load primitive followed by a set primitive, so the set
 * step writes what the load step just produced, and the two must stay in that order. Every
 * primitive takes its schema from LogicHelper.LogicPrimitiveSchemas by key and gets its operands
 * through Arguments by index. The class keeps no state, so its methods can be called in any order.
 */
using System;
using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
	/// <summary>
	/// Provides helper methods to create FunctionBlocks
	/// </summary>
	public sealed class FunctionBlockHelper
	{
		/// <summary>
		/// The private constructor stops instances from being created; every member is static.
		/// </summary>
		private FunctionBlockHelper()
		{
		}

		/// <summary>
		/// Appends the three steps of LoadAccFromRegister for source, then an ON_SET_TMP_REG step
		/// on destination and 150, giving four primitives. For example, source 10 and destination
		/// 20 yield LOAD_K_BIT(1), SET_NOT_TMP_BIT(150, 3), LOAD_TMP_REG(10), ON_SET_TMP_REG(20,
		/// 150).
		/// </summary>
		public static LogicPrimitiveList LoadFromRegister(UInt16 source, UInt16 destination)
		{
			LogicPrimitiveList list = new LogicPrimitiveList();
			list.AddRange(LoadAccFromRegister(source));
			LogicPrimitive step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
			step.Arguments[0] = destination;
			step.Arguments[1] = 150;
			list.Add(step);
			return list;
		}

		/// <summary>
		/// Emits the same three leading steps as LoadFromRegister, with constValue as the
		/// LOAD_TMP_REG operand. The final ON_SET_TMP_REG step has only its first argument,
		/// destination, assigned here.
		/// </summary>
		public static LogicPrimitiveList LoadFromConstant(UInt16 constValue, UInt16 destination)
		{
			LogicPrimitiveList list = new LogicPrimitiveList();
			list.AddRange(LoadAccFromRegister(constValue));
			LogicPrimitive step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
			step.Arguments[0] = destination;
			list.Add(step);
			return list;
		}

		/// <summary>
		/// Emits three primitives in order: LOAD_K_BIT with operand 1, SET_NOT_TMP_BIT on bit 3 of
		/// register 150, then LOAD_TMP_REG on register. LoadFromRegister and LoadFromConstant both
		/// build on this sequence.
		/// </summary>
		public static LogicPrimitiveList LoadAccFromRegister(UInt16 register)
		{
			LogicPrimitiveList list = new LogicPrimitiveList();
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
			step.Arguments[0] = 1;

			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];
			step.Arguments[0] = 150;
			step.Arguments[1] = 3;
			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_REG"];
			step.Arguments[0] = register;

			list.Add(step);
			return list;

		}

		/// <summary>
		/// Produces the same three-step sequence as LoadAccFromRegister, with constValue in the
		/// operand slot of the final LOAD_TMP_REG step.
		/// </summary>
		public static LogicPrimitiveList LoadAccFromConstant(UInt16 constValue)
		{
			LogicPrimitiveList list = new LogicPrimitiveList();
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
			step.Arguments[0] = 1;

			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];
			step.Arguments[0] = 150;
			step.Arguments[1] = 3;
			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_REG"];
			step.Arguments[0] = constValue;

			list.Add(step);
			return list;
		}

        /// <summary>
        /// Emits LOAD_TMP_BIT on bit statusBit of register 150, then SET_TMP_BIT on bit
        /// destBitPosition of destAddress. This is SetBitFromRegisterBit with register 150 fixed as
        /// the source. Example: (2, 40, 5) gives LOAD_TMP_BIT(150, 2) then SET_TMP_BIT(40, 5).
        /// </summary>
        public static LogicPrimitiveList SetStatusBit(UInt16 statusBit, UInt16 destAddress, UInt16 destBitPosition)
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive step;

            step = new LogicPrimitive();
            step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
            step.Arguments[0] = 150;
            step.Arguments[1] = statusBit;
            list.Add(step);

            step = new LogicPrimitive();
            step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
            step.Arguments[0] = destAddress;
            step.Arguments[1] = destBitPosition;
            list.Add(step);

            return list;

        }

        /// <summary>
        /// Returns only two steps; value is loaded as the constant bit and then stored with
        /// SET_NOT_TMP_BIT on bit statusBit of register 150.
        /// </summary>
        public static LogicPrimitiveList InitializeStatus(UInt16 statusBit, UInt16 value)
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive step;

            // Register 150 and statusBit address the same bit that SetStatusBit loads with
            // LOAD_TMP_BIT.
            step = new LogicPrimitive();
            step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            step.Arguments[0] = value;
            list.Add(step);

            step = new LogicPrimitive();
            step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];
            step.Arguments[0] = 150;
            step.Arguments[1] = statusBit;
            list.Add(step);

            return list;
        }

        /// <summary>
        /// Delegates to SetStatusBit with statusBit 0, so it emits LOAD_TMP_BIT(150, 0) then
        /// SET_TMP_BIT(register, bitPosition).
        /// </summary>
        public static LogicPrimitiveList SetErrorFlag(UInt16 register, UInt16 bitPosition)
        {

            return SetStatusBit(0, register, bitPosition);
        }

		/// <summary>
		/// Copies one bit: LOAD_TMP_BIT reads sourceBit of sourceRegister, and the following
		/// SET_TMP_BIT writes it into destBit of destRegister. LatchFB uses it both for its inputs
		/// and for copying bit 0 to its outputs.
		/// </summary>
		public static LogicPrimitiveList SetBitFromRegisterBit(UInt16 sourceRegister, UInt16 sourceBit, UInt16 destRegister, UInt16 destBit)
		{
			LogicPrimitiveList list = new LogicPrimitiveList(); 
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
			step.Arguments[0] = sourceRegister;
			step.Arguments[1] = sourceBit;
			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
			step.Arguments[0] = destRegister;
			step.Arguments[1] = destBit;
			list.Add(step);
			return list;

		}

		/// <summary>
		/// Same shape as SetBitFromRegisterBit, but LOAD_K_BIT takes sourceBit as a literal operand
		/// rather than a register address. LatchFB passes 0 here for an unconnected input.
		/// </summary>
		public static LogicPrimitiveList SetBitFromConstantBit(UInt16 sourceBit, UInt16 destRegister, UInt16 destBit)
		{
			LogicPrimitiveList list = new LogicPrimitiveList(); 
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
			step.Arguments[0] = sourceBit;

			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
			step.Arguments[0] = destRegister;
			step.Arguments[1] = destBit;

			list.Add(step);
			return list;
		}

		/// <summary>
		/// Like SetBitFromRegisterBit, but the store step is SET_NV_BIT; LatchNvFB uses it to write
		/// input bits into its NV register.
		/// </summary>
		public static LogicPrimitiveList SetNVBitFromRegisterBit(UInt16 sourceRegister, UInt16 sourceBit, UInt16 destRegister, UInt16 destBit)
		{
			LogicPrimitiveList list = new LogicPrimitiveList(); 
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
			step.Arguments[0] = sourceRegister;
			step.Arguments[1] = sourceBit;
			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NV_BIT"];
			step.Arguments[0] = destRegister;
			step.Arguments[1] = destBit;
			list.Add(step);
			return list;

		}

		/// <summary>
		/// Pairs LOAD_K_BIT with SET_NV_BIT; LatchNvFB calls it with 0 for inputs that have no
		/// connection.
		/// </summary>
		public static LogicPrimitiveList SetNVBitFromConstantBit(UInt16 sourceBit, UInt16 destRegister, UInt16 destBit)
		{
			LogicPrimitiveList list = new LogicPrimitiveList(); 
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
			step.Arguments[0] = sourceBit;

			list.Add(step);

			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NV_BIT"];
			step.Arguments[0] = destRegister;
			step.Arguments[1] = destBit;

			list.Add(step);
			return list;
		}

		/// <summary>
		/// Reads with LOAD_NV_BIT and writes with SET_TMP_BIT, the reverse of
		/// SetNVBitFromRegisterBit. LatchNvFB uses it to copy bit 0 of its NV register to each
		/// output connection.
		/// </summary>
		public static LogicPrimitiveList SetBitFromTmpRegisterBit(UInt16 sourceRegister, UInt16 sourceBit, UInt16 destRegister, UInt16 destBit)
		{
			LogicPrimitiveList list = new LogicPrimitiveList(); 
			LogicPrimitive step = new LogicPrimitive();

			step.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_NV_BIT"];
			step.Arguments[0] = sourceRegister;
			step.Arguments[1] = sourceBit;
			
			list.Add(step);
			
			step = new LogicPrimitive();
			step.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
			step.Arguments[0] = destRegister;
			step.Arguments[1] = destBit;

			list.Add(step);
			return list;

		}
	}
}
