namespace Tools.Xml
{
	/// <summary>A CustomNodeReader that keeps a context shared by the readers of one document.</summary>
	public class CustomNodeContextualReader<ContextType> : CustomNodeReader where ContextType : class
	{
		private readonly ContextType context;

		public CustomNodeContextualReader(string myName, ContextType myContext) : base(myName)
		{
			context = myContext;
		}

		protected ContextType Context { get { return context; } }
	}
}
