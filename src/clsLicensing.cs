namespace Raltato
{
	/// <summary>
	/// Licence checks. The program's files hold no key algorithm and none may be made, so TestKey
	/// refuses every key, as a licence server's stand-in would, and the program runs as the
	/// limited edition.
	/// </summary>
	public class clsLicensing
	{
		/// <summary>
		/// Returns whether key is a valid, unexpired licence key: always false here.
		/// </summary>
		public static bool TestKey(string key)
		{
			return false;
		}

		/// <summary>
		/// Sets clsRaltato.Limited and clsRaltato.Professional from the licence key in Settings:
		/// limited and not professional unless TestKey passes.
		/// </summary>
		public static void ValidateKey()
		{
			bool valid = TestKey(clsRaltato.Settings.LicenseKey);
			clsRaltato.Limited = !valid;
			clsRaltato.Professional = valid;
		}
	}
}
