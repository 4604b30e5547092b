namespace ParametersManager.Architecture
{
	/// <summary>
	/// Counts the parameters manager bricks built in the process, for the debug output.
	/// </summary>
	public static class NbPmBrick
	{
		public static int NUMBER_OF_PM_BRICKS;
	}
}
