using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsAbout : System.Windows.Forms.Form
	{

		public fclsAbout()
		{
		}
	}
}
