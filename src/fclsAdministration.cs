using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsAdministration : System.Windows.Forms.Form
	{

		public fclsAdministration()
		{
		}
	}
}
