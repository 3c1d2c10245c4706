namespace Raltato
{
	/// <summary>
	/// A value for a named placeholder in SQL: the name goes without its @.
	/// </summary>
	public class clsDatabaseParameter
	{
		public string Name;
		public object Value;

		public clsDatabaseParameter(string name, object value)
		{
			this.Name = name;
			this.Value = value;
		}
	}
}
