using System;
using System.Windows.Forms;

namespace Raltato
{
	public class fclsWait : System.Windows.Forms.Form
	{

		public fclsWait(string message)
		{
		}
	}
}
