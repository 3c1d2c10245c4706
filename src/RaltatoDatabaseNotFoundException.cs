using System;

namespace Raltato
{
	/// <summary>
	/// The shared database server answered, but it holds no Raltato database.
	/// </summary>
	public class RaltatoDatabaseNotFoundException : Exception
	{
		public RaltatoDatabaseNotFoundException(string message) : base(message)
		{
		}
	}
}
