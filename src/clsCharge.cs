namespace Raltato
{
	public class clsCharge
	{
		public string Name = "";
		public bool Included = true;
	}
}
