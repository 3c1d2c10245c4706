using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsIdle : System.Windows.Forms.Form
	{

		public fclsIdle()
		{
		}
	}
}
