namespace ParametersManager.Descriptors
{
	/// <summary>
	/// Base of every object known by its id.
	/// </summary>
	public abstract class Identifiable
	{
		private readonly string id;

		protected Identifiable(string myId)
		{
			id = myId;
		}

		public string Id
		{
			get { return id; }
		}
	}
}
