namespace ParametersManager.Descriptors.DataTypes
{
	#region Using

	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Reflection;

	#endregion

	/// <summary>
	/// This class manages the list of data types factories.
	/// </summary>
	public sealed class DataTypeFactoriesManager
	{
		public IDataTypeFactory this[string id]
		{
			get
			{
				lock (this)
				{
					IDataTypeFactory retVal = null;

					if (dataTypeFactories.ContainsKey(id))
					{
						retVal = dataTypeFactories[id];
					}
					return retVal;
				}
			}
			set
			{
				lock (this)
				{
					dataTypeFactories[value.Id] = value;
				}
			}
		}

		#region Public properties

		public IDictionary<string, IDataTypeFactory> DataTypeFactories
		{
			get
			{
				lock (this)
				{
					return dataTypeFactories;
				}
			}
		}

		#endregion

		public bool HasFactory(string typeName)
		{
			lock (this)
			{
				return dataTypeFactories.ContainsKey(typeName);
			}
		}

		public void Initialize(string folder)
		{
			lock (this)
			{
				dataTypeFactories.Add(new BooleanTypeFactory());
				dataTypeFactories.Add(new Int16TypeFactory());
				dataTypeFactories.Add(new UInt16TypeFactory());
				dataTypeFactories.Add(new Int32TypeFactory());
				dataTypeFactories.Add(new UInt32TypeFactory());
				dataTypeFactories.Add(new DoubleTypeFactory());
				dataTypeFactories.Add(new StringTypeFactory());
				dataTypeFactories.Add(new PairDoubleTypeFactory());
				dataTypeFactories.Add(new ListTypeFactory());
				dataTypeFactories.Add(new EnumTypeFactory());
				dataTypeFactories.Add(new CircularQueueTypeFactory());
				dataTypeFactories.Add(new TypeDataTypeFactory(this));
				dataTypeFactories.Add(new RegisterTypeFactory());
				dataTypeFactories.Add(new Mixed.MixedTypeFactory());

#if !ARCHI_SIMU
				IDictionary<string, IDataTypeFactory> loadedFactories =
					_GetFactoriesFromFolder(folder);

				foreach (IDataTypeFactory factory in loadedFactories.Values)
				{
					dataTypeFactories.Add(factory);
				}
#endif
			}
		}

		#region Internal Methods

		public static Dictionary<string, IDataTypeFactory> _GetFactoriesFromFolder(
			string folder)
		{
			Dictionary<string, IDataTypeFactory> retVal =
				new Dictionary<string, IDataTypeFactory>();

			if (Directory.Exists(folder))
			{
				// Load assembly, factory instantiation
				DirectoryInfo di = new DirectoryInfo(folder);
				FileInfo[] dlls = di.GetFiles("*.dll");

				foreach (FileInfo fileInfo in dlls)
				{
					IList<DataTypeFactory> factories = _GetDataTypeFactories(fileInfo.FullName);

					foreach (DataTypeFactory dataTypeFactory in factories)
					{
						if (!retVal.ContainsKey(dataTypeFactory.Id))
						{
							retVal.Add(dataTypeFactory.Id, dataTypeFactory);
						}
					}
				}
			}
			return retVal;
		}

		public static IList<DataTypeFactory> _GetDataTypeFactories(string assemblyPath)
		{
			List<DataTypeFactory> retVal = new List<DataTypeFactory>();

			// Test the presence of the assembly in the domain
			Assembly assembly = null;

			foreach (
				Assembly tmpAssembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					if (tmpAssembly.Location.Equals(assemblyPath))
					{
						assembly = tmpAssembly;
						break;
					}
				}
				catch
				{
				}
			}
			// Load it if not present
			if (assembly == null)
			{
				assembly = Assembly.LoadFrom(assemblyPath);
			}
			Type[] types;

			try
			{
				types = assembly.GetTypes();
			}
			catch (Exception e)
			{
				throw new FactoryException(
					assembly.ToString(), assemblyPath, e);
			}

			foreach (Type type in types)
			{
				if (typeof(DataTypeFactory).IsAssignableFrom(type)
					&& !type.IsAbstract)
				{
					object o = assembly.CreateInstance(type.FullName);
					retVal.Add(o as DataTypeFactory);
				}
			}
			return retVal;
		}

		#endregion

		private readonly IdentifiableDictionary<IDataTypeFactory> dataTypeFactories =
			new IdentifiableDictionary<IDataTypeFactory>();

		private object lockObject = new object();
	}
}
